/*
 * A UI Image that draws whatever a SpriteRenderer on the same object shows, so sprite-based
 * animations also work under a Canvas. Awake checks whether the root object or any of its children
 * holds a Canvas. Outside a canvas it leaves the SpriteRenderer drawing with a default sprite
 * material. Inside one it hides the renderer and turns the renderer's flips and sprite pivot into
 * RectTransform scale and pivot. Start then picks a SpriteMask or a UI Mask for that context, and
 * Update copies the sprite and color every frame for the quad built in OnPopulateMesh.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace utils.Animations
{

    public class IxtatiaImage : Image
    {
        private SpriteRenderer _spr;
        private SpriteMask _sprMask;
        private Mask _msk;
        private Material _matUI;
        private Material _matSprite;
        private bool _isInCanvas;

        protected override void Awake()
        {
            base.Awake();

            _spr = GetComponent<SpriteRenderer>();
            _sprMask = GetComponent<SpriteMask>();

            // Each instance creates its own material, used as the fallback whenever the object is
            // not under a canvas.
            _matSprite = new Material(Shader.Find("Sprites/Default"));

            var rootGo = gameObject.transform.root.gameObject;
            var canvas = rootGo.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = rootGo.GetComponentInChildren<Canvas>();
            }

            if (canvas != null)
            {
                _isInCanvas = true;
            }
            else
            {
                if (_spr != null)
                {
                    _spr.enabled = true;
                    _spr.sharedMaterial = _matSprite;
                }
                // Returning here leaves _matUI null and skips the flip and pivot conversion,
                // because the SpriteRenderer keeps drawing by itself.
                return;
            }

            _matUI = base.material;

            if (_spr != null)
            {
                _spr.enabled = false;
                // Hiding the renderer stops the sprite from being drawn twice, once by the
                // renderer and once by this Image.
                _spr.sharedMaterial = null;

                var t = GetComponent<RectTransform>();

                var dx = 1.0f;
                var dy = 1.0f;

                if (_spr.flipX)
                {
                    _spr.flipX = false;
                    dx = -1.0f;
                }
                if (_spr.flipY)
                {
                    _spr.flipY = false;
                    dy = -1.0f;
                }

                // Mirroring through negative scale keeps the flip visible after flipX and flipY
                // are cleared, because the UI mesh ignores those renderer flags.
                t.localScale = new Vector3(t.localScale.x * dx, t.localScale.y * dy, t.localScale.z);

                if (_spr.sprite != null)
                {
                    // Converts the pixel pivot to a normalized pivot: pivot 64,32 pixels, 100
                    // pixels per unit and sizeDelta 1.28 by 0.64 give (64/1.28/100, 32/0.64/100) =
                    // (0.5, 0.5).
                    t.pivot = new Vector2(_spr.sprite.pivot.x / t.sizeDelta.x / _spr.sprite.pixelsPerUnit, _spr.sprite.pivot.y / t.sizeDelta.y / _spr.sprite.pixelsPerUnit);
                }
            }
        }

        protected override void Start()
        {
            base.Start();
            _msk = GetComponent<Mask>();
            if (_sprMask != null)
            {
                if (!_isInCanvas)
                {
                    // Outside a canvas, the SpriteMask does the masking, so the renderer is hidden
                    // and any UI Mask is removed.
                    _sprMask.enabled = true;
                    _spr.enabled = false;
                    if (_msk != null)
                    {
                        Destroy(_msk);
                    }

                    return;
                }

                _sprMask.enabled = false;

                if (_msk == null)
                {
                    _msk = gameObject.AddComponent<Mask>();
                }
                // Inside a canvas, the UI Mask replaces the SpriteMask, and the mask graphic is
                // not drawn.
                _msk.showMaskGraphic = false;
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Rect pixelsRect = GetPixelAdjustedRect();
            Vector4 br = new Vector4(pixelsRect.x, pixelsRect.y, pixelsRect.x + pixelsRect.width,
                pixelsRect.y + pixelsRect.height);

            // Takes the sprite's outer UVs, or all zeros when there is no sprite, so the whole
            // sprite always fills the rect whatever the Image type.
            Vector4 uvo = _spr.sprite != null ? DataUtility.GetOuterUV(_spr.sprite) : Vector4.zero;
            Color32 color32 = _spr.color;

            vh.Clear();

            // Vertices go bottom-left, top-left, top-right, bottom-right, which the triangles
            // 0-1-2 and 2-3-0 index.
            vh.AddVert(new Vector3(br.x, br.y), color32, new Vector2(uvo.x, uvo.y));
            vh.AddVert(new Vector3(br.x, br.w), color32, new Vector2(uvo.x, uvo.w));
            vh.AddVert(new Vector3(br.z, br.w), color32, new Vector2(uvo.z, uvo.w));
            vh.AddVert(new Vector3(br.z, br.y), color32, new Vector2(uvo.z, uvo.y));

            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public override Texture mainTexture
        {
            get
            {
                // Returning the renderer's sprite texture makes the canvas render with the texture
                // the animation currently shows.
                return _spr != null && _spr.sprite != null ? _spr.sprite.texture : null;
            }
        }

        void Update()
        {
            // Copying each frame lets the Image follow sprite and color changes that an animation
            // makes on the SpriteRenderer.
            sprite = _spr.sprite;
            color = _spr.color;
        }

        public override Material material
        {
            get
            {
                // An explicitly stored material takes priority over the material for the context.
                if (m_Material != null)
                {
                    return m_Material;
                }

                return _isInCanvas ? _matUI : _matSprite;
            }
            set
            {
                // The assigned value is ignored, and the UI or sprite material for the context is
                // stored instead.
                m_Material = _isInCanvas ? _matUI : _matSprite;
            }
        }
    }
}
