/*
 * Drives the player character in the kitchen: it walks to target objects one at a time, then
 * trades the items in its hand slots with devices, loose items and guests on arrival. moveTo
 * queues targets, and heroMoveTo clamps each destination into a rectangle, picks a directional
 * animation and tweens the position. When a walk ends, onTweenComplete hands over to the reached
 * object through giveItem and then starts the next queued walk. giveItem rearranges item1..item3,
 * and showItems repacks the slots and redraws the held-item views. init must run before anything
 * else, because it creates the hero view, reads the "pers" XML node and starts the timer. After
 * showHappyPers, animation completions walk the hero home and then end the map.
 */
using System;
using System.Xml;

using Zenject;

using UnityEngine;

using app;
using utils;
using Engine;
using Kitchen;
using Models;
using sound;
using Engine.Time;
using DigitalRuby.Tween;
using System.Collections.Generic;

namespace kitchenLib
{

    public class TMyPers : itemsLib.TInteractiveObject {

		private readonly DiContainer _container;
		private readonly ILibrary _library;
		private readonly ITimersManager _timersManager;
		private readonly IMUser _user;
		private readonly Net.IServerFacade _serverFacade;
		private readonly TSounds _tSounds;
		private readonly ILog _log;
		private readonly IRandom _random;

		/// <summary>
		/// Happy animation names; showHappyPers picks one of them at random.
		/// </summary>
		private readonly List<string> HAPPY_ANIM_LIST = new List<string> {
            "happy",
            "happy_2",
            "happy_3",
            "happy_4"
        };

		/// <summary>
		/// Base idle name. show appends "_0", "_1" or "_2" to it depending on how many hands are
		/// full.
		/// </summary>
		private const string _IDLE_ANIMATION = "idle0";
		/// <summary>
		/// Used as the upper bound of the random index in startRandomAnimation, which plays
		/// "idle{i}_0".
		/// </summary>
		private const int _IDLE_ANIMATION_COUNT = 4;

		/// <summary>
		/// Offsets added to the converted XML start point to form startPos.
		/// </summary>
		private const float SHIFT_POS_Y = -30f;
		private const float SHIFT_POS_X = 35f;


		internal MainGameView _kitchenView;

		/// <summary>
		/// Hand slots, filled from item1 onward. item3 only comes into play when enable3ItemCarry
		/// is set.
		/// </summary>
		public itemsLib.TItem item1 = null, item2 = null, item3 = null;
		private Vector2Tween tweenPos = null;
		private FloatTween scaleTween = null;
		/// <summary>
		/// Views for the held items. showItems replaces a view when the item id in its slot
		/// changes.
		/// </summary>
		private itemsLib.TItem picItem1 = null, picItem2 = null, picItem3 = null;
		public bool complete { get; private set; }
		/// <summary>
		/// The "pers" node of the game XML; heroMoveTo reads the walking speed from it on every
		/// move.
		/// </summary>
		private XmlNode persXML;
		/// <summary>
		/// The object the hero is walking to now. It is null when no walk is running, and in that
		/// case moveTo starts a walk at once.
		/// </summary>
		private itemsLib.TInteractiveObject itemNow = null;
		/// <summary>
		/// Targets that wait behind itemNow; they are taken one at a time with
		/// CollectionsAdapter.shift.
		/// </summary>
		List<itemsLib.TInteractiveObject> queItems = new List<itemsLib.TInteractiveObject>();

		/// <summary>
		/// Walkable area in Unity coordinates; heroMoveTo clamps every destination into it.
		/// </summary>
		internal utils.Rectangle rec;
		internal Vector2 startPos;
		internal float _bottomLimitY;
		private GirlView _heroClip;
		private Timer _heroShiftTimer;
		/// <summary>
		/// Tick count used by heroShiftTimerHandler; -1 means the count is off.
		/// </summary>
		private int _heroShiftTime;
		private Vector2 _defaultPosition;
		/// <summary>
		/// Number of ticks, from the "autoShift" attribute, after which the timer handler sends the
		/// hero to the default position.
		/// </summary>
		private int _autoShiftTime;

