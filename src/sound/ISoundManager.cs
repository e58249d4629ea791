
/*
 * Declares sound playback, map and kitchen music, stopping all sounds and muting.
 */
namespace sound
{
    public interface ISoundManager
    {
        /// <summary>
        /// repeatCount defaults to 0 and volume to -1 when callers leave them out.
        /// </summary>
        void PlaySound(string soundName, int repeatCount = 0, bool isNotStopableSound = false, float volume = -1);

        void PlayMapMusic(int currentPage);

        void PlayKitchenMusic(int level);

        void StopAllSounds();

		void ToggleMuteMusic(bool mute);

		void ToggleMuteSounds(bool mute);
    }
}
