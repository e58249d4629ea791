// Stand-in for Unity UI's graphics (UnityEngine.UI: Graphic, MaskableGraphic, Image, RawImage, Text,
// Mask, BaseMeshEffect, VertexHelper; UnityEngine.UIVertex, TextAnchor). Nothing is drawn: the
// components hold what a prefab sets on them and what the game assigns.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        /// <summary>
        /// Only two anchors here, numbered 0 and 1; Unity's TextAnchor has nine, starting at
        /// UpperLeft, with MiddleLeft as 3 and MiddleCenter as 4.
        /// </summary>
        MiddleLeft,
        MiddleCenter
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        protected Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            // Gives null when no material is set, where Unity's Graphic falls back to its default
            // material.
            get { return m_Material; }
            set { m_Material = value; }
        }

        public virtual Texture mainTexture
        {
            // Always null in this stub, where Unity's Graphic gives the white texture.
            get { return null; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Rect GetPixelAdjustedRect()
        {
            // The rect as it is; Unity rounds it to whole pixels when the graphic's canvas is
            // pixel perfect.
            return rectTransform.rect;
        }

        /// <summary>Sizes the graphic to its picture; nothing is drawn, so the size stays.</summary>
        public virtual void SetNativeSize()
        {
        }

        /// <summary>Builds the mesh a renderer would draw; nothing calls it, as nothing is drawn.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [System.NonSerialized]
        private Sprite m_OverrideSprite;
        [SerializeField]
        private bool m_PreserveAspect;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = "";
        /// <summary>
        /// Defaults to MiddleLeft, the first value here, where a new Unity Text starts at
        /// UpperLeft.
        /// </summary>
        [SerializeField]
        private TextAnchor m_Alignment;
        [SerializeField]
        private int m_ResizeTextMaxSize = 40;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public int resizeTextMaxSize
        {
            get { return m_ResizeTextMaxSize; }
            set { m_ResizeTextMaxSize = value; }
        }
    }

    public class Mask : UIBehaviour
    {
        [SerializeField]
        private bool m_ShowMaskGraphic = true;

        public bool showMaskGraphic
        {
            get { return m_ShowMaskGraphic; }
            set { m_ShowMaskGraphic = value; }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>The vertices and triangles of a graphic's mesh.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> _vertices = new List<UIVertex>();
        private readonly List<int> _indices = new List<int>();

        public int currentVertCount
        {
            get { return _vertices.Count; }
        }

        public void Clear()
        {
            _vertices.Clear();
            _indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            _vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            _indices.Add(idx0);
            _indices.Add(idx1);
            _indices.Add(idx2);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = _vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            _vertices[i] = vertex;
        }

        /// <summary>The triangles' vertices, three per triangle.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in _indices)
                stream.Add(_vertices[i]);
        }
    }
}
