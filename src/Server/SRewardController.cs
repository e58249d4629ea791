/*
 * Serves reward requests for chests, chief help and location tasks. Each action hands its ids to
 * the matching location controller, saves the user, and replies with a generic success body
 * through the completion callback.
 */
namespace Server {
	using Engine.Net;
	using externalLib;
	using System.Collections.Generic;
	
	
	public class SRewardController : IHaveResponse {
		
		private System.Action<object, Engine.Net.URLRequest> _onComplete;
		
		private URLRequest _request;
		
		private Dictionary<string, object> pairs;
		
		public SRewardController(Engine.Net.URLRequest request, System.Action<object, Engine.Net.URLRequest> callback) {
			this._onComplete = callback;
			this._request = request;
		}
		
		/// <summary>
		/// i is passed on to SChestLocation.giveBonus as given.
		/// </summary>
		public void giveChestAction(int i) {
			SChestLocation chestController = new SChestLocation();
			chestController.giveBonus(i);
			LocalServer.instance.user.save();
			this._onComplete(this.createResponse(), this._request);
		}
		
		public void giveChiefHelpAction(int i) {
			SChiefsHelpLocation chiefController = new SChiefsHelpLocation();
			chiefController.giveBonus(i);
			LocalServer.instance.user.save();
			this._onComplete(this.createResponse(), this._request);
		}
		
		/// <summary>
		/// i is the location id and t is the task id, in the order SRewardLocation.giveBonus
		/// expects.
		/// </summary>
		public void giveBonusAction(int i, int t) {
			SRewardLocation bonusController = new SRewardLocation();
			bonusController.giveBonus(i, t);
			LocalServer.instance.user.save();
			this._onComplete(this.createResponse(), this._request);
		}
		
		/// <summary>
		/// Same success body as the other controllers, but serialized with Json.ToJson instead of
		/// JsonMapper.
		/// </summary>
		public string createResponse() {
			WrapperResponse ourCollection = new WrapperResponse();
			OkResponce ok = new OkResponce();
			ourCollection.response = ok;
			return Json.ToJson(ourCollection);
		}
	}
}
