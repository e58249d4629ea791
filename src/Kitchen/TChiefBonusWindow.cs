/*
 * Window type for the chief bonus; it adds nothing and hands its model, view and presenter
 * straight to the base.
 */
using UnityEngine;
using Kitchen;
using Engine;
using Zenject;

namespace Kitchen
{
  public class TChiefBonusWindow : Window
  {
		public TChiefBonusWindow(IWindowModel model,
                IWindowView view,
                IWindowPresenter presenter)
      : base(model, view, presenter)
		{
		}
  }
}
