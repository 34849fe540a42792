/*
 * A breakable wall that drops its configured item in an item box when first broken, then plays a
 * sound and launches debris. Hits arrive through passive overlap or through direct startBreak
 * calls. bBreak prevents repeated breaks and bOpen prevents a second drop. Save data keeps bOpen
 * across loads but clears bBreak, so a reloaded wall is whole again yet drops nothing.
 */
using Talribex;
using Talribex.ActSystem;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Sound;
using Talribex.Time;
using Night;
using System.Xml.Serialization;

namespace Night
{
	public class BreakableB : StageObj
	{
		/// <summary>
		/// True once broken in the current run. Cleared by reset and by readSave.
		/// </summary>
		private bool bBreak;

		/// <summary>
		/// True once the drop has been handled. Only reset clears it.
		/// </summary>
		public bool bOpen;

		private FallPhysic fallPhysic = new FallPhysic();

		private SoundClipR soundClip = SoundClipR.Query();

		private float minX = -400f;

		private float maxX = 400f;

		private float minY = 500f;

		private float maxY = 1400f;

		public Talribex.Item.ItemSlot itemSlot = new Talribex.Item.ItemSlot();

		public BreakableB()
		{
			bNoWriteEditor = false;
			gravityScale = 0f;
			defZ = 3f;
			softBlock = PhysicObj.SOFT_BLOCK.NO;
			mRecordMode = RecordMode.BLUE;
			selfCollideBit = 0;
			targetCollideBit = 0;
			// Registers for passive overlap with both collision bits at zero, so the wall only
			// receives hits.
			queryPassiveOverlap(4);
			loadAniFile("GameScene/Cellar/BreakableItems/Pots/BrickWall");
			bFaceRight = true;
			// Gives the drop slot an ID when constructed. read may then replace the slot contents
			// at version 3.
			itemSlot.createID(50);
			aniObj.show(true);
		}

		public override void reset()
		{
			base.reset();
			bOpen = false;
			bBreak = false;
			fallPhysic.release();
			aniObj.show(true);
			aniObj.restartParticle();
		}

		public override void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj)
		{
			startBreak((StageObj)activeObj);
		}

		public void startBreak(StageObj so)
		{
			if (!bBreak)
			{
				// The item drops only on the first opening and only if a slot item is set. The box
				// falls under gravity from the wall's position and carries the slot's stack count.
				if (!bOpen && itemSlot.baseItem != null)
				{
					ItemBox itemBox = (ItemBox)Game.theOne.curStage.createObj(Night.SID.ITEM_BOX);
					itemBox.gravityScale = 1f;
					itemBox.setDropItem(itemSlot.baseItem.ID, itemSlot.curStack);
					itemBox.setPos(pos);
				}
				bOpen = true;
				soundClip.play();
				bBreak = true;
				fallPhysic.release();
				fallPhysic.init(aniObj, minX, maxX, minY, maxY);
				aniObj.show(false);
			}
		}

		public override void write(BinWriter io)
		{
			base.write(io);
			// Version 3 layout: the ranges from version 1, the sound from version 2, the item slot
			// from version 3, read back in the same order.
			byte value = 3;
			io.write(value);
			io.write(minX);
			io.write(maxX);
			io.write(minY);
			io.write(maxY);
			soundClip.write(io);
			itemSlot.write(io);
		}

		public override void read(BinReader io)
		{
			base.read(io);
			byte b = io.readByte();
			if (b >= 1)
			{
				io.read(out minX);
				io.read(out maxX);
				io.read(out minY);
				io.read(out maxY);
			}
			if (b >= 2)
			{
				soundClip.read(io);
			}
			if (b >= 3)
			{
				itemSlot.read(io);
			}
		}

		public override void writeSave(BinWriter io)
		{
			base.write(io);
			byte value = 0;
			io.write(value);
			io.write(bBreak);
			io.write(bOpen);
		}

		public override void readSave(BinReader io)
		{
			base.read(io);
			io.readByte();
			io.read(out bBreak);
			// The saved broken flag is read to keep the stream aligned and is then discarded. The
			// wall loads unbroken while bOpen still blocks a second drop.
			bBreak = false;
			io.read(out bOpen);
		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
		}

		public override void makeGUI()
		{
			base.makeGUI();
			makeFileNameGUI();
			ED_GUI.LabelField("minX, maxX, minY, maxY");
			ED_GUI.BeginHorizontal();
			minX = ED_GUI.FloatField(minX, 80);
			maxX = ED_GUI.FloatField(maxX, 80);
			minY = ED_GUI.FloatField(minY, 80);
			maxY = ED_GUI.FloatField(maxY, 80);
			ED_GUI.EndHorizontal();
			soundClip.makeGUI();
			ED_GUI.BeginHorizontal();
			ED_GUI.LabelField("掉落物品");
			bool isDirty = false;
			itemSlot.makeGUI(true, false, false, out isDirty);
			ED_GUI.EndHorizontal();
		}

		public override void release()
		{
			base.release();
			// soundClip is set to null after its release, so a second release call skips it.
			if (soundClip != null)
			{
				SoundClipR.Release(soundClip);
				soundClip = null;
			}
			fallPhysic.release();
		}
	}
}
