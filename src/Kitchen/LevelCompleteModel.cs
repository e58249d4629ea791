/*
 * Level-complete popup model whose only behaviour is to ask the UI manager to close its own
 * window, while init and destroy do nothing.
 */
using System;
using Engine;
using Models;
using Engine.Time;
using Zenject;

namespace Kitchen
{
    public class LevelCompleteModel : ILevelCompleteModel
    {
		private readonly IUIManager _uiManager;

		public LevelCompleteModel(IUIManager uiManager)
        {
			_uiManager = uiManager;
		}

		public Action<string, object, object> OnChanged { get; set; }

		public void init()
		{
		}

		public void close() {
			_uiManager.closeWindow( this );
		}

        public void destroy()
        {
        }
    }

}
