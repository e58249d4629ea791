/*
 * Wraps an escalator nested prefab. It wires the child ClickReciever to itself, lights the shining
 * child while pressed, and calls onClickAction only on release. It plays the Animator forward or
 * backward through animDirection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using utils;
using System;
using Models;
using mapLib;

public class Escalator : NestedPrefab
{
  public Action<bool, PointerEventData, object> onClickAction;

  Animator _animator;

  GameObject _shining;

  protected override void instanceUpdated()
  {
    _animator = instance.GetComponentInChildren<Animator>();
    _shining = instance.transform.FindChildRecursive("shining").gameObject;
    ClickReciever reciever = instance.GetComponentInChildren<ClickReciever>();
    reciever.objectToPass = this;
    reciever.onClick.AddListener(OnClicked);

    _shining.SetActive(false);

    stop();
  }

  void OnClicked(bool isDown, PointerEventData eventData, object passedObject)
  {
    _shining.SetActive(isDown);

    if (isDown)
    {
      return;
    }

    // onClickAction must be assigned before the first release, because it is invoked without a
    // null check.
    onClickAction(isDown, eventData, passedObject);
  }

  public void play(bool up)
  {
    _animator.enabled = true;
    _animator.SetFloat("animDirection", up ? 1f : -1f);
  }

  public void stop()
  {
    _animator.enabled = false;
  }
}
