/*
 * Shows one host entry in the dev console list as "name: url" with its active flag, and reports
 * selection back to the DevConsoleView that was passed in as owner at init.
 */
using Engine.Bindings;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ui.DevConsolePopup
{
    public class HostsItemView : MonoBehaviour, ICollectionItem
    {
        public Text text;

        public Toggle toggle;

        private Kitchen.DevConsolePopupModel.HostInfo _info;
        private Kitchen.DevConsoleView _view;

        public void init(object data, MonoBehaviour owner)
        {
            _info = (Kitchen.DevConsolePopupModel.HostInfo)data;
            _view = (Kitchen.DevConsoleView)owner;

            text.text = string.Format("{0}: {1}", _info.name, _info.url);
            toggle.isOn = _info.isActive;
        }

        /// <summary>
        /// Only a toggle switching on reports the host; switching off sends nothing.
        /// </summary>
        public void onChanged()
        {
            if (toggle.isOn)
            {
                _view.hostPressed(_info.name);
            }
        }
    }
}
