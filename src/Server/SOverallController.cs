/*
 * Handles a request to start an offer's active action. It saves the user and passes the JSON reply
 * to the completion callback together with the original request.
 */
namespace Server {
	using Engine.Net;
	using externalLib;
	using LitJson;
	using System;
	
	
	public class SOverallController : IHaveResponse {
		
		private System.Action<object, Engine.Net.URLRequest> _onComplete;
		
		private URLRequest _request;
		
		public SOverallController(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> callback) {
			this._onComplete = callback;
			this._request = request;
		}
		
		/// <summary>
		/// A generic success body, built as a WrapperResponse that wraps an OkResponce.
		/// </summary>
		public string createResponse() {
			WrapperResponse ourCollection = new WrapperResponse();
			OkResponce ok = new OkResponce();
			ourCollection.response = ok;
			return JsonMapper.ToJson(ourCollection);
		}
		
		/// <summary>
		/// The reply puts the user's updated active-action data under response.aa.
		/// </summary>
		public void setActionTimeAction(int i) {
			SOfferLocation offerController = new SOfferLocation();
			LitJson.JsonData actionTimes = offerController.addActiveAction(i);
			// The user is saved before the reply is sent, so the client never sees an unsaved
			// state.
			LocalServer.instance.user.save();
			LitJson.JsonData ok = new LitJson.JsonData();
			ok.SetJsonType(LitJson.JsonType.Object);
			ok["response"] = new LitJson.JsonData();
			ok["response"]["aa"] = actionTimes;
			this._onComplete(Json.ToJson(ok), this._request);
		}
	}
}
