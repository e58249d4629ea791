/*
 * Holds the character whose chief reward is shown, resolves reward icons and credits the reward
 * when the popup closes. setData stores the character and raises OnChanged with the key
 * "characterModel", which the presenter passes on to the view. On close, normal rewards are first
 * confirmed through the server and credited in its success callback. Ad rewards are credited at
 * once and also mirrored into the local server's user. The window is closed right after the
 * request is made, without waiting for the reply.
 */
using System;
using System.Xml;
using Engine;
using kitchenLib;
using kitchenLib.uiLib;
using UnityEngine;
using Zenject;
using utils;
using Models;
using Net;
using Server;

namespace Kitchen {
   public class ChiefRewardPopupModel: IChiefRewardPopupModel {
		readonly IUIManager _uiManager;

		[Inject] 
		private readonly app.ILibrary _library;
		[Inject] 
		private readonly IServerFacade _serverFacade;

		
		private MCharacter _model;
		
		/// <summary>
		/// Last resolved icon; getImage returns it unchanged when a key matches no branch, such as
		/// a non-numeric key other than the named ones.
		/// </summary>
		private Sprite resultImage;
		public ChiefRewardPopupModel(IUIManager uiManager) {
			_uiManager = uiManager;
		}

		public Action<string, object, object> OnChanged { get; set; }

		

		public void setData(MCharacter model) {

			_model = model;
			WindowModelHelper.safeCall(OnChanged, "characterModel", null, model);
		}

	    public Sprite getImage(string idKey) {
		    // Keys starting with "hd" are used as the sprite name directly; the view always asks
		    // with this prefix.
		    if (idKey.StartsWith("hd")) {
			    resultImage = ItemIcon.getIcon(_library.createObject<Sprite>(idKey));
			    return resultImage;
		    }
		    switch (idKey) {
		        case "money": {
			        resultImage = ItemIcon.getIcon(_library.createObject<Sprite>(idKey));
			        break;
		        }
		        case "gold": {
			        resultImage = ItemIcon.getIcon(_library.createObject<Sprite>(idKey));
			        break;
		        }
		        case "30900": {
			        resultImage = ItemIcon.getIcon(_library.createObject<Sprite>("30900"));
			        break;
		        }
		        case "30999": {
			        resultImage = ItemIcon.getIcon(_library.createObject<Sprite>("picEnergy"));
			        break;
		        }
		        // Numeric keys are looked up as items first and, when absent, as in-game items;
		        // the sprite name comes from the node's pic attribute.
		        default: {
			        int id;

			        if (int.TryParse(idKey, out id)) {
				        XmlNode item  = app.Game.instance.gameXML.getItem(id);
				        if (item != null) {
					        resultImage = ItemIcon.getIcon(_library.createObject<Sprite>(XmlDataAdapter.attrAsString(item, "pic")));
				        } else {
					        XmlNode ingameItem = app.Game.instance.gameXML.getIngameItem(id);

					        resultImage = ItemIcon.getIcon(_library.createObject<Sprite>(XmlDataAdapter.attrAsString(ingameItem, "pic")));
				        }
			        }
			        
			        break;
		        }
		    }
		    return resultImage;
		}

		public void close() {
			if (!_model.isAdReward) {
				// No failure callback is given, so a rejected request credits nothing.
				_serverFacade.getChiefReward(completeHandler, null, _model.id);
			} else {
				completeHandler(null);
			}
			_uiManager.closeWindow(this);
			
		}

		private void completeHandler(object data) {
			_model.free();
			addReward();
		}
		
		private void addReward()
		{
			foreach (var rewardItem in _model.rewardItems) {
				var count = rewardItem.Value;
				switch ( rewardItem.Key ) {
					case "money":
						app.Game.instance.user.money += count;
						if (_model.isAdReward) {
							LocalServer.instance.user.addMoney(count);
						}
						break;
					case "gold":
						app.Game.instance.user.gold += count;
						if (_model.isAdReward) {
							LocalServer.instance.user.addGold(count);
						}
						break;
					case "30999":
						if (_model.isAdReward) {
							// For ad rewards energy is capped. If MAX_ENERGY were 50, with energy
							// 45 and count 10, the sum 55 is over the cap and energy becomes
							// max(50, 45) = 50. Energy already above the cap is kept as it is.
							int tempCount = app.Game.instance.user.energy + count;
							if (tempCount > ServerConfig.MAX_ENERGY) {
								int cappedEnergy = Math.Max(ServerConfig.MAX_ENERGY, app.Game.instance.user.energy);
								app.Game.instance.user.energy = cappedEnergy;
								LocalServer.instance.user.setEnergy(cappedEnergy);
							} else {
								app.Game.instance.user.energy += count;
								LocalServer.instance.user.addEnergy(count);
							}
						} else {
							app.Game.instance.user.energy += count;
						}
						
						break;
					case "30900":
						app.Game.instance.user.starKeys += count;
						if (_model.isAdReward) {
							LocalServer.instance.user.addKeys(count);
						}
						break;
					default:
						// Any other key is read as an item id, and its count is added to that
						// inventory entry.
						app.Game.instance.user.items.find(Convert.ToInt32(rewardItem.Key)).count += count;
						break;
				}
			}
		}
		

		public void destroy() {
		}

		public void init() {
		}
    }
}
