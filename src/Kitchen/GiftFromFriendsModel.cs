/*
 * Holds the character whose friend gift is shown, turns reward keys into icon sprites, and when
 * the window closes asks the server for the reward and adds it to the user's totals. setData
 * stores the character and raises OnChanged with "characterModel" so the presenter can fill the
 * view. close sends the server request first and then closes the window. completeHandler runs when
 * the server replies, using the same stored character. getImage keeps its last sprite in
 * resultImage across calls, so a non-numeric key that matches no case returns the previous call's
 * sprite.
 */
using UnityEngine;
using System.Xml;
using System;
using Zenject;
using Engine;
using Engine.Localization;
using Models;
using Net;
using app;
using utils;

namespace Kitchen
{
  public class GiftFromFriendsModel : IGiftFromFriendsModel
	{
		private readonly IUIManager _uiManager;

		[Inject]
		private readonly IServerFacade _serverFacade;
    [Inject]
    private readonly ILibrary _library;

    private MCharacter _model;

    private Sprite resultImage;
    public string error { get; private set; }
    public Action<string, object, object> OnChanged { get; set; }
    
		public GiftFromFriendsModel(IUIManager uiManager,
			ILocalization localization)
		{
			_uiManager = uiManager;
		}

		public void init() 
		{
		}

    public void setData( MCharacter model ) {
      _model = model;

      WindowModelHelper.safeCall(OnChanged, "characterModel", null, model);
    }

    /// <summary>
    /// Keys starting with "hd" name the sprite directly by the whole key. "money" and "gold" use
    /// the key itself, and "30999" loads "picEnergy". Other numeric keys read the item's "pic"
    /// attribute, first from the game item table and then, when that finds nothing, from the
    /// in-game item table.
    /// </summary>
    public Sprite getImage(string idKey)
		{
      if(idKey.StartsWith("hd")) {
        resultImage = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(idKey));
        return resultImage;
      }

      switch(idKey) {
        
      case "money":
        resultImage = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(idKey));
      break;
      case "gold":
        resultImage = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(idKey));
      break;
      case "30900":
        resultImage = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>("30900"));
        break;
      case "30999":
        resultImage = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>("picEnergy"));
      break;
      default:
        int key;
        if (Int32.TryParse(idKey, out key )) {
          XmlNode node = Game.instance.gameXML.getItem( key );
          if (node != null) {
            resultImage = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(node.attrAsString("pic")));
          } else {
            XmlNode inGameNode = Game.instance.gameXML.getIngameItem( key );
            resultImage = kitchenLib.uiLib.ItemIcon.getIcon(_library.createObject<Sprite>(inGameNode.attrAsString("pic")));
          }
        }
      break;
      }
      return resultImage;
    }
    
    /// <summary>
    /// The reward request is sent whether the window is cancelled or accepted; only the result
    /// string passed to closeWindow differs.
    /// </summary>
    public void close(bool isCanceled) {
      getRewardButtonHandler();
      _uiManager.closeWindow(this, isCanceled ? "cancel" : "ok");
    }
    
    private void getRewardButtonHandler() {
      _serverFacade.getChiefReward(completeHandler, null, _model.id);
    }

		/// <summary>
		/// Frees the character model, then adds each reward to the matching user total, using the
		/// same keys as getImage. For example {"gold":5,"1020":2} adds 5 gold and 2 to the count of
		/// item 1020.
		/// </summary>
		private void completeHandler(object data)
		{
			_model.free ();
			
			foreach(var item in _model.rewardItems) {
				switch(item.Key) {
				case "money":
					Game.instance.user.money += item.Value;
					break;
				case "gold":
					Game.instance.user.gold += item.Value;
					break;
				case "30999":
					Game.instance.user.energy += item.Value;
					break;
				case "30900":
					Game.instance.user.starKeys += item.Value;
					break;
				default:
					// Any key not matched above is parsed as an item id; Convert.ToInt32 throws on
					// a non-numeric key.
					Game.instance.user.items.find(Convert.ToInt32(item.Key)).count += item.Value;
					break;
				}
			}
		}

    public void destroy() 
		{
		}
	}
}
