// Stand-in for the Unity engine: Animation and its states, clips and events (time runs, events fire, nothing is posed).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public class TrackedReference
    {
        public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
        public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
        public static implicit operator bool(TrackedReference exists) { return (object)exists != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public AnimationState animationState;
    }

    public class AnimationClip : Object
    {
        internal List<AnimationEvent> events = new List<AnimationEvent>();
        public float length { get; set; }
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public class AnimationState : TrackedReference
    {
        public string name;
        public AnimationClip clip;
        public float time, speed = 1f, weight;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        internal float targetWeight, fadeSpeed;
        internal bool justStarted;

        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime
        {
            get { return length > 0 ? time / length : 0f; }
            set { time = value * length; }
        }
        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        public AnimationState this[string name]
        {
            get { foreach (AnimationState s in states) if (s.name == name) return s; return null; }
        }
        public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null) states.Add(s = new AnimationState { name = newName });
            s.clip = clip;
            s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
        }
        public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }

        public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

        AnimationState Find(string name)
        {
            AnimationState s = this[name];
            if (s == null)
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!\n"
                    + "Please attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
            return s;
        }

        void Start(AnimationState s, float weight)
        {
            if (!s.enabled)
            {
                Engine.output.WriteLine("anim: " + gameObject.name + " " + s.name);
                s.enabled = true;
                s.justStarted = true;
            }
            s.targetWeight = 1f;
            s.fadeSpeed = 0f;
            s.weight = weight;
        }

        void StopOthers(AnimationState keep, PlayMode mode, float fadeLength)
        {
            foreach (AnimationState s in states)
                if (s != keep && s.enabled && (mode == PlayMode.StopAll || s.layer == keep.layer))
                {
                    if (fadeLength <= 0f) Stop(s);
                    else { s.targetWeight = 0f; s.fadeSpeed = 1f / fadeLength; }
                }
        }

        static void Stop(AnimationState s) { s.enabled = false; s.time = 0f; s.weight = 0f; }

        public bool Play()
        {
            if (clip == null) return false;
            if (this[clip.name] == null) AddClip(clip, clip.name);
            return Play(clip.name);
        }
        public bool Play(string animation)
        {
            AnimationState s = Find(animation);
            if (s == null) return false;
            StopOthers(s, PlayMode.StopSameLayer, 0f);
            Start(s, 1f);
            return true;
        }
        public void Stop() { foreach (AnimationState s in states) Stop(s); }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) Stop(s); }

        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            AnimationState s = Find(animation);
            if (s == null) return;
            StopOthers(s, mode, fadeLength);
            FadeTo(s, 1f, fadeLength);
        }

        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = Find(animation);
            if (s != null) FadeTo(s, targetWeight, fadeLength);
        }

        void FadeTo(AnimationState s, float target, float fadeLength)
        {
            bool wasPlaying = s.enabled;
            if (!wasPlaying) Start(s, 0f);
            s.targetWeight = target;
            s.fadeSpeed = fadeLength > 0f ? 1f / fadeLength : 0f;
            if (fadeLength <= 0f) s.weight = target;
        }

        /// <summary>
        /// Sample is empty here. In Unity it applies the states' current times to the object at
        /// once.
        /// </summary>
        public void Sample() { }

        internal override void EngineStart()
        {
            if (playAutomatically && clip != null) Play();
        }

        // Time runs by deltaTime * speed; weights fade; events between the last time and this one fire.
        internal override void EngineAdvance(float dt)
        {
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.enabled) continue;
                if (s.fadeSpeed > 0f)
                {
                    s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeSpeed * dt);
                    if (s.weight == s.targetWeight) s.fadeSpeed = 0f;
                    if (s.weight <= 0f && s.targetWeight <= 0f) { Stop(s); continue; }
                }
                float from = s.time, to = s.time + dt * s.speed, len = s.length;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                bool once = mode == WrapMode.Once || mode == WrapMode.Default;
                if (once && to > len) to = len;
                s.time = to;
                if (s.clip != null) FireEvents(s, from, to, len, !once && mode != WrapMode.ClampForever, s.justStarted);
                s.justStarted = false;
                if (once && s.time >= len && s.enabled) Stop(s);
            }
        }

        void FireEvents(AnimationState s, float from, float to, float len, bool loop, bool first)
        {
            foreach (AnimationEvent e in s.clip.events.ToArray())
            {
                if (!loop || len <= 0f)
                {
                    if ((e.time > from || (first && e.time == from)) && e.time <= to) Fire(s, e);
                    continue;
                }
                for (float k = Mathf.Floor(from / len); k * len + e.time <= to; k++)
                {
                    float t = k * len + e.time;
                    if (t > from || (first && t == from)) Fire(s, e);
                }
            }
        }

        void Fire(AnimationState s, AnimationEvent e)
        {
            e.animationState = s;
            gameObject.SendMessage(e.functionName, e);
        }

        internal override void EngineClone()
        {
            List<AnimationState> copy = new List<AnimationState>();
            foreach (AnimationState s in states) copy.Add(s.Copy());
            states = copy;
        }
    }
}
