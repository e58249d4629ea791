/*
 * Shows friends as a horizontally paged strip of icons with previous and next arrows. Setting
 * dataProvider binds the friend icon prefab in the injected container once, then rebuilds the
 * strip: it moves the strip's x to 0, destroys the old icons and resolves a new icon for each
 * friend. Paging tweens the strip by one mask width, hides both arrows while moving, and
 * recomputes them when the tween ends. Start reads the mask width that paging relies on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Zenject;
using Models;
using Engine;
using DigitalRuby.Tween;

public class TListView : MonoBehaviour
{
  public GameObject leftSideButton;
  public GameObject rightSideButton;
  public GameObject listItems;
  public GameObject scrollView;
  public GameObject friendItemPrefab;

  [Inject]
  private DiContainer _container;

  private int spacing = -15;
  private List<FriendListData> _dataProvider;
  private List<FriendIconRenderData> _friendIconRendererList;
  private float maskWidth;

	void Start ()
	{
    maskWidth = ((RectTransform)scrollView.transform).sizeDelta.x;
    updateNavigationButtons();
	}

  public void updateFriendsList() {
    // Refreshes the existing icons in place without rebuilding the strip.
    if(_friendIconRendererList != null && _friendIconRendererList.Count > 0) {
      for (int i = 0; i < _friendIconRendererList.Count; i++) {
        _friendIconRendererList[i].update();
      }
    }
  }

  private void initFriendsIcons() {
    var pos = listItems.transform.localPosition;
    pos.x = 0;
    listItems.transform.localPosition = pos;

    cleanContainer();
    updateNavigationButtons();
    
    _friendIconRendererList = new List<FriendIconRenderData>();

    foreach(var data in _dataProvider) {
      // Because the binding is transient, each Resolve creates a new instance of the prefab.
      FriendIconRenderData newItem = _container.Resolve<FriendIconRenderData>();
      
			GameObject obj = newItem.gameObject;

			obj.transform.SetParent (listItems.transform);
			obj.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
			var scr = obj.GetComponent<FriendIconRenderData> ();
			scr.connect (data);
			_friendIconRendererList.Add(scr);
    }
  }

  private void updateNavigationButtons() {
    // With more than four friends only the right arrow shows, because the strip has just been
    // moved to its left edge.
    if(_dataProvider != null && _dataProvider.Count > 4) {
      rightSideButton.gameObject.SetActive(true);
      leftSideButton.gameObject.SetActive(false);
    } else {
      buttonsState(false);
    }
  }

  public List<FriendListData> dataProvider {
    set {
      // A null value empties the current list and keeps it; before the first real list an empty
      // list is made.
      if(value == null) {
        if(_dataProvider == null)
          _dataProvider = new List<FriendListData>();
        _dataProvider.Clear();
      } else {
        _dataProvider = value;
      }

      // The binding is added once and removed in OnDestroy.
      if(!_container.HasBinding<FriendIconRenderData> ())
      {
        _container.Bind<FriendIconRenderData>().FromComponentInNewPrefab(friendItemPrefab).AsTransient();
      }
      
      initFriendsIcons();
    } 
  } 

  private void cleanContainer() {
    foreach(Transform item in listItems.transform) {
      Destroy(item.gameObject);
    }  
    // Destroy only takes effect at the end of the frame, so the children are detached now to leave
    // the container empty for the new icons.
    listItems.transform.DetachChildren();
  }

  public void pressPrevious() {
    buttonsState(false);
    // Moves right by one mask width, clamped at 0. With x -300 and mask 500 the target is 200,
    // which is clamped to 0.
    float buf = listItems.transform.localPosition.x + maskWidth;
    if(buf > 0)
      buf = 0;

    TweenScroll(listItems, buf);
  }

  public void pressNext() {
    buttonsState(false);
    float buf = listItems.transform.localPosition.x - maskWidth;
    // Moves left by one mask width; past the content width it stops at -(width + spacing). With
    // width 1200, mask 500 and x -1000, the target -1500 becomes -(1200 - 15) = -1185.
    if(Mathf.Abs(buf) > ((RectTransform)listItems.transform).sizeDelta.x)
      buf = -(((RectTransform)listItems.transform).sizeDelta.x + spacing);

    TweenScroll(listItems, buf);
 }

  private void pressButtonsShow() {
    // The left arrow shows when x < 0. For x ≤ 0 the right-arrow test reduces to |x| < width; at x
    // -1185 with width 1200 it compares 1685 < 1700, so the arrow shows.
    float scrollerButthonsCount_pos = Mathf.Abs(maskWidth - listItems.transform.localPosition.x);
    leftSideButton.SetActive( (listItems.transform.localPosition.x < 0) );
    rightSideButton.SetActive( scrollerButthonsCount_pos < ((RectTransform)listItems.transform).sizeDelta.x + maskWidth );
  }

  private void TweenScroll(GameObject scrollContent, float newX)
  {
    var from = (Vector2)scrollContent.transform.localPosition;
    var to = new Vector2(newX, from.y);

    scrollContent
      .gameObject
      .Tween("MoveScroll", from, to, 0.8f, TweenScaleFunctions.QuadraticEaseOut, t =>
      {
        scrollContent.transform.localPosition = (Vector3)t.CurrentValue;
      }, t=> {pressButtonsShow();});
  }

  private void buttonsState(bool enable) {
      leftSideButton.gameObject.SetActive(enable);
      rightSideButton.gameObject.SetActive(enable);
  }

  /// <summary>
  /// Removing the binding lets a later list bind the prefab again.
  /// </summary>
  private void OnDestroy() {
    _container.Unbind<FriendIconRenderData>();
    _friendIconRendererList = null;
  }
}
