/*
 * Drives a non-combat stage character whose standing, interaction, scripted and move animations
 * are act-system actions, each sized to the frame count of its Spine animation. reset applies the
 * authored skin and creates any missing actions, then updateActAniTime fills in names and starts
 * standing; setSkinAni overrides those names at runtime. Authored fields go through write/read
 * behind a version byte, while writeSave/readSave keep a position and facing that afterWork puts
 * back once. It can also show one ExtSpineAni at a time, offset by facing.
 */
using UnityEngine;
using Talribex;
using Talribex.Editor;
using Talribex.IO;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Script;

namespace Night
{
	public class NPC : StageActObj
	{
		public enum	SUB
		{
			TALK_FRONT,
			TOUCH,
		};
		public SUB sub;
		public bool bDialogFaceHero = false;
		public string sceneDisplayName = "";
		/// <summary>
		/// Popup labels indexed by the SUB value, so their order must follow the enum.
		/// </summary>
		private static string[] vSUBName = {"前方", "靠近"};

		/// <summary>
		/// Authored values edited in makeGUI and stored by write; an empty interactSpineAniB means
		/// doDialogAct never chooses between two animations.
		/// </summary>
		private string skinName = "";
		private string defaultSpineAni = "Idle";
		private string interactSpineAniA = "interacting";
		private string interactSpineAniB = "";

		/// <summary>
		/// Runtime overrides from setSkinAni, not serialized; when not empty they win over the
		/// authored names.
		/// </summary>
		string extSkinName = "";
		string extDefaultSpineAni = "";
		string extInteractSpineAniA = "";

		//--------------------------------------------
		public NPC()
		{
			this.defZ = 1f;
			this.filePathName = "";
			this.softBlock = PhysicObj.SOFT_BLOCK.NO;
			// No physics while idle; beginMove turns physics on when it first creates the move
			// action.
			this.bNoPhysic = true;
			this.bUseInput = false;
			this.bNoWriteEditor = false;
			this.bNoAutoRelease = false;

			this.mRecordMode = RecordMode.PLAYER;

			this.selfCollideBit = COLLIDE_FLAG.MONSTER;
			this.targetCollideBit = ~(COLLIDE_FLAG.MONSTER | COLLIDE_FLAG.REWARD);
			
			this.attackTargetFlag = AE_Overlap.ATK_FLAG.NONE;

			this.queryLightMask("Light/ObjLight_NPC");

			this.scriptVM.addScript("互動");
			this.scriptVM.addScript("進入場景");
			this.bExtControlAniObj = true;
		}
		/// <summary>
		/// Pending saved state; while the flag is set, the next afterWork applies it once and
		/// clears the flag.
		/// </summary>
		bool bUseSavePos = false;
		Point posSave;
		bool bFaceRightSave;

