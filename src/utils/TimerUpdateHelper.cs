using System;
using System.Collections.Generic;
using Engine.Time;
using UnityEngine.UI;

namespace utils {
    /// <summary>
    /// One countdown shared by several text fields: each view adds its field under its own
    /// TimeHelperType, and all of them show the time left, once a second.
    /// </summary>
    public class TimerUpdateHelper {
        private readonly ITimersManager _timersManager;
        private readonly Dictionary<TimeHelperType, KeyValuePair<Text, Action>> _data = new Dictionary<TimeHelperType, KeyValuePair<Text, Action>>();
        private Timer _timer;
        private int _seconds;
        private Action<int> _onTick;

        public TimerUpdateHelper(ITimersManager timersManager) {
            _timersManager = timersManager;
        }

        /// <summary>
        /// (Re)starts the countdown; onTick, when given, gets the seconds left after each second.
        /// </summary>
        public void startTimer(int seconds, Action<int> onTick) {
            destroyCl();
            _seconds = seconds;
            _onTick = onTick;
            _timer = _timersManager.createTimer(1000);
            _timer.onTimer += tick;
            _timer.start();
            showTime();
        }

        /// <summary>
        /// Shows the time left in textField, replacing the field added before under the same type;
        /// onEnd runs when the countdown reaches 0 while the field still exists.
        /// </summary>
        public void addData(TimeHelperType type, Text textField, Action onEnd) {
            _data[type] = new KeyValuePair<Text, Action>(textField, onEnd);
            showTime();
        }

        /// <summary>
        /// Stops the countdown; the fields keep their last text.
        /// </summary>
        public void destroyCl() {
            if (_timer != null) {
                _timer.stop();
                _timer.onTimer -= tick;
                _timer = null;
            }
        }

        private void tick(TimerEvent timerEvent) {
            _seconds = Math.Max(0, _seconds - 1);
            showTime();
            if (_onTick != null) {
                _onTick(_seconds);
            }
            if (_seconds == 0) {
                destroyCl();
                var ended = new List<KeyValuePair<Text, Action>>(_data.Values);
                _data.Clear();
                foreach (var item in ended) {
                    if (item.Key != null && item.Value != null) {
                        item.Value();
                    }
                }
            }
        }

        /// <summary>
        /// Fields of destroyed views are dropped.
        /// </summary>
        private void showTime() {
            foreach (TimeHelperType type in new List<TimeHelperType>(_data.Keys)) {
                Text textField = _data[type].Key;
                if (textField == null) {
                    _data.Remove(type);
                } else {
                    textField.text = mwUtils.SecToTime(_seconds, false);
                }
            }
        }
    }
}
