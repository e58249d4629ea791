/*
 * View for the hint popup that, on Start, shows the FBHints sprite at the index given by the
 * picture id, together with the hint text, both taken from the presenter.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
    public class HintsAfterLooseView : MonoBehaviour, IWindowView
    {   
        public Image MainImage;
        public Text MainText;
        public Sprite[] FBHints;
        private HintsAfterLoosePresenter _presenter;
        
        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (HintsAfterLoosePresenter) presenter;
        }

        public void ClosePopup()
        {
            _presenter.closePressed();
        }

        private void Start()
        {
            // The id is parsed as an int, e.g. "2" picks FBHints[2]; a non-number or out-of-range
            // id throws.
            MainImage.sprite = FBHints[int.Parse(_presenter.GetPicID())];
            MainText.text = _presenter.GetText();
        }
    }
}
