/*
 * Opens and closes UI windows. showWindow resolves a window class from the DI container, adds it
 * to the open list, places its view on a layer of the UI view and raises onShowWindow. Closing
 * runs in a fixed order: it destroys the model and presenter, marks the window closed so
 * coroutines waiting on it resume, raises onCloseWindow, removes the view and then passes the
 * result to the window's onClosed callback. The overloads that take a model look up the open
 * window that owns that model.
 */
using System;
using System.Collections.Generic;
using Zenject;

namespace Engine
{
	///<summary>Engine part that controls UI topics</summary>
	/**
	 * Presents Window class as atomuc UI part
	 * Synchronizes window opening and closing
	 */
	public class UIManager : IUIManager
	{
		/// <summary>
		/// A negative layer tells UIView to pick the layer just above the highest occupied one.
		/// </summary>
		public const int FREE_LAYER = -1; //auto select layer
		public const int TOP_LAYER = 4;

		/// <summary>
		/// Open windows in opening order; closeAll walks it from the end.
		/// </summary>
		private List<Window> _windows = new List<Window>();

		private IUIView _uiView;
		private readonly ILog _log;
		private DiContainer _container;

		
		public UIManager(IUIView uiView, ILog log, DiContainer container)
		{
			_uiView = uiView;
			_log = log;
			_container = container;
		}


		//manpulate windows-------------------------
		public Action<Window> onShowWindow { get; set; }
		public Action<Window> onCloseWindow { get; set; }

		
		public int openCount
		{
			get { return _windows.Count; }
		}
		
		
		public Window showWindow(Type windowType, int layer, Action<Window, object> onClosed = null)
		{
			_log.logFormat("showWindow: {0}", windowType.Name);

			if( !typeof(Window).IsAssignableFrom(windowType) )
				throw new ArgumentException("wrong window type: " + windowType.FullName);

			// Only the upper bound is checked, so FREE_LAYER (-1) passes through to UIView's
			// automatic layer choice.
			if(layer >= _uiView.layerCount)
				throw new IndexOutOfRangeException("layer to large: " + layer);

			//create new window
			Window window = (Window)_container.Resolve(windowType);
			//here we can make additional tuning for the window

			window.onClosed = onClosed;
			_windows.Add(window);
			_uiView.insertWindow(window, layer);
			
			//run event handlers
			if(onShowWindow!=null)
				onShowWindow(window);
			
			return window;
		} //showWindow


		public Window showWindow(Type windowType, UIPriority priority = UIPriority.DEFAULT, Action<Window, object> callback = null, UIModality modal = UIModality.BACK_BLOCK)
		{
			// Non-modal windows always go to layer 0; otherwise the numeric value of the priority
			// is used as the layer index.
			return showWindow(windowType, modal == UIModality.NONE ? 0 : (int)priority, callback);
		}


		public T showWindow<T>() where T : Window
		{
			// Uses the default priority and modality, so the window lands on layer
			// (int)UIPriority.DEFAULT.
			return (T)showWindow(typeof(T));
		}
		
		
		public void closeWindow(Window window, object windowResult=null)
		{
			_log.logFormat("closeWindow: {0}", window!=null ? window.GetType().Name : "null");

			_windows.Remove(window);
			window.model.destroy();
			window.presenter.destroy();
			// Sets keepWaiting to false, so a coroutine that yielded on this window continues.
			window.setClosed(); //used to check end of modal window life
			
			//run event handlers
			if(onCloseWindow != null)
				onCloseWindow(window);
			
			_uiView.removeWindow(window);
			
			// The result callback runs last, after the view is gone and the window has left the
			// open list.
			sendWindowResult(window, windowResult);
		} //closeWindow


		public void closeWindow(IWindowModel windowModel, object windowResult=null)
		{
			// Matches by model reference; throws when no open window owns the model.
			Window window = _windows.Find( x => x.model == windowModel );
			
			if (window != null)
			{
				closeWindow(window, windowResult);
			}
			else
				throw new ArgumentException("window not found: modelType="+(windowModel!=null ? windowModel.GetType().Name : "null"));
		} //closeWindow


		public void sendWindowResult(Window window, object windowResult=null)
		{
			_log.logFormat("sendWindowResult: {0}", window!=null ? window.GetType().Name : "null");

			// This method is public and is also called by closeWindow, so onClosed can run more
			// than once for the same window.
			if (window.onClosed != null)
				window.onClosed(window, windowResult);
		}


		public void sendWindowResult(IWindowModel windowModel, object windowResult=null)
		{
			Window window = _windows.Find( x => x.model == windowModel );
			
			if (window != null)
			{
				sendWindowResult(window, windowResult);
			}
			else
				throw new ArgumentException("window not found: modelType="+(windowModel!=null ? windowModel.GetType().Name : "null"));
		}


		public void closeAll()
		{
			// Iterates backwards because closeWindow removes the window from _windows; every
			// callback receives "closeAll" as its result.
			for (int i=_windows.Count-1; i>=0; i--)
			{
				closeWindow(_windows[i], "closeAll");
			}
		}
		
		
		//seek object and manipulate it-------------
		public Window findWindow(Type windowType)
		{
			// Uses an exact type match, so a subclass of windowType is not found; returns the
			// first open window of that type, or null.
			return _windows.Find( x => x.GetType() == windowType );
		}
	} //class UIManager
}
