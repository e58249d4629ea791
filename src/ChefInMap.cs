/*
 * Drives a map character from its model's state. A null or free model hides the object, and a hint
 * model loops a question bubble every 8.4 seconds. A gift model whose reward level the user has
 * passed registers with the map navigator and loops a localized tooltip bubble. A click either
 * hands the gift flow to the navigator or shows the model's hint once. The bubble loops run
 * through Invoke by method name and stop through flags plus CancelInvoke. instanceUpdated finds
 * the view, so it must run before SetModel or any bubble call.
 */
using mapLib;
using Models;
using UnityEngine;
using Engine.Localization;
using Kitchen;
using UnityEngine.Rendering;
using Zenject;
using Engine;
using System;

public class ChefInMap : NestedPrefab
{
  //Gift Bubble
  private const float START_INTERVAL_CLOUD = 1f;

  //Default Bubble
  private const float INTERVAL_CLOUD = 8.4f;

  [SerializeField]
  private int _id;

  [Inject]
  private IUIManager _uiManager;

  [Inject]
  private IMUser user;

  [Inject]
  private ILog _log;

  [Inject]
  private TMapNavigator mapNavigator;

  [Inject]
  private ILocalization _localization;

  bool isGained = false;
  bool stopWaitInterval = false;
  bool stopDefaultInterval = false;

  [SerializeField]
  private int _layerOrderNumber = 5;
  private ChefInMapView _view;
  private SortingGroup _sortingGroup;
  private MCharacter _model;

  public int ID
  {
    get { return _id; }
  }

  public MCharacter Model
  {
    get { return _model; }
  }
  private bool _isClicked = false;

  public void SetModel(MCharacter model)
  {
    _model = model;
    ChangeState();
  }

  /// <summary>
  /// Runs the click flow only when the gift is earned and the level equals the model's reward level
  /// exactly.
  /// </summary>
  public bool getReward(int level)
  {
    if (isGained && level == _model.rewardLevel)
    {
      OnClickHandler();
      return true;
    }

    return false;
  }

  /// <summary>
  /// A null model counts as free. Example: with state gift and rewardLevel 3, a user at level 4
  /// gives isGained true. At level 3 it is false, and only the default bubble loop starts.
  /// </summary>
  private void ChangeState()
  {
    switch(_model == null ? (int)MCharacterState.free : _model.state)
    {
      case (int)MCharacterState.gift:
        isGained = user.level > _model.rewardLevel;
        if (isGained)
        {
          mapNavigator.availableCharacter = this;
          _view.Idle();
          startWaitBubbleInterval();
        }
        else
        {
          startDefaultBubbleInterval();
        }
        break;
      case (int)MCharacterState.free:
        free();
        break;
      case (int)MCharacterState.hint:
        startDefaultBubbleInterval();
        break;
    }
  }

	/// <summary>
	/// Subscribes only if the view already exists, so enabling before instanceUpdated attaches
	/// nothing.
	/// </summary>
	void OnEnable()
  {
    if (_view != null)
    {
      _view.OnClick += OnClickHandler;
      _view.OnGiftAnimationComplete += OnGiftActionComplete;
    }
  }

  void OnDisable()
  {
    if (_view != null)
    {
      _view.OnClick -= OnClickHandler;
      _view.OnGiftAnimationComplete -= OnGiftActionComplete;
    }
  }

  private void OnGiftActionComplete()
  {
    _view.OnGiftAnimationComplete -= OnGiftActionComplete;
    Window window = _uiManager.showWindow(typeof(ChiefRewardPopup));
    (window.model as IChiefRewardPopupModel).setData(_model);

    if (mapNavigator.availableCharacter == this)
    {
      mapNavigator.availableCharacter = null;
    }

    // Schedules free one second after the reward popup opens; free hides the object and clears the
    // model.
    Invoke("free", START_INTERVAL_CLOUD);
  }

  private void startDefaultBubbleInterval()
  {
    if (stopDefaultInterval)
    {
      return;
    }

    // The string must match StartDefaultBubbleInterval exactly. That method ends by calling back
    // here, which forms the loop.
    Invoke("StartDefaultBubbleInterval", INTERVAL_CLOUD);
  }

  private void StopDefaultInterval()
  {
    stopDefaultInterval = true;
    CancelInvoke("StartDefaultBubbleInterval");
  }

  private void StartDefaultBubbleInterval()
  {
    _view.bubbleText.text = string.Empty;

    _view.ShowBubble(() =>
      _view.Show3QuestionsBubble(() =>
        _view.HideBubble(startDefaultBubbleInterval)));
  }

  private void startWaitBubbleInterval()
  {
    if (stopWaitInterval)
    {
      return;
    }

    Invoke("StartWaitIntervalCloud", START_INTERVAL_CLOUD);
  }

  private void StopWaitInterval()
  {
    stopWaitInterval = true;
    CancelInvoke("StartWaitIntervalCloud");
  }

  private void StartWaitIntervalCloud()
  {
    _view.bubbleText.text = _localization["CHARACTER_TOOLTIP_MAP"];

    _view.ShowBubble(() =>
      _view.HideBubble(startWaitBubbleInterval), 2f);
  }

  private void OnClickHandler()
  {
    if (isGained)
    {
      mapNavigator.availableCharacter = this;

      // Both loops stop and their flags stay set, so bubbles do not resume while the gift flow
      // runs.
      StopWaitInterval();
      StopDefaultInterval();

      _view.HideBubble(() => mapNavigator.activateCharacterGift());
    }
    else
    {
      // Ignores repeat clicks while the hint bubble shows. Once the bubble hides, the flags are
      // reset and the default loop restarts.
      if (_isClicked)
      {
        return;
      }

      _isClicked = true;
      StopDefaultInterval();
      _view.HideBubble(() =>
        {
          _view.bubbleText.text = _model.hint;
          _view.ShowBubble(() =>
          {
            _isClicked = false;
            stopDefaultInterval = false;
            _view.HideBubble(startDefaultBubbleInterval);
          }, 2f);
        });
    }
  }

  public void free()
  {
    _view.StopAnimator();
    StopWaitInterval();
    StopDefaultInterval();
    this.gameObject.SetActive(false);
    _model = null;
  }

  protected override void instanceUpdated()
  {
    _view = this.gameObject.GetComponentInChildren<ChefInMapView>();
    _view.bubbleText.text = string.Empty;
    _view.HideBubble();
    _view.Idle();
    _sortingGroup = this.gameObject.GetComponentInChildren<SortingGroup>();
    
    if (_sortingGroup.sortingOrder != -1)
    {
      _sortingGroup.sortingOrder = this._layerOrderNumber;
    }
  }

  public void activateGiftAnimation()
  {
    _view.HideBubble(() => _view.Action());
  }
}
