/*
 * Action event that pushes the acting stage object sideways each frame while the event is active.
 * The speed sweeps between speedXMax and speedXMin along a straight or sine-shaped curve. work
 * picks one movement source, checked in this order: AI-driven movement, a forced forward push
 * switched on by the static bForceMoveControl flag, or player move commands from the key manager
 * filtered by the DIR setting. The phase timer timeStart is reset in onStartAct and advanced in
 * work, so onStartAct must run before the first work call of an act. write and read share one
 * versioned field order, and makeGUI edits the same fields in the editor.
 */
using System;
using Talribex;
using Talribex.IO;
using Talribex.ActSystem;
using UnityEngine;
using Talribex.Editor;

namespace Night
{
    public class AE_Control : ActEvent
    {
        /// <summary>
        /// Limits which player move commands push the object: BOTH accepts either direction, FRONT
        /// only the one matching the current facing, and BACK only the one opposite it.
        /// </summary>
        public enum DIR
        {
            BOTH,
            FRONT,
            BACK,
        }
        /// <summary>
        /// Shape of the speed sweep over the range time. It is stored as a byte by write and shown
        /// through vCurve by index, so the enum order and the label order must match.
        /// </summary>
        enum CURVE
        {
            NO = 0,
            SIN_90,
            SIN_180,
        };
        /// <summary>
        /// Editor labels indexed by (int)DIR, so their order follows the DIR enum.
        /// </summary>
        static string[] vDirStr = new string[] { "雙向", "前", "後" };
        /// <summary>
        /// GROUND pushes only along X by facing. AIR, used on the AI path, splits the speed along
        /// the angle from KeyMan.getMoveDir. COUNT has no label in vMoveName.
        /// </summary>
        public enum MOVE
        {
            GROUND = 0,
            AIR = 1,
            COUNT = 2,
        }
        private DIR dir;
        public MOVE move = MOVE.GROUND;
        /// <summary>
        /// Static, so it applies to every AE_Control at once. When it is true and the object is not
        /// AI-moved, work pushes forward by facing and never reads key input.
        /// </summary>
        public static bool bForceMoveControl = false;
        public bool bControlByAI = false;
        public float speedXMax = 1.8F;
        public float speedXMin = 1.8F;
        CURVE curve = CURVE.NO;
        float timeStart;
        float timeRate = 5;
        float timeOffset;
        /// <summary>
        /// Multiplier on elapsed time when advancing timeStart. With the default 2, the speed curve
        /// runs through its range twice as fast as real time.
        /// </summary>
        int stepCycle = 2;
        static string[] vMoveName = new string[] { "地面", "空中" };
        static string[] vCurve = new string[] { "直線", "Sin曲線90", "Sin曲線180" };

        public AE_Control()
        {

        }

        public override void onStartAct(Talribex.ActSystem.ActInfo _info)
        {
            base.onStartAct(_info);
            timeStart = 0;
        }

