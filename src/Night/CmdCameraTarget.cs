/*
 * Script command that locks the stage camera onto a named object, or onto the main object when the
 * name is empty, and turns free movement off so the camera follows its target again.
 */
using UnityEngine;
using Talribex;
using Talribex.SideScroller;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night
{
	public class CmdCameraTarget : Talribex.Script.ScriptCmd
	{
		public CmdCameraTarget()
		{
			addParamStr("");
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string name = getParamStr(0);
			StageObj targetObj = null;
			if (name == "")
			{
				targetObj = (StageObj)Game.theOne.curStage.getMainObj();
			}
			else
			{
				targetObj = (StageObj)Game.theOne.curStage.getObjInName(name);
			}
			Game.theOne.curStage.setCameraTarget(targetObj);

			// Clearing bFreeMove undoes the free mode that CmdCameraMove switches on; an unmatched
			// name still passes its lookup result to setCameraTarget.
			Game.theOne.curStage.camera.bFreeMove = false;

			se.beginCmd(this.nextCmd, localVT);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{

		}
		public override string getInfo()
		{
			string name = getParamStr(0);
			if (name == "")
			{
				return "攝影機鎖定:主角";
			}
			else
			{
				return "攝影機鎖定:" + name;
			}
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
