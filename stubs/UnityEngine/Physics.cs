// Stand-ins for Unity's physics types. There is no simulation: rigidbodies keep the state the code sets,
// collision and trigger messages are never sent by the stand-in, and Physics.Raycast tests a ray against
// the enabled sphere and box colliders.
namespace UnityEngine
{
    /// <summary>
    /// Raycast keeps the nearest collider hit within maxDistance whose layer bit is in the mask;
    /// boxes are tested by clipping the ray, taken into local space, against each axis slab, and
    /// spheres by the ray-sphere quadratic.
    /// </summary>
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool detectCollisions = true;
        public Vector3 velocity;

    }

    public abstract class Collider : Component
    {
        public bool enabled = true;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public abstract Bounds bounds { get; }

        internal abstract bool Intersect(Ray ray, out float distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            // The box is not rotated here, so the bounds of a rotated collider can be smaller than
            // Unity's world-space box enclosing it.
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] * 0.5f;
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -half || o[i] > half)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-half - o[i]) / d[i];
                float t2 = (half - o[i]) / d[i];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            // A ray that starts inside the box gets a hit at distance zero, whereas Unity's
            // raycast doesn't detect colliders that contain its origin.
            if (tMax < Mathf.Max(tMin, 0f))
            {
                return false;
            }
            distance = Mathf.Max(tMin, 0f) * ray.direction.magnitude;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        private float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius())); }
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius();
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0f)
            {
                return false;
            }
            // From inside the sphere the far intersection is reported, while Unity ignores
            // colliders that contain the ray origin.
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f)
            {
                t = -b + Mathf.Sqrt(disc);
            }
            if (t < 0f)
            {
                return false;
            }
            distance = t;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), new Vector3(2f * radius, height, 2f * radius)); }
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public class MeshCollider : Collider
    {
        public override Bounds bounds
        {
            // The mesh is ignored: the bounds are a box of the object's scale around its position,
            // while Unity uses the mesh's extent.
            get { return new Bounds(transform.position, transform.lossyScale); }
        }

        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;

        public Collision(Collider other, params ContactPoint[] contacts)
        {
            collider = other;
            this.contacts = contacts;
        }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider.attachedRigidbody; }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }
    }

    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Environment" };

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }

    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float d;
                if (c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0 && c.Intersect(ray, out d) && d <= maxDistance && (!hit || d < hitInfo.distance))
                {
                    hit = true;
                    hitInfo.collider = c;
                    hitInfo.distance = d;
                    hitInfo.point = ray.GetPoint(d);
                }
            }
            return hit;
        }
    }
}