        public override void updateActName(string oriName, string newName)
        {
        }
        public override bool work( Talribex.ActSystem.ActInfo _info)
        {
            ActInfo info = (ActInfo)(object)_info;
            // Outside always mode, the event only acts while the system reports the current time
            // inside its begin/end range.
            if (isAlways() == false)
            {
                if ( info.sys.isInRange(_beginTime,_endTime,range) == false)
                    return false;
            }
            
            float fSpeedX = speedXMax ;
            float fTotalLen = _info.act.getOriTimeLength(_info.sys.bNoCutFrame);
            float fRangeTime = getRangeTime();
            // In always mode the sweep period is the whole original length of the act rather than
            // the event's own range.
            if(isAlways())
                fRangeTime = fTotalLen;            
            // Wraps the phase back by one period. For example, with range 1.0, timeStart 0.9,
            // timePass 0.1 and stepCycle 2, the phase reaches 1.1 and wraps to 0.1.
            timeStart += _info.timePass * stepCycle;
            if (timeStart >= fRangeTime)
                timeStart -= fRangeTime;
            if (curve == CURVE.SIN_90)
            {
                // The rate comes from Talribex.Math.rateSin90_180 on the phase. As in the other
                // branches, a rate of 0 gives speedXMax and a rate of 1 gives speedXMin.
                float fRate = Talribex.Math.rateSin90_180(timeStart, fRangeTime);
                fSpeedX = speedXMax + (speedXMin - speedXMax) * fRate;
            }
            else if (curve == CURVE.SIN_180)
            {
                float fRate = Talribex.Math.rateSin0_180(timeStart, fRangeTime);
                fSpeedX = speedXMax + (speedXMin - speedXMax) * fRate;
            }
            else
            {
                // Linear ramp: with speedXMax 3, speedXMin 1 and the phase halfway, the speed is 3
                // + (1 - 3) * 0.5 = 2. A zero range divides first and then overwrites the rate
                // with 0.
                float fRate = timeStart / fRangeTime;
                if (fRangeTime == 0) fRate = 0;
                fSpeedX = speedXMax + (speedXMin - speedXMax) * fRate;
            }

            // AI-moved objects never read player commands. This branch returns false after
            // pushing.
            if (info.stageObj.bAIControlMove)
            {
                if (move == MOVE.GROUND)
                {
                    if (info.stageObj.bFaceRight)
                        info.stageObj.addExtShift(fSpeedX, 0);
                    else
                        info.stageObj.addExtShift(-fSpeedX, 0);
                }
                else // 空中
                {
                    // In the air, the AI key manager supplies an angle in radians, and the speed
                    // is split into X = s·cos and Y = s·sin, so facing plays no part. Nothing is
                    // pushed when there is no key manager or getMoveDir returns false.
                    KeyMan aiKeyMan = (KeyMan)(object)info.keyMan;
                    float fRadian = 0F;
                    if (aiKeyMan != null)
                    {
                        if (aiKeyMan.getMoveDir(ref fRadian))
                        {
                            float fSpeedXTarget = fSpeedX * Mathf.Cos(fRadian);
                            float fSpeedYTarget = fSpeedX * Mathf.Sin(fRadian);
                            info.stageObj.addExtShift(fSpeedXTarget, fSpeedYTarget);
                        }
                    }
                }
                return false;
            }
            if (bForceMoveControl)
            {
                if (info.stageObj.bFaceRight)
                    info.stageObj.addExtShift(fSpeedX,0);
                else
                    info.stageObj.addExtShift(-fSpeedX,0);

                return false;
            }
            // Without a key manager there is no input to read, so nothing moves this frame.
            if(info.keyMan == null)
                return false;
            
            // 議定方向再移動 ↴↵ 
            KeyMan keyMan = (KeyMan)(object)info.keyMan;
            // COUNT serves as the "no command" value until getMoveCmd fills it.
            KeyMan.CMD cmd = KeyMan.CMD.COUNT;
            if (keyMan.getMoveCmd(ref cmd))
            {
                if (dir == DIR.BOTH)
                {
                    if (cmd == KeyMan.CMD.MOVE_LEFT)
                        info.stageObj.addExtShift(-fSpeedX,0);
                    else if (cmd == KeyMan.CMD.MOVE_RIGHT)
                        info.stageObj.addExtShift(fSpeedX,0);
                }

                // FRONT applies a command only when it points the way the object faces. For
                // example, facing right accepts MOVE_RIGHT and drops MOVE_LEFT. BACK below is the
                // mirror of this.
                if (dir == DIR.FRONT)
                {
                    if (cmd == KeyMan.CMD.MOVE_LEFT)
                    {
                        if (info.stageObj.bFaceRight == false) 
                            info.stageObj.addExtShift(-fSpeedX, 0);
                    }
                    else if (cmd == KeyMan.CMD.MOVE_RIGHT)
                    {
                        if (info.stageObj.bFaceRight)
                            info.stageObj.addExtShift(fSpeedX, 0);
                    }
                }
                else if (dir == DIR.BACK)
                {
                    if (cmd == KeyMan.CMD.MOVE_LEFT)
                    {
                        if (info.stageObj.bFaceRight)
                            info.stageObj.addExtShift(-fSpeedX, 0);
                    }
                    else if (cmd == KeyMan.CMD.MOVE_RIGHT)
                    {
                        if (info.stageObj.bFaceRight == false)
                            info.stageObj.addExtShift(fSpeedX, 0);
                    }
                }
            }

            return false;
        }

        public override void write(BinWriter io)
        {
            base.write(io);
            // Version 5 layout. read accepts older versions by skipping later fields, so new
            // fields must be appended after dir under a higher version.
            byte sVer = 5;
            io.write(sVer);
            io.write(speedXMax);
            io.write((byte)move);
            io.write((byte)curve);
            io.write(timeRate);
            io.write(timeOffset);
            io.write(speedXMin);
            io.write(stepCycle);
            io.write((byte)dir);
        }
        public override void read(BinReader io)
        {
            base.read(io);
            byte sVer;
            io.read(out sVer);
            io.read(out speedXMax);
            if (sVer >= 1) move = (MOVE)io.readByte();
            if (sVer >= 2)
            {
                curve = (CURVE)io.readByte();
                io.read(out timeRate);
            }
            if (sVer >= 3) io.read(out timeOffset);
            // Files before version 4 have no separate minimum speed, so speedXMin copies speedXMax
            // and the speed stays constant.
            if (sVer >= 4)
            {
                io.read(out speedXMin);
                io.read(out stepCycle);
            }
            else
                speedXMin = speedXMax;
            // Older files leave dir at its current value, which is BOTH for a new instance.
            if (sVer >= 5) dir = (DIR)io.readByte();
            sVer++;
        }
        public override void release()
        {
        }
        public override void makeGUI(FN_ActionList fnActList)
        {
            if (bOnyEditSound) return;
            base.makeGUI(fnActList);
            // Popup indices are cast straight to the enums, so each label array must stay aligned
            // with its enum order.
            move = (MOVE)ED_GUI.Popup((int)move, vMoveName,150);
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField( "速度快,速度慢",150);
            speedXMax = ED_GUI.FloatField( speedXMax,100);
            speedXMin = ED_GUI.FloatField(speedXMin, 100);
            ED_GUI.EndHorizontal();
            curve = (CURVE)ED_GUI.Popup((int)curve, vCurve, 150);
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField("步伐頻率", 120);
            // Step frequency, used as the phase multiplier described above.
            stepCycle = ED_GUI.IntField(stepCycle, 80);
            ED_GUI.EndHorizontal();
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField( "方向",120);
            dir = (DIR)ED_GUI.Popup( (int)dir, vDirStr, 120);
            ED_GUI.EndHorizontal();
        }
    }
}
