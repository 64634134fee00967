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

        public static implicit operator int(LayerMask mask) => mask.value;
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

        /// <summary>A world direction or point turned into the box's unrotated frame.</summary>
        internal Vector2 ToLocal(Vector2 world, bool isPoint = true)
        {
            Vector3 relative = isPoint ? (Vector3)world - Center : (Vector3)world;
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
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// Casts against every active, enabled Collider2D of the world. A zero direction is a point
        /// query at origin. Of hits at the same distance the one nearest the viewer (lowest z) wins.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = default;
            float bestZ = float.PositiveInfinity;
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.isActiveAndEnabled || (layerMask & (1 << collider.gameObject.layer)) == 0
                    || !TryHit(collider, origin, direction, distance, out float hitDistance))
                {
                    continue;
                }
                float z = collider.transform.position.z;
                if (best.collider == null || hitDistance < best.distance || (hitDistance == best.distance && z < bestZ))
                {
                    best = new RaycastHit2D { collider = collider, point = origin + direction * hitDistance, distance = hitDistance };
                    bestZ = z;
                }
            }
            return best;
        }

        private static bool TryHit(Collider2D collider, Vector2 origin, Vector2 direction, float distance, out float hitDistance)
        {
            hitDistance = 0f;
            if (direction.magnitude < 1e-6f)
            {
                return collider.OverlapPoint(origin);
            }
            direction /= direction.magnitude;
            Vector2 start = collider.ToLocal(origin);
            Vector2 dir = collider.ToLocal(direction, false);
            Vector2 half = collider.HalfSize;
            float enter = 0f;
            float exit = distance;
            for (int axis = 0; axis < 2; axis++)
            {
                float s = axis == 0 ? start.x : start.y;
                float d = axis == 0 ? dir.x : dir.y;
                float h = axis == 0 ? half.x : half.y;
                if (Math.Abs(d) < 1e-9f)
                {
                    if (Math.Abs(s) > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - s) / d;
                float t2 = (h - s) / d;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            hitDistance = enter;
            return enter <= exit;
        }
    }
}