		/// <summary>
		/// Set in init when the user owns item 20057. It switches giveItem and showItems to three
		/// hand slots.
		/// </summary>
		public bool enable3ItemCarry = false;
		/// <summary>
		/// Only resolves services from the container; no scene object exists until init runs.
		/// </summary>
		public TMyPers(DiContainer container) :
			base() {

			_container = container;
			_log = _container.Resolve<ILog>();
			_tSounds = _container.Resolve<TSounds>();
			_user = _container.Resolve<IMUser>();

			_serverFacade = _container.Resolve<Net.IServerFacade>();
			_library = _container.Resolve<ILibrary>();
			_timersManager = _container.Resolve<ITimersManager>();
			_serverFacade = _container.Resolve<Net.IServerFacade>();

			_random = _container.Resolve<IRandom>();
		}

		public override Transform movieClip {
			// Null until init has created the hero view.
			get { return _heroClip != null ? _heroClip.transform as Transform : null; }
		}

		public Vector3 rewardInfPosition {
			get { return _heroClip.rewardInfMarker.position;  }
		}

		public void init(MainGameView kitchenView) {
			_kitchenView = kitchenView;

			var pers = _library.createMovieClip("Girl");
			_heroClip = pers.GetComponent<GirlView>();
			utils.UnityAdapter.addChild(_kitchenView.persLayer, _heroClip.transform as Transform);

			persXML = app.Game.instance.gameXML["pers"];

			// The XML start point is converted with yToUnity and then shifted. For example, startX
			// 100 and a converted Y of 200 give (135, 170).
			startPos = new Vector2(utils.XmlDataAdapter.attrAsFloat(persXML, "startX") + SHIFT_POS_X,
				FlashCoordinatesAdapter.yToUnity(utils.XmlDataAdapter.attrAsFloat(persXML, "startY")) + SHIFT_POS_Y);

			_defaultPosition = startPos;

			_autoShiftTime = utils.XmlDataAdapter.attrAsInt(persXML, "autoShift", false);

			position = new Vector2(startPos.x, startPos.y);

			rec = new utils.Rectangle();
			rec.x = utils.XmlDataAdapter.attrAsFloat(persXML, "rectX");
			rec.y = utils.XmlDataAdapter.attrAsFloat(persXML, "rectY");
			rec.width = utils.XmlDataAdapter.attrAsFloat(persXML, "rectW");
			rec.height = utils.XmlDataAdapter.attrAsFloat(persXML, "rectH");
			// The rectangle is read in XML coordinates and converted in place, before heroMoveTo
			// ever clamps to it.
			FlashCoordinatesAdapter.rectToUnity(rec);

			_bottomLimitY = FlashCoordinatesAdapter.yToUnity(utils.XmlDataAdapter.attrAsFloat(persXML, "bottomY"));

			idle();

			_heroShiftTime = -1;

			// A 1000 ms timer drives heroShiftTimerHandler; free stops it and removes the handler.
			_heroShiftTimer = _timersManager.createTimer(1000);
			_heroShiftTimer.onTimer += heroShiftTimerHandler;
			_heroShiftTimer.start();
			
			item1 = null;
			item2 = null;
			item3 = null;


			// The result of find is dereferenced, so the user's item list must contain this id.
			MItem item = _user.items.find(20057);
			enable3ItemCarry = item.count > 0;


			_heroClip.connect(this);

			// Completed animations drive the random idle variants and the return walk after the
			// level ends.
			_heroClip.OnCurrentAnimationComplete.AddListener(OnCurrentAnimationComplete);
		}


