/*
 * Presenter with the same four cook book queries as ICookBookWindowModel, plus a close press.
 */
using System.Collections.Generic;
using Engine;
using Models;

namespace Kitchen
{
	public interface ICookBookWindowPresenter : Engine.IWindowPresenter
	{
		void closePressed();
		List<int> getNewDishes();
		List<int> getCompletedDishes();
		CookBookTaskData[] getTasks();
		CookBookRewardData[] getRewards();
	}
}
