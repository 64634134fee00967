// Stand-in for the Unity engine's renderers, sprites and materials (UnityEngine), not the engine itself.
// Nothing is drawn: the components keep the values the scripts set and read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _sharedMaterial;

        public bool enabled = true;
        public int sortingOrder;

        /// <summary>
        /// Like Unity, reading it gives this renderer its own copy of the shared material the first
        /// time (also in a clone made by Instantiate); assigning makes the value this renderer's own.
        /// </summary>
        public Material material
        {
            get
            {
                if (_sharedMaterial == null || _sharedMaterial.Owner != this)
                {
                    _sharedMaterial = _sharedMaterial == null
                        ? new Material(Shader.Find("Sprites/Default"))
                        : new Material(_sharedMaterial);
                    _sharedMaterial.Owner = this;
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                value.Owner = this;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite _sprite;

        public Color color = Color.white;
        public bool flipX;

        /// <summary>Assigning a sprite resets size to the sprite's size, as the simple draw mode does.</summary>
        public Sprite sprite
        {
            get => _sprite;
            set
            {
                _sprite = value;
                if (value != null)
                {
                    size = value.bounds.size;
                }
            }
        }

        public Vector2 size { get; set; }
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }

        /// <summary>Local bounds in world units: rect size over pixels per unit, placed around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 pivotOffset = new Vector3(pivot.x / pixelsPerUnit, pivot.y / pixelsPerUnit, 0f);
                return new Bounds(size / 2f - pivotOffset, size);
            }
        }

        /// <summary>pivot is normalized (0..1 of the rect), as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                rect = rect,
                pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
            };
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> _propertyIds = new Dictionary<string, int>();

        private Shader()
        {
        }

        /// <summary>Every name finds a shader; the same name gives the same shader.</summary>
        public static Shader Find(string name)
        {
            if (!_shaders.TryGetValue(name, out Shader shader))
            {
                shader = new Shader { name = name };
                _shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            lock (_propertyIds)
            {
                if (!_propertyIds.TryGetValue(name, out int id))
                {
                    id = _propertyIds.Count + 1;
                    _propertyIds[name] = id;
                }
                return id;
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            _floats = new Dictionary<int, float>(source._floats);
        }

        public Shader shader { get; set; }

        internal Renderer Owner { get; set; }

        public void SetFloat(int nameID, float value)
        {
            _floats[nameID] = value;
        }

        /// <summary>A property never set reads 0.</summary>
        public float GetFloat(int nameID) => _floats.TryGetValue(nameID, out float value) ? value : 0f;
    }
}
