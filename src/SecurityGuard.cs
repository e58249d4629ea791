/*
 * Shows a blocking post on the map from a Post model. An active post shows the closed animation
 * with a localized tooltip and the unlock price. An inactive post plays the open animation; when
 * that finishes, the guard hides and asks the navigator to update map locations. A view click and
 * the unlock button both open the stop-post window with the post data. instanceUpdated finds the
 * view, so it must run before enabling and Start.
 */
using mapLib;
using UnityEngine;
using UnityEngine.UI;
using Models;
using Zenject;
using Engine.Localization;
using Engine;
using Kitchen;
using Engine.Bindings;

public class SecurityGuard : NestedPrefab
{
  private const string IDLE = "idle";
  private const string CLOSED = "closed";
  private const string OPENED = "open";

  [SerializeField]
  private int _postId;

  public int PostId { get { return _postId; } }

  private SecurityGuardView _view;
  private ClickReciever _clickReciever;
  private IMUser _user;
  private ILocalization _local;
  private ILog _log;
  private IUIManager _uiManager;
  private TMapNavigator _mapNavigator;

  private Post _postData;

  public SecurityGuardView guardView { get { return _view; } }

  [Inject]
  public void Construct(IMUser user, ILocalization localization, ILog log, IUIManager uiManager, TMapNavigator mapNavigator)
  {
    _user = user;
    _local = localization;
    _log = log;
    _uiManager = uiManager;
    _mapNavigator = mapNavigator;
  }

  /// <summary>
  /// Hides the view and all its animators until post data arrives, and activates the guard object.
  /// </summary>
  protected override void instanceUpdated()
  {
    _view = this.GetComponentInChildren<SecurityGuardView>();
    _view.animator.ResetAnimators();
    _view.gameObject.SetActive(false);

    if(!this.gameObject.activeSelf)
      this.gameObject.SetActive(true);
  }

  private void Start()
  {
    _clickReciever = _view.GetComponentInChildren<ClickReciever>();
  }

  void OnEnable()
  {
    _view.OnOpenAnimationComplete += OnOpenAnimationCompleteHandler;
    _view.OnCloseAnimationComplete += OnCloseAnimationCompleteHandler;
    _view.OnClick += OnClickHandler;
    _view.unlockButton.onClick.AddListener(OnClickHandler);

    if (_postData != null)
    {
      // Removing before adding keeps a single subscription when the object is enabled again.
      _postData.OnUpdated -= OnPostUpdateHandler;
      _postData.OnUpdated += OnPostUpdateHandler;
    }
  }

  void OnDisable()
  {
    _view.OnClick -= OnClickHandler;
    _view.OnCloseAnimationComplete -= OnCloseAnimationCompleteHandler;
    _view.OnOpenAnimationComplete -= OnOpenAnimationCompleteHandler;
    _view.unlockButton.onClick.RemoveListener(OnClickHandler);

    if (_postData != null)
    {
      _postData.OnUpdated -= OnPostUpdateHandler;
    }
  }

  void OnOpenAnimationCompleteHandler()
  {
    this.gameObject.SetActive(false);
    _mapNavigator.updateMapsLocations(true, false);
  }

  void OnCloseAnimationCompleteHandler()
  {
    // After the close animation, switches to idle and hides the closed animator's object.
    _view.animator.PlayCurrentAnimator(IDLE, false);
  }

  void OnClickHandler()
  {
    Window window = _uiManager.showWindow(typeof(TStopBlockpostWindow));
    (window.model as IStopBlockpostModel).PostData = _postData;
  }

  public void SetPostData(Post postData)
  {
    // Accepts only the first non-null post and ignores later calls. The current state is applied
    // immediately.
    if (_postData == null && postData != null)
    {
      _postData = postData;
      _postData.OnUpdated += OnPostUpdateHandler;
      OnPostUpdateHandler();
    }
  }

  private void OnPostUpdateHandler()
  {
    if (_postData.isActived)
    {
      ShowClose();
    }
    else
    {
      ShowOpen();
    }
  }

  private void ShowClose()
  {
    if(_view != null)
    {
      _view.gameObject.SetActive(true);
      _view.tooltipPanel.SetActive(true);
      _view.tooltipLabel.text = _local["BYE_POST"];
      _view.unlockPriceLabel.text = _postData.GetPrice().ToString();
      _view.animator.PlayCurrentAnimator(CLOSED, true);
    }
  }

  private void ShowOpen()
  {
    // Animates the opening only while the view is visible, so a post that was never shown closed
    // stays hidden.
    if (_view.gameObject.activeSelf)
    {
      _view.tooltipPanel.SetActive(false);
      _clickReciever.gameObject.SetActive(false);
      _view.animator.PlayCurrentAnimator(OPENED, false);
    }
  }

  public void play(bool up)
  {
    if (_view != null)
    {
      _log.log("start play");
      _view.animator.PlayCurrentAnimator(IDLE);
    }
  }

  public void stop()
  {
    if (_view != null)
    {
      _view.animator.StopCurrentAnimator(true);
    }
  }
}
