// Stand-in for UnityEngine.AudioSource, AudioClip, AudioSettings and the UnityEngine.Audio namespace: nothing sounds, but a source plays its clip along the stand-in's clock
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // seconds; a clip loaded here without sound data is 0 long
        public float length { get; internal set; }
    }

    public static class AudioSettings
    {
        // the audio clock: the stand-in's unscaled time, in seconds
        public static double dspTime
        {
            get { return Time.unscaledTime; }
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip curClip;
        bool bPlaying;
        float baseTime;     // the clip's position at startDsp
        double startDsp;    // when the source (re)started from baseTime; may lie ahead when scheduled

        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public bool spatialize;
        public float reverbZoneMix = 1f;
        public bool ignoreListenerVolume;
        public bool bypassEffects;
        public bool bypassListenerEffects;
        public bool bypassReverbZones;
        public float dopplerLevel = 1f;

        public AudioClip clip
        {
            get { return curClip; }
            set
            {
                if (!ReferenceEquals(curClip, value))
                {
                    Stop();
                }
                curClip = value;
            }
        }

        float clipLength
        {
            get { return curClip != null ? curClip.length : 0f; }
        }

        // where the clip would be now if it never ended
        float runTime()
        {
            double pass = AudioSettings.dspTime - startDsp;
            return baseTime + (pass > 0 ? (float)pass : 0f);
        }

        // a clip played to its end stops by itself
        void checkEnd()
        {
            if (bPlaying && !loop && runTime() >= clipLength)
            {
                bPlaying = false;
                baseTime = 0f;
            }
        }

        public bool isPlaying
        {
            get
            {
                checkEnd();
                return bPlaying;
            }
        }

        public float time
        {
            get
            {
                checkEnd();
                if (!bPlaying)
                {
                    return baseTime;
                }
                float len = clipLength;
                if (len <= 0f)
                {
                    return 0f;
                }
                float t = runTime();
                return loop ? t % len : Mathf.Min(t, len);
            }
            set
            {
                float len = clipLength;
                baseTime = Mathf.Clamp(value, 0f, len);
                if (AudioSettings.dspTime > startDsp)
                {
                    startDsp = AudioSettings.dspTime;
                }
            }
        }

        public void Play()
        {
            PlayScheduled(AudioSettings.dspTime);
        }

        // plays from the set time once the audio clock reaches `time`; playing it again starts over
        public void PlayScheduled(double time)
        {
            if (curClip == null)
            {
                return;
            }
            if (isPlaying)
            {
                baseTime = 0f;
            }
            bPlaying = true;
            startDsp = time;
        }

        public void Stop()
        {
            bPlaying = false;
            baseTime = 0f;
        }
    }
}
