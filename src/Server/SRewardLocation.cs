/*
 * Grants the key reward for a completed location task, using the task definitions in the game XML.
 */
namespace Server {
	using LitJson;
	using System.Xml;
	using utils;
	
	public class SRewardLocation {
		
		public const string FIELD_AVAILABLE_REWARDS_EXIST = "e";

		public const string FIELD_USER_REWARDS_OBJ = "r";

		public const string FIELD_REWARDS_OBJ_LIST = "r";

		public const string FIELD_STATUS = "s";

		public const string FIELD_USERS_OBJ_LIST = "u";
		
		public SRewardLocation() {
		}
		
		/// <summary>
		/// Keys are added only when setTaskComplete returns true. The amount is the "reward"
		/// attribute of the "tasks" child whose id equals taskId.
		/// </summary>
		public void giveBonus(int locationId, int taskId) {
			STask taskController = new STask();
			if (taskController.setTaskComplete(locationId, taskId))
			{
				int reward_amount = XmlDataAdapter.attrAsInt(XmlDataAdapter.findChild(LocalServer.instance.gameXML["tasks"], delegate(XmlNode x) {
																													return (XmlDataAdapter.attrAsInt(x, "id") == taskId);
																												}), "reward");
				LocalServer.instance.user.addKeys(reward_amount);
			}
			// Task data is saved whether or not the task was newly completed.
			taskController.save();
		}
	}
}
