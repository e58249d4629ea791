/*
 * An empty nested prefab type with no behavior of its own.
 */
using UnityEngine;
using Engine;
using Engine.Localization;
using Engine.Bindings;
using Server;
using Zenject;
using Kitchen;
using Net;
using Models;
using analytics;
using utils;
using mapLib;

public class GirlInMap : NestedPrefab
{

}
