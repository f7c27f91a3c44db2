// Stand-in for UnityEngine (Unity engine): Transform, real TRS hierarchy maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal virtual void CopyLocal(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
        }

        /// <summary>Takes the place of <paramref name="other"/> in the hierarchy (a Transform becoming a RectTransform).</summary>
        internal void CopyFrom(Transform other)
        {
            CopyLocal(other);
            parentTransform = other.parentTransform;
            if (parentTransform != null)
            {
                int i = parentTransform.children.IndexOf(other);
                if (i >= 0) parentTransform.children[i] = this;
            }
            foreach (Transform c in other.children)
            {
                children.Add(c);
                c.parentTransform = this;
            }
            other.children.Clear();
            other.parentTransform = null;
        }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = Quaternion.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPos, localRot, localScl);
                return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index outside 0 to childCount - 1 throws ArgumentOutOfRangeException from the list
        /// here, whereas Unity throws a UnityException instead.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            for (Transform a = p; a != null; a = a.parentTransform)
            {
                if (a == this)
                {
                    Debug.LogError("SetParent: cannot make '" + name + "' a child of its own descendant.");
                    return;
                }
            }
            Vector3 wPos = position;
            Quaternion wRot = rotation;
            Vector3 wScale = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = ReferenceEquals(p, null) || p.destroyed ? null : p;
            if (parentTransform != null) parentTransform.children.Add(this);
            if (worldPositionStays)
            {
                position = wPos;
                rotation = wRot;
                Vector3 ps = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                localScl = new Vector3(Div(wScale.x, ps.x), Div(wScale.y, ps.y), Div(wScale.z, ps.z));
            }
            bool isActive = go.activeInHierarchy;
            if (wasActive != isActive) Engine.ActivationChanged(go, isActive);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            return Unscale(Quaternion.Inverse(localRot) * (q - localPos));
        }

        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 w = localRot * Vector3.Scale(localScl, v);
            return parentTransform == null ? w : parentTransform.TransformVector(w);
        }

        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 q = parentTransform == null ? v : parentTransform.InverseTransformVector(v);
            return Unscale(Quaternion.Inverse(localRot) * q);
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        Vector3 Unscale(Vector3 v)
        {
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(float x, float y, float z)
        {
            position += TransformDirection(new Vector3(x, y, z));
        }

        /// <summary>Rotates about the object's own axes.</summary>
        public void Rotate(Vector3 eulerAngles)
        {
            localRotation = localRot * Quaternion.Euler(eulerAngles);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        /// <summary>This object and its descendants, depth first; inactive branches are skipped unless asked for.</summary>
        internal IEnumerable<GameObject> Preorder(bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            List<Transform> stack = new List<Transform> { this };
            while (stack.Count > 0)
            {
                Transform t = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                yield return t.go;
                for (int i = t.children.Count - 1; i >= 0; i--)
                {
                    Transform c = t.children[i];
                    if (includeInactive || c.go.activeSelf) stack.Add(c);
                }
            }
        }
    }
}
