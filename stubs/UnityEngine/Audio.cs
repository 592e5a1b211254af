// Stand-in for the Unity engine: AudioSource and AudioClip (nothing is heard; each clip started is reported as "sound: NAME"; playOnAwake plays before the first Update).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true;
        float remaining;
        bool playing;

        // True for the clip's length after Play (a clip without length counts as 1 s), until Stop; always while looping.
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            if (clip == null) return;
            Engine.output.WriteLine("sound: " + clip.name);
            playing = true;
            remaining = (clip.length > 0f ? clip.length : 1f) / (pitch > 0f ? pitch : 1f);
        }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) Engine.output.WriteLine("sound: " + clip.name);
        }

        internal override void EngineStart() { if (playOnAwake) Play(); }

        internal override void EngineAdvance(float dt)
        {
            if (!playing || loop) return;
            remaining -= dt;
            if (remaining <= 0f) playing = false;
        }
    }
}