		/// <summary>
		/// Once complete is set, each finished animation either starts another walk to
		/// _defaultPosition or, when the hero is already there, calls the kitchen's onMapEndData.
		/// Before that, only an idle finishing with empty hands does anything.
		/// </summary>
		private void OnCurrentAnimationComplete()
		{
			//Тут вошли в точку остановки после запуска движения персонажа обратно. 
			if (complete)
			{
				if (!Mathf.Approximately(position.sqrMagnitude, _defaultPosition.sqrMagnitude))
				{
					heroMoveTo(_defaultPosition);
				}
				else
				{
					TKitchen.instance.onMapEndData();
				}

				return;
			}


			if (currentAnimationName == _IDLE_ANIMATION && complete)
			{
				(TKitchen.instance as TKitchen).onMapEndData();
				return;
			}

			// When an idle animation finishes with empty hands, a random idle variant is started;
			// while the hero holds an item, nothing new starts.
			if (currentAnimationName == _IDLE_ANIMATION
				&& item1 == null
				&& item2 == null
				&& item3 == null)
			{
				startRandomAnimation();
			}
		}

		public override void free(object e = null) {
			// The timer is stopped and its handler removed before the view is destroyed, so no
			// tick reaches a hero without a view.
			_heroShiftTimer.stop();
			_heroShiftTimer.onTimer -= heroShiftTimerHandler;

			UnityEngine.Object.Destroy(_heroClip.gameObject);
		}

		/// <summary>
		/// Freezes or resumes both the current animation and any running position tween.
		/// </summary>
		public void pause(bool paused) {
			if (paused) {
				_heroClip.currentAnimStop();
			} else {
				_heroClip.currentAnimPlay();
			}

			if (paused) {
				if (tweenPos != null)
					tweenPos.Pause();
			} else {
				if (tweenPos != null)
					tweenPos.Resume();
			}
		}

		/// <summary>
		/// Removes a target only while it is still waiting in the queue; itemNow is not affected.
		/// </summary>
		public void RemoveItemFromQueue(itemsLib.TInteractiveObject item) {
			int i;
			i = queItems.IndexOf(item);
			if (i > -1) {
				queItems.RemoveAt(i);
			}
		}

		public void moveTo(itemsLib.TInteractiveObject item) {
			itemsLib.TItemDevice device;

			// A target that already waits in the queue is not added again, and nothing happens
			// when there is no kitchen instance.
			if ((queItems.IndexOf(item) > -1)
				|| TKitchen.instance == null) return;

			// In instant-dish mode an active guest is served at once without a walk: item 30205 is
			// used on the server and its local count is lowered by one.
			if (TKitchen.instance.instantDish
				&& item is TGuest
				&& ((TGuest)item).activeClient) {
				_serverFacade.itemsUse(null, null, 30205.ToString());
				app.Game.instance.user.items.find(30205).count--;
				giveItem(item);
				return;
			}

			device = item as itemsLib.TItemDevice;
			//MOVE TO FOR INST MODE
			if (device != null && device.itemType == 20017) {
				_heroShiftTime = -1;
			} else
				_heroShiftTime = -1;
			// A walk starts here only when none is running; otherwise onTweenComplete takes the
			// target from the queue later.
			queItems.Add(item);
			if (itemNow == null) {
				itemNow = utils.CollectionsAdapter.shift(queItems);
				moveToNext(itemNow.movieClip);
			}
		}

		private void moveToNext(Transform itemClip) {
			if (itemClip != null)
				heroMoveTo(convertToLocal(itemClip.position));
		}

		Vector2 convertToLocal(Vector3 itemClipPosition) {
			// The object's world position is brought into persLayer space so it can be compared
			// with the hero's position.
			var localPosition = _kitchenView.persLayer.InverseTransformPoint(itemClipPosition);
			return localPosition;
		}

