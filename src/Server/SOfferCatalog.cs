/*
 * Builds the dictionary of offers to send to the client, keyed by offer id. It draws on the offers
 * XML, the user's active-action data and per-device purchase counts in player prefs. getAvailable
 * filters each offer by purchase limit, status and timed activity; offers with a subtype are not
 * added directly but compete for one promo slot, filled after the loop. setOfferData turns one
 * offer node into a short-keyed JsonData entry, including a numbered reward list. SLevelController
 * and SOfferController both call getAvailable and copy its result under their of key.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using Engine.Net;
using System.Xml;
using utils;
using externalLib;
using LitJson;
using Server;

namespace Server
{
	/// <summary>
	/// A model class describing what is sent to the server
	/// and what server has to respond with in this case 
	/// </summary>
	public static class SOfferCatalog
	{
		public const  string RESPOND_FIELD_active_actions = "aa";
		public const  string RESPOND_FIELD_common_data = "d";
		public const  string RESPOND_FIELD_common_data_actions_list = "a";
		public const  string RESPOND_FIELD_common_offers = "of";
		public const  string RESPOND_FIELD_bank_coefficient = "bk";
		public const  string RESPOND_FIELD_shop_sales = "ss";
		public const  string RESPOND_FIELD_bank_n_payment_action = "bp";
		public const  string RESPOND_FIELD_bank_n_payment_winner_data = "bw";
		public const  string RESPOND_FIELD_benefit_next_payment_action = "bn";
		public const  string RESPOND_FIELD_device_first_login = "dl";

		
		/// <summary>
		/// The count_of_buy value decides first. -1 or 0 excludes the offer, and a positive value
		/// excludes it once USER_AA_IDS lists its id that many times.
		/// </summary>
		public static System.Collections.Generic.Dictionary<int, JsonData> getAvailable (JsonData userActiveActions)
		{
			List<XmlNode> offersListNodes = LocalServer.instance.offersXML.getOffers ();

			int promoOfferID = -1;

			Dictionary<int, JsonData> actions = new Dictionary<int, JsonData>();
			foreach (XmlNode offerNode in offersListNodes)
			{
				int count = offerNode.attrAsInt("count_of_buy", true);
				int offerId = offerNode.attrAsInt ("id");

				if (count != -1)
				{
					if (count == 0)
					{
						continue;
					}		
					else if (count > 0)
					{			
						// USER_AA_IDS is read as a comma-separated id list. For example,
						// "1001,1001,1002" with count_of_buy 2 hides offer 1001 but not 1002.
						string aaIds = PlayerPrefsModifyHelper.GetString("USER_AA_IDS", string.Empty);
						string[] aaIdsArr = aaIds.Split(',');
						int count2 = 0;
								
						for(int i = 0; i < aaIdsArr.Length; i++)
						{
							if( aaIdsArr[i] == offerId.ToString() )
							{
								count2 ++;
							}
						}
						if( count2 >= count )
						{
							continue;
						}
					}

					// An offer counts as enabled only when status is present and equals 1.
					bool isEnabled = false;
					if(offerNode.attrAsInt("status", true) != -1)
					{
						isEnabled = offerNode.attrAsInt("status") == 1;
					}

					// Except for offer 1004, an offer with active_time or end set needs an entry
					// keyed by its id in the user's active actions. When userActiveActions is
					// null, this check is passed.
					if (offerId != 1004)
					{
						int offerTime = offerNode.attrAsInt("active_time", true);
						int offerEnd = offerNode.attrAsInt("end", true);
						
						if (offerTime != -1 || offerEnd != -1)
						{
							// Если акция имеет время
							if (userActiveActions != null)
							{
								if(userActiveActions.Count == 0 || !userActiveActions.hasOwnProperty(offerId.ToString()))
								{
									continue;
								}
							}
						}
					}

					// Акция активна
					if (isEnabled)
					{
						// сабакции
						int start = 0;
						int end = 0;
						bool def = false;

						
						// Subtyped offers choose the promo id instead of being added. An offer
						// inside its start..end window takes the slot, overwriting earlier
						// choices, while a default_check offer takes it only while it is still
						// empty.
						if (offerNode.attrAsString("subtype") != string.Empty)
						{
							if (offerNode.hasOwnProperty("start"))
							{	
								// Dates in yyyy-MM-dd form are read as midnight and turned into
								// seconds since the Unix epoch to compare with unixTime. A missing
								// end leaves end at 0, so the window test fails.
								start = (int)(DateTime.ParseExact(offerNode.attrAsString("start"), "yyyy-MM-dd", CultureInfo.InvariantCulture) - new DateTime(1970, 1, 1)).TotalSeconds;
							}
							
							if (offerNode.hasOwnProperty("end"))
							{
								end = (int)(DateTime.ParseExact(offerNode.attrAsString("end"), "yyyy-MM-dd", CultureInfo.InvariantCulture) - new DateTime(1970, 1, 1)).TotalSeconds;
							}
							
							if (offerNode.hasOwnProperty("default_check"))
							{
								def = offerNode.attrAsInt("default_check") == 1;
							}
							
							int currentTime = LocalServer.instance.unixTime;

							bool greaterThanStartTime = start <= currentTime;
							// The window includes start but excludes end: with start 100 and end
							// 200, unixTime 200 is outside.
							bool leaseThanEndTime = currentTime < end;

							if (greaterThanStartTime && leaseThanEndTime)
							{
								promoOfferID = offerId;		
							}
							if (def == true && promoOfferID == -1)
							{
								promoOfferID =  offerId;
							}							
							continue;					
						}
						else
						{
							setOfferData(offerId, offerNode, ref actions);
						}					
					}
				}
			}

			// The chosen promo offer is fetched again by id and added after all filtering.
			if (promoOfferID != -1)
			{
				XmlNode promoOfferData = LocalServer.instance.offersXML.getOffer(promoOfferID.ToString());
				setOfferData(promoOfferID, promoOfferData, ref actions);
			}
			int SPECIAL_OFFER_ID = 1008;
			JsonData specialOffer;
			if ( !actions.TryGetValue(1015, out specialOffer) && 
			     !actions.TryGetValue(1016, out specialOffer) &&
			    !actions.TryGetValue(SPECIAL_OFFER_ID, out specialOffer) )
			{
				if ( actions.TryGetValue(1015, out specialOffer) ) { actions.Remove(1015); }
				if ( actions.TryGetValue(1016, out specialOffer) ) { actions.Remove(1016); }
				if ( actions.TryGetValue(SPECIAL_OFFER_ID, out specialOffer) )
				{
					XmlNode promoOfferData = LocalServer.instance.offersXML.getOffer(SPECIAL_OFFER_ID.ToString());
					setOfferData(SPECIAL_OFFER_ID, promoOfferData, ref actions);
				}
			}
			
			return actions;
		}
		
		/// <summary>
		/// Replaces any earlier entry for id. Only the first reward child is used; without one, r
		/// is left out.
		/// </summary>
		public static void setOfferData (int id, XmlNode offer, ref System.Collections.Generic.Dictionary<int, JsonData> actoins)
		{
			XmlNode rewardNode = offer.getChildrenOfType ("reward").Count > 0 ? 
				offer.getChildrenOfType ("reward")[0] : null
			;

			actoins [id] = new JsonData ();
			actoins [id] ["i"] = offer.attrAsInt ("id");
			actoins [id] ["pt"] = offer.attrAsInt ("price_type");
			if (offer.hasOwnProperty ("level_id_start"))
				actoins [id] ["ls"] = offer.attrAsInt ("level_id_start");
			actoins [id] ["t"] = offer.attrAsInt ("title");
			actoins [id] ["p"] = offer.attrAsInt ("price");
			actoins [id] ["d"] = offer.attrAsInt ("discount");
			actoins [id] ["at"] = offer.attrAsInt ("active_time");
			actoins [id] ["op"] = offer.attrAsInt ("old_price");
			actoins [id] ["wa"] = offer.attrAsInt ("window_time_active");
			if( rewardNode != null) {
				JsonData itemsList = new JsonData ();
				itemsList.SetJsonType (JsonType.Object);
				int count = 0;

				JsonData item;
				// Energy, gold, money and energy_no_limit become single-key objects under 1-based
				// string keys, in that order. For example, energy and money present give "1" for
				// energy and "2" for money.
				if(rewardNode.attrAsInt("energy", true) != -1)
				{
					item = new JsonData();
					item.SetJsonType(JsonType.Object);
					
					item["30999"] = ((XmlNode)rewardNode).attrAsInt("energy");
					
					itemsList[(++count).ToString()] = item;
				}
				if(rewardNode.attrAsInt("gold", true) != -1)
				{
					item = new JsonData();
					item.SetJsonType(JsonType.Object);
					
					item["gold"] = ((XmlNode)rewardNode).attrAsInt("gold");
					
					itemsList[(++count).ToString()] = item;	
				}
				if(rewardNode.attrAsInt("money", true) != -1)
				{
					item = new JsonData();
					item.SetJsonType(JsonType.Object);
					
					item["money"] = ((XmlNode)rewardNode).attrAsInt("money");
					
					itemsList[(++count).ToString()] = item;	
				}
				
				if(rewardNode.attrAsInt("energy_no_limit", true) != -1)
				{
					item = new JsonData();
					item.SetJsonType(JsonType.Object);
					
					item["nt"] = ((XmlNode)rewardNode).attrAsInt("energy_no_limit");
					
					itemsList[(++count).ToString()] = item;	
				}
				
				// Each child of the reward node then takes the next number. A child whose id is
				// not an integer still takes a slot, but as an empty object.
				foreach (XmlNode x in rewardNode)
				{
					JsonData item2 = new JsonData ();
					item2.SetJsonType (JsonType.Object);
					int result;
					#region ADD-POST-102
					if ( Int32.TryParse(((XmlNode)x).attrAsString("id"), out result) )
					{//NOTE если это пост
						item2[((XmlNode)x).attrAsString("id")] = (x as XmlNode).attrAsInt("value");
					}
					#endregion
					itemsList[(++count).ToString()] = item2;
				}
				actoins[id]["r"] = itemsList;
			}
		}
	}
}
