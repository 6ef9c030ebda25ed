using System;
using UnityEngine;

namespace Assets.Scripts
{
    public static class ExtensionMethods
    {
        // The signed angle from one vector to the other in degrees, counter-clockwise positive.
        public static float AngleBetween(this Vector2 from, Vector2 to)
        {
            return (float)(Math.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180 / Math.PI);
        }
    }
}