		/// <summary>
		/// Moves the NPC and marks the resulting position to be put back after the next afterWork,
		/// together with whatever facing bFaceRightSave holds.
		/// </summary>
		public void setSavePos(float x, float y)
		{
			bUseSavePos = true;
			setPos(x, y);
			posSave = pos;


		}
		public void setSkinAni(string _extSkinName, string _extDefaultSpineAni, string _extInteractSpineAniA)
		{
			extSkinName = _extSkinName;
			extDefaultSpineAni = _extDefaultSpineAni;
			extInteractSpineAniA = _extInteractSpineAniA;
			aniObj.setSkin(extSkinName);
			// updateActAniTime ends by starting "站立", so this interrupts any running act.
			updateActAniTime();
		}
		//--------------------------------------------
		public override void onEnterStage(Stage stage)
		{
			base.onEnterStage(stage);
		}
		ExtSpineAni extSpineAni = null;
		public void playExtSpineAni(string prefabPathName, 
									string aniNameA,
									string aniNameB,
										float dx, float dy, float z)
		{
			if (extSpineAni != null)
			{
				extSpineAni.release();
			}

			Point p = this.pos;
			// The x offset mirrors with facing: from x 10 with dx 2, the effect goes to 12 facing
			// right and 8 facing left.
			if (bFaceRight == true)
			{
				p.shift(dx, dy);
			}
			else
			{
				p.shift(-dx, dy);
			}

			// bFaceRight is passed as the flip flag, so a right-facing NPC gets an effect with x
			// scale -1.
			extSpineAni = new ExtSpineAni(prefabPathName, p, z, bFaceRight);
			extSpineAni.play(aniNameA, aniNameB);

		}
		/// <summary>
		/// Picks each action's animation, override first, and sets frameEnd to that animation's
		/// Spine frame count so the action lasts one play of it.
		/// </summary>
		private void updateActAniTime()
		{
			Action act;
			act = (Action)actSys.getAction("站立");
			if (extDefaultSpineAni != "")
				act.aniName = extDefaultSpineAni;
			else
				act.aniName = defaultSpineAni;
			act.frameEnd = aniObj.getSpineAniFrameCount(act.aniName);


			act = (Action)actSys.getAction("互動");
			if (extInteractSpineAniA != "") {
				if (act != null)
				act.aniName = extInteractSpineAniA;
			}
			else if (act != null)
				act.aniName = interactSpineAniA;
			act.frameEnd = aniObj.getSpineAniFrameCount(act.aniName);

			actSys.startAct("站立");
		}
		/// <summary>
		/// Creates only the actions that are missing, so repeated resets add no duplicates; "互動"
		/// and "演出" return to "站立" when they end.
		/// </summary>
		private void addNPCAct()
		{
			Action act;
			act = (Action)actSys.getAction("站立");
			if (act == null)
			{
				act = new Action();
				actSys.addAction(act);
				act.name = "站立";
			}

			act = (Action)actSys.getAction("互動");
			if (act == null)
			{
				act = new Action();
				actSys.addAction(act);
				act.name = "互動";
				act.endActName = "站立";
			}

			act = (Action)actSys.getAction("演出");
			if (act == null)
			{
				act = actSys.addAction() as Action;
				act.name = "演出";
				act.endActName = "站立";
			}

			updateActAniTime();


		}
		//--------------------------------------------
		public void beginMove(string aniName, float speed)
		{
			Action act;
			// The move action is built on first use with a forward shift at the given speed and
			// returns to "站立"; later calls reuse it and update its animation and length.
			act = (Action)actSys.getAction("移動");
			if (act == null)
			{
				bNoPhysic = false;
				act = new Action();
				actSys.addAction(act);
				act.name = "移動";
				act.endActName = "站立";
				act.aniName = aniName;
				AE_Shift aeops = new AE_Shift();
				aeops.speedFrontXA = speed;
				aeops.speedFrontXB = speed;
				act.addEvent(aeops);
			}
			act.aniName = aniName;
			act.frameEnd = aniObj.getSpineAniFrameCount(act.aniName);
			actSys.startAct("移動");
		}
		//--------------------------------------------
		public void doDialogAct()
		{
			// An interaction already playing is not restarted.
			if (actSys.curAct.name == "互動")
			{
				return;
			}
			Action act;
			act = (Action)actSys.getAction("互動");

			if (act != null)
			{
			if (extInteractSpineAniA != "")
			{
					act.aniName = extInteractSpineAniA;
			}
			else if (interactSpineAniB != "")
			{
					// Random.Range with int bounds excludes 2, so A and B each get an even chance.
					if (UnityEngine.Random.Range(0, 2) == 0)
					{
					act.aniName = interactSpineAniA;
				}
				else
				{
					act.aniName = interactSpineAniB;
				}
			}
			else
			{
					act.aniName = interactSpineAniA;
			}
				act.frameEnd = aniObj.getSpineAniFrameCount(act.aniName);
			}
			// Starts only when the chosen animation reported frames, so a missing animation leaves
			// the current act running.
			if (act != null && act.frameEnd > 0)
			{
				actSys.startAct(act.name);
			}
		}

		//--------------------------------------------
		public override void reset()
		{
			base.reset();
			// Reapplies the authored skin, replacing a skin set by setSkinAni; the override
			// animation names stay in use.
			aniObj.setSkin(skinName);
			addNPCAct();

			actSys.startAct("站立");
		}
		//--------------------------------------------
		public override void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj)
		{
		}

