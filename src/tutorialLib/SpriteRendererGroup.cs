using UnityEngine;

namespace tutorialLib
{
    /// <summary>
    /// Fades all sprite renderers under this object together, as a CanvasGroup does for UI.
    /// </summary>
    public class SpriteRendererGroup : MonoBehaviour
    {
        public void SetAlpha(float alpha)
        {
            foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
            {
                Color color = spriteRenderer.color;
                color.a = alpha;
                spriteRenderer.color = color;
            }
        }
    }
}
