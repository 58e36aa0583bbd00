// Stand-in for the Unity engine's Transform: the hierarchy and positions. World position is the parent's
// position plus the local position scaled by the parents' scale (rotation angles are kept, not composed).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentField;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localEulerAngles = other.localEulerAngles;
        }

        public Transform parent
        {
            get { return parentField; }
            set
            {
                Vector3 world = position;
                AttachTo(value);
                position = world;
            }
        }

        internal void AttachTo(Transform newParent)
        {
            bool wasActive = gameObject.activeInHierarchy;
            List<Behaviour> before = gameObject.Behaviours(true);
            if (parentField != null) parentField.children.Remove(this);
            parentField = newParent;
            if (newParent != null) newParent.children.Add(this);
            bool isActive = gameObject.activeInHierarchy;
            if (isActive && !wasActive) gameObject.Activate();
            else if (!isActive && wasActive) foreach (Behaviour b in before) b.Deactivated();
        }

        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
            set
            {
                if (parentField == null) { localPosition = value; return; }
                Vector3 scale = parentField.lossyScale, d = value - parentField.position;
                localPosition = new Vector3(d.x / scale.x, d.y / scale.y, d.z / scale.z);
            }
        }
        public Vector3 lossyScale
        {
            get
            {
                return parentField == null ? localScale : Vector3.Scale(localScale, parentField.lossyScale);
            }
        }

        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }

        /// <summary>Finds a child by name, or a descendant by a "a/b" path; inactive children count.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                    if (child.name == part && !child.destroyed) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }
        public Transform FindChild(string path) { return Find(path); }

        /// <summary>
        /// Ignores every rotation in this stub, unlike Unity, where TransformPoint also turns the
        /// point by the world rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) { return position + Vector3.Scale(point, lossyScale); }

        /// <summary>
        /// Adds straight to localPosition, so under a scaled parent the world move is scaled and
        /// rotation is ignored, whereas Unity's default moves by the given distance along the
        /// rotated local axes.
        /// </summary>
        public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
