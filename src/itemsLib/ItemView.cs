/*
 * Item view from a nested prefab. While mouseEnabled is on, it forwards presses on its child click
 * receiver to the connected item and plays a button click sound. connect must come before the
 * first click.
 */
using Engine;
using sound;
using UnityEngine;
using utils;
using Zenject;

namespace itemsLib {
	public class ItemView : NestedPrefab
	{
		[Inject]
		private readonly TSounds _tSounds;
		private TItem _item;

		public bool mouseEnabled { get; set; }

		protected override void instanceUpdated()
		{
			ClickReciever clickReciever = GetComponentInChildren<ClickReciever>();
			if (clickReciever != null)
				clickReciever.onClick.AddListener(delegate (bool isDown, UnityEngine.EventSystems.PointerEventData evt, object obj) {
					if (isDown && mouseEnabled) {
						_item.clicked ();
						_tSounds.PlaySound(SoundConstants.BTN_CLICK);
					}
				});
		}
		public void connect(TItem item)
		{
			this._item = item;
		}

		public void stop() { }
	}
}
