/*
 * Handles offer requests, each replying through the callback and request stored at construction.
 * buyAction grants an offer's items through SOfferLocation, saves the user, and answers with an OK
 * wrapper. getActiveAction replies with the user's active actions under aa and, when any are
 * available, the offers from SOfferCatalog under of.
 */
using Engine.Net;
using System;
using externalLib;
using LitJson;
using Server;
using UnityEngine;

namespace Server
{
	public class SOfferController : IHaveResponse
	{
		/// <summary>
		/// Reply key names; of these, only aa and of are written by this class.
		/// </summary>
		public const string RESPOND_FIELD_active_actions = "aa";
		public const string RESPOND_FIELD_common_data = "d";
		public const string RESPOND_FIELD_common_data_actions_list = "a";
		public const string RESPOND_FIELD_common_offers = "of";
		public const string RESPOND_FIELD_bank_coefficient = "bk";
		public const string RESPOND_FIELD_shop_sales = "ss";	
		public const string RESPOND_FIELD_bank_n_payment_action = "bp";
		public const string RESPOND_FIELD_bank_n_payment_winner_data = "bw";
		public const string RESPOND_FIELD_benefit_next_payment_action = "bn";
		public const string RESPOND_FIELD_device_first_login = "dl";

		private Action<object, URLRequest> _onComplete;
		private URLRequest _request;
		
		public SOfferController (URLRequest request, Action<object, URLRequest> callback)
		{
			this._onComplete = callback;
			this._request = request;
		}
		
		/// <summary>
		/// i is the offer id passed to addItems, and the user is saved before the reply goes out.
		/// </summary>
		public void buyAction (int i)
		{
			SOfferLocation sOffer = new SOfferLocation();
			sOffer.addItems(i);
			LocalServer.instance.user.save();
			
			_onComplete.Invoke(this.createResponse(), this._request);
		}
		
		/// <summary>
		/// Unlike SLevelController.completeAction, this reply carries only response and no status
		/// field.
		/// </summary>
		public void getActiveAction ()
		{
			JsonData data = new JsonData();
			data.SetJsonType(JsonType.Object);
			JsonData userData = new JsonData();
			userData.SetJsonType(JsonType.Object);
			
			JsonData activeActions = LocalServer.instance.user.getActiveActionData();
			userData[RESPOND_FIELD_active_actions] = activeActions;

			System.Collections.Generic.Dictionary<int, JsonData> actions = SOfferCatalog.getAvailable(activeActions);

			if (actions != null && actions.Count > 0)
			{
				JsonData allOffers = new JsonData();
				allOffers.SetJsonType(JsonType.Object);
				
				foreach(var entry in actions)
				{
					allOffers[entry.Key.ToString()] = entry.Value;
				}
				userData[RESPOND_FIELD_common_offers] = allOffers;
			}
			
			data["response"] = userData;
			_onComplete.Invoke(externalLib.Json.ToJson(data), this._request);
		}
		
		/// <summary>
		/// Serializes the wrapper with JsonMapper, while getActiveAction uses externalLib.Json.
		/// </summary>
		public string createResponse ()
		{
			WrapperResponse wrapper = new WrapperResponse ();
			OkResponce ok = new OkResponce ();
			
			wrapper.response = ok;
			return JsonMapper.ToJson (wrapper);
		}
	}
}
