/*
 * Window subclass that adds nothing to the base constructor.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
	public class TDailyBonusWindow:Window
	{
		public TDailyBonusWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter):base(model, view, presenter)
		{
		}

	}
}
