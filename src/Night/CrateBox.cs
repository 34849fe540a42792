/*
 * A stage object with no gravity that switches from NORMAL to BREAK the first time something
 * overlaps it passively. preWork then counts five seconds of stage time down before it settles in
 * NULL. reset restores NORMAL and the full timer, and read calls reset after loading, so a loaded
 * crate always starts intact.
 */
using Talribex.Geometry;
using Talribex.AI;
using Talribex.ActSystem;
using Talribex.Overlap;
using Talribex.SideScroller;
using Talribex.Physic;
using Talribex.IO;
using Talribex.Editor;

namespace Night
{
	public class CrateBox : StageObj
	{
		private enum STATE
		{
			NORMAL,
			BREAK,
			NULL
		}

		private Stage stage;

		private CrateBox.STATE state;

		private const float MAX_BREAK_TIME = 5f;

		private float breakTime = MAX_BREAK_TIME;

		public CrateBox()
		{
			this.gravityScale = 0f;
			this.mRecordMode = StageObj.RecordMode.NORMAL;
			this.filePathName = "Obj/Barrel";
			this.bNoWriteEditor = false;
			this.selfCollideBit = 0;
			this.targetCollideBit = 0;
			this.aniObj.enableFallPhysic();
			this.queryPassiveOverlap(4);
		}

		public override void reset()
		{
			base.reset();
			this.state = CrateBox.STATE.NORMAL;
			this.breakTime = MAX_BREAK_TIME;
		}

		public override void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj)
		{
			base.onPassiveOverlap(attackAeop, activeObj, passiveObj);
			// Only the first overlap while NORMAL counts; later overlaps during BREAK or NULL
			// leave the timer alone.
			if (this.state != CrateBox.STATE.NORMAL)
			{
				return;
			}
			this.state = CrateBox.STATE.BREAK;
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
			if (this.stage == null)
			{
				this.stage = (Stage)info.stage;
			}
			if (this.state == CrateBox.STATE.BREAK)
			{
				this.breakTime -= info.timeInfo.timePass;
				// With 0.5 s frames, the tenth BREAK frame brings breakTime to 0 and ends the
				// countdown.
				if (this.breakTime <= 0f)
				{
					this.state = CrateBox.STATE.NULL;
				}
			}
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
