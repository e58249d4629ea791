/*
 * Holds a player's position, visibility and floor, and reports changes through one OnChanged
 * callback via WindowModelHelper.safeCall, passing one of the four name constants and two values.
 * Listeners tell events apart by that name, so the constants must stay distinct. Animation and
 * tween requests store nothing here and only forward their arguments.
 */
using System;
using Engine;
using UnityEngine;

public class TPlayer : IObservable
{
    public const string field_OnChangePosition = "OnChangePosition";
    public const string field_OnChangeVisibility = "OnChangeVisibility";
    public const string field_OnChangeAnimState = "OnChangeAnimState";
    public const string field_OnTweenStart = "OnTweenStart";

    private float _touchZoneWith;
    private bool _isAvailable = false;
    private Vector3 _currentPosition;
    public int currentFloorID = -1;

    public static float PLAYER_FLOOR_OFFSET = 35f;

    public Action<string, object, object> OnChanged { get; set; }

    public float touchZoneWith
    {
        get { return _touchZoneWith; }
        set { _touchZoneWith = value; }
    }

    public bool isAvailable
    {
        get { return _isAvailable; }
        set
        {
            bool oldValue = _isAvailable;
            _isAvailable = value;
            // Raised on every set, even when the value is unchanged, carrying the previous and new
            // visibility.
            WindowModelHelper.safeCall(OnChanged, field_OnChangeVisibility, oldValue, _isAvailable);
        }
    }

    public Vector3 currentPosition
    {
        get { return _currentPosition; }
        // Writes the stored position without notifying listeners; updatePostion does both.
        set { _currentPosition = value; }
    }

    public enum AnimationDirection
    {
        Idle,
        Left,
        Right,
        Up,
        Down
    }

    public void updatePostion(Vector3 position)
    {
        _currentPosition = position;
        // The old-value argument is always Vector3.zero, not the previous position.
        WindowModelHelper.safeCall(OnChanged, field_OnChangePosition, Vector3.zero, position);
    }

    public void updateAnimDirection(TPlayer.AnimationDirection direction, bool isPlaying = true)
    {
        WindowModelHelper.safeCall(OnChanged, field_OnChangeAnimState, direction, isPlaying);
    }

    public void startTween(Vector3 position, Action onComplete)
    {
        // Here the second argument is the completion callback rather than a new value.
        WindowModelHelper.safeCall(OnChanged, field_OnTweenStart, position, onComplete);
    }
}
