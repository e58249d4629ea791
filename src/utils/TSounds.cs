using sound;
using UnityEngine;

namespace utils {
    /// <summary>
    /// The game's sound facade over ISoundManager: plays effects and music and keeps the player's
    /// sound and music switches, stored in PlayerPrefs so they survive restarts.
    /// </summary>
    public class TSounds {
        private const string SOUNDS_ON_KEY = "soundsOn";
        private const string MUSIC_ON_KEY = "musicOn";

        private readonly ISoundManager _soundManager;

        public TSounds(ISoundManager soundManager) {
            _soundManager = soundManager;
        }

        /// <summary>
        /// On by default; setting it mutes or unmutes the effects at once.
        /// </summary>
        public bool soundsOn {
            get { return PlayerPrefs.GetInt(SOUNDS_ON_KEY, 1) == 1; }
            set {
                PlayerPrefs.SetInt(SOUNDS_ON_KEY, value ? 1 : 0);
                _soundManager.ToggleMuteSounds(value);
            }
        }

        public bool musicOn {
            get { return PlayerPrefs.GetInt(MUSIC_ON_KEY, 1) == 1; }
            set {
                PlayerPrefs.SetInt(MUSIC_ON_KEY, value ? 1 : 0);
                _soundManager.ToggleMuteMusic(value);
            }
        }

        /// <summary>
        /// Applies the stored switches to the sound manager.
        /// </summary>
        public void UpdateAudioPreferences() {
            _soundManager.ToggleMuteSounds(soundsOn);
            _soundManager.ToggleMuteMusic(musicOn);
        }

        public void PlaySound(string soundName, int repeatCount = 0, bool isNotStopableSound = false, float volume = 1f) {
            _soundManager.PlaySound(soundName, repeatCount, isNotStopableSound, volume);
        }

        public void playMapMusic(int currentPage) {
            _soundManager.PlayMapMusic(currentPage);
        }

        public void playKitchenMusic(int level) {
            _soundManager.PlayKitchenMusic(level);
        }

        public void stopAllSounds() {
            _soundManager.StopAllSounds();
        }
    }
}
