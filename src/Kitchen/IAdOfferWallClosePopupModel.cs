namespace Kitchen
{
	/// <summary>
	/// Popup model whose only action is closing.
	/// </summary>
	public interface IAdOfferWallClosePopupModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
	}
}
