/*
 * A delayed explosion object. The constructor registers it with ExtObjMan and places a looping
 * idle effect at the given point. The first instance also builds the idle effect, explosion effect
 * and hit sound group, which all instances then share. begin arms a countdown. work advances that
 * countdown; when it runs out, work spawns the explosion, plays a hit sound, fades the idle effect
 * and moves to END so isEnd returns true. Until begin is called the object stays in INIT and never
 * ends.
 */
using UnityEngine;
using Talribex.SideScroller;
using Talribex.Time;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Effect;

using ComboMap = System.Collections.Generic.Dictionary<string, int>;
using Talribex.UnitAttrib;
using Talribex.Ani;

namespace Night
{
    public class AirBomb : ExtObj
    {
        /// <summary>
        /// INIT waits for begin, WAIT counts down the delay, and END is the only state isEnd
        /// reports as finished.
        /// </summary>
        private enum MODE
        {
            INIT,
            WAIT,
            END,
        }
        private MODE mode;

        public AirBomb(Point _initPos)
        {
            initPos = _initPos;

            ExtObjMan.theOne.add(this);

            // The templates and sound group are static and shared by every instance. Only this one
            // null check guards all three, so they are built together the first time.
            if (preloadIdleEffectInfo == null)
            {
                preloadIdleEffectInfo = new Talribex.Effect.EffectInfo();
                preloadIdleEffectInfo.effectPathName = "Effect/Enemies/GiantRat/AirBomb";
                preloadIdleEffectInfo.maxEmitTime = 99999;
                preloadIdleEffectInfo.maxLeftTime = 3;
                preloadIdleEffectInfo.localZ = -2;
                preloadIdleEffectInfo.preCreateFreeGameObject();

                preloadExplodeInfo = new Talribex.Effect.EffectInfo();
                preloadExplodeInfo.effectPathName = "Effect/Enemies/GiantRat/Rat_Explosion";
                preloadExplodeInfo.maxEmitTime = 1.5f;
                preloadExplodeInfo.maxLeftTime = 3;
                preloadExplodeInfo.localZ = -2;
                preloadExplodeInfo.preCreateFreeGameObject();

                hitSoundGroup = new SoundGroup();
                hitSoundGroup.addSound("Sound/TombKeeper/New/右勾入施法 爆1");
                hitSoundGroup.addSound("Sound/TombKeeper/New/右勾入施法 爆2");
                hitSoundGroup.addSound("Sound/TombKeeper/New/右勾入施法 爆3");
                hitSoundGroup.addSound("Sound/TombKeeper/New/右勾入施法 爆4");
                hitSoundGroup.addSound("Sound/TombKeeper/New/右勾入施法 爆5");
            }
            // Each instance keeps its own effect from the shared template, so work and release can
            // fade it without touching other bombs.
            effectInfo = Talribex.Effect.EffectMan.AddEffectInternal(preloadIdleEffectInfo);
            effectInfo.setPosition(initPos);

            hero = Game.theOne.curStage.getMainObj() as Hero;
        }

        public override bool isEnd()
        {
            return mode == MODE.END;
        }

        public void begin(float delayTime)
        {
            mode = MODE.WAIT;
            clockWait = new Clock(delayTime);
        }

        public override void work(float timePass)
        {
            switch (mode)
            {
                case MODE.INIT:
                    break;
                case MODE.WAIT:
                    {
                        clockWait.work(timePass);
                        if (clockWait.bEnd)
                        {
                            // The explosion template is shared, so its position is set right
                            // before each spawn.
                            preloadExplodeInfo.setPosition(initPos);
                            EffectMan.AddEffectInternal(preloadExplodeInfo);
                            hitSoundGroup.play();

                            effectInfo.beginFade(1f);
                            // Clearing the reference means a later release will not start a second
                            // fade.
                            effectInfo = null;
                            mode = MODE.END;
                        }
                    }
                    break;
            }
        }

        public override void release()
        {
            if (effectInfo != null)
            {
                // Only reached if the bomb is released before it exploded, because work clears
                // effectInfo when it explodes.
                effectInfo.beginFade(1f);
            }
        }

        private Clock clockWait;

        //=======
        private static EffectInfo preloadIdleEffectInfo;
        private static EffectInfo preloadExplodeInfo;
        private EffectInfo effectInfo;

        private Point initPos;
        private Hero hero;
        //======
        private static SoundGroup hitSoundGroup;
        //============
    }
}
