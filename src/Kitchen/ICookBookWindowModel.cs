/*
 * Cook book model returning new and completed dishes as integer lists, along with tasks and
 * rewards, plus close.
 */
using System.Collections.Generic;

namespace Kitchen
{
	public interface ICookBookWindowModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
		List<int> getNewDishes();
		List<int> getCompletedDishes();
		CookBookTaskData[] getTasks();
		CookBookRewardData[] getRewards();
	}
}
