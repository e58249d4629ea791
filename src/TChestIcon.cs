/*
 * Shows the map's chest icon for the chest that covers the player's level, in one of three states:
 * opened, short of stars or ready to open. Start loads every chest node from the game XML,
 * publishes the component as the static instance and subscribes to progress updates. Down-panel
 * updates refresh chest progress and recompute the state. updateState picks the chest and hides
 * the icon when none matches. It also sends a Chest analytics event when a chest becomes ready
 * after an earlier update flagged it as short of stars. Clicking opens the chest window with the
 * current chest node.
 */
using System.Collections.Generic;
using System.Xml;
using app;
using DevToDev;
using kitchenLib;
using Server;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;

using Engine;
using Kitchen;
using analytics;

public class TChestIcon : MonoBehaviour {
    public enum ChestStatus {
        ChestReadyToOpen,
        ChestOpened,
        ChestNeedStars
    }
    public static TChestIcon instance;

    /// <summary>
    /// Both maps are keyed by chest id; _levelIds holds each chest's last level.
    /// </summary>
    private Dictionary<int, XmlNode> _chestsData = new Dictionary<int, XmlNode>();
    private Dictionary<int, int> _levelIds = new Dictionary<int, int>();
    private XmlNode _chest;
    [SerializeField]
    private Button         _chestButton;

    [SerializeField] 
    private GameObject     _chestOpened;
    [SerializeField] 
    private GameObject     _chestClosed;
    [SerializeField] 
    private GameObject     _chestNeedStars;
    [SerializeField] 
    private Text           _chestStarsCount;
    [Inject] 
    private IUIManager     _uiManager;

    private int            _previousChestID = -1;
    private bool           _needSendDevToDev;
    
    private void Start() {
        instance = this;
        
        XmlNodeList chestNodes = Game.instance.gameXML["chests"].ChildNodes;
        foreach ( XmlNode xmlNode in chestNodes ) {
            // A duplicate chest id makes Add throw.
            _chestsData.Add(XmlDataAdapter.attrAsInt(xmlNode, "id"), xmlNode);
            _levelIds.Add(XmlDataAdapter.attrAsInt(xmlNode, "id"), XmlDataAdapter.attrAsInt(xmlNode, "level_end"));

        }
        updateState(Game.instance.user.level);
        SyncProgressManager.onProgressUiUpdate += onProgressUiUpdate;
    }

    private void onProgressUiUpdate(ProgressUpdateType type) {
        if(type != ProgressUpdateType.DownPanel) {
            return;
        }

        Game.instance.user.updateChestProgress();
        this.updateState(Game.instance.user.currentLevelId);
    }

    private void OnDestroy() {
        SyncProgressManager.onProgressUiUpdate -= onProgressUiUpdate;
        instance = null;
    }

    XmlNode getCurrentChestData(int level){
        // Ids are read as 0 to Count-1, so chest ids must run consecutively from 0 with rising
        // level_end; the first chest whose last level is at or above the given level wins. With
        // level_end values of 10 and 20, level 15 gives chest 1 and level 25 gives null.
        for (int i = 0; i < _levelIds.Count; i++) {
            if(level <= _levelIds[i]){
                return _chestsData[i];
            }
        }

        return null;
    }

    private void setChestStatus(ChestStatus status) {
        switch (status) {
            case ChestStatus.ChestNeedStars:
                _chestButton.interactable = false;
                _chestOpened.SetActive(false);
                _chestClosed.SetActive(false);
                _chestNeedStars.SetActive(true);
                break;

            case ChestStatus.ChestOpened:
                _chestButton.interactable = false;
                _chestOpened.SetActive(true);
                _chestClosed.SetActive(false);
                _chestNeedStars.SetActive(false);
                break;

            case ChestStatus.ChestReadyToOpen:
                _chestButton.interactable = true;                
                _chestOpened.SetActive(false);
                _chestClosed.SetActive(true);
                _chestNeedStars.SetActive(false);
                break;
        }
    }
	public void onChestClick() {	
        // The current chest node is passed as the window's only data item.
        _uiManager.showWindow(typeof(ChestOpenWindow)).setData(new object[]{_chest});
	}

    public void updateState(int level) {
        _chest = getCurrentChestData(level);
        // Past the last chest's range the icon is hidden.
        if (_chest == null) {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        _previousChestID = _chest != null ? XmlDataAdapter.attrAsInt(_chest, "id") : -1;
        if (Game.instance.user.isChestReceived(XmlDataAdapter.attrAsInt(_chest, "id"))) {
            _needSendDevToDev = false;
            setChestStatus(ChestStatus.ChestOpened);
        }
        else {
            int starsCount = Game.instance.user.getStars(XmlDataAdapter.attrAsInt(_chest, "level_start"), XmlDataAdapter.attrAsInt(_chest, "level_end"));

            // Progress shows as earned/needed, for example 9/12 when 9 stars are earned in the
            // chest's level range and 12 are needed.
            if (starsCount < XmlDataAdapter.attrAsInt(_chest, "need_stars")) {
                _needSendDevToDev = true;
                setChestStatus(ChestStatus.ChestNeedStars);
                _chestStarsCount.text = starsCount + "/" + XmlDataAdapter.attrAsString(_chest, "need_stars");
            }
            else {
                // The event fires only when an earlier update set the flag while a chest was short
                // of stars, so it marks the switch to ready once. The label adds 1 to the id, so
                // id 0 becomes Chest_1.
                if (_previousChestID == XmlDataAdapter.attrAsInt(_chest, "id") && _needSendDevToDev) {
                    var evParams = new CustomEventParams();
                    evParams.AddParam("Chest_id", "Chest_" + (XmlDataAdapter.attrAsInt(_chest, "id") + 1));
                    evParams.AddParam("stars_get", "star_" + starsCount);
                    DevToDevController.instance.customEvent("Chest", evParams);
                }
                _needSendDevToDev = false;
                setChestStatus(ChestStatus.ChestReadyToOpen);
            }
        }
    }
}
