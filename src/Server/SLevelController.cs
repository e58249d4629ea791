/*
 * Handles level requests. Each action builds an SLevelLocation, runs its step on the shared
 * LocalServer state, and passes a JSON string plus the original request to the callback given at
 * construction. startAction charges the level and also pushes the new energy and energy time
 * through LocalDataManager. completeAction adds viral-quest, star, energy and offer data to its
 * reply, and buyBlockPostAction returns an OK wrapper.
 */
using System;
using System.Collections.Generic;
using utils;
using externalLib;
using LitJson;
using Engine.Net;
using Server;

namespace Server
{
	public class SLevelController : IHaveResponse
	{
		/// <summary>
		/// Each action invokes this once, at its end, with the JSON reply and _request.
		/// </summary>
		private Action<object, URLRequest> _onComplete;
		private URLRequest _request;
		
		/// <summary>
		/// Reply key names; completeAction writes the same aa and of keys as literal strings.
		/// </summary>
		public static string RESPOND_FIELD_active_actions = "aa";
		public static string RESPOND_FIELD_common_data = "d";
		public static string RESPOND_FIELD_common_data_actions_list = "a";
		public static string RESPOND_FIELD_common_offers = "of";
		public static string RESPOND_FIELD_bank_coefficient = "bk";
		public static string RESPOND_FIELD_shop_sales = "ss";	
		public static string RESPOND_FIELD_bank_n_payment_action = "bp";
		public static string RESPOND_FIELD_bank_n_payment_winner_data = "bw";
		public static string RESPOND_FIELD_benefit_next_payment_action = "bn";
		
		/// <summary>
		/// Scratch dictionary for asyncDataUpdate, cleared between the two calls so each carries a
		/// single field.
		/// </summary>
		private Dictionary<string, object> pairs;
		
		public SLevelController (URLRequest request, Action<object, URLRequest> callback)
		{
			_onComplete = callback;
			_request = request;
		}
		
		public void startAction (int uid, int l, string i, bool g = false)
		{
			SLevelLocation sLevel = new SLevelLocation ();
			sLevel.start (l, i);
			// The reply is built right after start, so it carries the energy left after the
			// charge.
			string response = createResponse ();
			
			pairs = new Dictionary<string, object> ();
			pairs.Add ("e", LocalServer.instance.user.getEnergy ());
			LocalDataManager.asyncDataUpdate ("u", "e", pairs);
			pairs.Clear();
			pairs.Add ("et", LocalServer.instance.user.getEnergyTime ());
			LocalDataManager.asyncDataUpdate ("u", "et", pairs);
			_onComplete.Invoke (response, _request);
		}
		
		/// <summary>
		/// Serializes the user's current e and et values, nested as u inside the wrapper's
		/// response, with JsonMapper.
		/// </summary>
		public string createResponse ()
		{
			WrapperResponse wrapper = new WrapperResponse ();
			UserResponce userResponce = new UserResponce ();
			UserBodyResponce user = new UserBodyResponce ();
			user.e = LocalServer.instance.user.getEnergy ();
			user.et = LocalServer.instance.user.getEnergyTime ();
			userResponce.u = user;
			wrapper.response = userResponce;
			return JsonMapper.ToJson (wrapper);
		}
		
		/// <summary>
		/// l, g, a and s go to complete as levelId, gold, addItems and statusPassedLevel, and t is
		/// parsed into tasksList first. A non-zero f is added as lottery tokens.
		/// </summary>
		public void completeAction (int l, int g, string t, string a, bool s = false, bool h = false, int f = 0)
		{
			JsonData data = externalLib.Json.ToObject (t);
			SLevelLocation sLevel = new SLevelLocation ();
			sLevel.complete (l, g, data, a, s);
			JsonData response = new JsonData ();
			response.SetJsonType (JsonType.Object);
			//==================OTHER UPDATE
			int lastLevel = LocalServer.instance.progress.getLastLevel ();
			// Viral-quest data is attached only once the last level reaches SHOW_AFTER_LEVEL.
			if (lastLevel >= SViralQuestLocation.SHOW_AFTER_LEVEL)
			{
				SViralQuestLocation sViralQuestLocation = new SViralQuestLocation();
				sViralQuestLocation.passEnterInGroup();
				
				JsonData viralQuestData = sViralQuestLocation.getData();
				response["vq"] = viralQuestData;
			}
			
			// The user is saved here, before the reply is assembled and before the lottery tokens
			// further down are added.
			LocalServer.instance.user.save ();
			response ["s"] = sLevel.getGivenStars ();
			response ["u"] = new JsonData ();
			SUser user = LocalServer.instance.user as SUser;
			response ["u"] ["e"] = user.getEnergy ();
			JsonData activeActionData = LocalServer.instance.user.getActiveActionData ();
			response ["aa"] = activeActionData;
			
			// Offers available for the current active actions go under of, keyed by offer id as
			// strings. The key is left out when there are none.
			var actions = SOfferCatalog.getAvailable (activeActionData);
			if (actions != null && actions.Count > 0)
			{
				JsonData allOffers = new JsonData ();
				allOffers.SetJsonType (JsonType.Object);
				foreach (var entry in actions)
				{
					allOffers [entry.Key.ToString ()] = entry.Value;
				}
				response ["of"] = allOffers;
			}

			JsonData responseData = new JsonData ();
			responseData.SetJsonType (JsonType.Object);
			responseData ["response"] = response;
			// status is set as the string 1, next to response.
			responseData ["status"] = "1";
			if (f != 0)
			{
				LocalServer.instance.user.addLotteryTokens(f);
			}
			
			_onComplete.Invoke (externalLib.Json.ToJson (responseData), _request);
		}
		
		/// <summary>
		/// Spends keys on the post, saves the user, and replies with an OkResponce wrapper.
		/// </summary>
		public void buyBlockPostAction (int i)
		{
			SLevelLocation sLevel = new SLevelLocation ();
			sLevel.blockPost (i);
			LocalServer.instance.user.save ();
			WrapperResponse wrapper = new WrapperResponse ();
			OkResponce ok = new OkResponce ();
			wrapper.response = ok;
			_onComplete.Invoke (externalLib.Json.ToJson (wrapper), _request);
		}
	}
}
