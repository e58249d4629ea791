/*
 * Window type for the first-offer popup; it only hands its model, view and presenter to the base
 * Engine.Window.
 */
using app;
using Engine;
using Models;
using utils;
using Window = Engine.Window;

namespace Kitchen
{
    public class FirstOfferPopup : Window
    {
        public FirstOfferPopup(Engine.IWindowModel model, Engine.IWindowView view, Engine.IWindowPresenter presenter) :
            base(model, view, presenter)
        {
        }
    }
}
