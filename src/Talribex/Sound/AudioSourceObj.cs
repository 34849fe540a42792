/*
 * Wraps one Unity AudioSource as a flat 2D sound channel with effects, reverb and doppler turned
 * off. Every instance adds its component to one shared static GameObject, which the first
 * constructor call creates. The mode sets the source's loop flag. isPlaying reports a LOOP channel
 * as playing no matter what the component is doing. stop disables the component and clears its
 * clip but keeps it for reuse. release destroys the component and nulls the field, so only stop
 * and _setMode can still be called afterwards without touching a null reference.
 */
using UnityEngine;

namespace Talribex.Sound
{
    public class AudioSourceObj
    {
        public enum MODE
        {
            ONE_SHOT = 0,
            LOOP = 1,
        }

        MODE mMode;
        /// <summary>
        /// Shared host for every instance's AudioSource, so sounds do not each need their own
        /// GameObject.
        /// </summary>
        static GameObject goGroup;
        AudioSource audioSource;

        public MODE mode
        {
            get
            {
                return mMode;
            }
        }

        public AudioSourceObj(MODE _mode)
        {
            mMode = _mode;
            if (goGroup == null)
            {
                goGroup = new GameObject("SoundMan");
            }
            audioSource = goGroup.AddComponent<AudioSource>();
            // Only a starting value; both play overloads overwrite the volume before playing.
            audioSource.volume = SoundClipR.SOUND_VOLUME_RATE;
            audioSource.ignoreListenerVolume = false;
            audioSource.spatialBlend = 0f;
            audioSource.spatialize = false;
            audioSource.reverbZoneMix = 0f;
            audioSource.bypassEffects = true;
            audioSource.bypassListenerEffects = true;
            audioSource.bypassReverbZones = true;
            audioSource.dopplerLevel = 0f;
            audioSource.playOnAwake = false;
            // Runs after the component exists so that the loop flag is applied to it.
            _setMode(_mode);
        }

        public void _setMode(MODE _mode)
        {
            mMode = _mode;
            if (audioSource != null)
            {
                if (mMode == MODE.LOOP)
                {
                    audioSource.loop = true;
                }
                else
                {
                    audioSource.loop = false;
                }
            }
        }

        /// <summary>
        /// A LOOP channel never reads as finished, so callers that poll for the end must first
        /// switch it to ONE_SHOT.
        /// </summary>
        public bool isPlaying()
        {
            if (mode == MODE.LOOP)
            {
                return true;
            }
            return audioSource.isPlaying;
        }

        public void play(float volume)
        {
            audioSource.enabled = true;
            audioSource.volume = volume;
            audioSource.Play();
        }

        public void play(AudioClip clip, float volume)
        {
            audioSource.enabled = true;
            audioSource.clip = clip;
            audioSource.volume = volume;
            audioSource.Play();
        }

        public void setVolume(float volume)
        {
            audioSource.volume = volume;
        }

        /// <summary>
        /// The null check lets stop run safely after release.
        /// </summary>
        public void stop()
        {
            if (audioSource != null)
            {
                audioSource.Stop();
                audioSource.enabled = false;
                audioSource.clip = null;
            }
        }

        public void enable(bool b)
        {
            audioSource.enabled = b;
        }

        public void release()
        {
            UnityEngine.Object.Destroy(audioSource);
            audioSource = null;
        }
    }
}
