// Stand-in for UnityEngine.AudioClip and AudioSource (Unity engine). Nothing is heard: a source keeps
// its clip, volume, loop and mute, and plays for the clip's length of game time (a blank clip lasts a
// second), or until stopped when it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        private bool _playing;
        private float _startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Time.unscaledTime - _startedAt < clip.length); }
        }

        public void Play()
        {
            _playing = true;
            _startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
