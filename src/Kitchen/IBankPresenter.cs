/*
 * Bank presenter exposing its model and handling close presses and XML item purchases.
 */
using System.Xml;

namespace Kitchen
{
	public interface IBankPresenter : Engine.IWindowPresenter
	{
		void closePressed();

		IBankModel model { get; }

		void buyItem(XmlNode data);
	}
}
