/*
 * Builds a map view by id: it loads prefab names from config/maps.json, then instantiates the
 * prefab at index mapId.
 */
using Zenject;

namespace mapLib
{
	public class MapViewViewFactory : PlaceholderFactory<int, TMapView>, ITMapViewFactory
	{
		private readonly Engine.IResourceManager _resourceManager;
		private string[] _mapPrefabs;

		public MapViewViewFactory(Engine.IResourceManager resourceManager)
		{
			this._resourceManager = resourceManager;
			var config = "config/maps.json";
			this._mapPrefabs = Engine.Utils.loadObjectFromJson<string[]>(config, resourceManager);
		}

		public new TMapView Create(int mapId)
		{
			// An id outside the loaded array throws IndexOutOfRangeException.
			return this._resourceManager.createInstanceAndGetComponent<TMapView>(this._mapPrefabs[mapId]);
		}
	}
}