		//--------------------------------------------
		public void doNPCAni(string aniName)
		{
			// Reuses the single "演出" action for each request, resizing it to the given animation.
			Action act = (Action)actSys.getAction("演出");
			act.frameEnd = aniObj.getSpineAniFrameCount(aniName);
			act.aniName = aniName;
			actSys.startAct("演出");
		}
		//--------------------------------------------
		public override void preWork(StageInfo info)
		{
			base.preWork(info);
			Action curAct = actSys.curAct;
		}
		//--------------------------------------------
		public void useSavePos()
		{
			if (bUseSavePos == true)
			{
				bUseSavePos = false;
				this.setPos(posSave);
				this.bFaceRight = bFaceRightSave;
			}
		}
		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
			// Runs after the base update so the saved position wins over any movement this frame.
			useSavePos();
			if (extSpineAni != null)
			{
				extSpineAni.work(info.timeInfo.timePass);
			}
			// A zero default width is replaced by a 1 by 1 size.
			if (this.defSize.x == 0)
			{
				this.defSize = new Point(1, 1);
				setSize(1, 1);
			}
		}
		//--------------------------------------------
		public override void write(BinWriter io)
		{
			base.write(io);

			{
				// Version 6; read gates each field on the version, so new fields go at the end
				// under a higher number.
				byte ver = 6;
				io.write(ver);
				io.write((byte)this.sub);
				io.write(this.bDialogFaceHero);
				io.write(this.defaultSpineAni);
				io.write(this.skinName);
				io.write(this.interactSpineAniA);
				io.write(this.interactSpineAniB);
				io.write(this.sceneDisplayName);

			}
		}
		//--------------------------------------------
		public override void read(BinReader io)
		{
			base.read(io);

			byte ver = io.readByte();
			this.sub = (SUB)io.readByte();
			if (scriptVM.hasEvent("互動") == false)
			{
				this.scriptVM.addScript("互動");
			}
			if (scriptVM.hasEvent("進入場景") == false)
			{
				this.scriptVM.addScript("進入場景");
			}
			// Fields newer than the stored version keep their current values; version 3 data, for
			// example, stops after skinName.
			if (ver >= 1)
			{
				io.read(out this.bDialogFaceHero);
			}
			if (ver >= 2)
			{
				io.read(out this.defaultSpineAni);
			}
			if (ver >= 3)
			{
				io.read(out this.skinName);
			}
			if (ver >= 4)
			{
				io.read(out this.interactSpineAniA);
			}
			if (ver >= 5)
			{
				io.read(out this.interactSpineAniB);
			}
			if (ver >= 6)
			{
				io.read(out this.sceneDisplayName);
			}
			enable(true);
		}
		//--------------------------------------------
		public override void writeSave(BinWriter io)
		{
			base.writeSave(io);
			byte ver = 1;
			io.write(ver);
			// The current position and facing are copied into the save fields as well as written.
			posSave = this.pos;
			bFaceRightSave = this.bFaceRight;
			posSave.write(io);
			io.write(bFaceRightSave);
		}
		//--------------------------------------------
		public override void readSave(BinReader io)
		{
			base.readSave(io);
			byte ver = io.readByte();
			if (ver >= 1)
			{
				// The loaded position is applied on the next afterWork.
				bUseSavePos = true;
				posSave.read(io);
				bFaceRightSave = io.readBool();
			}

		}
		//--------------------------------------------
		public override void release()
		{
			base.release();
			if (extSpineAni != null)
			{
				extSpineAni.release();
				extSpineAni = null;
			}
		}
		//--------------------------------------------



		//--------------------------------------------
		//------------------ rungame 編輯用 -----------------------
		//--------------------------------------------
		public void makeQuickGUI()
		{
			ED_GUI.BeginHorizontal();
			ED_GUI.LabelField(name + ", " + dialogName, 200);
			// Moves the stage's main object, cast to Hero, onto this NPC.
			if (ED_GUI.Button("goto", 100))
			{
				(Game.theOne.curStage.getMainObj() as Hero).setPos(pos);
			}
			ED_GUI.EndHorizontal();
		}

		//--------------------------------------------
		public override void makeGUI()
		{
			base.makeGUI();
			makeFileNameGUI();
			ED_GUI.BeginHorizontal();
			this.sub = (SUB)ED_GUI.Popup((int)this.sub, vSUBName, 100);
			ED_GUI.Button("script", 80);
			ED_GUI.EndHorizontal();

			this.sceneDisplayName = ED_GUI.TextField("互動顯示名稱", this.sceneDisplayName, 250);

			ED_GUI.LabelField("對話自動轉向/skin/站立/互動A/互動B", 200);
			ED_GUI.BeginHorizontal();
			this.bDialogFaceHero = ED_GUI.Toggle(this.bDialogFaceHero, 40);
			this.skinName = ED_GUI.TextField(this.skinName, 100);
			this.defaultSpineAni = ED_GUI.TextField(this.defaultSpineAni, 200);
			this.interactSpineAniA = ED_GUI.TextField(this.interactSpineAniA, 200);
			this.interactSpineAniB = ED_GUI.TextField(this.interactSpineAniB, 200);
			ED_GUI.EndHorizontal();
		}
		//--------------------------------------------




	}
}
