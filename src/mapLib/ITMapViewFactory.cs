namespace mapLib
{
	/// <summary>
	/// Creates the view of a map by its id.
	/// </summary>
	public interface ITMapViewFactory
	{
		TMapView Create(int mapId);
	}
}
