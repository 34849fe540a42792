/*
 * A fixed, gravity-free stage object that only shows its "off" display on reset. read consumes one
 * byte after the base data and then calls reset, so a loaded hook always starts in that display.
 */
using UnityEngine;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.IO;
using Talribex.SideScroller;
using Talribex.Overlap;
using Talribex.Editor;
using Talribex.Render;
using Talribex.UnitAttrib;
using Talribex.AI;
using Talribex.Physic;
using Talribex.Item;

namespace Night
{
	public class Hook : StageObj
	{
		public Hook()
		{
			this.gravityScale = 0f;
			this.mRecordMode = StageObj.RecordMode.NORMAL;
		}

		public override void reset()
		{
			base.reset();
			this.aniObj.updateDisplay("off", true);
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
		}

		public override void write(BinWriter io)
		{
			base.write(io);
			byte value = 0;
			io.write(value);
		}

		public override void read(BinReader io)
		{
			base.read(io);
			byte b = 0;
			io.read(out b);
			this.reset();
		}
	}
}
