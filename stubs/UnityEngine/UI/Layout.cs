// Stand-in for Unity UI's canvas and layout components (UnityEngine: Canvas, CanvasGroup;
// UnityEngine.UI: GraphicRaycaster, the layout groups). Nothing is laid out or drawn: they keep
// their settings.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private bool m_OverrideSorting;
        [SerializeField]
        private string m_SortingLayerName = "Default";
        [SerializeField]
        private int m_SortingOrder;

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        /// <summary>Brings every canvas's layout up to date; nothing is laid out here.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }
}
