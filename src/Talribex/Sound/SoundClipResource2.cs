/*
 * Extends SoundClipR so the caller keeps the AudioSourceObj that a play started, which lets it be
 * stopped, polled or given a new volume. Instances come from their own Pool2, and release returns
 * the held source to the shared pool with false.
 */
using UnityEngine;

using Talribex.IO;

namespace Talribex.Sound
{
    public class SoundClipR2 : SoundClipR
    {
        AudioSourceObj audioSourceObj;

        static public SoundClipR2 Query(string pathName)
        {
            SoundClipR2 pscr2 = SoundClipR2.Query();
            pscr2.load(pathName);
            return pscr2;
        }

        static public SoundClipR2 Query()
        {
            return Pool2.Query();
        }

        static public void Release(SoundClipR2 sc)
        {
            sc.release();
            Pool2.Release(sc);
        }

        public bool isPlaying()
        {
            // Returns false when nothing has been played or after release has dropped the source.
            return audioSourceObj != null && audioSourceObj.isPlaying();
        }

        public void setFinalVolume(float volume)
        {
            if (audioSourceObj != null)
            {
                audioSourceObj.setVolume(volume);
            }
        }

        public void stop()
        {
            if (audioSourceObj != null)
            {
                audioSourceObj.stop();
            }
        }

        public new void play(float extVolume, bool bLoop)
        {
            audioSourceObj = _playManualRelease(extVolume, bLoop);
        }

        public new void play(float extVolume)
        {
            audioSourceObj = _playManualRelease(extVolume, false);
        }

        public new void play()
        {
            audioSourceObj = _playManualRelease(defaultVolume, false);
        }

        public new void play(bool bLoop)
        {
            audioSourceObj = _playManualRelease(defaultVolume, bLoop);
        }

        /// <summary>
        /// This hides the base method rather than overriding it. A call through a SoundClipR
        /// reference, including the one inside load, therefore runs only the base release and keeps
        /// the source.
        /// </summary>
        public new void release()
        {
            base.release();

            if (audioSourceObj != null)
            {
                SoundClipR.audioSourceObjPool.release(audioSourceObj, false);
                audioSourceObj = null;
            }
        }

        static ObjPool2<SoundClipR2> Pool2 = new ObjPool2<SoundClipR2>("SoundClipR2");
    } // class SoundClipR2
} // namespace Talribex.Sound
