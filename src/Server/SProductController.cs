/*
 * Answers an energy request. It lets the user regenerate energy, works out how many seconds remain
 * until the next energy point, and sends energy, energy time, keys, gold, money and server time to
 * the completion callback.
 */
namespace Server {
	using Engine.Net;
	using externalLib;
	using LitJson;
	using utils;
	using System;
	
	
	public class SProductController : IHaveResponse {
		
		private System.Action<object, Engine.Net.URLRequest> _onComplete;
		
		private URLRequest _request;
		
		public SProductController(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> callback) {
			this._onComplete = callback;
			this._request = request;
		}
		
		/// <summary>
		/// Energy is read before and after updateEnergy to tell whether any regeneration happened
		/// in this call.
		/// </summary>
		public void energyAction() {
			bool statusChanged = false;
			int energyBefore = LocalServer.instance.user.getEnergy();
			LocalServer.instance.user.updateEnergy();
			int energyAfter = LocalServer.instance.user.getEnergy();
			// Although named "before", this is read after updateEnergy, so it holds the energy
			// time as updated.
			int energyTimeBefore = LocalServer.instance.user.getEnergyTime();
			int last_spent_time = 0;
			// If energy did not change, the wait is what remains of a 360-second interval since
			// the energy time. With 100 seconds passed it is 260. If energy changed, ls stays 0.
			if ((energyBefore == energyAfter)) {
				last_spent_time = (360 - (LocalServer.instance.unixTime - energyTimeBefore));
				// A value outside 0..360, which happens when over 360 seconds have passed or the
				// energy time is in the future, is reset to 0.
				if (((last_spent_time < 0) 
							|| (last_spent_time > 360))) {
					last_spent_time = 0;
				}
			}
			LitJson.JsonData ok = new LitJson.JsonData();
			ok.SetJsonType(LitJson.JsonType.Object);
			ok["response"] = new LitJson.JsonData();
			ok["response"]["u"] = new LitJson.JsonData();
			ok["response"]["u"]["e"] = LocalServer.instance.user.getEnergy();
			ok["response"]["u"]["et"] = LocalServer.instance.user.getEnergyTime();
			ok["response"]["u"]["k"] = LocalServer.instance.user.getKeys();
			ok["response"]["u"]["g"] = LocalServer.instance.user.getGold();
			ok["response"]["u"]["m"] = LocalServer.instance.user.getMoney();
			ok["response"]["u"]["ls"] = last_spent_time;
			ok["response"]["u"]["st"] = LocalServer.instance.unixTime;
			// bl is always sent as false.
			ok["response"]["u"]["bl"] = false;
			this._onComplete(Json.ToJson(ok), this._request);
		}
		
		public string createResponse() {
			WrapperResponse ourCollection = new WrapperResponse();
			OkResponce ok = new OkResponce();
			ourCollection.response = ok;
			return JsonMapper.ToJson(ourCollection);
		}
	}
}
