/*
 * A breakable wall that shatters on any passive hit or on a direct startBreak call. Breaking plays
 * a sound, hides the model and launches debris within ranges set in the editor. The broken state
 * lives in selfCollideBit: 4 while intact and 0 once broken, and the save data stores that state.
 * Level data starts with a version byte, so older entries load with default values for the fields
 * they lack.
 */
using Talribex;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Sound;
using Night;
using System.Xml.Serialization;
using UnityEngine;

namespace Night
{
	public class BreakableA : StageObj
	{
		private enum SUB
		{
			XXX,
			YYY
		}

		private SUB sub;

		private FallPhysic fallPhysic = new FallPhysic();

		private SoundClipR soundClip = SoundClipR.Query();

		private float minX = -400f;

		private float maxX = 400f;

		private float minY = 500f;

		private float maxY = 1400f;

		public BreakableA()
		{
			// bNoWriteEditor is false here, unlike the spawned projectiles, so the wall's fields
			// are written by write.
			bNoWriteEditor = false;
			gravityScale = 0f;
			defZ = -4f;
			mRecordMode = RecordMode.BLUE;
			selfCollideBit = 4;
			loadAniFile("Obj/test/BreakableWall");
			bFaceRight = true;
			aniObj.show(true);
		}

		public override void reset()
		{
			base.reset();
			fallPhysic.release();
			aniObj.show(true);
			aniObj.restartParticle();
			// Restores the intact state, because the collision bit doubles as the broken flag.
			selfCollideBit = 4;
		}

		public override void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj)
		{
			startBreak((StageObj)activeObj);
		}

		public void startBreak(StageObj so)
		{
			// The collision bit doubles as the intact flag, so repeated hits break the wall only
			// once.
			if (selfCollideBit != 0)
			{
				selfCollideBit = 0;
				soundClip.play();
				// Any previous debris set is released before the new one starts.
				fallPhysic.release();
				fallPhysic.init(aniObj, minX, maxX, minY, maxY);
				aniObj.show(false);
			}
		}

		public override void write(BinWriter io)
		{
			base.write(io);
			// Version 3 layout: sub from version 1, the debris ranges from version 2, the sound
			// from version 3. read checks the versions in that order, so a new field needs a
			// higher version and must be appended at the end.
			byte value = 3;
			io.write(value);
			io.write((byte)sub);
			io.write(minX);
			io.write(maxX);
			io.write(minY);
			io.write(maxY);
			soundClip.write(io);
		}

		public override void read(BinReader io)
		{
			base.read(io);
			byte b = io.readByte();
			if (b >= 1)
			{
				sub = (SUB)io.readByte();
			}
			if (b >= 2)
			{
				io.read(out minX);
				io.read(out maxX);
				io.read(out minY);
				io.read(out maxY);
			}
			if (b >= 3)
			{
				soundClip.read(io);
			}
		}

		public override void writeSave(BinWriter io)
		{
			base.write(io);
			byte value = 0;
			io.write(value);
			// Only whether the wall is broken is saved. readSave restores both the collision bit
			// and the visibility from it.
			bool value2 = selfCollideBit == 0;
			io.write(value2);
		}

		public override void readSave(BinReader io)
		{
			base.read(io);
			io.readByte();
			bool b = io.readBool();
			selfCollideBit = ((!b) ? 4 : 0);
			aniObj.show(!b);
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
		}

		public override void release()
		{
			base.release();
			SoundClipR.Release(soundClip);
			fallPhysic.release();
		}
	}
}
