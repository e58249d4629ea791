/*
 * Model of the error popup: stores the error text, notifies observers through OnChanged, and
 * closes its own window through the UI manager.
 */
using System;
using Engine;

namespace Kitchen {
    public class ErrorPopupModel : IErrorPopupModel, IObservable {
        private readonly IUIManager _uiManager;
        public string error{ get; private set;}

        public Action<string, object, object> OnChanged { get; set; }

        public ErrorPopupModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public void init()
        {
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        public void setData(string error){
            this.error = error;
            // Observers always receive string.Empty as the previous value, not the error held
            // before this call.
            WindowModelHelper.safeCall(OnChanged, "error", string.Empty, error );
        }

        public void destroy(){ 
        }
    }
}
