// Stand-in for UnityEngine.Transform: place, turn and size in a parent-child tree
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> vChildren = new List<Transform>();
        Transform curParent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Stub-only helper with no Unity counterpart: this transform takes over the other's pose,
        /// its slot in the parent's child list and its child list itself, which both then share.
        /// </summary>
        internal void copyPlace(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
            curParent = other.curParent;
            if (curParent != null)
            {
                curParent.vChildren[curParent.vChildren.IndexOf(other)] = this;
            }
            vChildren = other.vChildren;
            foreach (Transform c in vChildren)
            {
                c.curParent = this;
            }
        }

        public Transform parent
        {
            get { return curParent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, curParent))
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool before = go.activeInHierarchy;
            if (curParent != null)
            {
                curParent.vChildren.Remove(this);
            }
            curParent = p;
            if (p != null)
            {
                p.vChildren.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
            }
            if (before != go.activeInHierarchy)
            {
                UnityLoop.activationChanged(go, !before);
            }
        }

        static float div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public int childCount
        {
            get { return vChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return vChildren[index];
        }

        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.vChildren)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                // Unlike Unity, whose Find returns null for a missing child, here a missing path
                // part under a placeholder object is made as a new blank placeholder child, so a
                // path through placeholders never comes back null.
                if (next == null && cur.go.bPlaceholder)
                {
                    GameObject blank = new GameObject(part);
                    blank.bPlaceholder = true;
                    blank.transform.SetParent(cur, false);
                    next = blank.transform;
                }
                if (next == null)
                {
                    return null;
                }
                cur = next;
            }
            return cur;
        }

        public IEnumerator GetEnumerator()
        {
            return vChildren.ToArray().GetEnumerator();
        }

        public Vector3 position
        {
            get { return curParent == null ? localPosition : curParent.TransformPoint(localPosition); }
            set { localPosition = curParent == null ? value : curParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return curParent == null ? localRotation : curParent.rotation * localRotation; }
            set { localRotation = curParent == null ? value : Quaternion.Inverse(curParent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return curParent == null ? localScale : Vector3.Scale(curParent.lossyScale, localScale); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return curParent == null ? inParent : curParent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = curParent == null ? p : curParent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(div(v.x, localScale.x), div(v.y, localScale.y), div(v.z, localScale.z));
        }

        public void Translate(float x, float y, float z)
        {
            position += rotation * new Vector3(x, y, z);
        }

    }
}
