// Stand-in for UnityEngine.Transform: the position, rotation and scale of an object in its
// hierarchy. Enumerating a transform gives its children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Vector3 m_LocalPosition;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;
        private Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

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

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;

        /// <summary>Moves the transform to that place among its parent's children.</summary>
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            m_Parent.children.Remove(this);
            m_Parent.children.Insert(Math.Min(index, m_Parent.children.Count), this);
        }

        public Transform GetChild(int index) => children[index];

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>The object's x axis in the world.</summary>
        public Vector3 right => rotation * Vector3.right;

        /// <summary>The object's y axis in the world.</summary>
        public Vector3 up => rotation * Vector3.up;

        /// <summary>The scale in the world, parents' scales multiplied in (rotation ignored).</summary>
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        /// <summary>A point of this object's space in world space.</summary>
        public Vector3 TransformPoint(Vector3 position) => localToWorldMatrix.MultiplyPoint3x4(position);

        /// <summary>Turns the transform about the axis (in its own space) by that many degrees.</summary>
        public void Rotate(Vector3 axis, float angle) => m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == m_Parent) return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            m_Parent?.children.Remove(this);
            m_Parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Engine.SyncHierarchy(gameObject);
        }

        /// <summary>The child of that name, or along that path of names ("a/b"); null if none.</summary>
        public Transform Find(string n)
        {
            Transform found = this;
            foreach (string childName in n.Split('/'))
            {
                found = found.children.Find(c => c.name == childName);
                if (found == null) return null;
            }
            return found;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        internal void CopyPose(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }

        /// <summary>Takes the place of another transform of the same object (a RectTransform
        /// replacing the Transform).</summary>
        internal void Replace(Transform other)
        {
            CopyPose(other);
            m_Parent = other.m_Parent;
            children.AddRange(other.children);
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(other)] = this;
            foreach (Transform child in children) child.m_Parent = this;
        }
    }
}
