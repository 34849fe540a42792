/*
 * Action event that applies a vertical force to the acting object. It first scales the current
 * force by mulPreSpeedY, then either replaces the force or adds to it with a random Y speed
 * between speedYA and speedYB. Events with begin frame 0 or 1 fire once in onStartAct, and work
 * skips them. Any other begin frame fires in work on the trigger frame. The constructor sets the
 * trigger frame to 0, so new events fire when the act starts.
 */
using System;
using Talribex;
using Talribex.IO;
using Talribex.ActSystem;
using Talribex.Editor;
using UnityEngine;
namespace Night
{
    public class AE_Force : ActEvent
    {
        float mulPreSpeedY;
        /// <summary>
        /// When true, setForce replaces the force with the random speed; when false, addForceY adds
        /// the speed to it.
        /// </summary>
        bool bResetForceY = false;
        public float speedYA = 1.8F;
        public float speedYB = 1.8F;

        public AE_Force()
        {
            setTriggerFrame(0);
        }

        public override void updateActName(string oriName, string newName)
        {
        }
        public override void onStartAct(Talribex.ActSystem.ActInfo _info)
        {
            base.onStartAct(_info);
            if (beginFrame == 0 || beginFrame == 1)
            {                
                ActInfo info = (ActInfo)(object)_info;
                // mulPreSpeedY has no editor field; it keeps its default 0 unless read from a file
                // of version 1 or later.
                info.stageObj.mulForce(mulPreSpeedY);
                // Unity's float Random.Range includes both ends, so equal A and B give a fixed
                // speed, and the two may be entered in either order.
                float fSpeed = UnityEngine.Random.Range(speedYA, speedYB);
                if (bResetForceY)
                    info.stageObj.setForce(fSpeed);                
                else
                    info.stageObj.addForceY(fSpeed);
            }
        }
        public override bool work(Talribex.ActSystem.ActInfo _info)
        {
            // Early-frame events already fired in onStartAct, so they are skipped here to avoid
            // applying the force twice.
            if (beginFrame == 0 || beginFrame == 1)
                return false;

            if ( _info.sys.isTriggerTime(getTriggerTime()) == false)
                return false;

            ActInfo info = (ActInfo)(object)_info;
            info.stageObj.mulForce(mulPreSpeedY);
            float fSpeed = UnityEngine.Random.Range(speedYA, speedYB);
            if (bResetForceY)
                info.stageObj.setForce(fSpeed);
            else
                info.stageObj.addForceY(fSpeed);
            return false;
        }
        public override void write(BinWriter io)
        {
            base.write(io);
            byte sVer = 3;
            io.write(sVer);
            io.write(speedYA);
            io.write(mulPreSpeedY);
            io.write(speedYB);
            io.write(bResetForceY);
        }
        public override void read(BinReader io)
        {
            base.read(io);
            byte sVer;
            io.read(out sVer);
            io.read(out speedYA);
            if( sVer >=1)
                io.read(out mulPreSpeedY);
            // Files before version 2 had a single speed, so the range collapses to that value.
            if (sVer >= 2)
                io.read(out speedYB);
            else
                speedYB = speedYA;
            if( sVer>=3)
                io.read(out bResetForceY);
            sVer++;
        }
        public override void release()
        {
        }
        public override void makeGUI(FN_ActionList fnActList)
        {
            if (bOnyEditSound) return;
            base.makeGUI(fnActList);
            speedYA = ED_GUI.FloatField("Y軸力量Min", speedYA, 300);
            speedYB = ED_GUI.FloatField("Y軸力量Max", speedYB, 300);
            bResetForceY = ED_GUI.Toggle("清除Y軸速度", bResetForceY, 200);
        }
    }
}
