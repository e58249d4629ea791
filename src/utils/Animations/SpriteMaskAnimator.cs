/*
 * Copies the SpriteRenderer's current sprite into the SpriteMask on the same object every frame,
 * including in edit mode, so the mask follows an animated sprite.
 */
using UnityEngine;

namespace utils.Animations
{

    [ExecuteInEditMode]
    public class SpriteMaskAnimator : MonoBehaviour
    {
        private SpriteMask _sprMask;
        private SpriteRenderer _spr;

        void Awake()
        {
            _spr = GetComponent<SpriteRenderer>();
            _sprMask = GetComponent<SpriteMask>();
        }

        void Update()
        {
            _sprMask.sprite = _spr.sprite;
        }
    }
}
