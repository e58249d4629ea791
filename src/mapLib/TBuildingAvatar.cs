/*
 * Holds an injected log, a public floor index that starts at -1, and an OnChanged callback that
 * takes a string key and two values.
 */
using System;
using utils;
using Engine;
using Models;
using UnityEngine;
using Zenject;

namespace mapLib
{
	public class TBuildingAvatar
	{
		[Inject]
		private ILog _log;

		public const string  field_OnImageLoaded = "OnImageLoaded";

		public int _floor = -1;

		public Action<string, object, object> OnChanged { get; set; }

		public void setData (IMUser user, Action onLoadCallback) {
			
		}
	}
}