		private void heroMoveTo(Vector2 pos) {

			// Target scale: 1 at the default point or when clamped to the bottom edge, 0.9 when
			// clamped to the top edge, and 0 otherwise, which means no scale tween.
			float heroScale = 0;
			if (pos == _defaultPosition) {
				heroScale = 1;
			} else if (pos.y < RectAdapter.bottom(rec)) {
				pos.y = RectAdapter.bottom(rec);
				heroScale = 1;
			} else if (pos.y > RectAdapter.top(rec)) { 
				pos.y = RectAdapter.top(rec);
				heroScale = .9f;
			}
					
			if (pos.x < rec.x) {
				pos.x = rec.x;
			}

			if (pos.x > RectAdapter.right(rec)) {
				pos.x = RectAdapter.right(rec);
			}


			var diff = pos - position;

			// The directional animation is chosen from the move vector before the tween starts.
			this.show(this.getAnimationName(diff.x, diff.y));

			var speed = utils.XmlDataAdapter.attrAsFloat(persXML, "speed");
			// A speed of zero falls back to 150.
			if (speed == 0)
				speed = 150;

			// time is the distance rounded to whole units, and the tween lasts time/speed seconds.
			// For example, a distance of 300 at speed 150 takes 2 seconds.
			var time = Mathf.RoundToInt(diff.magnitude);
			if (time > 1) {
				tweenPos = _heroClip.gameObject.Tween("girlMove", position, pos, time / speed, TweenScaleFunctions.Linear, progress => {
					onTweenMove(progress.CurrentValue);
				}, completition => {
					onTweenComplete();
				});
				if (heroScale > 0) {
					// The scale always tweens from 1 to heroScale, whatever the current scale is.
					scaleTween = _heroClip.gameObject.Tween("girlScale", 1f, heroScale, time / speed, TweenScaleFunctions.Linear,
						progres => {
							scale = Vector2.one*progres.CurrentValue;
						}, completion => {
							scaleTween = null;
						});
				} else {
					scaleTween = null;
				}
			} else {
				tweenPos = null;
			}

			// A move of one unit or less gets no tween, so onTweenComplete runs at once and the
			// item is handed over within this same call.
			if (tweenPos == null)
				onTweenComplete();
		}

		private void heroShiftTimerHandler(TimerEvent _event) {
			// While the count is 0 or more, each tick adds one. When it reaches _autoShiftTime,
			// the count is switched off and the hero walks to the default position.
			if (_heroShiftTime >= 0) {
				++_heroShiftTime;
				if (_heroShiftTime >= _autoShiftTime) {
					_heroShiftTime = -1;
					heroMoveTo(_defaultPosition);
				}
			}
		}

		private string getAnimationName(float dX, float dY) {
			if (dX == 0 && dY == 0)
				return _IDLE_ANIMATION;

			// dY is negated, then the angle in degrees is folded into 0..360 and rounded to one of
			// eight 45° sectors. For example dX 10 and dY 10 give -45°, then 315°, sector 7, name
			// "5".
			dY *= -1;

			var angle = Mathf.Atan2(dY, dX)*180/Mathf.PI;
			if (angle < 0)
				angle = 360 + angle;
			var shortAngle = Mathf.RoundToInt(angle/45);
			// Angles that round up to 360° wrap to sector 0.
			if (shortAngle == 8)
				shortAngle = 0;
			switch (shortAngle) {
				case 0:
					return "4";
				case 1:
					return "3";
				case 2:
					return "2";
				case 3:
					return "1";
				case 4:
					return "0";
				case 5:
					return "7";
				case 6:
					return "6";
				default:
					return "5";
			}
		}

		private void onTweenMove(Vector2 newPos) {
			position = newPos;
		}

		/// <summary>
		/// Runs at the end of every walk. A walk to the default position has no itemNow, so
		/// giveItem(null) returns at once. Because heroMoveTo can call this synchronously, several
		/// nearby targets can be handled in one call chain.
		/// </summary>
		void onTweenComplete() {
			if (TKitchen.instance == null) return;

			var item = itemNow;
			giveItem(item);
			itemNow = null;
			if (queItems.Count > 0) {
				itemNow = utils.CollectionsAdapter.shift(queItems);
				moveToNext(itemNow.movieClip);
			} else {
				this.idle();
			}
		}

