/*
 * Action event that shifts the acting object each frame. The X speed ramps from speedFrontXA to
 * speedFrontXB and the Y speed from speedYA to speedYB over a time length; X is mirrored by facing
 * and scaled by extRateX. The time length is worked out on the first work call, with -1 from
 * onStartAct marking it as not yet computed. A positive Y speed sets the temporary no-gravity
 * flag, and in always mode it also sets no-Y-collision. In TRIGGER range mode the ramp time wraps,
 * so the sweep repeats.
 */
using Talribex;
using Talribex.IO;
using Talribex.ActSystem;
using UnityEngine;
using Talribex.Editor;

namespace Night
{
    public class AE_Shift : ActEvent
    {
        public float speedYA = 0;
        public float speedYB = 0;

        public float speedFrontXA = 1.8f;
        public float speedFrontXB = 1.8f;

        float curTime;
        float timeLen;
        public float extRateX = 1;
        public AE_Shift()
        {                    
        }
        public override void onStartAct( Talribex.ActSystem.ActInfo _info)
        {
            base.onStartAct(_info);
            curTime = 0;
            // -1 tells the first work call to compute timeLen from the act or from the event
            // range.
            timeLen = -1;
        }

        public override void updateActName(string oriName, string newName)
        {
        }
        public override bool work( Talribex.ActSystem.ActInfo _info)
        {
            ActInfo info = (ActInfo)(object)_info;

            if (timeLen == -1)
            {
                float fTotalLen = _info.act.getOriTimeLength(_info.sys.bNoCutFrame);
                if (isAlways())
                    timeLen = fTotalLen;
                else if (isRange())
                {
                    timeLen = _endTime - _beginTime;
                }
            }

            if (isAlways())
            {
                float fRate = curTime / timeLen;                
                if (timeLen == 0) fRate = 0;
                // Example: with A 1.8, B 0.6, timeLen 1 and curTime 0.25, the X speed is 1.8 +
                // 0.25·(0.6 - 1.8) = 1.5, before extRateX is applied.
                float fSpeed = speedFrontXA + fRate * (speedFrontXB - speedFrontXA);
                float fSpeedY = speedYA + fRate * (speedYB - speedYA);
                if( fSpeedY > 0)
				{
                    info.stageObj.bTmpNoGravity = true;
                    info.stageObj.bTmpNoCollideY = true;
                }
                // extRateX scales only X. It is not saved by write and has no editor field, so it
                // stays 1 unless assigned elsewhere.
                fSpeed *= extRateX;
                if (info.stageObj.bFaceRight)
                    info.stageObj.addExtShift(fSpeed, fSpeedY);
                else
                    info.stageObj.addExtShift(-fSpeed, fSpeedY);
                curTime += _info.timePass;
            }
            else if (_info.sys.isInRange(_beginTime, _endTime, range))
            {
                float fRate = curTime / timeLen;
                if (timeLen == 0) fRate = 0;
                float fSpeed = speedFrontXA + fRate * (speedFrontXB - speedFrontXA);
                float fSpeedY = speedYA + fRate * (speedYB - speedYA);
                if (fSpeedY > 0)
                {
                    info.stageObj.bTmpNoGravity = true;
                }
                fSpeed *= extRateX;
                if (info.stageObj.bFaceRight)
                    info.stageObj.addExtShift(fSpeed, fSpeedY);
                else
                    info.stageObj.addExtShift(-fSpeed, fSpeedY);
                curTime += _info.timePass;
                // With TRIGGER range the phase wraps by one time length, so the ramp restarts. For
                // example, timeLen 0.4 and curTime 0.45 becomes 0.05.
                if (range == RANGE.TRIGGER && curTime >= timeLen)
                    curTime -= timeLen;
            }
			return false;
        }

        public override void write(BinWriter io)
        {
            base.write(io);
            byte sVer = 2;
            io.write(sVer);
            io.write(this.speedFrontXA);
            io.write(this.speedFrontXB);
            io.write(this.speedYA);
            io.write(this.speedYB);
        }
        public override void read(BinReader io)
        {
            base.read(io);
            byte sVer;
            io.read( out sVer);
                io.read( out speedFrontXA);
                // Version 0 stored a single X speed, used as both ends of the ramp.
                if (sVer == 0)
                    speedFrontXB = speedFrontXA;
                else
                    io.read( out speedFrontXB);
            // Files before version 2 keep the Y speeds at their current values, which are 0 for a
            // new instance.
            if( sVer >= 2)
            {
                io.read(out speedYA);
                io.read(out speedYB);
            }
            sVer++;
        }
        public override void release()
        {
        }
        public override void makeGUI(FN_ActionList fnActList)
        {
            if (bOnyEditSound) return;
            base.makeGUI(fnActList);

            speedFrontXA = ED_GUI.FloatField("X軸起始速度", speedFrontXA, 220);
            speedFrontXB = ED_GUI.FloatField("X軸結束速度", speedFrontXB, 220);

                // A positive Y speed here also makes work set the no-gravity flag while it
                // applies.
                speedYA = ED_GUI.FloatField("Y軸起始速度", speedYA, 220);
                speedYB = ED_GUI.FloatField("Y軸結束速度", speedYB, 220);
        }        
    }
}
