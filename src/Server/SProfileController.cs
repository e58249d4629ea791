/*
 * Handles tutorial-progress updates. It parses the JSON string from the request, hands it to the
 * user, saves, and replies with a generic success body through the completion callback.
 */
namespace Server {
	using Engine.Net;
	using externalLib;
	using LitJson;
	using System;
	using System.Collections.Generic;
	
	
	public class SProfileController : IHaveResponse {
		
		private System.Action<object, Engine.Net.URLRequest> _onComplete;
		
		private URLRequest _request;
		
		private Dictionary<string, object> pairs;
		
		public SProfileController(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> callback) {
			this._onComplete = callback;
			this._request = request;
		}
		
		public string createResponse() {
			WrapperResponse ourCollection = new WrapperResponse();
			OkResponce ok = new OkResponce();
			ourCollection.response = ok;
			return JsonMapper.ToJson(ourCollection);
		}
		
		/// <summary>
		/// t must be JSON text. It is parsed and then cast to LitJson.JsonData before
		/// updateTutorialNew receives it.
		/// </summary>
		public void updateTutorialAction(string t) {
			LitJson.JsonData a = (LitJson.JsonData)Json.ToObject(t);
			LocalServer.instance.user.updateTutorialNew(a);
			LocalServer.instance.user.save();
			this._onComplete(createResponse(), this._request);
		}
	}
}
