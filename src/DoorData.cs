/*
 * Holds a door's scene parts and drives its Animator through the "open" and "idle" bools. Closing
 * sets both to false, opening sets "open", and the "open_end" frame label switches to idle.
 * Pointer input toggles the shining effect and fires OnDoorClicked on release when no drag took
 * place.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using mapLib;
using Zenject;

public class DoorData : MonoBehaviour
{
  public Action OnDoorClicked;

  public GameObject shiningEffectObject;

  public Animator idleAnimator;

  public GameObject[] typeIcons;

  public GameObject cursor;

  [SerializeField]
  private string _type;

  bool isOpened = false;

  public bool isBonus
  {
    get
    {
      // Only the type string "door_5" marks a bonus door.
      return "door_5" == _type;
    }
  }

  public Transform position
  {
    get
    {
      return gameObject.transform;
    }
  }

  public void init()
  {
    cursor.SetActive(false);

    if(shiningEffectObject)
      shiningEffectObject.SetActive(false);

    setClosed();
  }

  public void OnEnterFrameHandler(string frameLabel)
  {
    if (frameLabel == "open_end")
    {
      isOpened = true;
      Idle();
    }
  }

  public void doorClicked(bool isDown, PointerEventData eventData, object passedObject)
  {
    if(shiningEffectObject)
      shiningEffectObject.SetActive(isDown);

    // A release that ends a drag is not treated as a click.
    if (!isDown && !eventData.dragging)
    {
      if (OnDoorClicked != null) OnDoorClicked();
    }
  }

  void Idle()
  {
    if (idleAnimator == null) return;

    idleAnimator.SetBool("open", false);
    idleAnimator.SetBool("idle", true);
  }

  public void setLevelType(DoorType levelType)
  {
    if (typeIcons != null)
    {
      // Example: level type 2 shows only the third icon, and a value past the end of the array
      // hides every icon.
      for (int i = 0; i < typeIcons.Length; i++)
        typeIcons[i].SetActive((int)levelType == i);
    }
  }

  public void setClosed()
  {
    if (idleAnimator == null) return;

    isOpened = false;
    idleAnimator.SetBool("open", false);
    idleAnimator.SetBool("idle", false);
  }

  public void playOpen()
  {
    if (idleAnimator == null) return;

    idleAnimator.SetBool("idle", false);
    idleAnimator.SetBool("open", true);
  }

  public void showCursor()
  {
    cursor.SetActive(true);
  }
}
