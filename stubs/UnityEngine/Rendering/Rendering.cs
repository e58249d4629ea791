// Stand-in for UnityEngine.Rendering (Unity engine): SortingGroup keeps its sorting values; nothing
// is drawn.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }

    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
