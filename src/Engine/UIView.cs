using UnityEngine;
using UnityEngine.UI;

namespace Engine
{
	/// <summary>
	/// Hosts window views under an array of layer transforms. Inserting a window parents its view's
	/// game object to a chosen layer and tags it with a WindowInfo back-reference. For layers other
	/// than 0 it also turns on the layer's Image, and it adjusts sorting orders from the layer's
	/// Canvas. Removal turns the parent's Image off and destroys the view object.
	/// </summary>
	public class UIView : MonoBehaviour, IUIView
	{
		[SerializeField]
		private RectTransform uiRoot = null;

		/// <summary>
		/// Indexed by the layer number UIManager passes; layerCount is this array's length.
		/// </summary>
		[SerializeField]
		private RectTransform[] layers = null; //1-3 - modal layers


		public int layerCount
		{
			get { return layers.Length; }
		}
		
		
		Transform IUIView.transform
		{
			get { return base.transform; }
		}


		public void insertWindow(Window window, int layer)
		{
			//insert window into UIView
			GameObject go = window.view.getGameObject();
			
			go.AddComponent<WindowInfo>().window = window;
			
			RectTransform targetLayer = getLayer(layer);
			// Passing false for worldPositionStays keeps the view's local layout relative to the
			// layer.
			go.transform.SetParent(targetLayer, false);

			if(layer != 0)
			{
				Image maskImage = targetLayer.GetComponent<Image>();
				maskImage.enabled = true;
			}
			SortingOrderAdjuster.adjustOrdersInView(window.view.getGameObject(), getLayerBaseOrder(targetLayer));
		}
		
		
		public void removeWindow(Window window)
		{
			GameObject go = window.view.getGameObject();
			Transform goParent = go.transform.parent;

			Image maskImage = goParent.GetComponent<Image>();
			if( maskImage != null )
			{
				maskImage.enabled = false;
			}
			
			// Detaching first drops the layer's childCount at once, because Destroy only takes
			// effect later in the frame; automatic layer selection then no longer counts this
			// view.
			go.transform.SetParent(null, false);
			Destroy(go);
		}


		private RectTransform getLayer(int layer)
		{
			if(layer >= 0)
				return layers[layer];
			
			// Example with 5 layers: if layer 2 is the highest with children, the window goes to
			// layer 3. If the top layer 4 is occupied, it stays on 4. With no children anywhere,
			// getLastBusyIndex returns 0, so layer 1 is chosen.
			int index = getLastBusyIndex();

			if(index == layers.Length-1)
				return layers[index];

			else
				return layers[index+1];
		}


		private int getLastBusyIndex()
		{
			for(int i=layers.Length-1; i>=0; i--)
			{
				if(layers[i].childCount > 0)
					return i;
			}
			
			return 0;
		}


		private int getLayerBaseOrder(Transform layer)
		{
			var canvas = layer.GetComponent<Canvas>();
			if(canvas != null)
				return canvas.sortingOrder;
			
			return 0;
		}
	}

}
