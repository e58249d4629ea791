/*
 * Drives one client's progress badge. It shows a row of hearts, optional plus and multiple texts,
 * and item images, and it passes clicks on to whoever set onClick. Which heart row is used depends
 * on TKitchen.instance.patientGuestsMode at the moment the heart count is set.
 */
using kitchenLib;
using kitchenLib.uiLib;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ClientProgress : MonoBehaviour {
    [HideInInspector]
    public GameObject hpClip;
    public GameObject usualHearts;
    public GameObject boosterHearts;
    public GameObject[] state;
    public GameObject[] color;
    public GameObject[] hearts;
    public GameObject[] heartsBooster;
    public GameObject lovedMode;
    public Text plus;
    public Text multiple;
    public Image item;
    public Image[] items;
    /// <summary>
    /// Called by onClientProgressClick; while it is null, clicks do nothing.
    /// </summary>
    public Action onClick;
    public int countHeart = 0;

    public const string field_plus_text = "plus_text";
    string _plus_text;

    public const string field_multiple_text = "multiple_text";
    string _multiple_text;


    public void onClientProgressClick() {
        onClick?.Invoke();
    }

    public string plus_text {
        get { return _plus_text; }
        set {
            // The UI is only touched when the value changes, and a null or empty string hides the
            // Text instead of showing it blank.
            if (_plus_text != value) {
                _plus_text = value;
                plus.gameObject.SetActive(!string.IsNullOrEmpty(_plus_text));
                plus.text = _plus_text;
            }
        }
    }

    public string multiple_text {
        get { return _multiple_text; }
        set {
            if (_multiple_text != value) {
                _multiple_text = value;
                multiple.gameObject.SetActive(!string.IsNullOrEmpty(_multiple_text));
                multiple.text = _multiple_text;
            }
        }
    }

    public void hp_mc_toGray() {
    }

    public void hp_mc_resetFilter() {
    }

    /// <summary>
    /// Shows the first hp hearts of the active row and hides the rest. With 5 hearts and hp 2,
    /// indices 0 and 1 are shown; hp 0 or less hides all of them. The other row is left as it was.
    /// </summary>
    public void hp_mc_gotoAndStop(int hp) {
        countHeart = hp;
        if (TKitchen.instance.patientGuestsMode) {
            for (int i = 0; i < heartsBooster.Length; i++) {
                heartsBooster[i].SetActive(i < hp);
            }
        } else {
            for (int i = 0; i < hearts.Length; i++) {
                hearts[i].SetActive(i < hp);
            }
        }
    }

    public void setItemImage(Sprite sprite) {
        setItemImage(item, sprite);
    }

    public void setItemImage(int mcIndex, Sprite sprite) {
        setItemImage(items[mcIndex], sprite);
    }

    /// <summary>
    /// Resizes the image to the sprite's native size and activates it, so an image that was hidden
    /// becomes visible.
    /// </summary>
    void setItemImage(Image img, Sprite sprite) {
        img.sprite = sprite;
        img.SetNativeSize();
        img.gameObject.SetActive(true);
    }

    /// <summary>
    /// Needs a sprite on that slot; itemHasImage tells whether one is set.
    /// </summary>
    public string getItemName(int mcIndex) {
        return items[mcIndex].sprite.name;
    }

    public bool itemHasImage(int mcIndex) {
        return items[mcIndex].sprite != null;
    }
    void OnChanged (string field, object oldVal, object newVal) {}
}
