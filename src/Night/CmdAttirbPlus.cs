/*
 * Script command that opens the attribute increase window and holds the script on this command
 * until the window is no longer shown.
 */
using UnityEngine;
using Talribex;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night {
	public class CmdAttirbPlus : Talribex.Script.ScriptCmd
	{
		public CmdAttirbPlus()
		{
			addParamStr("保留");
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			GameUI.theOne.openAttirbPlusWnd();
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
			// Checked every update; the script stays here while bSelfShow is true, since preWork
			// never advances by itself.
			if (GameUI.theOne.attribPlusWnd.bSelfShow == false)
				se.beginCmd(this.nextCmd, localVT);
		}

		public override string getInfo()
		{
			return "屬性提升";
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
