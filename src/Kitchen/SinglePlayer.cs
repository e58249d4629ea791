using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
  /// <summary>
  /// One row of the tournament result list: place, name and score of a player, the reward of
  /// that place, and a mark on the current player's row.
  /// </summary>
  public class SinglePlayer : MonoBehaviour
  {
    [SerializeField]
    Text _placeText;

    [SerializeField]
    Text _nameText;

    [SerializeField]
    Text _scoreText;

    [SerializeField]
    Text _rewardText;

    [SerializeField]
    GameObject _currentPlayerMark;

    /// <summary>
    /// player holds "u" (id), "n" (name), "s" (score) and "p" (place); rewards[i] is the reward of
    /// place i + 1, and places past its end get none.
    /// </summary>
    public void setData(JsonData player, string userId, int[] rewards)
    {
      var place = int.Parse(player["p"].ToString());
      _placeText.text = place.ToString();
      _nameText.text = player["n"].ToString();
      _scoreText.text = player["s"].ToString();
      _currentPlayerMark.SetActive(player["u"].ToString() == userId);

      var hasReward = rewards != null && place <= rewards.Length;
      _rewardText.gameObject.SetActive(hasReward);
      if (hasReward)
        _rewardText.text = rewards[place - 1].ToString();
    }
  }
}
