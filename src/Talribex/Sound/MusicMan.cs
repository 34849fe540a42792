/*
 * Plays one background music clip at a time through a singleton that holds two AudioSources on one
 * shared GameObject. playMusic loads a clip and hands it to playMusicAudio, which sets the mode
 * and starts source A. Work must then be called every frame: it drives the fade and, depending on
 * the mode, restarts A or hands playback over between the two sources. The volume sent to the
 * sources is curExtVolume, stepped toward targetExtVolume, times the global MUSIC_VOLUME_RATE.
 * overlapTime means something different in each mode: in A_LOOP it is where playback jumps back to
 * zero, and in A_ONCE_B_LOOP it is where each repeat starts.
 */
using UnityEngine;
using Talribex.IO;

namespace Talribex.Sound
{
    public class MusicMan
    {

        public enum MODE { FULL_LOOP = 0, A_LOOP, A_ONCE_B_LOOP };

        public static MusicMan theOne = new MusicMan();

        public static float MUSIC_VOLUME_RATE = 0.6f;
        /// <summary>
        /// One label per MODE value, in enum order.
        /// </summary>
        public static string[] vModeName = new string[] { "整首循環", "A循環,去除B", "A一次,B循環" };
        public static bool bNoMusic = false;

        bool bLoop;
        float overlapTime;
        string curMusicName = "";
        AudioClip musicClip;
        float curExtVolume = 0.5f;
        float targetExtVolume = 0.5f;

        enum A_ONCE_B_LOOP { A = 0, B };
        const float MUSIC_INIT_TIME = 1f;

        MODE mode = MODE.A_LOOP;

        /// <summary>
        /// Building the singleton also creates this GameObject and its two sources the first time
        /// the class is used.
        /// </summary>
        GameObject goSoundSource = new GameObject("MusicMan");

        AudioSource musicSourceA;
        AudioSource musicSourceB;
        A_ONCE_B_LOOP aOnceBLoop;

        public float playFromEndPos = 0;

        double nextEventTime;

        MusicMan()
        {
            musicSourceA = goSoundSource.AddComponent<AudioSource>();

            if (musicSourceA != null)
            {
                musicSourceA.volume = curExtVolume * MUSIC_VOLUME_RATE;
            }

            musicSourceA.spatialBlend = 0;
            musicSourceA.spatialize = false;
            musicSourceA.reverbZoneMix = 0;

            musicSourceB = goSoundSource.AddComponent<AudioSource>();

            if (musicSourceB != null)
            {
                musicSourceB.volume = curExtVolume * MUSIC_VOLUME_RATE;
            }

            musicSourceB.spatialBlend = 0;
            musicSourceB.spatialize = false;
            musicSourceB.reverbZoneMix = 0;

        }

        private AudioClip loadClip(string fileName)
        {
            AssetPrefabMan.BANK[] vBank_TO_SEARCH_BANDK_MUSIC = 
            {
                AssetPrefabMan.BANK.MUSIC_FULL,
                
                AssetPrefabMan.BANK.MUSIC_MINI,
            };

            // The lookup order is the asset banks MUSIC_FULL then MUSIC_MINI, then the Resources
            // folders Music and Music_Mini. With bNoMusic set the result is null, which makes
            // playMusic stop the music.
            if (bNoMusic) return null;

            AudioClip ac = AssetPrefabMan.loadAudioClip(vBank_TO_SEARCH_BANDK_MUSIC, fileName);

            if (ac == null)
            {


                if (ac == null)
                {
                    ac = Resources.Load<AudioClip>("Music/" + fileName);
                    
                    if (ac == null)
                    {
                        ac = Resources.Load<AudioClip>("Music_Mini/" + fileName);
                    }
                }
            }

            return ac;
        }

        public static void lowerMusicVolume()
        {
            // Only the rate changes here; the sources pick it up at the next updateVolume, which
            // work runs each frame.
            MUSIC_VOLUME_RATE -= 0.1f;
            if (MUSIC_VOLUME_RATE < 0f) MUSIC_VOLUME_RATE = 0f;
        }