		/// <summary>
		/// Applies the effect of reaching an object. A device trades items with the hand slots, a
		/// loose item is picked up or put down, and a guest takes a matching dish. showItems then
		/// repacks and redraws the slots. moveTo also calls this directly in instant mode.
		/// </summary>
		public void giveItem(itemsLib.TInteractiveObject item) {
			if (item == null) return;

			item.select = false;

			if (item is itemsLib.TItemDevice) { //USE DEVICE
				itemsLib.TItemDevice itemDev;
				// Slot contents from before the exchange; they are compared by reference later to
				// tell whether anything changed.
				itemsLib.TItem t, t2, tCache;
				t = item1;
				t2 = item2;
				tCache = item3;

				itemDev = (itemsLib.TItemDevice)item;
				// setItem receives a slot's item, and its result is stored back in that slot. For
				// device 20000 with nothing selected, only the last filled slot is offered,
				// checked in the order item3, item2, item1.
				if (itemDev.selectItem == null && itemDev.itemId == 20000) {
					if (item3 != null) {
						item3 = itemDev.setItem(item3);
						TKitchen.instance.lastItemDev = itemDev;
					} else if (item2 != null) {
						item2 = itemDev.setItem(item2);
						TKitchen.instance.lastItemDev = itemDev;
					} else if (item1 != null) {
						item1 = itemDev.setItem(item1);
						TKitchen.instance.lastItemDev = itemDev;
					}
					return;
				}

				// For device type 20059, item1 is exchanged first. If both slots are then full,
				// the slots rotate so that the item returned by the device ends up last, behind
				// the items already held.
				if (itemDev.selectItem == null && (itemDev.itemType == 20059)) {
					item1 = itemDev.setItem(item1);
					TKitchen.instance.lastItemDev = itemDev;
					if (item1 != null && item2 != null) {
						if (enable3ItemCarry) {
							if (item3 != null) {
								item3 = item1;
								item2 = tCache;
								item1 = t2;
							} else {
								item3 = itemDev.getItem(item1);
							}
							return;
						}
						item2 = item1;
						item1 = t2;  
						return;
					}
				}

				// With nothing selected and full hands, device type 20052 refuses with a sad
				// sound. Full means two items in two-slot mode, or all three in three-slot mode.
				if (itemDev.selectItem == null 
				           && itemDev.itemType == 20052 // от префикса 200 отличать подтипы устройств добавили +50 выше было 52 
				           && item1 != null && item2 != null) {
					if (!enable3ItemCarry || item3 != null) {
						_tSounds.PlaySound(SoundConstants.VSADCUST);
						return;
					}
				}

				// Each slot, from the last one down, is offered to the device, except a dish while
				// the device already holds something. In three-slot mode the empty slots are then
				// moved to the end.
				if (!enable3ItemCarry) {
					if (itemDev.selectItem == null || item2 == null || !item2.itsDish()) {
						item2 = itemDev.setItem(item2);
						TKitchen.instance.lastItemDev = itemDev;
					}
					if (itemDev.selectItem == null || item1 == null || !item1.itsDish()) {
						TKitchen.instance.lastItemDev = itemDev;
						item1 = itemDev.setItem(item1);
					}
				} else {
					if (itemDev.selectItem == null || item3 == null || !item3.itsDish()) {
						item3 = itemDev.setItem(item3);
						TKitchen.instance.lastItemDev = itemDev;
					}
					if (itemDev.selectItem == null || item2 == null || !item2.itsDish()) {
						item2 = itemDev.setItem(item2);
						TKitchen.instance.lastItemDev = itemDev;
					}
					if (itemDev.selectItem == null || item1 == null || !item1.itsDish()) {
						item1 = itemDev.setItem(item1);
						TKitchen.instance.lastItemDev = itemDev;
					}
					if (item1 == null) {
						item1 = item2;
						item2 = item3;
						item3 = null;
					}
					if (item2 == null) {
						item2 = item3;
						item3 = null;
					}
				}

				//blocking swap same to same
				if (t == item1 && t2 == item2) {
					if (!enable3ItemCarry) {
						if (item2 == null) {
							item2 = itemDev.getItem(item2);
						} else if (item2.itsDish()) {
							item2 = itemDev.setItem(item2);
							TKitchen.instance.lastItemDev = itemDev;
						}
					} else {

						if (item2 != null) {
							if (item3 != null) {
								if (item3.itsDish()) {
									item3 = itemDev.setItem(item3);
									TKitchen.instance.lastItemDev = itemDev;
								}
								if (item2.itsDish()) {
									item2 = itemDev.setItem(item2);
									TKitchen.instance.lastItemDev = itemDev;
								}
							} else {
								item3 = itemDev.setItem(item3);
								if (tCache == item3) {
									item3 = itemDev.getItem(item3);
								}
							}
						} else {
							item2 = itemDev.getItem(item2);
						}

					}

					if (t2 == item2) {
						if (item1 == null) {
							item1 = itemDev.getItem(item1);
						} else if (item1.itsDish()) {
							item1 = itemDev.setItem(item1);
							TKitchen.instance.lastItemDev = itemDev;
						}
						// If item1 is also unchanged, the sad sound reports a failed exchange. In
						// three-slot mode a changed item1 is moved behind the other held items;
						// for example (X, B, C) becomes (B, C, X).
						if (t == item1) {
							_tSounds.PlaySound(SoundConstants.VSADCUST);
						} else if (enable3ItemCarry) {
							tCache = item1;
							if (item2 != null) {
								item1 = item2;
							} else {
								item1 = tCache;
							}

							if (item3 != null) {
								item2 = item3;
							} else {
								item2 = tCache;
							}
							if (item3 != null) {
								item3 = tCache;
							} else {
								item3 = null;
							}
						}
					}
				}

			} else if (item is itemsLib.TItem) {
				var picItem = item as itemsLib.TItem;
				// The first pickup always goes to item1. In two-slot mode, clicking an item that
				// is already held puts the matching slots down. Otherwise the new item goes to the
				// front and the old item2 is dropped, so holding A, B and clicking C leaves C, A.
				if (item1 == null) {
					item1 = picItem.clone();
					_tSounds.PlaySound(SoundConstants.PICKUP_ITEM);
				} else if (!enable3ItemCarry) {
					if (item2 != null) {
						// A dish in item2 moves to item1 and the new item takes item2. If item1 is
						// also a dish, the click is refused.
						if (item2.itsDish()) { // second slot is dish

							if (!item1.itsDish()) {
								item1 = item2;
								item2 = picItem.clone();
								_tSounds.PlaySound(SoundConstants.PICKUP_ITEM);
							} else {
								_tSounds.PlaySound(SoundConstants.BAD_CLICK);
							}

						} else if (item1.itemId == picItem.itemId && item2.itemId == picItem.itemId) {
							_tSounds.PlaySound(SoundConstants.ITEM_DOWN, 0, false);
							item1 = null;
							item2 = null;
						} else if (item1.itemId == picItem.itemId) {
							item1 = item2;
							item2 = null;
							_tSounds.PlaySound(SoundConstants.ITEM_DOWN);
						} else if (item2.itemId == picItem.itemId) {
							item2 = null;
							_tSounds.PlaySound(SoundConstants.ITEM_DOWN);
						} else {
							item2 = item1;
							item1 = picItem.clone();
							_tSounds.PlaySound(SoundConstants.PICKUP_ITEM);
						}
					} else {
						item2 = picItem.clone();
						_tSounds.PlaySound(SoundConstants.PICKUP_ITEM);
					}
				} else { //slots 3 carry
					// Three-slot mode: item1 is always set at this point. An empty item2 takes the
					// new item. A dish in item3 is kept by shifting earlier non-dish slots
					// forward, and otherwise the new item replaces item3.
					if (item2 == null) {
						item2 = picItem.clone();
						_tSounds.PlaySound(SoundConstants.PICKUP_ITEM);
					} else if (item3 != null) {
						if (item3.itsDish()) { // third slot is dish

							if (!item2.itsDish()) {
								item2 = item3;
								item3 = picItem.clone();
								_tSounds.PlaySound(SoundConstants.PICKUP_ITEM);
							} else if (!item1.itsDish()) {
								item1 = item2;
								item2 = item3;
								item3 = picItem.clone();
								_tSounds.PlaySound(SoundConstants.PICKUP_ITEM);
							} else {
								_tSounds.PlaySound(SoundConstants.BAD_CLICK);
							}

						} else 
							if (item1.itemId == picItem.itemId 
						    	&& item2.itemId == picItem.itemId 
						   		&& item3.itemId == picItem.itemId) {
							_tSounds.PlaySound(SoundConstants.ITEM_DOWN, 0, false);
							item1 = null;
							item2 = null;
							item3 = null;
						} else {
							// Each slot matching the clicked id is cleared and the later slots
							// shift down. For example, holding A, B, A and clicking A leaves B
							// alone in item1.
							int itemId = picItem.itemId;
							if (item1.itemId == picItem.itemId || item2.itemId == itemId || item3.itemId == itemId) {

								if (item3.itemId == itemId)
									item3 = null;
								if (item2.itemId == itemId) {
									item2 = item3;
									item3 = null;
								}
								if (item1.itemId == itemId) {
									item1 = item2;
									item2 = item3;
									item3 = null;
								}
								_tSounds.PlaySound(SoundConstants.ITEM_DOWN, 0, true);
							} else {
								item3 = picItem.clone();
								_tSounds.PlaySound(SoundConstants.PICKUP_ITEM);
							}
						}
					} else {
						item3 = picItem.clone();
						_tSounds.PlaySound(SoundConstants.PICKUP_ITEM);
					}
				}
			} else if (item is TGuest) {
				// In instant-dish mode the guest serves itself. Otherwise only an active guest
				// with a positive recipe state takes anything. The first slot the guest accepts
				// through getRecepies is emptied and the later slots shift down; item3 is offered
				// only in three-slot mode.
				TGuest client = item as TGuest;
				if (TKitchen.instance.instantDish) {
					client.autoServe();
					return;
				}
				if (client.getRecipeState <= 0 || !client.activeClient)
					return;
				if (client.getRecepies(item1)) {
					item1 = item2;
					item2 = item3;
					item3 = null;
				} else if (client.getRecepies(item2)) {
					item2 = item3;
					item3 = null;
				} else if (enable3ItemCarry)
					if (client.getRecepies(item3)) {
						item3 = null;
					}
			}

			showItems();
		}

