// Stand-in for Unity's art assets (UnityEngine.Texture, Texture2D, Sprite, Material, Shader, Bounds).
// There is no art here: a texture is a blank of a given size, a blank sprite covers 100x100 pixels
// at 100 pixels per unit (1x1 units), and nothing is drawn.

namespace UnityEngine
{
    public class Texture : Object
    {
        private readonly int _width;
        private readonly int _height;

        protected Texture(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public virtual int width
        {
            get { return _width; }
        }

        public virtual int height
        {
            get { return _height; }
        }
    }

    public class Texture2D : Texture
    {
        private Texture2D() : this(100, 100)
        {
        }

        public Texture2D(int width, int height) : base(width, height)
        {
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit;

        private Sprite() : this(null, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f)
        {
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            _texture = texture;
            _rect = rect;
            _pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            _pixelsPerUnit = pixelsPerUnit;
        }

        /// <summary>A sprite showing the given pixels of a texture; the pivot is relative to the rect.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(texture, rect, pivot, 100f);
        }

        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                    _texture = new Texture2D((int)_rect.xMax, (int)_rect.yMax) { name = name };
                return _texture;
            }
        }

        public Rect rect
        {
            get { return _rect; }
        }

        /// <summary>The pivot in pixels from the rect's corner.</summary>
        public Vector2 pivot
        {
            get { return _pivot; }
        }

        public float pixelsPerUnit
        {
            get { return _pixelsPerUnit; }
        }

        /// <summary>The sprite's extent in world units, around its pivot.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = _rect.size / _pixelsPerUnit;
                Vector2 center = (_rect.size / 2f - _pivot) / _pixelsPerUnit;
                return new Bounds(center, size);
            }
        }
    }

    public class Shader : Object
    {
        private Shader()
        {
        }

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Shader shader { get; set; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
    }
}
