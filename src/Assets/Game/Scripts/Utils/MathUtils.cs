/*
 * Intersects a line with a plane.
 */
using UnityEngine;

namespace LorvaTor {
    public static class MathUtils {
        public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineDirection, Vector3 planeNormal, Vector3 planePoint) {
            intersection = Vector3.zero;
            var denominator = Dot(lineDirection, planeNormal);
            // A zero dot product means the line runs parallel to the plane, so there is no single
            // point, and intersection stays zero.
            if(denominator == 0) {
                return false;
            }
            // The distance is the line parameter. Example: point (0,5,0), direction (0,-1,0),
            // plane through the origin with normal (0,1,0): (-5)/(-1) = 5, which gives (0,0,0).
            var distance = Dot(planePoint - linePoint, planeNormal) / denominator;
            intersection = linePoint + lineDirection * distance;
            return true;
        }

        private static float Dot(Vector3 a, Vector3 b) {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }
}
