using UnityEngine;
using System;

namespace Engine.Bindings
{
	/// <summary>
	/// Serializable (Unity) object that hold some data source like model, presenter, scaleform object or collection item
	/// </summary>
	public interface ISourceProvider
	{
		/// <summary>
		/// Returns the data source registered under the given name.
		/// </summary>
		object getSource(string name);
	}
}
