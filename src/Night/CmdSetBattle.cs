/*
 * Script command that starts or stops battle on a named stage object; it acts in preWork and
 * advances on the first work update.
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
	public class CmdSetBattle : Talribex.Script.ScriptCmd
	{
		public CmdSetBattle()
		{
			addParamStr("物件名稱");
			addParamStr("yes");
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string objName = getParamStr(0);
			string events = getParamStr(1);

			StageObj screenObj = (StageObj)Game.theOne.curStage.getObjInName(objName);

			if (screenObj != null)
			{
				// Only the exact string "yes" starts battle; any other value, including "Yes",
				// stops it, and a name with no matching object does nothing.
				if (events == "yes")
				{
					screenObj.beginBattle();
				}
				else
				{
					screenObj.stopBattle();
				}
			}
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
			se.beginCmd(this.nextCmd, localVT);
		}
		public override string getInfo()
		{
			string objName = getParamStr(0);
			string events = getParamStr(1);
			// The label follows the same exact "yes" test as preWork.
			if(events == "yes")
			{
				return "開始作戰 : " + objName;
			}
			else
			{
			return "停止作戰  : " + objName;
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
