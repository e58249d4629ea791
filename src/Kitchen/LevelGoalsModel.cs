/*
 * Level-goals popup model that closes its window through the UI manager. It also defines Result, a
 * type tag with an optional item, whose CANCEL constant marks a cancelled outcome.
 */
using System;
using Engine;
using Models;

namespace Kitchen
{
    public class LevelGoalsModel : ILevelGoalsModel
    {
        private readonly IUIManager _uiManager;
        
		public Action<string, object, object> OnChanged { get; set; }

		public LevelGoalsModel( IUIManager uiManager ) {
			_uiManager = uiManager;
		}

		public void init() {
		}
		public void destroy() {
		}

		public void close()
		{
			_uiManager.closeWindow( this );
		}

		public class Result
		{
			public const string CANCEL = "RESULT_CANCEL";

			public readonly string type;
			public readonly MItem item;

			public Result( string type, MItem item = null ) {
				this.type = type;
				this.item = item;
			}
		}
    }
}
