/*
 * Binds a nested unlock marker prefab to an UnlockLocation model: once the prefab instance exists
 * it wires the data component, and connect then forwards the model's change events to it. connect
 * must follow instanceUpdated, since it uses the component found there.
 */
using UnityEngine;
using utils;
using app;
using Engine;
using Zenject;
using mapLib;

public class UnlockLocationView : NestedPrefab {

    UnlockLocationData _unlockImp;

    [Inject]
    readonly mapLib.IUnlocksAll _unlockAll;
    [Inject]
    readonly ILog _log;
    [Inject]
    readonly FlashVars _flashVars;
    [Inject]
    readonly IUIManager _uiManager;

    UnlockLocation _location;

    // BIND LOGIC WITH VIEW

    override protected void instanceUpdated() {
        _unlockImp = instance.GetComponentInChildren<UnlockLocationData>();

        if(_flashVars != null) {
            _unlockImp.startUrl = _flashVars.getVar(FlashVars.STAT_URL).ToString();
        }

        _unlockImp.unlockAll = _unlockAll;
        _unlockImp.OnStairsClicked += () => { showUnlockEpisodeWindow(); };
    }

    void showUnlockEpisodeWindow() {
        // A non-null result reopens the window, so it stays up until it closes without a result.
        _uiManager.showWindow(typeof(Kitchen.UnlockEpisodeWindow), -1, (Window sender, object result) => {
            if (result != null) {
                showUnlockEpisodeWindow();
            }
        }).setData(new object[] {
            _location.id,
            XmlDataAdapter.attrAsInt(_location.xml, "level")
        });
    }

    public void connect(UnlockLocation location) {
        _location = location;

        _location.OnChanged += onChangeHandler;
        _unlockImp.refreshAvatarOnMap(_location.id);
    }

    void onChangeHandler(string type, object arg2, object arg3) {
        switch (type) {
            case "refreshAvatarOnMap":
                // arg3 carries the new value: an unlock index here, a visibility flag below.
                _unlockImp.refreshAvatarOnMap((int)arg3);
                break;
            case "unlockUpdate":
                _unlockImp.viewUpdate((bool)arg3);
                break;
        }
    }

    void OnDestroy() {
        if (_location != null) {
            _location.OnChanged -= onChangeHandler;
        }
    }
}
