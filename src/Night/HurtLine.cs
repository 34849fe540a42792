/*
 * A gravity-free stage object holding a line segment that hurts the main hero on contact. Each
 * preWork tests the segment from the hero's pos to topPos against this line; on an intersection
 * the hero loses 20 HP, is knocked back or slowed, shows blood and a sound plays. write and read
 * store the line with the stage data, and draw shows it in red.
 */
using System;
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
	public class HurtLine : StageObj
	{
		public Talribex.Geometry.Line line;

		public HurtLine()
		{
			this.gravityScale = 0f;
			this.mRecordMode = StageObj.RecordMode.BLUE;
			this.setSize(0.3f, 0.3f);
			this.defSize = this.size;
			this.selfCollideBit = 0;
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
			Hero hero = (Hero)((Stage)info.stage).getMainObj();
			if (hero != null)
			{
				// The hero's hurtLineTime clock acts as a cooldown. The line does nothing while
				// that clock runs, while the hero is dead, or while the hero is in an action whose
				// name contains a fixed substring.
				if (!hero.hurtLineTime.bEnd)
				{
					return;
				}
				if (hero.unitAttr.bDead)
				{
					return;
				}
				if (hero.actSys.curAct.name.IndexOf("\u651c\u722c") >= 0)
				{
					return;
				}
				Line line = new Line(hero.pos, hero.topPos);
				Point point = default(Point);
				if (line.getIntersection(this.line, out point))
				{
					hero.hurtLineTime.restart();
					hero.unitAttr.HP.add(-20);
					string[] vNoHurtActName = Hero.vNoHurtActName;
					// Actions listed in vNoHurtActName are not interrupted; the hero only loses
					// slope speed.
					if (hero.actSys.checkAct(vNoHurtActName))
					{
						hero.reduceSlopeSpeed();
					}
					else
					{
						hero._beHitHero(this, 0f, AE_Overlap.HURT.NORMAL_BACK, new Talribex.Geometry.Point(1f, 0f), 99.99f, 0, true);
					}
					hero.showBloodHero(hero.centerPos, hero.bFaceRight);
					DamageSound.theOne.play(8, 1);
				}
			}
		}

		public override void write(BinWriter io)
		{
			base.write(io);
			byte value = 0;
			io.write(value);
			this.line.write(io);
		}

		public override void read(BinReader io)
		{
			base.read(io);
			byte b = 0;
			io.read(out b);
			this.line.read(io);
			this.reset();
			this.setSize(0.3f, 0.3f);
			this.defSize = this.size;
		}

		public override void writeSave(BinWriter io)
		{
			base.writeSave(io);
			byte value = 0;
			io.write(value);
		}

		public override void readSave(BinReader io)
		{
			base.readSave(io);
			byte b = io.readByte();
			this.setSize(0.3f, 0.3f);
			this.defSize = this.size;
		}

		public override void draw(DrawTool dt)
		{
			base.draw(dt);
			dt.drawLine2D(this.line, Color.red);
		}
	}
}
