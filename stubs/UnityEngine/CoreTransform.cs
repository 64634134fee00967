// Stand-in for the Unity engine's Transform hierarchy (UnityEngine), not the engine itself.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Local position, rotation and scale relative to the parent; world values are composed
    /// through the parent chain (scale per axis, as lossyScale).
    /// </summary>
    public class Transform : Component
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 position
        {
            get => _parent is null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent is null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public int childCount => _children.Count;

        internal IReadOnlyList<Transform> Children => _children;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException, where Unity throws
        /// a UnityException.
        /// </summary>
        public Transform GetChild(int index) => _children[index];

        /// <summary>
        /// Keeps the world position, rotation and scale when asked, else the local values. A root
        /// object keeps the scene of the hierarchy it leaves; moving under an inactive parent
        /// disables its behaviours.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _parent))
            {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasLive = gameObject.Live;
            if (parent is null)
            {
                gameObject.Scene = Root().gameObject.Scene;
            }
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                _localScale = parent is null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            if (wasLive != gameObject.Live)
            {
                EngineLoop.RefreshTree(gameObject);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent is null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = _parent is null ? point : _parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(_localRotation) * (local - _localPosition), _localScale);
        }

        /// <summary>Moves along the transform's own axes, as Unity's default Space.Self.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        internal Transform Root() => _parent is null ? this : _parent.Root();

        /// <summary>A replacement Transform type (RectTransform) takes the place of the old one.</summary>
        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            _parent = old._parent;
            if (!(_parent is null))
            {
                _parent._children[_parent._children.IndexOf(old)] = this;
            }
            foreach (Transform child in old._children)
            {
                child._parent = this;
                _children.Add(child);
            }
        }

        internal void AttachClone(Transform parent)
        {
            _parent = parent;
            parent._children.Add(this);
        }

        internal void Unlink() => _parent?._children.Remove(this);

        internal void CopyLocal(Transform source)
        {
            _localPosition = source._localPosition;
            _localRotation = source._localRotation;
            _localScale = source._localScale;
        }

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Ratio(a.x, b.x), Ratio(a.y, b.y), Ratio(a.z, b.z));

        private static float Ratio(float a, float b) => b == 0f ? 0f : a / b;
    }
}
