// Stand-in for the Unity engine: Transform and RectTransform, a tree of local positions, rotations and scales.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform myParent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localRotation = other.localRotation;
            localScale = other.localScale;
            if (this is RectTransform r && other is RectTransform o) r.anchoredPosition = o.anchoredPosition;
        }

        // A RectTransform that replaces a plain Transform takes its place in the tree.
        internal void TakeOver(Transform old)
        {
            CopyFrom(old);
            myParent = old.myParent;
            if (myParent != null) myParent.children[myParent.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform child in children) child.myParent = this;
            old.children.Clear();
        }

        public Transform parent
        {
            get { return myParent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == myParent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            myParent?.children.Remove(this);
            myParent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (wasActive != gameObject.activeInHierarchy) EngineLoop.HierarchyActiveChanged(gameObject, !wasActive);
        }

        public Transform root => myParent == null ? this : myParent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetAsLastSibling()
        {
            if (myParent == null) return;
            myParent.children.Remove(this);
            myParent.children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToArray())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>
        /// Scales multiply per axis and ignore rotations, so under a rotated parent with uneven
        /// scale this differs from Unity's lossyScale, which is read from the world matrix.
        /// </summary>
        public Vector3 lossyScale => myParent == null ? localScale : Vector3.Scale(myParent.lossyScale, localScale);

        public Vector3 position
        {
            get { return myParent == null ? localPosition : myParent.position + myParent.rotation * Vector3.Scale(myParent.lossyScale, localPosition); }
            set
            {
                if (myParent == null) { localPosition = value; return; }
                Vector3 p = Quaternion.Inverse(myParent.rotation) * (value - myParent.position);
                Vector3 s = myParent.lossyScale;
                localPosition = new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return myParent == null ? localRotation : myParent.rotation * localRotation; }
            set { localRotation = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
        }

        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
    }
}
