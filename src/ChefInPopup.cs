/*
 * Plays one named animation on the nested prefab's AnimatorControllerHelper. On instance update it
 * finds the helper and the sorting group, hides every animator, and starts the configured
 * animation at the configured sorting order. stop disables the animation and hides its object.
 */
using UnityEngine;
using Animations;
using UnityEngine.Rendering;

public class ChefInPopup : NestedPrefab
{
  [SerializeField]
  string _animationName = "chef_idle";
  [SerializeField]
  int _sortingOrderLevel = 5;
  AnimatorControllerHelper _animtorController;
  SortingGroup _sortingGroup;

  protected override void instanceUpdated()
  {
    _animtorController = instance.GetComponentInChildren<AnimatorControllerHelper>();
    _sortingGroup = instance.GetComponentInChildren<SortingGroup>();
    _animtorController.ResetAnimators();
    play();
  }

  public void play(bool up = true, int playTimes = 0)
  {
    _sortingGroup.sortingOrder = _sortingOrderLevel;
    _animtorController.PlayCurrentAnimator(_animationName);
  }

  public void stop()
  {
    _animtorController.StopCurrentAnimator(false);
  }
}
