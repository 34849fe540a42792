// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip, Animator, WrapMode and PlayMode: they keep their states and parameters, no pose is computed
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public string name = "";
        public float time;
        public float speed = 1f;
        public WrapMode wrapMode = WrapMode.Default;
        public bool enabled;

        internal AnimationState copy()
        {
            return (AnimationState)MemberwiseClone();
        }
    }

    // its states come from the clips a prefab gives it; one made here has none
    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> vState = new List<AnimationState>();

        public WrapMode wrapMode = WrapMode.Default;

        public AnimationState this[string name]
        {
            get { return vState.Find(s => s.name == name); }
        }

        public IEnumerator GetEnumerator()
        {
            return vState.GetEnumerator();
        }

        public bool isPlaying
        {
            get { return vState.Exists(s => s.enabled); }
        }

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                return false;
            }
            // Every state stops whatever the mode. A state that is already playing is rewound too,
            // where Unity lets it go on from its time.
            foreach (AnimationState s in vState)
            {
                s.enabled = false;
            }
            state.enabled = true;
            state.time = 0f;
            return true;
        }

        // stops every state and rewinds it
        public void Stop()
        {
            foreach (AnimationState s in vState)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        // no blending is computed: the state is played at once
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Play(animation, mode);
        }

        internal override Object cloneSelf()
        {
            Animation a = (Animation)base.cloneSelf();
            a.vState = vState.ConvertAll(s => s.copy());
            return a;
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> vBool = new Dictionary<string, bool>();
        string curState = "";
        int curLayer;
        float curNormalizedTime;

        public void SetBool(string name, bool value)
        {
            // The value is only stored: there is no state machine, so no transition follows from
            // it.
            vBool[name] = value;
        }

        // an empty name replays the current state
        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName != "")
            {
                curState = stateName;
            }
            curLayer = layer < 0 ? 0 : layer;
            // Negative infinity always gives 0 here. Unity lets a state that is already playing go
            // on from its current time.
            curNormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        internal override Object cloneSelf()
        {
            Animator a = (Animator)base.cloneSelf();
            a.vBool = new Dictionary<string, bool>(vBool);
            return a;
        }
    }
}
