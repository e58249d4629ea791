/*
 * Base class for selectable items. clicked updates the select flag, then calls the showClickState
 * hook, then the press callback with this object. The select setter calls the OnSelect hook even
 * when the value is unchanged. Position and scale go through movieClip, which is null in this
 * class, so subclasses must return a transform.
 */
using System;
using UnityEngine;

namespace itemsLib {
	public class TInteractiveObject {

		//ckeckList
		public bool canUnselect;
		
		protected Transform _checkMark;
		protected Transform _clickEffect;
		protected Transform _shiningEffect;
		
		private bool _selected;
		protected Action<object> _onPress;
		protected Vector2 _checkShift;
		
		public virtual Transform movieClip
		{
			get { return null; }
		}
		
		
		public virtual bool select // select flag
		{
			get { return _selected; }
			set
			{
				_selected = value;
				OnSelect (value);
			}
		}
		
		public void init(Transform obj, Action<object> onPress){
			this._onPress = onPress;
		}

		public void clicked() {
			
			if (canUnselect) {
				// With canUnselect a click toggles selection; otherwise a click only selects.
				select = !select;
			}
			else
				select = true;
			
			showClickState();

			if (_onPress!=null) 
				_onPress(this);
		}

		protected virtual void showClickState()
		{
		} //showClickState
		

		protected virtual void OnSelect(bool selected) {
		}

		public virtual Vector2 position
		{
			get {
				return movieClip.localPosition;
			}
			set {
				Vector3 pos = movieClip.localPosition;
				// Writes only when x or y changed, and keeps z.
				if (pos.x != value.x || pos.y != value.y)
				{
					pos.x = value.x;
					pos.y = value.y;

					movieClip.localPosition = pos;
				}
			}
		}
		public virtual Vector2 scale
		{
			get {
				// The conversion from Vector3 to Vector2 drops z.
				return movieClip.localScale;
			}
			set {
				Vector3 scl = movieClip.localScale;
				
				if (scl.x != value.x || scl.y != value.y)
				{
					scl.x = value.x;
					scl.y = value.y;
					if (movieClip != null)
						movieClip.localScale = scl;
				}
			}
		}
		public virtual void Reset () {
			
		}

		public virtual void free(object e = null) {}
	}
}
