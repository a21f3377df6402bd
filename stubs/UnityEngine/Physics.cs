// Stand-in for the Unity engine: ray casts against plain box colliders, and the camera's rays.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>
        /// The nearest collider of an active scene object whose layer is in the mask; a ray that
        /// starts inside a collider does not hit it.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            foreach (GameObject obj in Host.objects.Where(o => o.inScene && (layerMask & 1 << o.layer) != 0 && o.activeInHierarchy))
            {
                foreach (Collider collider in obj.components.OfType<Collider>())
                {
                    if (collider.Hit(ray, out float distance, out Vector3 normal) && distance <= nearest)
                    {
                        nearest = distance;
                        hitInfo = new RaycastHit { collider = collider, point = ray.origin + ray.direction * distance, normal = normal };
                    }
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) => Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
    }

    /// <summary>
    /// The one shape the scenes use: a box of size around its object's centre, turned and scaled
    /// with it.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Hit(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 scale = transform.lossyScale;
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 origin = Vector3.Div(inverse * (ray.origin - transform.position), scale);
            Vector3 direction = Vector3.Div(inverse * ray.direction, scale);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                // Where the ray crosses the two faces square to this axis.
                float a = (-size[i] / 2 - origin[i]) / direction[i], b = (size[i] / 2 - origin[i]) / direction[i];
                if (Math.Min(a, b) > near)
                {
                    near = Math.Min(a, b);
                    axis = i;
                }
                far = Math.Min(far, Math.Max(a, b));
            }
            var face = new Vector3();
            face[axis] = -Math.Sign(direction[axis]);
            normal = (transform.rotation * Vector3.Div(face, scale)).normalized;
            distance = near;
            return near <= far && near >= 0;
        }
    }

    /// <summary>
    /// A 60-degree view over a 1280 by 720 screen, looking along its own z axis.
    /// </summary>
    public class Camera : Component
    {
        const float width = 1280, height = 720;
        static readonly float tan = (float)Math.Tan(Math.PI / 6);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var view = new Vector3((pos.x / width * 2 - 1) * tan * width / height, (pos.y / height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * view);
        }

        /// <summary>
        /// The screen point over a world point; z is its depth, negative behind the camera.
        /// </summary>
        internal Vector3 ScreenPoint(Vector3 world)
        {
            Vector3 view = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            return new Vector3((view.x / view.z / (tan * width / height) + 1) / 2 * width, (view.y / view.z / tan + 1) / 2 * height, view.z);
        }
    }
}
