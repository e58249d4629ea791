using System;

namespace Engine
{
	/// <summary> Class helps to work with delegates
	/// 
	/// Made as extension methods
	/// </summary>
	public static class WindowModelHelper
	{
		/// <summary>
		/// Invoke an optional delegate; a null delegate does nothing.
		/// </summary>
		public static void Call(this Action action)
		{
			if ( action != null)
				action();
		}

		/// <summary>
		/// Field-change notification: field name, previous value, current value.
		/// </summary>
		public static void safeCall(this Action<string, object, object> handler, string field, object prev = null, object curr = null)
		{
			if ( handler != null)
				handler(field, prev, curr);
		}
	}
}
