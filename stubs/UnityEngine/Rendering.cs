// Stand-in for the Unity engine: renderers, camera projection, canvas, textures and sprites. Nothing is drawn. Not Unity's code.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        /// <summary>Local box of the mesh; center 0, size 1 unless set.</summary>
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

        /// <summary>World axis-aligned box around localBounds as placed by the transform.</summary>
        public Bounds bounds => WorldBox(transform, localBounds);

        internal static Bounds WorldBox(Transform t, Bounds local)
        {
            Bounds b = default;
            for (int i = 0; i < 8; i++)
            {
                var e = local.extents;
                var corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                var p = t.TransformPoint(corner);
                if (i == 0)
                {
                    b = new Bounds(p, Vector3.zero);
                }
                b.Encapsulate(p);
            }
            return b;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = { Vector3.zero, Vector3.forward };

        public float startWidth = 1f, endWidth = 1f;

        public int positionCount
        {
            get => points.Length;
            set => Array.Resize(ref points, value);
        }

        /// <summary>Sets up to positionCount points, as Unity does.</summary>
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
        public Vector3 GetPosition(int index) => points[index];

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    /// <summary>
    /// ParticleSystem has no members in this stub, so nothing plays or emits, unlike Unity's
    /// ParticleSystem with its Play, Stop and modules.
    /// </summary>
    public class ParticleSystem : Component
    {
    }

    /// <summary>
    /// A plain projection from the camera's pose: orthographic (orthographicSize) or perspective
    /// (fieldOfView), on a Screen.width × Screen.height screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        /// <summary>
        /// Read-only in this stub and always the full screen's ratio, whereas Unity's aspect can be
        /// set and follows the camera's viewport rect.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => Engine.objects.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault(c => c.enabled);

        float HalfHeight(float depth) => orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            var local = new Vector3((p.x - 0.5f) * 2f * h * aspect, (p.y - 0.5f) * 2f * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z);
            return new Vector3((local.x / (h * aspect) * 0.5f + 0.5f) * Screen.width, (local.y / h * 0.5f + 0.5f) * Screen.height, local.z);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
    }

    /// <summary>
    /// Keeps only width and height with no pixel data, unlike Unity's Texture2D.
    /// </summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
    }
}
