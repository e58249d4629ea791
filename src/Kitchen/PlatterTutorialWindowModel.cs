/*
 * Model for the platter tutorial window with no state of its own: init and destroy do nothing, and
 * close asks the UI manager to close the window this model belongs to.
 */
using Engine;
using System;

namespace Kitchen
{
    public class PlatterTutorialWindowModel : IPlatterTutorialWindowModel
    {
        private readonly IUIManager _uiManager;

        public PlatterTutorialWindowModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {

        }
        
        public void destroy()
        {

        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }
    }
}
