/*
 * Presenter that keeps the model cast from init's generic window model, ignoring the view, and
 * forwards close presses to it.
 */
using UnityEngine;
using Zenject;

namespace Kitchen
{
    public class FirstFBConnectPresenter : IFirstFBConnectPresenter
    {
        private IFirstFBConnectModel _model;
        
        public void init(Engine.IWindowModel model, Engine.IWindowView view)
        {
            _model = (IFirstFBConnectModel) model;
        }

        public void closePressed()
        {
            _model.close();
        }

        public void destroy()
        {

        }
    }
}
