/*
 * Wraps one AudioClip found by path and plays it through a shared static pool of AudioSourceObj,
 * while the wrappers themselves are recycled through Pool. Query takes an instance and loads a
 * path, and Release clears it and returns it to Pool. The play overloads multiply defaultVolume,
 * the caller's volume and the global SOUND_VOLUME_RATE, then hand the source straight back to the
 * pool. CheckEnding forwards to the source pool's checkEnding and to ShareSoundClip's
 * releaseUnsed. Instances can be saved and restored with write and read.
 */
using UnityEngine;
using Talribex.IO;

namespace Talribex.Sound
{
    public class SoundClipR
    {
        public static ObjPool2<SoundClipR> Pool = new ObjPool2<SoundClipR>("SoundClipR");
        public string pathName = "";
        private AudioClip soundClip;
        protected float defaultVolume = 1f;

        public static float SOUND_VOLUME_RATE = 1;

        protected static AudioSourcePool audioSourceObjPool = new AudioSourcePool();

        static public SoundClipR Query(string pathName)
        {
            SoundClipR pscr = SoundClipR.Query();
            pscr.load(pathName);
            return pscr;
        }

        static public SoundClipR Query()
        {
            return Pool.Query();
        }

        static public void Release(SoundClipR sc)
        {
            if (sc == null) return;

            sc.release();
            Pool.Release(sc);
        }

        public static void CheckEnding()
        {
            audioSourceObjPool.checkEnding();

            ShareSoundClip.theOne.releaseUnsed();
        }

        public static void lowerVolume()
        {
            // The rate is clamped to 0..1 in 0.1 steps, and only sounds started afterwards use the
            // new rate, since it is applied when play begins.
            SOUND_VOLUME_RATE -= 0.1f;
            if (SOUND_VOLUME_RATE < 0f) SOUND_VOLUME_RATE = 0f;
        }

        public static void higherVolume()
        {
            SOUND_VOLUME_RATE += 0.1f;
            if (SOUND_VOLUME_RATE > 1f) SOUND_VOLUME_RATE = 1f;
        }

        public static AudioSourceObj QueryAudioSourceObj(string resourcePathName)
        {
            return audioSourceObjPool.query(AudioSourceObj.MODE.ONE_SHOT);
        }

        public static void PlaySondInGO(GameObject go)
        {
            if (go == null) return;

            AudioSource[] arrAudioSource = go.GetComponentsInChildren<AudioSource>();
            if (arrAudioSource != null)
            {
                for (int i = 0; i < arrAudioSource.Length; i++)
                {
                    // Only the volume is assigned here: every AudioSource in go or its children
                    // gets SOUND_VOLUME_RATE times 1.
                    arrAudioSource[i].volume = GetFinalSystemVolume(1f);
                }
            }
        }

        public bool isEmpty()
        {
            return soundClip == null;
        }

        public static float GetFinalSystemVolume(float extVolume)
        {
            return SOUND_VOLUME_RATE * extVolume;
        }

        public static void Play(AudioClip clip, float extVolume)
        {
            AudioSourceObj soundObj = audioSourceObjPool.query(AudioSourceObj.MODE.ONE_SHOT);

            soundObj.play(clip, SOUND_VOLUME_RATE * extVolume);

            // true is passed here, while SoundClipR2 keeps its source and later passes false.
            audioSourceObjPool.release(soundObj, true);
        }

        /// <summary>
        /// Returns the playing source to the caller, who then owns returning it to the pool;
        /// returns null when no clip is loaded.
        /// </summary>
        protected AudioSourceObj _playManualRelease(float volume, bool bLoop)
        {
            if (soundClip == null) return null;

            AudioSourceObj soundObj = null;

            if (bLoop)
            {
                soundObj = audioSourceObjPool.query(AudioSourceObj.MODE.LOOP);
            }
            else
            {
                soundObj = audioSourceObjPool.query(AudioSourceObj.MODE.ONE_SHOT);
            }

            soundObj.play(soundClip, SOUND_VOLUME_RATE * volume);

            return soundObj;
        }

        protected void _playAutoRelease(float volume, bool bLoop)
        {
            if (soundClip == null) return;

            AudioSourceObj soundObj = null;

            if (bLoop)
            {
                soundObj = audioSourceObjPool.query(AudioSourceObj.MODE.LOOP);
            }
            else
            {
                soundObj = audioSourceObjPool.query(AudioSourceObj.MODE.ONE_SHOT);
            }

            // For example, a defaultVolume of 0.8, an extVolume of 0.5 from play and a rate of 0.7
            // give a final volume of 0.28.
            soundObj.play(soundClip, SOUND_VOLUME_RATE * volume);

            audioSourceObjPool.release(soundObj, true);
        }

        public void play(float extVolume, bool bLoop)
        {
            _playAutoRelease(defaultVolume * extVolume, bLoop);
        }

        public void play(float extVolume)
        {
            _playAutoRelease(defaultVolume * extVolume, false);
        }

        public void play()
        {
            _playAutoRelease(defaultVolume, false);
        }

        public void play(bool bLoop)
        {
            _playAutoRelease(defaultVolume, bLoop);
        }

        public void load(AudioClip clip)
        {
            release();
            soundClip = clip;
        }

        public void load(string _pathName)
        {
            release();

            // release() has just cleared pathName, so this compares the new path with an empty
            // string: any non-empty path is loaded again, and an empty one leaves no clip.
            if (pathName != _pathName)
            {
                pathName = _pathName;
                if (pathName != "")
                {
                    soundClip = AssetPrefabMan.loadAudioClip(pathName);
                }
            }
        }

        public void release()
        {
            pathName = "";

            if (soundClip != null)
            {
                soundClip = null;
            }
        }

        public void write(BinWriter io)
        {
            // read expects this exact order: the version byte, the path, then defaultVolume.
            byte iver = 2;

            io.write(iver);
            io.write(pathName);
            io.write(defaultVolume);
        }
        public void read(BinReader io)
        {
            release();

            byte iver;
            io.read(out iver);
            io.read(out pathName);

            // Paths from version 0 get the Sound/ prefix before loading.
            if (iver == 0)
            {
                pathName = "Sound/" + pathName;
            }

            load(pathName);

            // Version 1 data carries no volume, so defaultVolume keeps its current value, which
            // release does not reset.
            if (iver >= 2)
            {
                io.read(out defaultVolume);
            }
        }

        public void makeGUI()
        {
        }

    } // class SoundClipR

} // namespace Talribex.Sound