		private void showItems() {
			// Only an empty item1 followed by a full item2 is repacked here, by shifting every
			// slot down by one.
			if (item1 == null && item2 != null) {
				item1 = item2;
				item2 = item3;
				item3 = null;
			} 

			// A slot's view is replaced when it is missing, when the slot is empty, or when the
			// ids differ.
			if (picItem1 == null || item1 == null || picItem1.itemId != item1.itemId) {
				if (picItem1 != null) picItem1.free();
				picItem1 = null;
				if (item1 != null) {
					picItem1 = newTItem(item1.itemId);
					addItemInHero(null, item1, item2 != null ? item2 : null);
				}
			}

			if (picItem2 == null || item2 == null || picItem2.itemId != item2.itemId) {
				if (picItem2 != null) picItem2.free();
				picItem2 = null;
				if (item2 != null) {
					picItem2 = newTItem(item2.itemId);
					addItemInHero(null, item2, item1 != null ? item1 : null);
				}
			}

			if (enable3ItemCarry) {
				if (picItem3 == null || item3 == null || picItem3.itemId != item3.itemId) {
					if (picItem3 != null) picItem3.free();
					picItem3 = null;
					if (item3 != null) {
						picItem3 = newTItem(item3.itemId);
						addItemInHero(null, item3, item1 != null ? item1 : null);
					}
				}
			}

			// The closing idle redraws the hero with the suffix that matches the final hand state.
			this.idle();
		}


