using System.Collections.Generic;
using Talribex.Editor;
using Talribex.Time;
using Talribex.Sound;
using System;

namespace Talribex.Sound
{
    public class AudioSourcePool
    {
        List<AudioSourceObj> vFreeAudioSourceObj = new List<AudioSourceObj>();
        List<AudioSourceObj> vEndingAudioSourceObj = new List<AudioSourceObj>();

        public AudioSourceObj query(AudioSourceObj.MODE mode)
        {
            if (vFreeAudioSourceObj.Count > 0)
            {
                AudioSourceObj aso = vFreeAudioSourceObj[0];
                aso._setMode(mode);
                vFreeAudioSourceObj.RemoveAt(0);
                return aso;
            }
            return new AudioSourceObj(mode);
        }

        public void checkEnding()
        {
            for (int i = 0; i < vEndingAudioSourceObj.Count; i++)
            {
                if (!vEndingAudioSourceObj[i].isPlaying())
                {
                    vEndingAudioSourceObj[i].enable(false);
                    vFreeAudioSourceObj.Add(vEndingAudioSourceObj[i]);
                    vEndingAudioSourceObj.RemoveAt(i);
                    break;
                }
            }
        }

        public void release(AudioSourceObj aso, bool bKeepPlaying)
        {
            aso._setMode(AudioSourceObj.MODE.ONE_SHOT);
            if (bKeepPlaying)
            {
                vEndingAudioSourceObj.Add(aso);
            }
            else
            {
                aso.stop();
                vFreeAudioSourceObj.Add(aso);
            }
        }
    }

    public class EnvSound
    {
        RangeClock clock = new RangeClock(3, 5);
        public SoundClipR2 soundClip = new SoundClipR2();

        bool bInitPlay = false;

        public bool isSelect()
        {
            return false;
        }

        public void onStart()
        {
            if (bInitPlay)
            {
                soundClip.play(1f);
            }
        }

        public void resetTime()
        {
            clock.restart();
        }

        public void stop()
        {
            soundClip.stop();
        }

        public void work(float timePass)
        {
            clock.work(timePass);
            if (clock.bEnd)
            {
                if (!soundClip.isEmpty())
                {
                    soundClip.play(1f);
                }
                clock.restart();
            }
        }

        public void write(Talribex.IO.BinWriter io)
        {
            byte ver = 1;
            io.write(ver);

            clock.write(io);
            soundClip.write(io);

            io.write(bInitPlay);
        }

        public void read(Talribex.IO.BinReader io)
        {
            release();

            byte ver = io.readByte();

            clock.read(io);
            soundClip.read(io);

            if (ver >= 1)
            {
                io.read(out bInitPlay);
            }
        }

        public void release()
        {
            soundClip.release();
        }

        public void makeGUI()
        {
            ED_GUI.BeginHorizontal();
            soundClip.makeGUI();
            clock.makeGUI(false);
            bInitPlay = ED_GUI.Toggle(bInitPlay, 80);
            ED_GUI.EndHorizontal();
        }
    }


    public class EnvSoundGroup
    {
        List<EnvSound> vEnvSound = new List<EnvSound>();
        public string info = "?";

        public void onStart()
        {
            foreach (EnvSound es in vEnvSound)
            {
                es.onStart();
            }
        }

        public void stop()
        {
            foreach (EnvSound es in vEnvSound)
            {
                es.stop();
            }
        }

        public void resetTime()
        {
            foreach (EnvSound es in vEnvSound)
            {
                es.resetTime();
            }
        }

        public void work(float timePass)
        {
            foreach (EnvSound es in vEnvSound)
            {
                es.work(timePass);
            }
        }

        public void write(Talribex.IO.BinWriter io)
        {
            byte ver = 0;
            io.write(ver);

            io.write(info);

            short size = (short)vEnvSound.Count;
            io.write(size);
            foreach (EnvSound es in vEnvSound)
            {
                es.write(io);
            }
        }

        public void read(Talribex.IO.BinReader io)
        {
            release();

            byte ver = io.readByte();

            io.read(out info);

            short size = io.readShort();
            while (size-- > 0)
            {
                EnvSound es = new EnvSound();
                es.read(io);
                vEnvSound.Add(es);
            }

            ver++;
        }

        public void release()
        {
            foreach (EnvSound es in vEnvSound)
            {
                es.release();
            }
            vEnvSound.Clear();
        }

        public void makeGUI()
        {
#if UNITY_EDITOR
            for (int i = 0; i < vEnvSound.Count; i++)
            {
                vEnvSound[i].makeGUI();
            }
#endif
        }
    }

    public class EnvSoundMan
    {
        public static EnvSoundMan theOne;
        List<EnvSoundGroup> vEnvSoundGroup = new List<EnvSoundGroup>();

        int preGroup = -1;
        public EnvSoundMan()
        {
            theOne = this;
        }

        public void work(int curGroup, float timePass)
        {
            if (curGroup < 0)
                return;
            if (curGroup >= vEnvSoundGroup.Count)
                return;

            if (preGroup != curGroup)
            {
                if (preGroup >= 0 && preGroup < vEnvSoundGroup.Count)
                {
                    vEnvSoundGroup[preGroup].resetTime();
                    vEnvSoundGroup[preGroup].stop();
                }
                preGroup = curGroup;
                vEnvSoundGroup[curGroup].onStart();
            }

            vEnvSoundGroup[curGroup].work(timePass);
        }

        public void write()
        {
            Talribex.IO.BinWriter io = Talribex.IO.File.OpenWriteResource("Config/env_sound");
            if (io != null)
            {
                write(io);
                io.release();
                Talribex.IO.File.RefreshUnityProject();
            }
        }

        void write(Talribex.IO.BinWriter io)
        {
            byte ver = 0;
            io.write(ver);

            short size = (short)vEnvSoundGroup.Count;
            io.write(size);
            foreach (EnvSoundGroup es in vEnvSoundGroup)
            {
                es.write(io);
            }
        }

        public void read()
        {
            release();

            Talribex.IO.BinReader io = Talribex.IO.File.OpenReadResource("Config/env_sound");
            if (io != null)
            {
                read(io);
                io.release();
            }
        }

        void read(Talribex.IO.BinReader io)
        {
            byte ver = io.readByte();
            short size = io.readShort();

            release();

            while (size-- > 0)
            {
                EnvSoundGroup es = new EnvSoundGroup();
                es.read(io);
                vEnvSoundGroup.Add(es);
            }

            ver++;
        }

        public string[] getSoundGroupName()
        {
            string[] vGroupName = null;
            {
                vGroupName = new string[vEnvSoundGroup.Count];
                for (int i = 0; i < vEnvSoundGroup.Count; i++)
                {
                    vGroupName[i] = i.ToString() + " : " + vEnvSoundGroup[i].info;
                }
            }
            return vGroupName;
        }

        void release()
        {
            foreach (EnvSoundGroup esg in vEnvSoundGroup)
            {
                esg.release();
            }
            vEnvSoundGroup.Clear();
        }

        public void makeGUI()
        {
        }
    }
}
