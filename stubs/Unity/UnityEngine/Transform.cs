// Stand-in for UnityEngine.Transform: the parent/child tree, with positions, rotation and scale
// kept as plain values (a world position is the sum of the local ones; nothing is rendered).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parent_transform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return parent_transform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parent_transform == null ? this : parent_transform.root; }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parent_transform)
            {
                return;
            }
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            if (parent_transform != null)
            {
                parent_transform.children.Remove(this);
            }
            parent_transform = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            bool now = go.activeInHierarchy;
            if (was != now)
            {
                Engine.ChangeActivation(go, now);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parent_transform == null ? 0 : parent_transform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parent_transform != null)
            {
                parent_transform.children.Remove(this);
                parent_transform.children.Insert(System.Math.Min(index, parent_transform.children.Count), this);
            }
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                child.parent = null;
            }
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parent_transform)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Finds a child by name or by a relative path "a/b", active or not.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part && !child.destroyed)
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

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public Vector3 position
        {
            get { return parent_transform == null ? localPosition : parent_transform.position + localPosition; }
            set { localPosition = parent_transform == null ? value : value - parent_transform.position; }
        }

        public Quaternion rotation
        {
            get { return parent_transform == null ? localRotation : parent_transform.rotation * localRotation; }
            // The value is stored as the local rotation without removing the parent's rotation,
            // whereas Unity makes the world rotation equal the value.
            set { localRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parent_transform == null ? localScale : Vector3.Scale(parent_transform.lossyScale, localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get { return Matrix4x4.TRS(position, rotation, lossyScale); }
        }

        public void Translate(Vector3 translation)
        {
            localPosition += translation;
        }

        public void Rotate(Vector3 eulers)
        {
            // The angles are added to the local Euler angles, whereas Unity multiplies the
            // rotation in.
            localEulerAngles += eulers;
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            // Every Rotate overload ignores relativeTo and turns in local space, unlike Unity,
            // which can turn in world space.
            localEulerAngles += eulers;
        }

        public void Rotate(float x, float y, float z)
        {
            Rotate(new Vector3(x, y, z));
        }

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            Rotate(new Vector3(x, y, z));
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis * angle);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Rotate(axis * angle);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            // worldUp is ignored in both overloads that take it, so roll always ends at 0, unlike
            // Unity, which aligns the up axis with it.
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0)
            {
                rotation = Quaternion.LookRotation(d);
            }
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            LookAt(worldPosition);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            // Only the position offset is applied, whereas Unity also applies the transform's
            // rotation and scale, so points come out differently once those are set.
            return position + p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            return p - position;
        }

        public Vector3 TransformDirection(Vector3 d)
        {
            // The direction comes back unchanged, whereas Unity rotates it by the world rotation.
            return d;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
