/*
 * Bundles a window's model, view and presenter and wires them together on construction. The model
 * is initialized when the container runs the inject method. As a CustomYieldInstruction, the
 * window can be yielded by a coroutine, which resumes once setClosed is called; UIManager calls it
 * when the window closes.
 */
using System;
using UnityEngine;
using Zenject;

namespace Engine
{
	///<summary>One window info: model+view+presenter</summary>
	public class Window : CustomYieldInstruction
	{
		public readonly IWindowModel model;
		public readonly IWindowView view;
		public readonly IWindowPresenter presenter;

		public Action<Window, object> onClosed; //continuation

		private bool _isAlive;


		public Window(IWindowModel model, IWindowView view, IWindowPresenter presenter)
		{
			this.model = model;
			this.view = view;
			this.presenter = presenter;
			_isAlive = true;
			
			view.init(presenter);
			presenter.init(model, view);
		}

		
		#region Serving
		//-----------------------------------------------
		[Inject]
		public void Initialize()
		{
			// Runs after constructor injection, so the model is initialized only after view and
			// presenter are wired to it.
			model.init();
			//here we can initialize the window
		}


		public Window setData(params object[] parameters)
		{
			// Calls a method named setData on the model by reflection with the given arguments; a
			// null array skips the call. Returns this so it can be chained after showWindow.
			if(parameters != null)
				ReflectionHelper.callMethod(model, "setData", parameters);
			
			return this;
		}


		#region IEnumerator
		public override bool keepWaiting
		{
			get { return _isAlive; }
		}
		#endregion


		public void setClosed()
		{
			_isAlive = false;
		}
		
		#endregion
		
	} //class Window

}
