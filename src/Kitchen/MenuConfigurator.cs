/*
 * On start, optionally closes every open window, then resolves a window type from its name and
 * shows it, logging an error when the name resolves to nothing.
 */
using UnityEngine;
using app;
using Engine;
using Zenject;

namespace Kitchen {
    public class MenuConfigurator : MonoBehaviour {

        [Inject]
        private ILog _log;
        [Inject]
        private IUIManager _uiManager;

        public string mainWindowType;
        public bool closeAllWindows;

        void Start() {
            if(closeAllWindows) {
                _uiManager.closeAll();
            }
            
            var type = ReflectionHelper.findType(mainWindowType);
            if(type != null) {
                _uiManager.showWindow(type, 0, null);
            }
            else {
                _log.logErrorFormat("window type not found: {0}", mainWindowType);
            }
            // Removes this component, not its game object, so the setup runs once.
            Destroy(this);
        }
    }
}
