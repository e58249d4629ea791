/*
 * Wraps a nested avatar prefab. Whenever the instance changes, it fetches the TBuildingAvatarData
 * and the child ClickReciever and listens for clicks. setData records whether the user is an MUser
 * and passes the user on. On release it raises OnChanged with OnAvatarClick, the floor and that
 * flag.
 */
using System;
using Engine;
using Models;
using UnityEngine;
using UnityEngine.EventSystems;

namespace mapLib
{
	public class TBuildingAvatarView : NestedPrefab, IObservable
	{
		private ClickReciever touchFloorListener;
		public const string  field_OnAvatarClick	= "OnAvatarClick";
		private TBuildingAvatarData _avatarImp;
		private bool _isMe;

		private int _floor = -1;

		public Action<string, object, object> OnChanged { get; set; }

		public int floor
		{
			get {
				return _floor;
			}
			set {
				_floor = value;
			}
		}

		protected override void instanceUpdated()
		{
			_avatarImp = instance.GetComponent<TBuildingAvatarData>();
			touchFloorListener = instance.transform.GetComponentInChildren<ClickReciever>();
            touchFloorListener.onClick.AddListener(OnAratarClicked);
        }

		void OnAratarClicked(bool isDown, PointerEventData eventData, System.Object passedObject)
		{
			if (!isDown) {
				WindowModelHelper.safeCall(OnChanged, field_OnAvatarClick, floor, _isMe);	
			}
		}

		/// <summary>
		/// instanceUpdated must have run first, or _avatarImp is still null.
		/// </summary>
		public void setData(BaseUser user)
		{
			_isMe = user is MUser;
			_avatarImp.update(user);
		}

		void OnDestroy()
		{
			touchFloorListener.onClick.RemoveAllListeners();
		}
	}
}
