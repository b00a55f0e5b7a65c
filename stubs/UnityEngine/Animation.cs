// Stand-in for Unity's legacy Animation component and its AnimationState: Play records the clip
// asked for and starts its state's clock; a clip that plays once stops at its end; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public class Animation : Behaviour
    {
        bool m_Playing;
        List<AnimationState> m_States = new List<AnimationState>();

        /// <summary>Stand-in only: the name of the clip last passed to Play (null before any).</summary>
        public string lastPlayedClip;

        /// <summary>The state of the clip of that name, or null.</summary>
        public AnimationState this[string name]
        {
            get { return m_States.Find(delegate(AnimationState s) { return s.name == name; }); }
        }

        /// <summary>Host-side: gives the component a clip of that length and wrap mode.</summary>
        public AnimationState AddState(string name, float length, WrapMode wrapMode)
        {
            AnimationState state = new AnimationState();
            state.name = name;
            state.length = length;
            state.wrapMode = wrapMode;
            m_States.Add(state);
            return state;
        }

        public bool Play(string animation)
        {
            lastPlayedClip = animation;
            m_Playing = true;
            AnimationState state = this[animation];
            if (state != null) state.m_StartTime = Time.time;
            return true;
        }

        /// <summary>Every other clip stops in either mode, there being one layer.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            return Play(animation);
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            bool ended = state != null && (state.wrapMode == WrapMode.Once || state.wrapMode == WrapMode.Default) && state.time >= state.length;
            return m_Playing && lastPlayedClip == name && !ended;
        }
    }

    public class AnimationState
    {
        internal float m_StartTime;

        public string name;
        public float length;
        public WrapMode wrapMode;
        public float speed = 1f;

        /// <summary>Seconds played since Play, at the state's speed (no wrapping).</summary>
        public float time
        {
            get { return (Time.time - m_StartTime) * speed; }
        }
    }
}
