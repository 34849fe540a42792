/*
 * Holds the experience a hero drops on death as a soul marker at a stage position. set moves the
 * hero's current exp into it, and work shows the marker only in that stage and returns the exp
 * when the living hero touches it. write and read persist the state.
 */
using Talribex.Ani;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.SideScroller;
using UnityEngine;

namespace Night
{
	public class DeathInfo
	{
		public DeathInfo(GameObject goUIGroup)
		{
			aniDeadSoul.load("Effect/Map/Soul", goUIGroup, default(Point));
			aniDeadSoul.show(bShow: false);
		}

		public void set(Hero hero, string _stageID, Point _pos)
		{
			soul = hero.levelExp.curExp;
			// The hero's exp is zeroed here, and a zero amount leaves the record invalid, so
			// nothing is shown.
			hero.levelExp.curExp = 0L;
			stageID = _stageID;
			pos = _pos;
			aniDeadSoul.setPos(pos);
			if (soul > 0)
			{
				bValid = true;
			}
			else
			{
				bValid = false;
			}
		}

		public void work(Hero hero, StageInfo info)
		{
			if (!bValid)
			{
				aniDeadSoul.show(bShow: false);
				return;
			}
			if (hero.unitAttr.bDead)
			{
				// While the hero is dead, the marker's visibility is left unchanged.
				return;
			}
			if (stageID != info.stage.baseData.stageID)
			{
				aniDeadSoul.show(bShow: false);
				return;
			}
			aniDeadSoul.show(bShow: true);
			// The pickup box reaches 1.5 units on each side; for example, pos (10,5) covers x 8.5
			// to 11.5 and y 3.5 to 6.5.
			Talribex.Geometry.Rect vRect = new Talribex.Geometry.Rect(pos.x - 1.5f, pos.y + 1.5f, pos.x + 1.5f, pos.y - 1.5f);
			if (hero.rect.isOverlap(vRect))
			{
				hero.levelExp.curExp += soul;
				soul = 0L;
				aniDeadSoul.show(bShow: false);
				bValid = false;
				EffectMan.AddEffectInternal("Effect/Map/Item_Disappear", 1f, 3f, pos, -2f, EffectInfo.FLIP.NULL);
			}
		}

		public void write(BinWriter io)
		{
			byte value = 0;
			io.write(value);
			io.write(soul);
			io.write(stageID);
			pos.write(io);
			io.write(bValid);
		}

		public void read(BinReader io)
		{
			byte num = 0;
			// Fields must be read in exactly the order write emits them, starting with the leading
			// byte.
			io.read(out num);
			io.read(out soul);
			io.read(out stageID);
			pos.read(io);
			io.read(out bValid);
			aniDeadSoul.setPos(pos);
		}

		private long soul;

		private string stageID = "";

		private Point pos;

		private bool bValid;

		private AniObj aniDeadSoul = new AniObj();
	}
}
