// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): the hierarchy, positions,
// scale and rotation. Every GameObject here carries a RectTransform. Nothing is drawn: a RectTransform
// keeps its layout values without solving them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent || gameObject._destroyed)
                return;
            for (Transform t = newParent; t != null; t = t._parent)
                if (t == this)
                    throw new InvalidOperationException("Cannot parent a transform to its own child");
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = newParent;
            if (newParent != null)
            {
                newParent._children.Add(this);
                if (newParent.gameObject.isAsset)
                    gameObject.isAsset = true;
            }
            GameObject.rootChanged(gameObject, newParent == null);
            if (worldPositionStays)
                position = world;
            PlayerLoop.activationChanged(gameObject, was);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
                throw new UnityException("Transform child out of bounds");
            return _children[index];
        }

        public int GetSiblingIndex()
        {
            // For a root transform this returns 0 every time, and SetSiblingIndex leaves it alone.
            // In Unity, root transforms have their own order among the scene's roots.
            return _parent == null ? 0 : _parent._children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null)
                return;
            _parent._children.Remove(this);
            index = Math.Max(0, Math.Min(index, _parent._children.Count));
            _parent._children.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void DetachChildren()
        {
            foreach (Transform child in _children.ToArray())
                child.SetParent(null);
        }

        /// <summary>
        /// Finds a child by name, or by a path of names separated by '/'. A placeholder supplies the
        /// named child it lacks, as it supplies components (it stands for prefab content unknown here).
        /// </summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                current = current._children.FirstOrDefault(c => c.gameObject.name == part) ?? current.supplyChild(part);
                if (current == null)
                    return null;
            }
            return current;
        }

        private Transform supplyChild(string n)
        {
            if (!gameObject.isPlaceholder || gameObject._destroyed)
                return null;
            var child = new GameObject(n, gameObject.isAsset) { isPlaceholder = true };
            child.transform.SetParent(this, false);
            return child.transform;
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToList().GetEnumerator();
        }

        // space ----------------------------------------------------------------------

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Vector3 InverseTransformDirection(Vector3 d)
        {
            return Quaternion.Inverse(rotation) * d;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }
    }

    public partial class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 max = offsetMax;
                sizeDelta = max - value;
                anchoredPosition = value + Vector2.Scale(sizeDelta, pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 min = offsetMin;
                sizeDelta = value - min;
                anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
            }
        }

        public Rect rect
        {
            // The size is taken from sizeDelta alone. Unity adds the parent's size times
            // (anchorMax - anchorMin), so the two agree only while anchorMin equals anchorMax.
            // With the defaults, a 100 by 100 rect centred on the pivot gives (-50, -50, 100,
            // 100).
            get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); }
        }

        /// <summary>
        /// Unity sets the size along the axis with the anchors taken into account. This stub writes
        /// the size straight into sizeDelta, which gives the same result only when the anchors meet
        /// at one point.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = sizeDelta;
            if (axis == Axis.Horizontal)
                s.x = size;
            else
                s.y = size;
            sizeDelta = s;
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
