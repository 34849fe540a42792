/*
 * Script command that calls TeleportTable's toChapter2 and moves straight to the next command; it
 * reads no parameter.
 */
using UnityEngine;
using Talribex;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night

{
	public class CmdClearTeleport : Talribex.Script.ScriptCmd
	{
		public CmdClearTeleport()
		{
			addParamStr("保留");
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			TeleportTable.theOne.toChapter2();
			se.beginCmd(this.nextCmd, localVT);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
		}
		public override string getInfo()
		{
			return "清除傳送點";
		}
		public override void write(BinWriter io)
		{
			base.write(io);
			byte empty = 0;
			io.write(empty);
		}
		/// <summary>
		/// The zero byte written after the base data must be read back here, or the stream falls
		/// out of step for whatever is read next.
		/// </summary>
		public override void read(BinReader io)
		{
			base.read(io);
			byte empty;
			io.read(out empty);
		}
	}
}
