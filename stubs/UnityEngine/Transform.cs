// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): Transform and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Local position, rotation and scale under a parent; world values are composed on demand.</summary>
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        protected Transform()
        {
        }

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            // Setter only in this stub, unlike Unity, where localRotation can also be read; read
            // rotation instead.
            set => m_LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 localEulerAngles
        {
            set => m_LocalRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parentField is null ? m_LocalPosition : parentField.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentField is null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField is null ? m_LocalRotation : parentField.rotation * m_LocalRotation;
            set => m_LocalRotation = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>Product of the scales up the hierarchy (approximate under rotation, as in Unity).</summary>
        public Vector3 lossyScale => parentField is null ? m_LocalScale : Vector3.Scale(parentField.lossyScale, m_LocalScale);

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = m_LocalRotation * Vector3.Scale(m_LocalScale, position) + m_LocalPosition;
            return parentField is null ? p : parentField.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            if (parentField is not null)
                position = parentField.InverseTransformPoint(position);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (position - m_LocalPosition), m_LocalScale);
        }

        /// <summary>Rotation only, no scale.</summary>
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public Transform parent => parentField;

        /// <summary>Activation changes that follow from the move call OnEnable/OnDisable.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (destroyed)
                return;
            if (!parent)
                parent = null;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            bool wasActive = go.activeInHierarchy;
            AttachTo(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = parent is null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            if (wasActive != go.activeInHierarchy)
                go.SyncTree();
        }

        /// <summary>Re-links without touching local values or sending messages.</summary>
        internal void AttachTo(Transform parent)
        {
            parentField?.children.Remove(this);
            parentField = parent;
            parent?.children.Add(this);
        }

        public int childCount => children.Count;

        /// <summary>Over a snapshot, so children may be destroyed or moved while iterating.</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        static Vector3 Divide(Vector3 v, Vector3 scale)
        {
            return new Vector3(scale.x == 0 ? 0 : v.x / scale.x, scale.y == 0 ? 0 : v.y / scale.y, scale.z == 0 ? 0 : v.z / scale.z);
        }
    }

    /// <summary>Anchors sit at the parent's centre, so anchoredPosition is localPosition's x and y.</summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => m_SizeDelta = value;
        }

        public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
    }
}
