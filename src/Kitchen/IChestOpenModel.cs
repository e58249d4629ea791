/*
 * Model that setData gives a chest XML node, plus close.
 */
using System;
using System.Xml;

namespace Kitchen
{
	public interface IChestOpenModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
		void setData(XmlNode chestNode);
	}
}
