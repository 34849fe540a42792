/*
 * Action event that dashes the acting object toward the stage's main object. onStartAct fixes the
 * direction from the object's position to the main object's centre at that moment, so later moves
 * of the target are not followed. work then shifts the object along that direction at a speed that
 * ramps linearly from speedA to speedB over the event's time length. While that speed is positive,
 * work suspends gravity and vertical collision.
 */
using Talribex;
using Talribex.IO;
using Talribex.ActSystem;
using UnityEngine;
using Talribex.Geometry;
using Talribex.Editor;

namespace Night
{
    public class AE_Rush : ActEvent
    {
        public AE_Rush()
        {                    
        }

        float speedA = 20;
        float speedB = 20;

        float curTime;
        float timeLen;

        /// <summary>
        /// Built from the start position toward the target. work normalizes it to the current speed
        /// each frame, so only its direction is used.
        /// </summary>
        Point dir;
        Point targetPos;
        public override void onStartAct(Talribex.ActSystem.ActInfo _info)
        {
            base.onStartAct(_info);
            curTime = 0;
            targetPos = Game.theOne.curStage.getMainObj().centerPos;
            dir = new Point(_info.stageObj.pos, targetPos);

            float fTotalLen = _info.act.getOriTimeLength(_info.sys.bNoCutFrame);
            // The time length is the whole act in always mode, or the begin-to-end span in range
            // mode. Other modes leave timeLen unchanged.
            if (isAlways())
                timeLen = fTotalLen;
            else if (isRange())
            {
                timeLen = _endTime-_beginTime;
            }
        }

        public override void updateActName(string oriName, string newName)
        {
        }
        public override bool work( Talribex.ActSystem.ActInfo _info)
        {
            ActInfo info = (ActInfo)(object)_info;

            if (isAlways())
            {
                // Ramp example: with speedA 20, speedB 0, timeLen 0.5 and curTime 0.25, the speed
                // is 20 + 0.5·(0 - 20) = 10.
                float fRate = curTime / timeLen;                
                if (timeLen == 0) fRate = 0;
                float fSpeed = speedA + fRate * (speedB - speedA);
                Point dirMove = dir;
                dirMove.normalize(fSpeed);
                info.stageObj.addExtShift(dirMove);
                // The temporary no-gravity and no-Y-collision flags are set only on frames with
                // positive speed.
                if (fSpeed > 0)
                {
                    info.stageObj.bTmpNoGravity = true;
                    info.stageObj.bTmpNoCollideY = true;
                }
                curTime += _info.timePass;
            }
            else if (info.sys.isInRange(_beginTime, _endTime, range))
            {
                float fRate = curTime / timeLen;                                
                if (timeLen == 0) fRate = 0;
                float fSpeed = speedA + fRate * (speedB - speedA);
                Point dirMove = dir;
                dirMove.normalize(fSpeed);
                info.stageObj.addExtShift(dirMove);
                if (fSpeed>0 )
                {
                    info.stageObj.bTmpNoGravity = true;
                    info.stageObj.bTmpNoCollideY = true;
                }
                curTime += _info.timePass;
			}

            return false;
        }

        public override void write(BinWriter io)
        {
            base.write(io);
            byte sVer = 0;
            io.write(sVer);
            io.write(this.speedA);
            io.write(this.speedB);
        }
        public override void read(BinReader io)
        {
            base.read(io);
            byte sVer;
            io.read(out sVer);
            io.read( out speedA);
            io.read( out speedB);
            sVer++;
        }
        public override void release()
        {
        }
        public override void makeGUI(FN_ActionList fnActList)
        {
            if (bOnyEditSound) return;
            base.makeGUI(fnActList);
            speedA = ED_GUI.FloatField("起始速度",speedA, 220);
            speedB = ED_GUI.FloatField("結束速度",speedB, 220);
        }
    }
}
