/*
 * Presenter for the buy-energy window presses: close, ask, buy, connect, and three purchase
 * buttons that each pass an XML node.
 */
using System.Xml;

namespace Kitchen
{
	public interface IBuyEnergyPresenter : Engine.IWindowPresenter
	{
		void closePressed();

        void askEnergyPressed();

        void buyEnergyPressed();

        void buyForRealPressed(XmlNode node);
        void buyUnlimited1Pressed(XmlNode node);
        void buyUnlimited2Pressed(XmlNode node);

        void connectPressed();
    }
}
