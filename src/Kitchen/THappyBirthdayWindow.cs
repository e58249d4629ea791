/*
 * Window type for the birthday greeting; it adds nothing and hands its model, view and presenter
 * straight to the base.
 */
using UnityEngine;
using Kitchen;
using Engine;
using Zenject;

namespace Kitchen
{
  public class THappyBirthdayWindow : Window
  {
		public THappyBirthdayWindow(IWindowModel model,
                IWindowView view,
                IWindowPresenter presenter)
      : base(model, view, presenter)
		{
		}
  }
}
