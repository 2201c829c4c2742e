// Stand-in for the Unity engine: Transform (parent chain, local and world pose) and RectTransform. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 position
        {
            get => parentField == null ? m_LocalPosition : parentField.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? m_LocalRotation : parentField.rotation * m_LocalRotation;
            set => m_LocalRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        /// <summary>
        /// A per-axis product of the local scales up the chain that ignores rotation, whereas
        /// Unity's lossyScale also reflects skew from rotated, scaled parents.
        /// </summary>
        public Vector3 lossyScale => parentField == null ? m_LocalScale : Vector3.Scale(parentField.lossyScale, m_LocalScale);

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalRotation.eulerAngles;
            set => m_LocalRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform root => parentField == null ? this : parentField.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Setting keeps the world pose, like SetParent(value, true).</summary>
        public Transform parent
        {
            get => parentField;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_LocalScale = p == null ? scale : Divide(scale, p.lossyScale);
            }
            Engine.Refresh(gameObject);
        }

        /// <summary>
        /// Does nothing on a root object in this stub, whereas Unity moves a root transform to the
        /// top of its scene's root list.
        /// </summary>
        public void SetAsFirstSibling()
        {
            if (parentField != null)
            {
                parentField.children.Remove(this);
                parentField.children.Insert(0, this);
            }
        }

        /// <summary>Direct children by name, active or not; "a/b" walks down a path.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return parentField == null ? v : parentField.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentField == null ? p : parentField.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition), m_LocalScale);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : TransformDirection(translation);

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

        public void Translate(Vector3 translation, Transform relativeTo) =>
            position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation;

        public void Translate(float x, float y, float z, Transform relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
            }
            else
            {
                rotation = Quaternion.Euler(eulers) * rotation;
            }
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            }
            else
            {
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            }
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(d, worldUp);
            }
        }

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        internal void ReplaceWith(Transform t)
        {
            t.go = go;
            t.m_LocalPosition = m_LocalPosition;
            t.m_LocalRotation = m_LocalRotation;
            t.m_LocalScale = m_LocalScale;
            t.parentField = parentField;
            t.children = children;
            if (parentField != null)
            {
                parentField.children[parentField.children.IndexOf(this)] = t;
            }
            children.ForEach(c => c.parentField = t);
            go.components[0] = t;
            go.transformField = t;
            destroyed = true;
        }
    }

    /// <summary>
    /// A Transform whose anchoredPosition is its local x and y. Made by new GameObject(name,
    /// typeof(RectTransform)) or AddComponent&lt;RectTransform&gt;() (which replaces the Transform).
    /// </summary>
    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Always equals the local x and y in this stub, with no anchors, pivot or size, whereas
        /// Unity measures it from the anchor reference point, so it matches localPosition only when
        /// that point sits on the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
