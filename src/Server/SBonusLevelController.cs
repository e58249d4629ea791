/*
 * Handles the bonus-level start and complete requests. Each action builds a fresh
 * SBonusLevelLocation to change the stored user and progress data. It then serializes a JSON reply
 * and hands it, with the original request, to the callback given at construction. The start reply
 * is a plain OK wrapper, while the completion reply carries the stars given and the user's energy
 * after saving.
 */
using Engine.Net;
using System;
using System.Collections.Generic;

namespace Server
{
	public class SBonusLevelController : IHaveResponse
	{
		#region [private fields]
		private Action<object, URLRequest> _onComplete;
		private URLRequest _request;
		private Dictionary<string, object> pairs;
		#endregion
		
		public SBonusLevelController (URLRequest request, Action<object, URLRequest> callback)
		{
			_onComplete = callback;
			_request = request;
		}
		
		public void startAction (int l, string i)
		{
			SBonusLevelLocation location = new SBonusLevelLocation ();
			location.start (l, i);
			
			// The callback runs at once, after start has charged the entry price and consumed the
			// chosen items.
			_onComplete(createResponse(), _request);
		}
		
		public string createResponse ()
		{
			WrapperResponse wr = new WrapperResponse ();
			OkResponce okResponse = new OkResponce ();
            wr.response = okResponse;
			
			return LitJson.JsonMapper.ToJson(wr);
		}
		
		public void completeAction (int l, int g, string t, bool s = false)
		{
			LitJson.JsonData tasksList = null;
            // An empty task string skips parsing, so complete receives a null task list.
            if (t != string.Empty) {
                tasksList = externalLib.Json.ToObject(t);
            }
            
			SBonusLevelLocation location = new SBonusLevelLocation ();
			location.complete(l, g, tasksList, s);
			// The user is saved after complete has credited gold, keys and any bonus, and before
			// the reply reads energy.
			LocalServer.instance.user.save();
			
			LevelCompleteBodyResponce lr = new LevelCompleteBodyResponce();
			Dictionary <string, object> pairs = new Dictionary <string, object>();
			lr.s = location.getGivenStars();
			lr.u = new UserBodyResponce();
			lr.u.e = LocalServer.instance.user.getEnergy();
			pairs["s"] = lr.s;
			pairs["u"] = lr.u;
			
			WrapperWithStatusResponse wr = new WrapperWithStatusResponse ();
			wr.response = pairs;
			
			_onComplete (LitJson.JsonMapper.ToJson(wr), _request);
		}
	}
}