		public void idle() {
			this.show(_IDLE_ANIMATION);
		}

		private string currentAnimationName;
		/// <summary>
		/// The base name is kept for OnCurrentAnimationComplete. A full item2 gives "_2", item1
		/// alone gives "_1" and empty hands give "_0", so three held items also use "_2". For
		/// example show("3") with two items plays "3_2".
		/// </summary>
		public void show(string animationName) {
			currentAnimationName = animationName;
			string newAnimationName;
			if (item2 != null) {
				newAnimationName = animationName + "_2";
			} else if (item1 != null) {
				newAnimationName = animationName + "_1";
			} else {
				newAnimationName = animationName + "_0";
			}

			_heroClip.gotoAndStop(newAnimationName);

			if (item1 != null)
				addItemInHero(null, item1, item2 != null ? item2 : null);
			if (item2 != null)
				addItemInHero(null, item2, item1 != null ? item1 : null);
			if (item3 != null)
				addItemInHero(null, item3, item1 != null ? item1 : null);
		}

		private void addItemInHero(Transform __clip, itemsLib.TItem item, itemsLib.TItem otherItem) {
		}

		/// <summary>
		/// Called only with empty hands, which matches the "_0" suffix.
		/// </summary>
		private void startRandomAnimation(Action<string> onAnimationComplete = null) {
			var i = _random.Range(0, _IDLE_ANIMATION_COUNT);

			_heroClip.gotoAndStop(string.Format("idle{0}_0", i), onAnimationComplete);
		}

