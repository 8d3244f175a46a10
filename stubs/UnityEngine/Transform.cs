// Stand-in for the Unity engine (a host program, not rebuilt here): Transform (parent, children, Find by
// path including inactive children, position from the parent chain; rotation is only kept, never applied)
// and RectTransform (every transform here is one, so UI lookups never get null).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPositionField = Vector3.zero;
        internal Vector3 localScaleField = Vector3.one;
        internal Quaternion rotationField = Quaternion.identity;

        internal Transform()
        {
        }

        internal Vector3 LossyScale()
        {
            Vector3 s = localScaleField;
            for (Transform t = parentField; t != null; t = t.parentField)
            {
                s = new Vector3(s.x * t.localScaleField.x, s.y * t.localScaleField.y, s.z * t.localScaleField.z);
            }
            return s;
        }

        static float SafeDivide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Vector3 position
        {
            get
            {
                if (parentField == null)
                {
                    return localPositionField;
                }
                // World position is the parent's world position plus the local position times the
                // parent chain's product scale, with no rotation, while Unity also applies
                // rotation; e.g. parent at (10, 0, 0) with scale 2 and local (3, 0, 0) gives (16,
                // 0, 0).
                Vector3 p = parentField.position;
                Vector3 s = parentField.LossyScale();
                return new Vector3(p.x + s.x * localPositionField.x, p.y + s.y * localPositionField.y, p.z + s.z * localPositionField.z);
            }
            set
            {
                if (parentField == null)
                {
                    localPositionField = value;
                    return;
                }
                Vector3 p = parentField.position;
                Vector3 s = parentField.LossyScale();
                localPositionField = new Vector3(SafeDivide(value.x - p.x, s.x), SafeDivide(value.y - p.y, s.y), SafeDivide(value.z - p.z, s.z));
            }
        }

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Quaternion rotation
        {
            get { return rotationField; }
            set { rotationField = value; }
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentField))
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.parentField)
            {
                if (ReferenceEquals(t, this))
                {
                    throw new UnityException("Cannot make '" + name + "' a child of itself or of its own child.");
                }
            }
            bool wasLive = World.IsLive(ownerObject);
            Vector3 worldPosition = position;
            Vector3 worldScale = LossyScale();
            if (parentField != null)
            {
                World.RemoveRef(parentField.children, this);
            }
            parentField = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                Vector3 parentScale = parent == null ? Vector3.one : parent.LossyScale();
                localScaleField = new Vector3(SafeDivide(worldScale.x, parentScale.x), SafeDivide(worldScale.y, parentScale.y), SafeDivide(worldScale.z, parentScale.z));
            }
            bool nowLive = World.IsLive(ownerObject);
            if (wasLive && !nowLive)
            {
                World.Deactivate(ownerObject);
            }
            else if (!wasLive && nowLive)
            {
                World.Activate(ownerObject);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.ownerObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public void Translate(float x, float y, float z)
        {
            // Moves along world axes with rotation ignored, while Unity's default moves along the
            // object's own axes; the two agree only when the world rotation is identity.
            position = position + new Vector3(x, y, z);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// These are independent plain fields here, while in Unity setting offsetMin or offsetMax
        /// changes anchoredPosition and sizeDelta.
        /// </summary>
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        internal RectTransform()
        {
        }

        // Anchors are taken as centred on the parent: the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionField.x, localPositionField.y); }
            set { localPositionField = new Vector3(value.x, value.y, localPositionField.z); }
        }
    }
}
