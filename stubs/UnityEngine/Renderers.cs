// Stand-in for Unity's renderers and camera (UnityEngine.Renderer, SpriteRenderer, LineRenderer,
// SpriteMask, Camera). Nothing is drawn: renderers keep what is set on them. Camera.main is the
// first active, enabled camera tagged MainCamera; a scene without one gets one, since every scene of
// the game has one. Cameras are orthographic and look along +z over the fixed Screen.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// In Unity, reading material hands back an instance copied from sharedMaterial, and the
        /// two are linked. Here they are two separate properties: setting one never changes the
        /// other.
        /// </summary>
        public Material material { get; set; }
        public Material sharedMaterial { get; set; }
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public enum LineAlignment
    {
        View,
        TransformZ
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public LineAlignment alignment { get; set; }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera"))
                        return c;
                // Unity returns null when no enabled camera is tagged MainCamera. This stub
                // creates a tagged camera object instead and returns it, so later calls find that
                // same camera.
                var go = new GameObject("Camera");
                go.tag = "MainCamera";
                return go.AddComponent<Camera>();
            }
        }

        private float halfWidth
        {
            get { return orthographicSize * Screen.width / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                p.y + (position.y / Screen.height * 2f - 1f) * orthographicSize, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(((position.x - p.x) / halfWidth + 1f) / 2f * Screen.width,
                ((position.y - p.y) / orthographicSize + 1f) / 2f * Screen.height, position.z - p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / halfWidth / 2f + 0.5f,
                (position.y - p.y) / orthographicSize / 2f + 0.5f, position.z - p.z);
        }
    }
}
