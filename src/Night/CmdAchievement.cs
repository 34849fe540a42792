/*
 * Script command that sets or clears a named achievement, picked by its second string parameter,
 * then hands control to the next command from preWork, so work has nothing to do.
 */
using UnityEngine;
using Talribex;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night {
	public class CmdAchievement : Talribex.Script.ScriptCmd
	{
		public CmdAchievement()
		{
			addParamStr("steam成就名稱");
			addParamStr("設定/清除");
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			string achiName = getParamStr(0);
			string type = getParamStr(1);
			// Only the exact values "設定" and "清除" act; any other text skips both calls but still
			// continues to the next command.
			if (type == "設定")
			{
				Achievement.Set(achiName);
			}
			else if (type == "清除")
			{
				Achievement.Clear(achiName);
			}
			se.beginCmd(this.nextCmd, localVT);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
		}
		public override string getInfo()
		{
			return "成就:" + getParamStr(0);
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