        public static void higherMusicVolume()
        {
            MUSIC_VOLUME_RATE += 0.1f;
            if (MUSIC_VOLUME_RATE > 1f) MUSIC_VOLUME_RATE = 1f;
        }

        public void beginStepLowerVolume()
        {
            targetExtVolume = 0;
        }

        public static void BeginStepLowerVolume()
        {
            theOne.beginStepLowerVolume();
        }

        public float getVolumeSetting()
        {
            return MUSIC_VOLUME_RATE;
        }

        public float getCurVolume()
        {
            // This is the same product that updateVolume writes to both sources.
            return curExtVolume * MUSIC_VOLUME_RATE;
        }

        void updateVolume(float timePass)
        {
            float fStepSpeed;

            // Fading down uses a step twelve times larger than fading up: with a deltaTime of 0.02
            // the step is 0.02 down versus about 0.0017 up.
            if (curExtVolume > targetExtVolume)
            {
                fStepSpeed = 1;
            }
            else
            {
                fStepSpeed = 1f / 12f;
            }

            curExtVolume = Talribex.Math.stepNear(targetExtVolume, curExtVolume, timePass * fStepSpeed);

            if (musicSourceA != null)
            {
                musicSourceA.volume = curExtVolume * MUSIC_VOLUME_RATE;
            }

            if (musicSourceB != null)
            {
                musicSourceB.volume = curExtVolume * MUSIC_VOLUME_RATE;
            }

            // Reaching silence after a fade-out request stops both sources and clears the current
            // name, so a later playMusic of the same file loads it again.
            if (targetExtVolume == 0 && curExtVolume == 0)
            {
                stopMusic();
            }
        }

        public AudioSource getAudioSourceForMovie()
        {
            return musicSourceA;
        }

        public void stopMusic()
        {
            // Resetting the mode to FULL_LOOP stops work from restarting or scheduling anything.
            curMusicName = "";
            overlapTime = 0;
            mode = MODE.FULL_LOOP;

            musicSourceA.Stop();
            musicSourceA.clip = null;

            musicSourceB.Stop();
            musicSourceB.clip = null;
        }

        public void playMusic(MODE _mode, string fileName, float _extVolume, bool _bLoop, float _overlapTime)
        {
            // Asking again for the playing file with the same overlapTime does nothing, and a clip
            // that fails to load stops the current music instead.
            if (curMusicName != fileName || overlapTime != _overlapTime)
            {
                AudioClip ac = loadClip(fileName);

                if (ac != null)
                {
                    stopMusic();
                    playMusicAudio(_mode, ac, _extVolume, _bLoop, _overlapTime);
                }
                else stopMusic();
            }
        }

        /// <summary>
        /// Each ref argument keeps the caller's value when its source or the clip is null.
        /// </summary>
        public void getInfo_AOnceLoopB(ref float sourceTimeA, ref float sourceTimeB, ref float totalTimeLen)
        {

            if (musicSourceA != null)
            {
                sourceTimeA = musicSourceA.time;
            }

            if (musicSourceB != null)
            {
                sourceTimeB = musicSourceB.time;
            }

            if (musicClip != null)
            {
                totalTimeLen = musicClip.length;
            }
        }

        private void playMusicAudio(MODE _mode, AudioClip ac, float _extVolume, bool _bLoop, float _overlapTime)
        {
            mode = _mode;

            string _curMusicName = ac.name;

            targetExtVolume = _extVolume;
            curMusicName = ac.name;
            // Each new track starts silent and fades toward _extVolume at the slower upward rate.
            // With an _extVolume of 0, the updateVolume(0) call below stops playback at once,
            // because target and current are then both zero.
            curExtVolume = 0;
            overlapTime = _overlapTime;

            bLoop = _bLoop;
            musicClip = ac;
            curMusicName = _curMusicName;

            if (musicClip != null)
            {
                musicSourceA.clip = musicClip;

                if (mode == MODE.A_ONCE_B_LOOP)
                {
                    aOnceBLoop = A_ONCE_B_LOOP.A;

                    musicSourceB.clip = musicClip;
                    // B stays stopped and non-looping here; work decides when it plays.
                    musicSourceB.loop = false;
                    musicSourceB.Stop();

                    nextEventTime = AudioSettings.dspTime + 2.0;

                    musicSourceA.time = 0;
                    musicSourceA.loop = false;
                    // A starts from the beginning one second ahead on the DSP clock, so the first
                    // pass plays the whole clip.
                    musicSourceA.PlayScheduled(AudioSettings.dspTime + MUSIC_INIT_TIME);
                }
                else if (mode == MODE.FULL_LOOP)
                {
                    musicSourceA.loop = bLoop;
                    musicSourceA.time = 0;
                    musicSourceA.Play();
                }
                else
                {
                    musicSourceA.loop = false;
                    musicSourceA.time = 0;
                    musicSourceA.Play();
                }
            }
            else
            {
                musicSourceA.Stop();
            }

            updateVolume(0);
        }

