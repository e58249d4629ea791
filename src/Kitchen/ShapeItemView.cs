/*
 * Remembers a product id and a callback at init, and passes the id to the callback when pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{

	public class ShapeItemView : MonoBehaviour
	{
		Action<int> _callback;
		int _prodId;

		public void itemPressed()
		{
			// Pressing before initShapeItem does nothing.
			if (_callback != null)
			{
				_callback(_prodId);
			}
		}
		
		public void initShapeItem(int prodId, Action<int> pressCallback)
		{
			_callback = pressCallback;
			_prodId = prodId;
		}
	}
}
