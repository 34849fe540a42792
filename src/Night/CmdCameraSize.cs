/*
 * Script command that passes width, height and a draw bound value to the stage camera's
 * setToCameraSize, then advances on the first work update.
 */
using UnityEngine;
using Talribex;
using Talribex.Script;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;

namespace Night
{
	public class CmdCameraSize : Talribex.Script.ScriptCmd
	{

		public CmdCameraSize()
		{
			addParamFloat(0);
			addParamFloat(0);
			addParamFloat(0);
		}
		public override Point getBoxSize() { return new Point(140, 20); }
		public override void preWork(ScriptEvent se, VarTable localVT)
		{
			float size_width = getParamFloat(0);
			float size_height = getParamFloat(1);
			float draw_boundy = getParamFloat(2);

			Hero hero = (Hero)Game.theOne.curStage.getMainObj();
			Game.theOne.curStage.camera.setToCameraSize(size_width, size_height, draw_boundy);
		}
		public override void work(ScriptEvent se, VarTable localVT)
		{
			se.beginCmd(this.nextCmd, localVT);
		}
		public override string getInfo()
		{
			float size_width = getParamFloat(0);
			float size_height = getParamFloat(1);
			float draw_boundy = getParamFloat(2);
			// The label looks only at the width: any positive width is shown as a view size, while
			// zero or negative is labeled as a restore; the call itself receives the values
			// unchanged.
			if (size_width > 0)
			{
				return "攝影機視野 : " + size_width;
			}
			else
			{
				return "攝影機恢復視野";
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
