/*
 * Script command that spawns an effect prefab at a given position and either waits for it to end
 * or continues right away. preWork creates the effect through EffectMan.AddEffectInternal, plays
 * any sound held by the effect's game object and places it with useExtParentPos. The sign of the
 * time parameter chooses whether to wait. The bWaitAni and effectInfo fields carry that choice and
 * the spawned effect from preWork to the per-frame work calls.
 */
using Talribex.Sound;
using Talribex.Script;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.IO;
using Talribex;
using Talribex.Geometry;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    public class CmdPlayAni : ScriptCmd
    {
        /// <summary>
        /// True when the script must wait for the effect to end; set anew in every preWork.
        /// </summary>
        bool bWaitAni;
        /// <summary>
        /// The effect spawned by the last preWork; null when creation failed.
        /// </summary>
        EffectInfo effectInfo;

        public CmdPlayAni()
        {
            addParamStr("prefab");
            addParamFloat(0);   // x
            addParamFloat(0);   // y
            addParamFloat(0);   // z
            addParamFloat(0);   // 秒數 (負數表非等待)
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            string pefabName = getParamStr(0);
            float time = getParamFloat(4);

            // A negative time means no wait, and its absolute value is the duration: -2 gives a
            // 2-second effect with bWaitAni false, while 2 gives the same duration and waits.
            if (time < 0) {
                bWaitAni = false;
                time = -time;
            } else {
                bWaitAni = true;
            }

            Vector3 pos = new Vector3(
                getParamFloat(1),
                getParamFloat(2),
                getParamFloat(3));
            effectInfo = EffectMan.AddEffectInternal(
                pefabName,
                time,
                0,
                Point.zero,
                0,
                EffectInfo.FLIP.NULL);
            if( effectInfo != null) {
                SoundClipR.PlaySondInGO(effectInfo.goEffect);
            }

            if (effectInfo != null)
            {
                effectInfo.useExtParentPos(pos);
            }

            // The script advances here when not waiting, or when the effect could not be created,
            // so there is nothing to wait for.
            if (bWaitAni == false 
                || effectInfo == null) {
                // 不等待 
                se.beginCmd(nextCmd, localVT);
            }
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
            // In the non-waiting case preWork has already advanced, so work must not advance a
            // second time.
            if (bWaitAni == false)
                return;
            if (effectInfo != null)
            {
                // Polled each frame; the next command starts once the effect reports bEnd.
                if (effectInfo.bEnd)
                {
                    se.beginCmd(nextCmd, localVT);
                }
            }
        }

        public override string getInfo()
        {
            return "動畫:" + getParamStr(0);
        }


        // 存檔
        override public void write(BinWriter io)
        {
            base.write(io);
            byte reserve = 0;
            io.write(reserve);
        }

        // 讀檔 
        override public void read(BinReader io)
        {
            base.read(io);
            byte reserve;
            io.read(out reserve);
        }
    }

} // namespace Night
