/*
 * Action event that switches act by the object's contact state. Each frame it starts actNameGround
 * when the object stands on ground or on an object, or actNameFall when it is falling. An empty
 * name disables that check, and ground is tested first. work returns whether startAct gave back a
 * non-null act. updateActName rewrites either name when an act is renamed.
 */
using Talribex;
using Talribex.IO;
using Talribex.ActSystem;
using UnityEngine;
using Talribex.Editor;
namespace Night
{
    public class AE_MoveObj : ActEvent
    {
        public string actNameGround = "";
        public string actNameFall = "";

        public AE_MoveObj()
        {
        }
        /// <summary>
        /// Takes a speed but stores nothing, so it builds the same event as the default
        /// constructor.
        /// </summary>
        public AE_MoveObj( float _speedY)
        {
        }
        public override void updateActName(string oriName, string newName)
        {
            if( oriName == actNameGround)
                actNameGround = newName;
            if( oriName == actNameFall )
                actNameFall = newName;
        }
        public override bool work( Talribex.ActSystem.ActInfo _info)
        {
            ActInfo info = (ActInfo)(object)_info;
            if (actNameGround != "" && info.stageObj.bOnGroundOrObj)
            {
                // When both conditions could hold, the ground act wins because this branch is
                // checked first.
                return info.sys.startAct(actNameGround) != null;
            }
            else if (actNameFall != "" && info.stageObj.bFalling)
            {
                return info.sys.startAct(actNameFall) != null;
            }
            return false;
        }

        public override void write(BinWriter io)
        {
            base.write(io);
            byte sVer = 0;
            io.write(sVer);
            io.write(actNameGround);
            io.write(actNameFall);
        }
        public override void read(BinReader io)
        {
            base.read(io);
            byte sVer;
            io.read(out sVer);
            io.read(out actNameGround);
            io.read(out actNameFall);
            sVer++;
        }
        public override void release()
        {
        }
        public override void makeGUI(FN_ActionList fnActList)
        {
            if (bOnyEditSound) return;
            base.makeGUI(fnActList);
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField("著地動作",120);
            // fnActList is the editor's act picker supplied by the caller; it takes the current
            // name and returns the chosen one.
            actNameGround = fnActList(actNameGround);
            ED_GUI.EndHorizontal();
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField("掉落動作", 120);
            actNameFall = fnActList(actNameFall);
            ED_GUI.EndHorizontal();
        }
    }
}
