/*
 * Window view that exposes its GameObject and is initialised with an IWindowPresenter.
 */
using UnityEngine;

namespace Engine
{
	public interface IWindowView
	{
		GameObject getGameObject();

		void init(IWindowPresenter presenter);
	}
}
