// A small working replacement of iTween, not iTween itself: only Hash, RotateBy and MoveTo. There are
// no frames to animate in, so each tween completes at once: "time", "speed" and "easetype" are read by
// nobody.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
    public enum EaseType { easeInOutSine }

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    // "x", "y" and "z" are fractions of a whole turn about the object's own axes.
    public static void RotateBy(GameObject target, Hashtable args) =>
        target.transform.Rotate(new Vector3(Read(args, "x", 0), Read(args, "y", 0), Read(args, "z", 0)) * 360, Space.Self);

    // "x", "y" and "z" are a world position; a missing one keeps the object's own.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        var p = target.transform.position;
        target.transform.position = new Vector3(Read(args, "x", p.x), Read(args, "y", p.y), Read(args, "z", p.z));
    }

    static float Read(Hashtable args, string key, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
}
