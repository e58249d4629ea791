/*
 * Shows a row of reward icons with counts, or a birthday panel, and forwards button presses to
 * whichever presenter init supplied. Each fill method reuses the serialized item for the first
 * entry and clones it into the container for every later entry. The birthday mode hides the title,
 * the item list and the receive button, and shows the gift image and the OK button, which Awake
 * hides by default.
 */
using UnityEngine;
using UnityEngine.UI;
using Kitchen;
using System.Collections.Generic;
using Models;
using Engine;
using Zenject;
using System.Xml;
using kitchenLib.uiLib;
using utils;

namespace Kitchen
{
  public class GiftFromFriendsView : MonoBehaviour, IWindowView
  {

    [SerializeField]
    private Transform _itemsContainer;

    [SerializeField]
    private GiftFromFriendsItemView _giftFromFriendsItem;

    public GameObject bdGift;
    public Text titleTF;
    public Button receiveBtn;
    public Button okBtn;

    private ITourneyGiftGeneralPresenter _presenter;
    
    private void Awake()
    {
      bdGift.SetActive(false);
      okBtn.gameObject.SetActive(false);
    }

    public GameObject getGameObject() 
    {
			return gameObject;
    }

		public void init (IWindowPresenter presenter)
    {
      _presenter = (ITourneyGiftGeneralPresenter)presenter;
    }

    public void initTournament(List<XmlNode> value)
    {
      var i = 0;
      foreach (XmlNode node in value)
      {
         // Tournament nodes pass their raw "id", so the presenter resolves it through its key
         // switch rather than the "hd" path.
         Sprite image = _presenter.getImage(node.attrAsString("id"));
         if(i == 0) {
           // Only the template is reused, so a second call sets it again and adds new clones
           // beside those from the first call.
           _giftFromFriendsItem.setData(image, node.attrAsInt("count", false));
         } else {
           var itemView = Instantiate (_giftFromFriendsItem, _itemsContainer);
           itemView.setData(image, node.attrAsInt("count", false));
         }
         
         i++;
      }
    }

    public void initGift(MCharacter model)
    {
      int i = 0;
      
      foreach (KeyValuePair<string, int> item in model.rewardItems)
      {
        // The "hd" prefix sends every reward key down the presenter's direct path, where the
        // prefixed key itself names the sprite.
        Sprite image = _presenter.getImage("hd" + item.Key);
        if (i == 0)
        {
          _giftFromFriendsItem.setData(image, item.Value);
        }
        else
        {
          var itemView = Instantiate (_giftFromFriendsItem, _itemsContainer);
          itemView.setData(image, item.Value);
        }

        i++;
      }
    }

    public void initBirthdayGift()
    {
      bdGift.SetActive(true);
      okBtn.gameObject.SetActive(true);
      receiveBtn.gameObject.SetActive(false);
      titleTF.gameObject.SetActive(false);
      _itemsContainer.gameObject.SetActive(false);
    }

    public void closePressed() {
      _presenter.closePressed();
    }

    public void getPressed() {
      _presenter.getPressed();
    }
  }
}
