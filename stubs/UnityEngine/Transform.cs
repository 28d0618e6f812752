// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Place and scale of a GameObject in its parent; no rotation. A point p of this space is at
    /// position + p scaled by the localScales of this transform and its ancestors.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                var offset = value - parentTransform.position;
                var scale = parentTransform.WorldScale();
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        /// <summary>
        /// Setting it keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var scale = WorldScale();
            return position + new Vector3(point.x * scale.x, point.y * scale.y, point.z * scale.z);
        }

        private Vector3 WorldScale()
        {
            var scale = localScale;
            for (var t = parentTransform; t != null; t = t.parentTransform)
            {
                scale = new Vector3(scale.x * t.localScale.x, scale.y * t.localScale.y, scale.z * t.localScale.z);
            }
            return scale;
        }
    }
}
