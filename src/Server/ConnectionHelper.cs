/*
 * Declares a connection-status delegate and a checker that reports changes through its OnChanged
 * callback.
 */
using System;
using LitJson;
using Engine.Net;
using Social;

namespace Server
{
	public delegate void ConnectionHelperEvent (bool hasConnection);
	
    public interface ICheckConnectionHelper
    {
		void init ();

		Action<string, Object, Object> OnChanged { get; set; }
    }
}
