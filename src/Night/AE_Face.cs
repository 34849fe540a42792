/*
 * Action event that sets which way the acting object faces, chosen by the inherited _sub mode.
 * TRACK_TARGET turns toward the AI target, FLIP toggles facing on the trigger frame, and MOVE
 * follows player move commands. In MOVE mode a change of facing can start the act named in
 * turnAniName, and updateActName keeps that name in step with renames.
 */
using Talribex;
using Talribex.IO;
using Talribex.ActSystem;
using Talribex.Editor;

namespace Night
{
    public class AE_Face : ActEvent
    {
        public string turnAniName = "";

        public AE_Face()
        {
            
		}

        public override void updateActName(string oriName, string newName)
        {
            if (turnAniName == oriName)
                turnAniName = newName;
        }

        public override bool work( Talribex.ActSystem.ActInfo _info)
        {
            ActInfo info = (ActInfo)(object)_info;
            // TRACK_TARGET acts both inside the range and on the trigger frame. It acts only for
            // StageActObj objects whose AI data has a target.
            if (_sub == SUB.TRACK_TARGET)
            {
                if ( info.sys.isInRange(_beginTime,_endTime,range) || _info.sys.isTriggerTime( getTriggerTime()) )
                {
                    if ((object)_info.stageObj is StageActObj)
                    {
                        StageActObj kObj = (StageActObj)(object)_info.stageObj;
                        if (kObj.aiData != null && kObj.aiData.targetObj != null)
                            kObj.faceTo(kObj.aiData.targetObj);
                    }
                }
			}
            // FLIP toggles facing once on each trigger frame.
            if (_sub == SUB.FLIP)
            {
                if( _info.sys.isTriggerTime(getTriggerTime()) )
                    _info.stageObj.bFaceRight = !_info.stageObj.bFaceRight;
            }

            // Objects without a key manager stop here, so MOVE mode needs one while the other
            // modes do not.
            if (_info.keyMan == null) return false;

            if (_sub == SUB.MOVE)
			{
                bool bOri = info.stageObj.bFaceRight;
                KeyMan keyMan = info.keyMKan;
                KeyMan.CMD cmd = KeyMan.CMD.COUNT;
                if ( keyMan.getMoveCmd(ref cmd))
                {
                    if (cmd == KeyMan.CMD.MOVE_LEFT)                    
                        info.stageObj.bFaceRight = false;
                    else if (cmd == KeyMan.CMD.MOVE_RIGHT)
                        info.stageObj.bFaceRight = true;
				}

				// A turn is detected by comparing with the facing saved before the command was
				// read. If turnAniName is set, the turn act starts and work returns true;
				// otherwise work returns false.
				if (bOri != info.stageObj.bFaceRight)
				{                    
                    if (turnAniName != "")
                    {
                        info.sys.startAct(turnAniName);
                        return true;
                    }
                }
			}

            return false;
        }
        public override void write(BinWriter io)
        {
            base.write(io);
            byte sVer = 2;
            io.write(sVer);
            io.write(turnAniName);
            io.write((byte)_sub);
        }
        public override void read(BinReader io)
        {
            base.read(io);
            byte sVer;
            io.read(out sVer);
            // Version 0 files have neither field, leaving turnAniName empty and _sub at its
            // current value.
            if (sVer >= 1)
                io.read(out turnAniName);
            if (sVer >= 2)
                _sub = (SUB)io.readByte();
            sVer++;
        }
        public override void release()
        {
        }
        public override void makeGUI(FN_ActionList fnActList)
        {
            if (bOnyEditSound) return;
            base.makeGUI(fnActList);
            _sub = (SUB)ED_GUI.Popup((int)_sub, _vSubName,100);
        }
    }
}
