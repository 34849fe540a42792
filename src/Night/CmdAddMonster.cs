/*
 * Script command that spawns a stage object by type ID at a given position and facing, and when
 * that object's AI graph has a "地面埋伏" work, sets its detection to ALL. Spawning is requested for
 * the next frame and control passes on immediately.
 */
using UnityEngine;
using Talribex;
using Talribex.AI;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.Editor;
using Talribex.IO;

namespace Night
{
	public class CmdAddMonster : Talribex.Script.ScriptCmd
	{

		public CmdAddMonster()
		{
			addParamInt(SID.SKELETON_BOW);
			addParamFloat(1.1f);
			addParamFloat(2.2f);
			addParamInt(0);
		}

		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			int objID = getParamInt(0);
			float posX = getParamFloat(1);
			float posY = getParamFloat(2);
			bool face_right = false;
			// Any nonzero fourth parameter means facing right; 0 means facing left.
			if (getParamInt(3) != 0)
				face_right = true;

			Point pos = new Point(posX, posY);

			StageObj sobj = (StageObj)Game.theOne.curStage.createObjNextFrame(objID, pos, false, face_right);

			StageObj mon = sobj;

			AIHideGround ai = (AIHideGround)mon.aiGraph.getAIWork("地面埋伏");

			if (ai != null)
				ai.detect = AIHideGround.DETECT.ALL;

			se.beginCmd(this.nextCmd, localVT);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{

		}
		public override string getInfo()
		{
			int objID = getParamInt(0);
			bool face_right = false;
			if (getParamInt(3) != 0)
				face_right = true;

			// The editor label resolves the type ID to its registered name through the stage type
			// manager.
			string monName = Stage.typeMan.findTypeName(objID);

			if (face_right == true)
				return "加入:" + monName + ", 朝右";
			else
				return "加入:" + monName + ", 朝左";
		}
		public override void write(BinWriter io)
		{
			base.write(io);
			byte empty = 0;
			io.write(empty);
		}
		public override void read(BinReader io)
		{
			base.read(io);
			byte empty;
			io.read(out empty);
		}
	}
}
