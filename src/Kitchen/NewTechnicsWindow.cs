/*
 * Each constructed window stores its model in a static field. new_item therefore returns the items
 * of the most recently created window, or a shared empty list before any exists.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;

namespace Kitchen
{
	public class NewTechnicsWindow : Window
	{
		private static NewTechnicsModel _lastModel;
		
		public NewTechnicsWindow(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
		{
			_lastModel = (NewTechnicsModel) model;
		}
		
		public static List<XmlNode> new_item
		{
			get { return _lastModel != null ?  _lastModel.items : _defaultNewItem; }
		}

		private static List<XmlNode> _defaultNewItem = new List<XmlNode>();
	
	}
}
