/*
 * Zenject factories creating a TMap from a map id, and a TFloor from a zone controller, a map and
 * an int.
 */
using Engine;
using mapLib;
using UnityEngine;
using Zenject;
using IPosts = mapLib.IPosts;
using IUser = Models.IMUser;

namespace mapLib
{
	public class TMapFactory:PlaceholderFactory<int, TMap>
	{}

    public class TFloorFactory:PlaceholderFactory<TPlayerZonesController, TMap, int, TFloor>
    {}
}