        public void work()
        {
            float timePass = UnityEngine.Time.deltaTime;
            updateVolume(timePass);

            switch (mode)
            {
                case MODE.FULL_LOOP:
                    break;
                case MODE.A_LOOP:

                    if (overlapTime > 0)
                    {
                        // Here overlapTime acts as a loop end: once A passes it, playback jumps
                        // back to zero.
                        if (musicSourceA.clip != null && musicSourceA.time >= overlapTime)
                        {
                            musicSourceA.time = 0;
                            musicSourceA.Play();
                            return;
                        }
                    }
                    else
                    {
                        // Without a loop end, A is restarted only after it stops by itself.
                        if (musicSourceA.clip != null && !musicSourceA.isPlaying)
                        {
                            musicSourceA.time = 0;
                            musicSourceA.Play();
                            return;
                        }
                    }

                    break;
                case MODE.A_ONCE_B_LOOP:

                    if (aOnceBLoop == A_ONCE_B_LOOP.A)
                    {

                        float timeRemain = musicClip.length - musicSourceA.time;
                        float maxRemainTime = 3f;

                        // Within three seconds of A's end, B is cued at overlapTime and scheduled
                        // on the DSP clock for the moment A finishes, for a gapless handover. With
                        // a 60 s clip and an overlapTime of 12, A plays 0–60 and then B plays
                        // 12–60.
                        if (timeRemain < maxRemainTime)
                        {
                            musicSourceB.Stop();
                            musicSourceB.loop = false;

                            musicSourceB.time = overlapTime;

                            musicSourceB.PlayScheduled(AudioSettings.dspTime + timeRemain);

                            aOnceBLoop = A_ONCE_B_LOOP.B;

                        }
                    }
                    else if (aOnceBLoop == A_ONCE_B_LOOP.B)
                    {
                        float timeRemain = musicClip.length - musicSourceB.time;
                        float maxRemainTime = 3f;

                        if (timeRemain < maxRemainTime)
                        {
                            // The same handover goes back to A, so later passes alternate between
                            // the sources and each one resumes at overlapTime.
                            musicSourceA.time = overlapTime;
                            musicSourceA.loop = false;

                            musicSourceA.PlayScheduled(AudioSettings.dspTime + timeRemain);

                            aOnceBLoop = A_ONCE_B_LOOP.A;

                        }
                    }

                    break;
            }
        }

        static public float GetVolumeSetting()
        {
            return theOne.getVolumeSetting();
        }

        static public void StopMusic() { theOne.stopMusic(); }
        static public void PlayMusic(MODE mode, string fileName, float extVolume, bool bLoop, float overlapTime)
        {
            theOne.playMusic(mode, fileName, extVolume, bLoop, overlapTime);
        }

        static public void PlayMusicAudio(MODE mode, AudioClip ac, float extVolume, bool bLoop, float overlapTime)
        {
            theOne.playMusicAudio(mode, ac, extVolume, bLoop, overlapTime);
        }

        static public void GetInfo_AOnceLoopB(ref float sourceTimeA, ref float sourceTimeB, ref float totalTimeLen)
        {
            theOne.getInfo_AOnceLoopB(ref sourceTimeA, ref sourceTimeB, ref totalTimeLen);
        }

        static public void Work()
        {
            theOne.work();
        }
    }

} // namespace Talribex.Sound
