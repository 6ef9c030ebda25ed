// A plain stand-in of the Unity engine, not Unity itself: only the members that src/ and the example
// call. There is no renderer and no game loop: the example (the host) sends Start, Update and
// FixedUpdate, and sets the touches, axes and time. Scale is ignored, and Physics sees every
// BoxCollider of an active GameObject as an axis-aligned box.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SN = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only a null reference converts to false here, so a destroyed object still converts to
        /// true. In Unity a destroyed object compares equal to null.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Removal happens at once, whereas Unity marks the object and destroys it only after the
        /// current Update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is Component c)
            {
                GameObject.Invoke(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)o;
            foreach (var child in GameObject.all.Where(x => x.transform.parent == g.transform).ToList())
                Destroy(child);
            g.SendMessage("OnDestroy");
            GameObject.all.Remove(g);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            all.Add(this);
        }

        public Transform transform { get; }
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public void SetActive(bool value) => activeSelf = value;
        /// <summary>
        /// Inactive objects are found too, whereas Unity's GameObject.Find returns only active
        /// ones.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name);

        // Stand-in only: the host forgets every object, as loading another scene does.
        public static void UnloadAll() => all.Clear();

        /// <summary>
        /// Only Awake runs on adding; Unity also calls OnEnable, and Start before the first Update.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = Attach(new T());
            Invoke(c, "Awake");
            return c;
        }

        T Attach<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A component without the method is skipped silently; Unity's SendMessage with its default
        /// options logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToList()) Invoke(c, methodName);
        }

        internal static void Invoke(Component c, string methodName) =>
            c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(c, null);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Transform : Component
    {
        /// <summary>
        /// Assigning this keeps the local position and rotation, so the world pose moves with the
        /// new parent. Unity's parent setter keeps the world pose instead.
        /// </summary>
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // The parent's scale is not applied, unlike in Unity.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;

        public void Rotate(Vector3 eulers, Space relativeTo) => Turn(Quaternion.Euler(eulers), relativeTo);

        public void Rotate(Vector3 axis, float angle, Space relativeTo) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);

        void Turn(Quaternion turn, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation *= turn;
            else rotation = turn * rotation;
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// Any camera counts, in creation order, whether active or not. Unity takes the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.all.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public bool orthographic;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public float aspect => (float)Screen.width / Screen.height;
        public Color backgroundColor;
        public CameraClearFlags clearFlags;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            // The ray starts at the camera's position, or beside it when orthographic, and ignores
            // the point's z. Unity starts it on the near clip plane.
            float sx = 2 * pos.x / Screen.width - 1, sy = 2 * pos.y / Screen.height - 1;
            var r = transform.rotation;
            Vector3 right = r * Vector3.right, up = r * Vector3.up, forward = r * Vector3.forward;
            if (orthographic)
                return new Ray(transform.position + right * (sx * orthographicSize * aspect) + up * (sy * orthographicSize), forward);
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Ray(transform.position, forward + right * (sx * h * aspect) + up * (sy * h));
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public enum Space { World, Self }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color yellow => new Color(1, 0.92f, 0.016f);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(SN.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal SN.Vector3 Numerics => new SN.Vector3(x, y, z);
        /// <summary>
        /// Any index other than 0 or 1 reads z; Unity throws IndexOutOfRangeException outside 0..2.
        /// </summary>
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public float magnitude => Numerics.Length();
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.Numerics + b.Numerics);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.Numerics - b.Numerics);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.Numerics * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.Numerics / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        SN.Quaternion q;
        Quaternion(SN.Quaternion q) { this.q = q; }
        public static Quaternion identity => new Quaternion(SN.Quaternion.Identity);

        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            new Quaternion(SN.Quaternion.CreateFromAxisAngle(SN.Vector3.Normalize(axis.Numerics), angle * Mathf.Deg2Rad));

        // Unity's order: z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public static Quaternion Inverse(Quaternion rotation) => new Quaternion(SN.Quaternion.Inverse(rotation.q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion rotation, Vector3 v) => new Vector3(SN.Vector3.Transform(v.Numerics, rotation.q));

        // Read back in 0..360; looking straight up or down, z is 0 and y carries the whole turn.
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
                double x = Math.Atan2(-f.y, Math.Sqrt(f.x * f.x + f.z * f.z));
                bool straight = Math.Abs(f.y) > 0.99999f;
                double y = straight ? Math.Atan2(-r.z, r.x) : Math.Atan2(f.x, f.z);
                double z = straight ? 0 : Math.Atan2(r.y, u.y);
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        static float Degrees(double radians)
        {
            double d = (radians * 180 / Math.PI + 360) % 360;
            return d > 359.9999 ? 0 : (float)d;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider == null ? null : collider.transform;
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, null, "Floor", "Wall", "Ceiling" };
        int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(origin, direction, Vector3.zero, out hitInfo, maxDistance, layerMask);

        // The box's centre travels as a ray against every box grown by the half extents.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo,
            Quaternion orientation, float maxDistance, int layerMask) =>
            Cast(center, direction, halfExtents, out hitInfo, maxDistance, layerMask);

        /// <summary>
        /// BoxCast does not use its orientation here, so the cast box stays axis-aligned, while
        /// Unity turns it by that orientation.
        /// </summary>
        static bool Cast(Vector3 origin, Vector3 direction, Vector3 grow, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var d = direction.normalized;
            if (d.magnitude == 0) return false;
            // Only the object's own activeSelf is checked, so a box under an inactive parent is
            // still hit. Unity skips colliders that are not active in the hierarchy.
            foreach (var box in GameObject.all.Where(g => g.activeSelf && (layerMask & 1 << g.layer) != 0)
                         .Select(g => g.GetComponent<BoxCollider>()).Where(b => b != null))
            {
                Vector3 half = box.size / 2 + grow, centre = box.transform.position;
                float near = 0, far = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float low = centre[i] - half[i] - origin[i], high = centre[i] + half[i] - origin[i];
                    inside &= low < 0 && high > 0;
                    if (d[i] == 0)
                    {
                        if (low > 0 || high < 0) far = -1;
                        continue;
                    }
                    near = Math.Max(near, Math.Min(low / d[i], high / d[i]));
                    far = Math.Min(far, Math.Max(low / d[i], high / d[i]));
                }
                if (!inside && near <= far && near <= maxDistance && (hitInfo.collider == null || near < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = box };
            }
            return hitInfo.collider != null;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        // There is no renderer: nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    // The host sets this frame's touches and axes.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// An axis that was never set reads 0; Unity throws ArgumentException for an axis that is
        /// not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static float dpi;
    }

    public static class Time
    {
        public static float time, deltaTime;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour { }
}
