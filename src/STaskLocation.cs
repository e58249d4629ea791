/// <summary>
/// Grants the cook book's pending rewards and saves task progress. checkForReward asks the cook
/// book whether a reward is due and only then calls GiveRewards. That method credits money, keys or
/// unlimited-energy time to the local user for each reward, then writes every cook-book task's id
/// and completion flag to local data under "ct". CheckUnlock forwards straight to the cook book.
/// </summary>
public class STaskLocation {

	public STaskLocation() {
	}

	public void checkForReward() {
		if (app.Game.instance.CookBook.checkForReward()) {
			this.GiveRewards();
		}
	}

	public void CheckUnlock() {
		app.Game.instance.CookBook.CheckUnlock();
	}

	private void GiveRewards() {
		// Each reward type maps to one user call, and Count is the amount passed on. A type with
		// no case here grants nothing.
		foreach (Kitchen.CookBookRewardData reward in app.Game.instance.CookBook.getRewards()) {
			switch (reward.Type) {
				case Kitchen.CookBookRewardType.money: {
					Server.LocalServer.instance.user.addMoney(reward.Count);
					break;
				}
				case Kitchen.CookBookRewardType.keys: {
					Server.LocalServer.instance.user.addKeys(reward.Count);
					break;
				}
				case Kitchen.CookBookRewardType.unlimit: {
					Server.LocalServer.instance.user.addInfinityEnegryTime(reward.Count);
					break;
				}
			}
		}
		Kitchen.CookBookTaskData[] tasks = app.Game.instance.CookBook.getTasks();
		// Each stored entry is an object with "i" for the task id and "s" set to 1 when the task
		// is completed, else 0.
		LitJson.JsonData curr_data = (LitJson.JsonData)LocalDataManager.getDataByKey("ct", string.Empty);
		// With no saved "ct" data, a new array is built with one entry per task, in the order
		// getTasks returns them.
		if (curr_data == null) {
			curr_data = new LitJson.JsonData();
			curr_data.SetJsonType(LitJson.JsonType.Array);
			for (int i = 0; i < tasks.Length; i++) {
				LitJson.JsonData task = new LitJson.JsonData();
				task.SetJsonType(LitJson.JsonType.Object);
				task["i"] = new LitJson.JsonData(tasks[i].Id);
				task["s"] = new LitJson.JsonData((tasks[i].Completed == true) ? 1 : 0);
				curr_data.Add(task);
			}
		} else {
			// Existing data is overwritten by index, so stored entry i takes task i's values. The
			// loop runs over the stored count, so there must be at least that many tasks.
			for (int i = 0; i < curr_data.Count; i++) {
				curr_data[i]["i"] = tasks[i].Id;
				curr_data[i]["s"] = (tasks[i].Completed == true) ? 1 : 0;
			}
		}
		System.Collections.Generic.Dictionary<string, object> pairs = new System.Collections.Generic.Dictionary<string, object>() {
			{
				"ct",
				curr_data
			}
		};
		// The whole "ct" array is queued for saving in one update.
		LocalDataManager.asyncDataUpdate(string.Empty, "ct", pairs);
	}
}
