/*
 * Script command that finds a stage object by name, opens the boss window for it, and checks each
 * update until the info window is no longer shown before advancing.
 */
using UnityEngine;
using Talribex;
using Talribex.IO;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Script;

namespace Night
{
	public class CmdBossName : ScriptCmd
	{
		public CmdBossName()
		{
			addParamStr("BOSS");
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string name = getParamStr(0);
			// Whatever getObjInName returns, including null when no object matches the name, is
			// passed on to openBossWnd.
			StageObj boss = (StageObj)Game.theOne.curStage.getObjInName(name);
			Game.theOne.gameUI.openBossWnd(boss);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
			if (Game.theOne.gameUI.infoWnd.bSelfShow == false)
				se.beginCmd(this.nextCmd, localVT);
		}
		public override string getInfo()
		{
			string name = getParamStr(0);
			return "BOSS名:" + name;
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
