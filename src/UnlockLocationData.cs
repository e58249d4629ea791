/*
 * Drives one unlock marker on the map: releasing a click on its child receiver raises
 * OnStairsClicked, and refreshAvatarOnMap fills the friend slots from the user's unlock data. Each
 * slot shows nothing, a default chef picture, or a gender-based placeholder that a downloaded
 * friend image then replaces.
 */
using UnityEngine;
using app;
using UnityEngine.UI;
using utils;
using System;
using System.Collections;
using LitJson;

public class UnlockLocationData : MonoBehaviour {

    mapLib.IUnlocksAll _unlockAll;
    string _startUrl;

    ClickReciever clickListener;

    public GameObject arrow;
    public GameObject block;
    public GameObject[] friendsAvatars;

    [SerializeField] Texture2D _defaultCheffAvatar;
    [SerializeField] Texture2D _defaultAvatarBoy;
    [SerializeField] Texture2D _defaultAvatarGirl;
    [SerializeField] Texture2D _defaultAvatarChief;

    /// <summary>
    /// Only the latest download is tracked, so OnDestroy stops that one alone.
    /// </summary>
    Coroutine _imageLoadCoroutine;

    public mapLib.IUnlocksAll unlockAll { set { _unlockAll = value; } }
    public string startUrl { set { _startUrl = value; } }

    [HideInInspector]
    public Action OnStairsClicked;

    void Start() {
        clickListener = gameObject.GetComponentInChildren<ClickReciever>();
        clickListener.onClick.AddListener(onClickHandler);
    }

    void OnDestroy() {
        if (clickListener != null) {
            clickListener.onClick.RemoveListener(onClickHandler);
        }

        if (_imageLoadCoroutine != null) {
            StopCoroutine(_imageLoadCoroutine);
        }
    }

    void onClickHandler(bool isDown, UnityEngine.EventSystems.PointerEventData eventData, System.Object passedObject) {
        // Fires on pointer release, not on press.
        if (!isDown && OnStairsClicked != null) {
            OnStairsClicked();
        }
    }

    public void viewUpdate(bool isVisible) {
        this.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// value indexes user.unlocks; an index at or past its end returns without change. Each key of
    /// the entry holds a list whose position i drives friendsAvatars[i], so the list must not be
    /// longer than that array. "0" leaves the slot as is, "1" sets the default chef picture, and
    /// any other value is taken as a friend uid.
    /// </summary>
    public void refreshAvatarOnMap(int value) {
        if (Game.instance.user.unlocks.Length <= value) {
            return;
        }
        var dataObj = value == Game.instance.user.unlocks.Length ? Game.instance.user.unlocks[value - 1] : Game.instance.user.unlocks[value];
        if (dataObj == null) {
            return;
        }
        System.Collections.IDictionary dataObjIDictionary = (System.Collections.IDictionary)dataObj;
        var iDictKeys = dataObjIDictionary.Keys;
        foreach (string key in iDictKeys) {
            var list = (IList) dataObjIDictionary[key];
            for (var i = 0; i < list.Count; i++) {
                var val = dataObj[key][i];
                switch (val.ToString()) {
                    case "0":
                        break;
                    case "1":
                        var rawImage = friendsAvatars[i].GetComponentInChildren<RawImage>();
                        rawImage.texture = _defaultCheffAvatar;
                        break;
                    default:
                        var user = Game.instance.user.getAppFriend(val.ToString());
                        if (user != null) {
                            // The gender placeholder shows first, so the slot is filled while the
                            // large picture downloads.
                            friendsAvatars[i].GetComponentInChildren<RawImage>().texture = user.gender == "male" ? _defaultAvatarBoy : user.gender == "female" ? _defaultAvatarGirl : _defaultAvatarChief;
                            createAvatar(friendsAvatars[i], user.bigImageUrl);
                        }
                        break;
                }
            }
        }
    }

    void createAvatar(GameObject clip, string avatarLink) {
        RawImage img = clip.GetComponentInChildren<RawImage>();
        object[] parms = new object[2] { img, avatarLink };
        _imageLoadCoroutine = StartCoroutine(imageLoad(parms));
    }

    /// <summary>
    /// Empty URLs do nothing. The image stays disabled during the download; on an error a warning
    /// is logged and it stays disabled, otherwise the texture is swapped in and shown.
    /// </summary>
    IEnumerator imageLoad(object[] parms) {

        RawImage img = (RawImage)parms[0];
        string url = (string)parms[1];
        if (string.IsNullOrEmpty(url)) {
            yield break;
        }

        using (WWW www = new WWW(url)) {
            img.enabled = false;
            yield return www;

            if (!string.IsNullOrEmpty(www.error)) {
                Debug.LogWarningFormat("downloadAvatar error={0}", www.error);
                yield break;
            }

            img.texture = www.texture;
            img.enabled = true;
        }
    }
}
