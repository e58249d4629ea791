/*
 * Window subclass that adds nothing to the base constructor.
 */
using Engine;
using kitchenLib;
using UnityEngine;

namespace Kitchen
{
    public class CookiesShapePopup:Window
    {
        public CookiesShapePopup(IWindowModel model, IWindowView view, IWindowPresenter presenter):base(model, view, presenter)
        {
        }
    }
}
