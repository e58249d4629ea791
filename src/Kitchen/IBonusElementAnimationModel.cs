/*
 * Model holding an array of XML event nodes as items, set through setData, plus a finished signal.
 */
using System;
using System.Xml;

namespace Kitchen
{
	public interface IBonusElementAnimationModel : Engine.IWindowModel, Engine.IObservable
	{
		void setData (XmlNode[] listItemsEvents);

		XmlNode[] items { get; set; }

		void finished ();
	}
}
