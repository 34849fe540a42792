/*
 * A save point that animates from OFF through ACTIVATE and ON to FINAL once touched. onTouch moves
 * it out of OFF, and afterWork advances each stage on its own clock, 0.4 s and then 1.2 s. A
 * separate 10 s clock cycles while the main object is not overlapping the save point.
 */
using Talribex.Ani;
using Talribex.Editor;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Sound;
using Talribex.Time;

namespace Night
{
    public class SavePoint : StageObj
    {
        public SavePoint() : base()
        {
            defZ = 1;

            filePathName = "Obj/SavePoint";

            softBlock = PhysicObj.SOFT_BLOCK.NO;
            bUseInput = false;
            bNoWriteEditor = false;
            bNoAutoRelease = false;
            mRecordMode = RecordMode.PLAYER;
            selfCollideBit = 2;
            targetCollideBit = 5;
            attackTargetFlag = 0;

            // The clip is static, so it is queried by the first instance and shared by all later
            // ones.
            if (soundClip == null)
            {
                soundClip = SoundClipR.Query("Sound/UI/Savepoint");
            }
        }


        Clock clock = new Clock(0.4f);
        Clock clock2 = new Clock(1.2f);
        public enum MODE
        {
            OFF,
            ACTIVATE,
            ON,
            FINAL,
        }
        public MODE mode=MODE.OFF;

        static SoundClipR soundClip;

        public bool _bCanAutoSave = true;
        Clock autoSaveClock = new Clock(10);

        /// <summary>
        /// The sound plays on every touch when asked, but the state only advances from OFF, so
        /// later touches do not replay the activation.
        /// </summary>
        public void onTouch(bool bPlaySound)
        {
            if (bPlaySound)
            {
                soundClip.play(0.5f);
            }
            if (mode == MODE.OFF)
            {
                mode = MODE.ACTIVATE;
                clock.restart();
                aniObj.updateDisplay("Activate");
            }
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            // autoSaveClock advances only while the main object is away, restarting each time it
            // reaches 10 s.
            if (!info.stage.getMainObj().rect.isOverlap(this.rect))
            {
                autoSaveClock.work(info.timeInfo.timePass);
                if (autoSaveClock.bEnd)
                {
                    autoSaveClock.restart();
                }
            }

            // Touch to "Final" takes 0.4 + 1.2 = 1.6 s; FINAL has no further transition.
            if (mode != MODE.OFF)
            {
                if (mode == MODE.ACTIVATE)
                {
                    clock.work(info.timeInfo.timePass);
                    if (clock.bEnd)
                    {
                        aniObj.updateDisplay("On");
                        this.mode = MODE.ON;
                        EffectMan.AddEffectInternal("Effect/SavePoint_Effect",5,5,this.pos,1);
                    }
                }
                else if (mode == MODE.ON)
                {
                    clock2.work(info.timeInfo.timePass);
                    if (clock2.bEnd)
                    {
                        aniObj.updateDisplay("Final");
                        mode = MODE.FINAL;
                    }
                }
            }
        }
    }
}
