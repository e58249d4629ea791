/*
 * Presents a device item from a nested prefab. When the instance updates, it caches the child
 * DeviceData and the item container, and routes presses to the connected item's clicked while
 * mouseEnabled is on. connect must run before any click so that _item and DeviceData's log are
 * set. Animation and cup calls are forwarded to DeviceData, and child items are placed in the
 * container and laid out in a centered row.
 */
using System;
using Engine;
using itemsLib;
using UnityEngine;
using utils;
using Zenject;

public class ItemDeviceView : NestedPrefab {

	public DeviceData data { get; private set; }
	TItem _item;
	Transform _itemContainer;
	int _baseFrame;
	/// <summary>
	/// Invoked from OnDestroy when set.
	/// </summary>
	public Action OnDeviceItemDestroyAction;
	[Inject]
	private ILog _log;

	public Transform ItemContainer {
		get {
			return _itemContainer;
		}
	}
	
	public bool mouseEnabled { get; set; }
	public int totalFrames { get { return data.animationCount; } }
	
	protected override void instanceUpdated()
	{
		data = GetComponentInChildren<DeviceData>();
		_itemContainer = instance.transform.FindChildRecursive("itemContainer");
		
		if (data.clickReciever != null)
			data.clickReciever.onClick.AddListener(delegate (bool isDown, UnityEngine.EventSystems.PointerEventData evt, object obj) {
				if (isDown && mouseEnabled) {
					_item.clicked ();
				}
			});
	}
	
	void OnDestroy()
	{
		if (OnDeviceItemDestroyAction != null)
			OnDeviceItemDestroyAction ();
	}
	public void connect(TItem itemDevice) {
		this._item = itemDevice;

		data.init(_item, _log);
	}
	
	public void ClearItems() {
		_itemContainer.RemoveChildren ();
	}
	
	public void addItemToContainer(Transform item) {
		_itemContainer.addChild(item, true);
		
		if(data.anchorItemToBottom)
		{
			RectTransform trans = (RectTransform)item;
			// Anchors the item to the bottom center of the container, then shifts it up by half
			// its height.
			trans.anchorMin = new Vector2(0.5f, 0);
			trans.anchorMax = new Vector2(0.5f, 0);

			Vector3 pos = trans.localPosition;
			pos.y += trans.GetHeight() * 0.5f;
			trans.localPosition = pos;
		}
	}
	public void allignSubitems() {
		// subitems must be ordered: from left to the right!
		
		float totalWidth = 0;
		// The first pass sums the widths; the second places each movieClip's center at the running
		// left edge plus half its width. With widths 20 and 40: total 60, start -30, centers at
		// -20 and 10, so the row spans -30 to 30.
		for (int i = 0; i < _item.subitems.Count; i ++) {
			Transform movie = _item.subitems[i].movieClip;
			totalWidth += movie.GetWidth();
		}
		
		float leftX = totalWidth * -0.5f;
		for (int i = 0; i < _item.subitems.Count; i ++) {
			Transform movie = _item.subitems[i].movieClip;
			float width = movie.GetWidth();
			leftX += width * 0.5f;
			Vector3 pos = movie.localPosition;
			pos.x = leftX;
			movie.localPosition = pos;
			leftX += width * 0.5f;
		}
	}
	
	public void gotoAndStop(int index) {
		data.gotoAndStop(index);
	}

	public void showCups(int cupCount) {
		data.showCups(cupCount);
	}

	public void stop() {
		data.stop();
	}

	public void activate()
	{
		gameObject.SetActive(true);
	}
}