		/// <summary>
		/// Stops any walk where it is, empties the hands, plays a random happy animation and sets
		/// complete, which sends the hero home after later animations finish. The callback runs
		/// when the happy animation ends.
		/// </summary>
		public void showHappyPers(Action onAnimationComplete) {

			if (tweenPos != null) {
				tweenPos.Stop(TweenStopBehavior.DoNotModify);
				tweenPos = null;
			}

			item1 = null;
			item2 = null;
			item3 = null;


			_heroClip.gotoAndStop(GetRandomHappyAnimation(), s => 
			{
                onAnimationComplete();
			});
			_tSounds.PlaySound(SoundConstants.HAPPY_LEVEL_WIN);
			complete = true;
		}

		private string GetRandomHappyAnimation()
		{
			// UnityEngine.Random.Range with int arguments excludes the upper bound, so every index
			// in the list can be chosen.
			return HAPPY_ANIM_LIST[UnityEngine.Random.Range(0, HAPPY_ANIM_LIST.Count)];
		}


		/// <summary>
		/// This overload walks to the given destination, which heroMoveTo still clamps into the
		/// rectangle.
		/// </summary>
		public void moveToDefaultPosition(Vector2 destination)
		{
			heroMoveTo(destination);
		}

		public void moveToDefaultPosition() {
			heroMoveTo(_defaultPosition);
		}

		private itemsLib.TItem newTItem(int id, MainGameView clip = null, Action<object> onPress = null, int _double = 0) {
			// Each item view is resolved from the container and then initialised with its id.
			var item = _container.Resolve<itemsLib.TItem>();
			item.init(id, clip, onPress, _double);
			return item;
		}

		private static void deleteAllChildren(Transform obj) {
			int id = obj.childCount;
			// Children are destroyed from the last index down, so the remaining indexes stay valid
			// while the loop runs.
			for (int i = id - 1; i >= 0; i--) {
				UnityEngine.Object.Destroy(obj.GetChild(i).gameObject);
			}
		}

		private static void advanceItemLocalPos(Transform obj, float x, float y) {
			// Adds the offset to the x and y of the local position, leaving z unchanged.
			var pos = obj.localPosition;
			pos.x += x;
			pos.y += y;
			obj.localPosition = pos;
		}
	}
}
