/*
 * Action event that, on its trigger frame, gives the acting object a timed horizontal air force,
 * but only when that object is a Hero. The speed is mirrored by facing. Saved data is a version
 * byte followed by the speed and the duration.
 */
using Talribex;
using Talribex.IO;
using Talribex.ActSystem;
using Talribex.Editor;
using UnityEngine;
namespace Night
{
    public class AE_ExtForce : ActEvent
    {
        public float initSpeedX; 
        public float timeLen;
        public AE_ExtForce()
        {
        }

        public override void onStartAct(Talribex.ActSystem.ActInfo _info)
        {
            base.onStartAct(_info);
        }
        public override void updateActName(string oriName, string newName)
        {
        }
        public override bool work(Talribex.ActSystem.ActInfo _info)
        {
            // Fires only on the trigger frame; every other frame returns without effect.
            if (_info.sys.isTriggerTime(getTriggerTime()) == false)
                return false;

            // Objects that are not Hero are skipped. The sign of initSpeedX is flipped when facing
            // left, so a positive value pushes toward the facing side.
            if ((object)_info.stageObj is Hero)
            {
                Hero hero = (object)_info.stageObj as Hero;
                if (hero.bFaceRight)
                    hero.addExtAirForce(initSpeedX, timeLen);
                else
                    hero.addExtAirForce(-initSpeedX,timeLen);
			}

            return false;
        }
        public override void write(BinWriter io)
        {
            base.write(io);
            byte sVer = 0;
            io.write(sVer);            
            io.write(initSpeedX);
            io.write(timeLen);
        }
        public override void read(BinReader io)
        {
            base.read(io);
            byte sVer;
            io.read(out sVer);
            io.read(out initSpeedX);
            io.read(out timeLen);
            sVer ++;
        }
        public override void release()
        {
        }
        public override void makeGUI(FN_ActionList fnActList)
        {
            if (bOnyEditSound) return;
            base.makeGUI(fnActList);
            initSpeedX = ED_GUI.FloatField("速度X", initSpeedX, 200);
            // Duration in seconds, passed as-is to addExtAirForce together with the signed speed.
            timeLen = ED_GUI.FloatField("時間(秒)", timeLen, 200);
        }
    }
}
