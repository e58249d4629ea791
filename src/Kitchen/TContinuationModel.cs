/*
 * Holds whether the continuation window was opened because time ran out, which the view reads in
 * Start. buy does nothing, and close asks the UI manager to close this window.
 */
using System;
using Engine;
using kitchenLib;
using UnityEngine;

namespace Kitchen {
	public class TContinuationModel: ITContinuationModel {
        readonly IUIManager _uiManager;
        bool _timeEndedState;

        public TContinuationModel(IUIManager uiManager) {
            _uiManager = uiManager;
        }

        public Action<string, object, object> OnChanged { get; set; }

        public void init() {
        }

        public void setData(bool timeEndedState)
        {
	        _timeEndedState = timeEndedState;
        }
        
        public bool timeEndedState => _timeEndedState;

        public void buy() {
            
        }

        public void close()
        {
            _uiManager.closeWindow(this);
        }
        
        public void destroy() {
        }
    }
}
