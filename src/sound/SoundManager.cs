/*
 * Plays sound effects and music through a pool of AudioSource components that Awake adds to this
 * GameObject. Clip paths come from three JSON configs, loaded into id-to-resource maps. Players 0
 * and 1 are reserved for background and ambient music. Sound effects take the first idle player
 * from index 2 upward, or a newly added player when every one is busy. _playingSounds maps each
 * sound name to its source and is pruned of finished entries before each play request. Playback
 * runs as coroutines that call Play once or repeatedly, and StopAllSounds halts every player and
 * coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Engine;

namespace sound
{
    public class SoundManager : MonoBehaviour, ISoundManager
    {
        /// <summary>
        /// Awake dereferences this to load the configs, so injection has to have happened by the
        /// time Awake runs.
        /// </summary>
        [Inject] IResourceManager _resourceManager;

        /// <summary>
        /// One entry of a config array: id is the key callers ask for, and resource is the path
        /// handed to the resource manager.
        /// </summary>
        private class SoundConfig
        {
            public string id;
            public string resource;
        }

        private const string SOUNDS_CONFIG_PATH = "config/soundConfig.json";
        private const string MAP_MUSIC_CONFIG_PATH = "config/mapMusicConfig.json";
        private const string KITCHEN_MUSIC_CONFIG_PATH = "config/kitchenMusicConfig.json";
        /// <summary>
        /// Initial pool size only; playAnySound adds players beyond it when every sound player is
        /// busy.
        /// </summary>
        private const int MAX_PLAYING_SOUNDS = 12;

        private Dictionary<string, string> _sounds;
        private Dictionary<string, string> _mapMusic;
        private Dictionary<string, string> _kitchenMusic;
        /// <summary>
        /// Maps a sound name to the AudioSource it was first registered on. Finished entries are
        /// removed lazily by removeAlreadyPlayedSounds, not when playback ends.
        /// </summary>
        private Dictionary<string, AudioSource> _playingSounds;
        private List<AudioSource> _soundsPlayers;
        /// <summary>
        /// Reusable buffer for removeAlreadyPlayedSounds, because entries cannot be removed from
        /// _playingSounds while it is being enumerated.
        /// </summary>
        private List<string> _soundsToRemove;
        /// <summary>
        /// Names started with isStopableSound true; while one of these is playing, a new request
        /// for the same name is not allowed to restart it.
        /// </summary>
        private List<string> _notStopableSounds;
        /// <summary>
        /// Coroutines of sounds played more than once, keyed by name, so that a restart can stop
        /// the repeats still pending.
        /// </summary>
        private Dictionary<string, Coroutine> _repeatableCoroutines;
        private AudioSource _backgroundMusicPlayer;
        private AudioSource _ambientMusicPlayer;

        void Awake()
        {
            _soundsToRemove = new List<string>(MAX_PLAYING_SOUNDS);
            _playingSounds = new Dictionary<string, AudioSource>();
            _notStopableSounds = new List<string>();
            _repeatableCoroutines = new Dictionary<string, Coroutine>();
            _soundsPlayers = new List<AudioSource>(MAX_PLAYING_SOUNDS);

            // All players are created up front so that indices 0 and 1 exist for the music
            // assignments below.
            for (var i = 0; i < MAX_PLAYING_SOUNDS; i++)
            {
                addSoundPlayer();
            }

            _backgroundMusicPlayer = _soundsPlayers[0];
            // Only the background player loops; the music methods start it with a single Play call
            // and rely on this flag to keep it going.
            _backgroundMusicPlayer.loop = true;
            _ambientMusicPlayer = _soundsPlayers[1];

            _sounds = new Dictionary<string, string>();
            _mapMusic = new Dictionary<string, string>();
            _kitchenMusic = new Dictionary<string, string>();
            // For an id that appears twice in a config, the loops below let the later entry
            // overwrite the earlier one.
            var soundConfigs = Engine.Utils.loadObjectFromJson<SoundConfig[]>(SOUNDS_CONFIG_PATH, _resourceManager);
            var mapConfigs = Engine.Utils.loadObjectFromJson<SoundConfig[]>(MAP_MUSIC_CONFIG_PATH, _resourceManager);
            var kitchenConfigs = Engine.Utils.loadObjectFromJson<SoundConfig[]>(KITCHEN_MUSIC_CONFIG_PATH, _resourceManager);
            var count = soundConfigs.Length;
            for (var i = 0; i < count; i++)
            {
                _sounds[soundConfigs[i].id] = soundConfigs[i].resource;
            }
            count = mapConfigs.Length;
            for (var i = 0; i < count; i++)
            {
                _mapMusic[mapConfigs[i].id] = mapConfigs[i].resource;
            }
            count = kitchenConfigs.Length;
            for (var i = 0; i < count; i++)
            {
                _kitchenMusic[kitchenConfigs[i].id] = kitchenConfigs[i].resource;
            }
        }

        public void ToggleMuteMusic(bool mute)
        {
            _backgroundMusicPlayer.mute = !mute;
            _ambientMusicPlayer.mute = !mute;
        }

        public void ToggleMuteSounds(bool mute)
        {
            //first two players are dedicated for music.
            var playersCount = _soundsPlayers.Count;
            for (var i = 2; i < playersCount; i++)
            {
                _soundsPlayers[i].mute = !mute;
            }
        }

        /// <summary>
        /// Finished names are collected in a first pass and removed in a second, since
        /// _playingSounds cannot change inside its own foreach. A finished sound also leaves
        /// _notStopableSounds, so a later request for it can restart it.
        /// </summary>
        private void removeAlreadyPlayedSounds()
        {
            foreach (var playingSound in _playingSounds)
            {
                if (playingSound.Value.isPlaying == false)
                {
                    _soundsToRemove.Add(playingSound.Key);
                }
            }

            var count = _soundsToRemove.Count;
            var soundName = string.Empty;
            for (var i = 0; i < count; i++)
            {
                soundName = _soundsToRemove[i];
                _playingSounds.Remove(soundName);
                if (_notStopableSounds.Contains(soundName))
                    _notStopableSounds.Remove(soundName);
            }

            _soundsToRemove.Clear();
        }

        private bool checkForSoundAvailability(string soundName, Dictionary<string, string> soundMap)
        {
            return soundMap.ContainsKey(soundName);
        }

        private bool checkForPlayingSoundAtCurrentTime(string soundName)
        {
            return _playingSounds.ContainsKey(soundName);
        }

        /// <summary>
        /// Prunes finished sounds before the lookup so that a stale entry does not report a sound
        /// as still playing.
        /// </summary>
        private bool filterSoundsAndDoCheck(string soundName)
        {
            removeAlreadyPlayedSounds();
            return checkForPlayingSoundAtCurrentTime(soundName);
        }

        public void PlaySound(string soundName, int repeatCount = 1, bool isStopableSound = false, float volume = 1f)
        {
            // Pruning first keeps _playingSounds accurate for the restart check in playAnySound.
            // Names missing from the sound config return without any effect.
            removeAlreadyPlayedSounds();

            var hasSound = checkForSoundAvailability(soundName, _sounds);
            if(!hasSound)
            {
                return;
            }

            // A count of 0 becomes a single play. Negative counts pass through, and the coroutine
            // loop then calls Play zero times.
            if (repeatCount == 0)
            {
                repeatCount = 1;
            }

            playAnySound(_sounds, soundName, repeatCount, isStopableSound, volume);
        }

        public void PlayMapMusic(int currentPage)
        {
            playMusicByInt(_mapMusic, currentPage);
        }

        public void PlayKitchenMusic(int level)
        {
            playMusicByInt(_kitchenMusic, level);
        }

        /// <summary>
        /// Music ids are integer strings. A value with no entry falls back to the key map.Count -
        /// 1: with keys "0", "1" and "2", value 7 becomes "2". This only resolves when the keys run
        /// consecutively from 0.
        /// </summary>
        private void playMusicByInt(Dictionary<string, string> map, int value, float volume = 1f)
        {
            var valueString = value.ToString();
            var hasPlayingSound = filterSoundsAndDoCheck(valueString);
            if (hasPlayingSound)
                return;

            var hasSource = checkForSoundAvailability(valueString, map);
            if (!hasSource)
            {
                valueString = (map.Count - 1).ToString();
            }

            // A repeat count of 1 means a single Play call; the loop flag set in Awake keeps the
            // track repeating.
            _backgroundMusicPlayer.Stop();
            AudioClip audioClip = _resourceManager.load<AudioClip>(map[valueString]);
            _backgroundMusicPlayer.volume = volume;
            _backgroundMusicPlayer.clip = audioClip;
            StartCoroutine(playSoundCertainTimes(1, _backgroundMusicPlayer, true));
        }

        /// <summary>
        /// Scans sound players from index 2 and stops at the first idle one. A busy player met
        /// before that is reused when its clip belongs to the same stoppable name. Its repeat
        /// coroutine and source are stopped and the name pruned, so the sound restarts instead of
        /// overlapping. If the same sound sits after an idle player, it keeps playing alongside the
        /// new one.
        /// </summary>
        private void playAnySound(Dictionary<string, string> soundMap, string soundName, int repeatCount = 1, bool isNotStopableSound = false, float volume = 1f)
        {
            AudioClip audioClip = _resourceManager.load<AudioClip>(soundMap[soundName]);

            var playersCount = _soundsPlayers.Count;
            AudioSource audioSource = null;
            for (var i = 2; i < playersCount; i++)
            {
                audioSource = _soundsPlayers[i];
                if (audioSource.isPlaying == false)
                {
                    initSound(isNotStopableSound, audioSource, audioClip, soundName, repeatCount, volume);
                    return;
                }
                else
                {
                    // The name is looked up by clip reference among the registered sources, and is
                    // empty when none matches.
                    var playingClipName = getPlayingSoundName(audioSource.clip);
                    if (_notStopableSounds.Contains(playingClipName) == false && playingClipName == soundName)
                    {
                        if (_repeatableCoroutines.ContainsKey(soundName))
                        {
                            StopCoroutine(_repeatableCoroutines[soundName]);
                            _repeatableCoroutines.Remove(soundName);
                        }
                        audioSource.Stop();
                        // Stopping the source first lets this prune drop the old entry, so
                        // initSound registers the name against this source again.
                        removeAlreadyPlayedSounds();
                        initSound(isNotStopableSound,audioSource, audioClip, soundName, repeatCount, volume);
                        return;
                    }
                }
            }

            // Every player from index 2 is busy with other sounds, so the pool grows by one; the
            // added player stays in the pool for later reuse.
            audioSource = addSoundPlayer();
            initSound(isNotStopableSound, audioSource, audioClip, soundName, repeatCount, volume);
        }

        /// <summary>
        /// Returns the first name whose registered source holds this exact clip instance, or an
        /// empty string. Two names sharing one clip resolve to whichever the dictionary enumerates
        /// first.
        /// </summary>
        private string getPlayingSoundName(AudioClip audioClip)
        {
            var playingClipName = string.Empty;

            foreach (var sound in _playingSounds)
            {
                if (sound.Value.clip == audioClip)
                {
                    playingClipName = sound.Key;
                    break;
                }
            }

            return playingClipName;
        }

        private void initSound(bool isNotStopableSound, AudioSource audioSource, AudioClip audioClip, string soundName, int repeatCount, float volume = 1f)
        {
            if (isNotStopableSound)
                _notStopableSounds.Add(soundName);

            // The name is registered only if absent, so an existing entry keeps pointing at its
            // first source; the clip is set on this source in every case.
            addSoundToPlayingCollection(audioSource, audioClip, soundName);
            audioSource.volume = volume;

            // Only repeating sounds are tracked; the coroutine for one play finishes after its
            // first yield. A newer coroutine replaces any entry already tracked under the name.
            var coroutine = StartCoroutine(playSoundCertainTimes(repeatCount, audioSource));
            if (repeatCount > 1)
                _repeatableCoroutines[soundName] = coroutine;
        }

        private AudioSource addSoundPlayer()
        {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>();
            _soundsPlayers.Add(audioSource);

            return audioSource;
        }

        private void addSoundToPlayingCollection(AudioSource audioSource, AudioClip audioClip, string soundName)
        {
            if (_playingSounds.ContainsKey(soundName) == false)
            {
                _playingSounds.Add(soundName, audioSource);
            }
            audioSource.clip = audioClip;
        }

        /// <summary>
        /// With one play, delay stays null, so Play runs once and the coroutine ends a frame later.
        /// With more plays, each Play is followed by a wait of one clip length. A count of 3 with a
        /// 2-second clip plays at 0, 2 and 4 seconds and ends at 6.
        /// </summary>
        private System.Collections.IEnumerator playSoundCertainTimes(int repeatCount, AudioSource audioSource, bool isMusic = false)
        {
            YieldInstruction delay = null;
            if (repeatCount > 1)
            {
                delay = new WaitForSeconds(audioSource.clip.length);
            }

            for (var i = 0; i < repeatCount; i++)
            {
                audioSource.Play();
                yield return delay;
            }
        }

        public void StopAllSounds()
        {
            // This also ends repeat coroutines, but _repeatableCoroutines keeps their entries until
            // a later repeat of the same name replaces them.
            StopAllCoroutines();
            var count = _soundsPlayers.Count;
            for (var i = 0; i < count; i++)
            {
                _soundsPlayers[i].Stop();
            }
        }
    }
}
