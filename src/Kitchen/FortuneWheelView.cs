/*
 * Spins a wheel of eight 45-degree sectors and pays out the sector it lands on. Start gets an
 * attempt number from a stored counter and loads that attempt's odds and rewards from the
 * presenter. stopPressed picks a sector id by weighted random and sets a target three full turns
 * past it, and Update eases the rotation over four seconds. When the spin ends, the landing angle
 * is mapped back to a sector id, whose reward node gives the type and quantity sent to the
 * presenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using Engine;
using Kitchen;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using utils;
using Zenject;
using Random = System.Random;

namespace Kitchen
{
    public class FortuneWheelView : MonoBehaviour, IWindowView
    {
        private IFortuneWheelPopupPresenter _presenter;
        

        private bool _isStarted;
        private int[] _goldSectorsAngles;
        private int[] _moneySectorsAngles;

        private float [] _sectorsAngles = 
        {
            45, 90, 135,180, 225,270,315,360
        };
        
        [SerializeField]
        private GameObject stopBtn;
        [SerializeField]
        private GameObject spin;

        private float _finalAngle;
        /// <summary>
        /// Angle the spin eases from: 0 before the first spin, then the last landing angle mod 360.
        /// </summary>
        private float _startAngle;
        private float _currentLerpRotationTime;
        private  int fullCircles = 3;
        private static string FORTUNE_WHEEL_SPIN = "FORTUNE_WHEEL_SPIN";
        private Dictionary<int, int> _probabilities;
        private XmlNode _rewards;
        private int _angle;
        private bool _run;
        /// <summary>
        /// Maps each sector's angle in degrees to its id, 1 to 8. The ids are not in angle order:
        /// 90 degrees is id 5 and 135 is id 2.
        /// </summary>
        private Dictionary<int, int> _matchesIdAngle = new Dictionary<int, int>
        {
            {360,8},{270,7},
            {180,6}, {90,5},
            {315,4}, {225,3},
            {135,2}, {45,1}
        };

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(Engine.IWindowPresenter presenter)
        {
            _presenter = (IFortuneWheelPopupPresenter) presenter;
        }

        /// <summary>
        /// Start calls the presenter, so init must have run before Unity calls Start.
        /// </summary>
        private void Start()
        {
            int attempt = getAttemptTime();
            
            _probabilities = _presenter.probabilitiesData(attempt);
            _rewards = _presenter.rewardsData(attempt);
        }

        /// <summary>
        /// Returns 1 on the very first spin, when the stored key is missing, and 2 on every later
        /// one. The stored counter keeps counting up, but only whether it exists affects the
        /// result.
        /// </summary>
        private int getAttemptTime()
        {
            int attempt = 1;
            if (!Server.PlayerPrefsModifyHelper.HasKey(FORTUNE_WHEEL_SPIN))
            {
                Server.PlayerPrefsModifyHelper.SetInt(FORTUNE_WHEEL_SPIN, attempt);
            }
            else
            {
                int currentAttempt = Server.PlayerPrefsModifyHelper.GetInt(FORTUNE_WHEEL_SPIN, 0);
                currentAttempt++;
                Server.PlayerPrefsModifyHelper.SetInt(FORTUNE_WHEEL_SPIN, currentAttempt);
                attempt = 2;
            }

            return attempt;
        }

        private void turnWheel()
        {
            _currentLerpRotationTime = 0f;

            _angle = getAngleByChance();
            // The target is negative, so the wheel turns toward negative Z. E.g. an angle of 90
            // gives -(3*360 + 90) = -1170.
            _finalAngle = -(fullCircles * 360 + _angle);

            _isStarted = true;
        }

        private int getAngleByChance()
        {
            // The table holds each sector id as many times as its weight, so a uniform pick gives
            // each id a chance of weight/100; slots not filled stay 0.
            var arr = fillProbs();
            var nums = arr[UnityEngine.Random.Range(0, arr.Length)];
            var angle = getAngleById(nums);
                        
            UnityEngine.Debug.LogFormat("getAngleByChance id= {0}, angle = {1}", nums, angle);
            return angle;
        }
        
        private int getAngleById(int id)
        {
            // Single requires exactly one entry with this id and throws if none matches.
            var value = _matchesIdAngle.Single(s => s.Value == id);
            int key = value.Key;
            return key;
        }

        private void GiveAwardByAngle()
        {
            // _startAngle is the target mod 360, so it is zero or negative. E.g. -1170 % 360 =
            // -90, whose absolute value 90 maps to id 5. A result of 0 is a whole number of turns
            // and is read as 360, id 8.
            float value = _startAngle == 0 ? 360 : _startAngle;
            RewardCoins(_matchesIdAngle[Math.Abs((int)value)]);
        }

        private int [] fillProbs()
        {
            // Sized for weights that add up to at most 100; a larger sum would write past the end.
            int [] allNums = new int [100];
            int index=0;
            foreach (var prob in _probabilities)
            {
                int count = prob.Value;
                int val = prob.Key;

                for (var s = index; s < index+count; s++)
                {
                    allNums[s] = val;
                }
                
                index += count;
            }
            
            return allNums;
        }

        void Update()
        {
            if (!_isStarted)
                return;
            
            var duration =  4f;

            _currentLerpRotationTime += UnityEngine.Time.deltaTime;
            // Once four seconds have passed the time is clamped to the duration, so t becomes 1
            // for this frame.
            if (_currentLerpRotationTime > duration || spin.transform.eulerAngles.z == _finalAngle)
            {
                _currentLerpRotationTime = duration;
                _isStarted = false;
                // The landing angle mod 360 is stored for GiveAwardByAngle and as the next start.
                // With t at 1, the Lerp below still draws _finalAngle.
                _startAngle = _finalAngle % 360;
               
                GiveAwardByAngle();
            }

            var t = _currentLerpRotationTime / duration;
            // Smootherstep, 6t^5 - 15t^4 + 10t^3, starts and ends at zero speed; e.g. t = 0.5
            // stays 0.5.
            t = t*t*t * (t * (6f*t - 15f) + 10f);
            var angle = Mathf.Lerp(_startAngle, _finalAngle, t);
            spin.transform.eulerAngles = new Vector3(0, 0, angle);
        }

        private void RewardCoins(int awardId)
        {
            // Finds the reward node whose id attribute equals the sector id. A type of "gold" sets
            // the gold flag, and qty must parse as an integer.
            XmlNode result = XmlDataAdapter.findChild(_rewards, x => XmlDataAdapter.attrAsString(x, "id") == awardId.ToString());
            UnityEngine.Debug.Log("Reward = "+XmlDataAdapter.attrAsString(result, "type")+" | "+XmlDataAdapter.attrAsString(result, "qty"));
            _presenter.showReward(XmlDataAdapter.attrAsString(result, "type") == "gold", int.Parse(XmlDataAdapter.attrAsString(result, "qty")));
        }
        

        public void stopPressed()
        {
            // Starts the spin, then hides the stop button so this cannot be pressed again during
            // the spin.
            turnWheel();
            _presenter.stopPressed();
            stopBtn.SetActive(false);
        }
    }
}
