/*
 * Ranks tournament players by score, builds one row per player in a scroll view and scrolls to the
 * current user's row. The list must arrive sorted by descending "s". sortScroll first writes each
 * player's rank into "p", then creates the rows, and finally sets the content offset from the
 * user's position.
 */
using Engine;
using Kitchen;
using Models;
using Social;
using UnityEngine;
using kitchenLib.uiLib;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using Zenject;

namespace Kitchen
{
  public class PlayersList : MonoBehaviour
  {
    [SerializeField]
    GameObject _itemPrefab;

    [Inject]
    ISocialManager _socialManager;

    private ScrollRect _myScrollRect;

    public void init(List<JsonData> playersList, ScrollRect myScrollRect)
    {
      _myScrollRect = myScrollRect;
      _playersList = playersList;

      sortScroll();
    }

    private void sortScroll()
    {
      _playerItems = new List<SinglePlayer>();
      
      var userPlace = 0;
      var oldPlace = 0;
      var busyPlaces = 0;

      for (int i = 0; i < _playersList.Count; i++)
      {
        // A lower score than the previous player starts a new rank that skips past the tied
        // places, so equal scores share a rank. For scores 10, 8, 8, 5 the ranks are 1, 2, 2, 4:
        // at 5, oldPlace becomes 2 + 1 + 1.
        if (i == 0 || int.Parse(_playersList[i]["s"].ToString()) < int.Parse(_playersList[i - 1]["s"].ToString()))
        {
          oldPlace = oldPlace + busyPlaces + 1;
          _playersList[i]["p"] = oldPlace;
          busyPlaces = 0;
        }
        else
        {
          _playersList[i]["p"] = oldPlace;
          busyPlaces++;
        }
      }   

      for (int i = 0; i < _playersList.Count; i++)
      {
        if (_playersList[i]["u"].ToString() == _socialManager.getUserId())
          userPlace = i + 1;

        // If the user's stored rank is larger than the number of rows, that rank replaces the row
        // index as the scroll target.
        if (_playersList[i]["u"].ToString() == _socialManager.getUserId() && int.Parse(_playersList[i]["p"].ToString()) > _playersList.Count)
          userPlace = int.Parse(_playersList[i]["p"].ToString());

        // The field is reassigned to each new clone, so every row after the first is copied from
        // the previous row.
        if (i > 0)
          _itemPrefab = Instantiate(_itemPrefab);

        var newItem = _itemPrefab.gameObject;
        newItem.transform.SetParent(_myScrollRect.content.transform);
        newItem.transform.localScale = new Vector3(1, 1, 1);

        SinglePlayer singlePlayer = newItem.GetComponent<SinglePlayer>();
        singlePlayer.setData(_playersList[i], _socialManager.getUserId(), ui.TTournamentLobby.rewards);
        _playerItems.Add(singlePlayer);
      }
      
      setCorrectPosition(userPlace - 1);
    }

    /// <summary>
    /// The offset is (row height + spacing) × place; with height 100, spacing 10 and place 3,
    /// content y becomes 330. Place 0 or less, which means the user is first or was not found,
    /// leaves the position as it is.
    /// </summary>
    private void setCorrectPosition(int place)
    {
      if (place > 0)
      {
        var previewHeight = RectTransformUtils.GetHeight(_itemPrefab.transform);
        var previewSpacing = _myScrollRect.content.GetComponent<VerticalLayoutGroup>().spacing;
        var newPos = (previewHeight + previewSpacing) * place;
        _myScrollRect.content.transform.localPosition = new Vector3(0, newPos);
      }
    }

    private int ITEM_COUNT = 5;
    private List<SinglePlayer> _playerItems;
    private List<JsonData> _playersList;
  }
}
