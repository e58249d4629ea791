/*
 * Drives a character's visuals from a TPlayer's change notifications: it moves or hides the prefab
 * instance, tweens it to new positions and switches between an idle child animator and a walking
 * one. Start finds both animators, turns them off and shows idle. connect subscribes to OnChanged
 * and OnDestroy unsubscribes. After each animation switch, only one animator's object is active.
 */
using System;
using utils;
using DigitalRuby.Tween;
using Engine;
using UnityEngine;
using Zenject;

public class TPlayerView : NestedPrefab
{
	private const string ANIM_IDLE = "girl_idle";

	private const string ANIM_GO_LEFT = "girl_go_left";

	private const string ANIM_GO_RIGHT = "girl_go_right";

	private const string ANIM_WALK_LEFT = "girl_walk_left";

	[Inject]
	private TPlayer _player;

	[Inject]
	private ILog _log;

	private Animator girlWalkLeftAnimator;

	private Animator girlIdleAnimator;

	private void Start()
	{
		girlWalkLeftAnimator = UnityAdapter.FindChildRecursive(base.transform, "girl_walk_left").GetComponent<Animator>();
		girlIdleAnimator = UnityAdapter.FindChildRecursive(base.transform, "girl_idle").GetComponent<Animator>();
		girlIdleAnimator.enabled = false;
		girlIdleAnimator.gameObject.SetActive(value: false);
		girlWalkLeftAnimator.enabled = false;
		girlWalkLeftAnimator.gameObject.SetActive(value: false);
		PlayIdleAnimation();
	}

	/// <summary>
	/// frame goes to the idle animator's "frame" parameter; setAnim passes 1 for Idle and 0 for Up
	/// or Down.
	/// </summary>
	private void PlayIdleAnimation(int frame = 1)
	{
		if (girlWalkLeftAnimator != null)
		{
			girlWalkLeftAnimator.gameObject.SetActive(value: false);
			girlWalkLeftAnimator.enabled = false;
		}
		if (girlIdleAnimator != null)
		{
			girlIdleAnimator.gameObject.SetActive(value: true);
			girlIdleAnimator.enabled = true;
			girlIdleAnimator.SetInteger("frame", frame);
		}
	}

	private void PlayWalkAnimation(bool left, float speed = 1.5f)
	{
		if (girlIdleAnimator != null)
		{
			girlIdleAnimator.enabled = false;
			girlIdleAnimator.gameObject.SetActive(value: false);
		}
		if (girlWalkLeftAnimator != null)
		{
			// A single left-facing walk animation serves both directions; a negative x scale
			// mirrors it for walking right.
			girlWalkLeftAnimator.transform.localScale = ((!left) ? new Vector3(-1f, 1f, 1f) : Vector3.one);
			girlWalkLeftAnimator.gameObject.SetActive(value: true);
			girlWalkLeftAnimator.enabled = true;
			girlWalkLeftAnimator.SetFloat("speed", speed);
		}
	}

	private void setAnim(TPlayer.AnimationDirection direction, bool isPlaying = true)
	{
		switch (direction)
		{
		case TPlayer.AnimationDirection.Left:
			PlayWalkAnimation(left: true);
			break;
		case TPlayer.AnimationDirection.Right:
			PlayWalkAnimation(left: false);
			break;
		case TPlayer.AnimationDirection.Up:
		case TPlayer.AnimationDirection.Down:
			PlayIdleAnimation(0);
			break;
		case TPlayer.AnimationDirection.Idle:
			PlayIdleAnimation();
			break;
		}
	}

	public void stop()
	{
		// Only the idle animator is stopped; the walk animator keeps running if it is active.
		girlIdleAnimator.enabled = false;
	}

	public void connect(TPlayer player)
	{
		_player = player;
		_player.OnChanged = (Action<string, object, object>)Delegate.Combine(_player.OnChanged, new Action<string, object, object>(OnChanged));
	}

	public void OnDestroy()
	{
		if (_player != null)
		{
			// A new delegate with the same target and method compares equal, so this removes the
			// one added in connect. Removing one that was never added does nothing.
			_player.OnChanged = (Action<string, object, object>)Delegate.Remove(_player.OnChanged, new Action<string, object, object>(OnChanged));
		}
	}

	private void OnChanged(string field, object oldVal, object newVal)
	{
		switch (field)
		{
		case "OnChangePosition":
			instance.transform.localPosition = (Vector3)newVal;
			break;
		case "OnChangeVisibility":
			instance.SetActive((bool)newVal);
			break;
		case "OnChangeAnimState":
			// The notification reuses its slots: here oldVal carries the direction and newVal a
			// bool. For OnTweenStart, oldVal is the target position and newVal the completion
			// callback.
			setAnim((TPlayer.AnimationDirection)oldVal, (bool)newVal);
			break;
		case "OnTweenStart":
			useTween((Vector3)oldVal, (Action)newVal);
			break;
		}
	}

	private void useTween(Vector3 newPos, Action onCompleteCallback)
	{
		Vector3 localPosition = instance.transform.localPosition;
		float duration = 0.8f;
		// While walking (idle animator disabled), duration scales with horizontal distance only:
		// 300 units take 0.8 s and 150 units take 0.4 s. Otherwise it is a fixed 0.8 s.
		if (girlIdleAnimator != null && !girlIdleAnimator.enabled)
		{
			float distance = Mathf.Abs(localPosition.x - newPos.x);
			duration = distance * duration / 300f;
		}
		instance.Tween("TPlayerView", localPosition, newPos, duration, TweenScaleFunctions.Linear, delegate(ITween<Vector3> t)
		{
			// Both callbacks check instance, so a destroyed view neither moves nor fires
			// onCompleteCallback.
			if (instance != null)
			{
				instance.transform.localPosition = t.CurrentValue;
			}
		}, delegate(ITween<Vector3> t)
		{
			if (instance != null)
			{
				onCompleteCallback.Invoke();
			}
		});
	}
}
