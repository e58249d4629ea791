/*
 * Starts timed or level-bounded offers and delivers what a bought offer contains. Offers come from
 * LocalServer.instance.offersXML. activateOffer records each active offer in the user's
 * active-actions object, keyed by offer id. activateActionByLevel and addActiveAction both lead
 * there. addItems grants an offer's rewards and then charges its price.
 */
namespace Server {
	using Kitchen;
	using LitJson;
	using System;
	using System.Xml;
	using utils;
	
	
	public class SOfferLocation {
		
		public const string PRICE_TYPE_HARD_CURRENCY = "hard";
		
		public const string PRICE_TYPE_GOLD = "gold";
		
		public const string PRICE_TYPE_MONEY = "money";
		
		public SOfferLocation() {
		}
		
		/// <summary>
		/// Checks every offer, so several can start on the same level. Returns true if at least one
		/// matched.
		/// </summary>
		public bool activateActionByLevel(int level_id) {
			bool isActive = false;
			System.Collections.Generic.List<System.Xml.XmlNode> offers = LocalServer.instance.offersXML.getOffers();
			int offersCount = offers.Count;
			foreach (XmlNode offerData in offers) {
				int level_id_start = XmlDataAdapter.attrAsInt(offerData, "level_id_start", true);
				if (((level_id_start != -1) 
							&& (level_id == level_id_start))) {
					// The offer's numeric "id" attribute, as a string, becomes its key in the
					// active-actions object.
					this.activateOffer(XmlDataAdapter.attrAsInt(offerData, "id").ToString(), offerData);
					isActive = true;
				}
			}
			return isActive;
		}
		
		/// <summary>
		/// A timed offer gets an expiry time. An offer with both level_id_start and level_id_end
		/// gets those bounds. An offer with neither attribute leaves the active actions unchanged.
		/// </summary>
		public void activateOffer(string id, XmlNode offer_data) {
			LitJson.JsonData actionTimes = new LitJson.JsonData();
			if (XmlDataAdapter.hasOwnProperty(offer_data, "active_time")) {
				int action_time = XmlDataAdapter.attrAsInt(offer_data, "active_time");
				actionTimes = LocalServer.instance.user.getActiveActions();
				// An empty active-actions value may arrive as an array. It is switched to an
				// object so offers can be keyed by id.
				if (((actionTimes.IsArray 
							&& (actionTimes.Count == 0)) 
							== true)) {
					actionTimes.SetJsonType(JsonType.Object);
				}
				LitJson.JsonData offerObject = new LitJson.JsonData();
				offerObject.SetJsonType(JsonType.Object);
				offerObject[id] = new LitJson.JsonData();
				// Expiry is the current unix time plus active_time. With time 1000 and active_time
				// 3600 it is 4600.
				offerObject[id]["time"] = LocalServer.instance.unixTime + action_time;
				bool increment = true;
				// Both branches set actionTimes[id]: an existing key is overwritten, a new one is
				// added.
				System.Collections.ICollection keys2 = ((System.Collections.IDictionary)actionTimes).Keys;
				foreach (string key in keys2) {
					if (key == id) {
						actionTimes[key] = offerObject[id];
						increment = false;
						break;
					}
				}
				if (increment) {
					actionTimes[id] = offerObject[id];
				}
				LocalServer.instance.user.setActiveActions(actionTimes);
			}
			if (XmlDataAdapter.hasOwnProperty(offer_data, "level_id_start") && XmlDataAdapter.hasOwnProperty(offer_data, "level_id_end")) {
				actionTimes = LocalServer.instance.user.getActiveActions();
				actionTimes.SetJsonType(JsonType.Object);
				string level_id_end = XmlDataAdapter.attrAsString(offer_data, "level_id_end");
				string level_id_start = XmlDataAdapter.attrAsString(offer_data, "level_id_start");
				// A fresh object is assigned to the id, so the entry holds the level bounds,
				// stored as strings.
				actionTimes[id] = new LitJson.JsonData();
				actionTimes[id][SUser.FIELD_ACTIVE_ACTIONS_level_end] = level_id_end;
				actionTimes[id][SUser.FIELD_ACTIVE_ACTIONS_level_start] = level_id_start;
				LocalServer.instance.user.setActiveActions(actionTimes);
			}
		}
		
		/// <summary>
		/// An id with no matching offer activates nothing, and the current active-action data is
		/// still returned.
		/// </summary>
		public LitJson.JsonData addActiveAction(int id) {
			XmlNode offer = LocalServer.instance.offersXML.getOffer(id.ToString());
			if ((offer != null)) {
				this.activateOffer(id.ToString(), offer);
			}
			return LocalServer.instance.user.getActiveActionData();
		}
		
		/// <summary>
		/// Applies each reward node in the offer, then deducts the price. So the price is charged
		/// after the rewards are granted.
		/// </summary>
		public void addItems(int id) {
			XmlNode offer = LocalServer.instance.offersXML.getOffer(id.ToString());
			// An energy or gold attribute read as -1 is treated as missing and skipped.
			System.Collections.Generic.List<XmlNode> rewards = XmlDataAdapter.getChildrenOfType(offer, "reward");
			SItem itemController = new SItem();
			bool save_items = false;
			foreach (XmlNode reward in rewards) {
				int energy = XmlDataAdapter.attrAsInt(reward, "energy", true);
				if ((energy != -1)) {
					LocalServer.instance.user.setEnergy((LocalServer.instance.user.getEnergy() + energy));
				}
				int itemGold = XmlDataAdapter.attrAsInt(reward, SOfferLocation.PRICE_TYPE_GOLD, true);
				if ((itemGold != -1)) {
					LocalServer.instance.user.addGold(itemGold);
				}
				int itemMoney = XmlDataAdapter.attrAsInt(reward, SOfferLocation.PRICE_TYPE_MONEY, true);
				if ((itemMoney != -1)) {
				}
				// Any reward with child nodes is read for an "items" child holding "item"
				// elements, each with an id and a count.
				if ((reward.ChildNodes.Count > 0)) {
					System.Collections.Generic.List<XmlNode> items = XmlDataAdapter.getChildrenOfType(reward["items"], "item");
					foreach (XmlNode itemNode in items) {
						string itemId = XmlDataAdapter.attrAsString(itemNode, "id");
						int itemValue = XmlDataAdapter.attrAsInt(itemNode, "value");
						itemController.addItem(itemId, itemValue);
						save_items = true;
					}
				}
			}
			// Items are saved once, and only when at least one item was added.
			if ((save_items == true)) {
				itemController.save();
			}
			// Only the "money" and "gold" price types are charged here. Other types deduct
			// nothing.
			if (XmlDataAdapter.attrAsString(offer, "price_type") == PRICE_TYPE_MONEY) {
				LocalServer.instance.user.decMoney(XmlDataAdapter.attrAsInt(offer, "price"));
			}
			if (XmlDataAdapter.attrAsString(offer, "price_type") == PRICE_TYPE_GOLD) {
				LocalServer.instance.user.decGold(XmlDataAdapter.attrAsInt(offer, "price"));
			}
		}
	}
}
