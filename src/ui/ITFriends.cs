/*
 * Declares a friends view that reports changes through one callback.
 */
using app;
using Facebook.Unity;
using UnityEngine;
using System;

namespace ui
{
	public interface ITFriends
	{
		Action<string, System.Object, System.Object> OnChanged { get; set; }
	}
}
