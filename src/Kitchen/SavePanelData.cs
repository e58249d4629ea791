/*
 * Plain data passed from RewardCalculation to SaveProgressView: whether the reward is already
 * received, plus its icon and count.
 */
using UnityEngine;

namespace Kitchen
{
    public class SavePanelData
    {
        public bool isRewardReceived;
        public Sprite rewardSprite;
        public int rewardCount;
    }
}
