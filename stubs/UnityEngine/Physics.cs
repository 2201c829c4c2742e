// Stand-in for the Unity engine: rigidbodies, colliders, joints, collisions, raycasts, terrain data. No simulation. Not Unity's code.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Values only; nothing moves it.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic, freezeRotation;
        public bool useGravity = true;
        public float mass = 1f;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);

        /// <summary>World axis-aligned bounds.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>Distance along the ray to the surface, or null.</summary>
        internal virtual float? Cast(Ray ray) => null;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds => Renderer.WorldBox(transform, new Bounds(center, size));

        internal override float? Cast(Ray ray)
        {
            // The test runs against bounds, which is the world axis-aligned box around the
            // collider. A rotated box is therefore hit anywhere in that larger enclosing box, not
            // only on the oriented box Unity tests.
            var b = bounds;
            double near = 0, far = double.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                double o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                double d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                double lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                double hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Math.Abs(d) < 1e-12)
                {
                    if (o < lo || o > hi)
                    {
                        return null;
                    }
                    continue;
                }
                double t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near > 0 && near <= far ? (float)near : (float?)null;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2 * WorldRadius));

        internal override float? Cast(Ray ray)
        {
            var oc = ray.origin - transform.TransformPoint(center);
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
            float disc = b * b - c;
            if (disc < 0)
            {
                return null;
            }
            float s = (float)Math.Sqrt(disc), t = -b - s;
            return t >= 0 ? t : (float?)null;
        }
    }

    /// <summary>
    /// It keeps the base Cast, which returns null, so Physics.Raycast never reports a hit on it,
    /// whereas Unity raycasts hit mesh colliders. Its bounds are likewise a zero-size box at the
    /// transform's position.
    /// </summary>
    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque, steerAngle;
    }

    /// <summary>Raycasts hit it as an endless plane at its transform's height.</summary>
    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;

        internal override float? Cast(Ray ray)
        {
            float h = transform.position.y - ray.origin.y;
            if (Math.Abs(ray.direction.y) < 1e-9f)
            {
                return null;
            }
            float t = h / ray.direction.y;
            return t >= 0 ? t : (float?)null;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
            // Unity fills contacts from the actual touching points and surface normals. Here there
            // is always exactly one contact, placed at the other collider's transform position
            // with an upward normal.
            contacts = new[] { new ContactPoint { point = other.transform.position, normal = Vector3.up } };
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        /// <summary>
        /// Tests the enabled colliders of active objects (boxes as world boxes, spheres, terrain as
        /// a plane); the nearest hit wins. As in Unity, a collider the ray starts inside is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = default;
            float best = maxDistance;
            bool hit = false;
            foreach (var c in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToArray())
            {
                float? d = c.enabled ? c.Cast(ray) : null;
                if (d.HasValue && d.Value <= best)
                {
                    best = d.Value;
                    hit = true;
                    // The normal is the reversed ray direction for every collider type, not the
                    // surface normal that Unity reports. For a sphere hit away from its centre,
                    // the two differ.
                    hitInfo = new RaycastHit { point = ray.GetPoint(best), distance = best, collider = c, normal = -ray.direction };
                }
            }
            return hit;
        }
    }

    public enum ConfigurableJointMotion
    {
        Locked,
        Limited,
        Free
    }

    public struct JointDrive
    {
        public float positionSpring, positionDamper, maximumForce;
    }

    public struct SoftJointLimit
    {
        public float limit;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, connectedAnchor;
        public Vector3 axis = Vector3.right;
        public bool autoConfigureConnectedAnchor = true;
        public bool enablePreprocessing = true;
    }

    public class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion = ConfigurableJointMotion.Free, angularYMotion = ConfigurableJointMotion.Free,
            angularZMotion = ConfigurableJointMotion.Free;
        public Vector3 secondaryAxis = Vector3.up;
        public JointDrive yDrive;
        public SoftJointLimit linearLimit, lowAngularXLimit, highAngularXLimit, angularYLimit, angularZLimit;
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
    }

    public struct TreeInstance
    {
        /// <summary>Normalised 0..1 within the terrain.</summary>
        public Vector3 position;
    }

    public class TerrainData : Object
    {
        TreeInstance[] trees = new TreeInstance[0];

        public Vector3 size = new Vector3(1000, 600, 1000);

        public TreeInstance[] treeInstances
        {
            get => (TreeInstance[])trees.Clone();
            set => trees = (TreeInstance[])value.Clone();
        }

        public int treeInstanceCount => trees.Length;
        public TreeInstance GetTreeInstance(int index) => trees[index];
    }
}
