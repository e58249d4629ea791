/*
 * Model that stores recipiesXml through setData, takes a selected shape by prodId, and closes.
 */
using System.Xml;

namespace Kitchen
{
	public interface ICookiesShapeModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
		void shapeSelected(int prodId);
		void setData(XmlNode recipiesXml);

        XmlNode recipiesXml { get; }
	}
}
