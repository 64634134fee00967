// Stand-in for the Unity engine's 2D physics queries and layers (UnityEngine), not the engine itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> _layerNames = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
        };

        public int value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>
        /// Unity's built-in layers; any other name is the project's own layer and gets the next
        /// free user layer (8 and up) the first time it is asked for.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int layer = _layerNames.IndexOf(layerName);
            if (layer < 0)
            {
                layer = _layerNames.Count;
                _layerNames.Add(layerName);
            }
            return layer;
        }
    }

    /// <summary>
    /// A 2D box on the transform's plane: offset and size are scaled by lossyScale and turned by
    /// the rotation; bounds has no depth and sits at the transform's z, as in Unity.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Bounds bounds
        {
            get
            {
                Vector2 half = HalfSize;
                Vector3 axisX = transform.rotation * new Vector3(half.x, 0f, 0f);
                Vector3 axisY = transform.rotation * new Vector3(0f, half.y, 0f);
                Vector3 extents = new Vector3(Math.Abs(axisX.x) + Math.Abs(axisY.x), Math.Abs(axisX.y) + Math.Abs(axisY.y), 0f);
                return new Bounds(Center, extents * 2f);
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Vector2 local = ToLocal(point);
            Vector2 half = HalfSize;
            return Math.Abs(local.x) <= half.x && Math.Abs(local.y) <= half.y;
        }

        internal abstract Vector2 Size { get; }

        internal Vector3 Center
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + transform.rotation * new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
                center.z = transform.position.z;
                return center;
            }
        }

        internal Vector2 HalfSize
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Math.Abs(Size.x * scale.x) / 2f, Math.Abs(Size.y * scale.y) / 2f);
            }
        }

        /// <summary>A world point turned into the box's unrotated frame.</summary>
        internal Vector2 ToLocal(Vector2 world)
        {
            Vector3 relative = (Vector3)world - Center;
            relative.z = 0f;
            return Quaternion.Inverse(transform.rotation) * relative;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size => size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// The project casts with a zero direction only, a point query at origin: the active, enabled
        /// Collider2D of the world under it; of several the one nearest the viewer (lowest z) wins.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D best = default;
            float bestZ = float.PositiveInfinity;
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.isActiveAndEnabled || (DefaultRaycastLayers & (1 << collider.gameObject.layer)) == 0
                    || !collider.OverlapPoint(origin))
                {
                    continue;
                }
                float z = collider.transform.position.z;
                if (best.collider == null || z < bestZ)
                {
                    best = new RaycastHit2D { collider = collider };
                    bestZ = z;
                }
            }
            return best;
        }
    }
}
