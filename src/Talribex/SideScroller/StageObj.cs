/*
 * Abstract base for objects placed in a stage: on top of PhysicObj it adds facing, enable state,
 * bank membership, AI, a queued command list, hit overlap objects, pooled sound clips and
 * soft-block pushing. Boolean state is packed into two BIT fields behind properties. The per-frame
 * hooks are preWork (facing, AI, commands, move control, wind), work (the physics step), finalWork
 * (clearing external shift and testing active overlaps against the stage's passive group) and
 * afterWork (clamping X and feeding grass touch). onEnterStage registers the passive overlap with
 * the stage, and release returns pooled overlap, touch and sound resources.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.IO;
using Talribex.Physic;
using Talribex.Overlap;
using Talribex.Ani;
using Talribex.Geometry;
using Talribex.Render;
using Talribex.Time;
using Talribex.Effect;
using Talribex.Input;
using Talribex.ActSystem;
using Talribex.Editor;
using Talribex.AI;
using Talribex.Sound;
using Rect = Talribex.Geometry.Rect;

namespace Talribex.SideScroller
{
	public abstract class StageObj : PhysicObj, OverlapNotifyObj
	{
		public bool bFailGuid;

		public enum DIR_CONTROL
		{
			NULL, RIGHT, LEFT
		};
		public DIR_CONTROL dirControl;

		/// <summary>
		/// Every instance gets a fresh GUID at construction; read replaces it for data of version 1
		/// or later, and regenGUID or setGUID change it on demand.
		/// </summary>
		private System.Guid mGuid = System.Guid.NewGuid();
		public System.Guid guid { get { return mGuid; } }

		/// <summary>
		/// vObjCmd holds pending commands in order; curCmd is the head once it has been started,
		/// and it stays in the list until it ends.
		/// </summary>
		private List< ObjCmd > vObjCmd = new List< ObjCmd >();
		private ObjCmd	curCmd;
	
		/// Bit
		private const int BIT_INPUT			= 1<<0;
		private const int BIT_FACE_RIGHT	= 1<<1;
		private const int BIT_NO_WRITE_EDITOR = 1 << 2;
		private const int BIT_NO_AUTO_RELEASE = 1 << 3;
		private const int BIT_NEED_DELETE	= 1 << 4;
		private const int BIT_AI_CONTROL_MOVE = 1 << 5;
		private const int BIT_ON_SOFT_BLOCK_X = 1 << 6;
		private const int BIT_INIT_FACE_RIGHT = 1 << 7;
		private const int BIT_FAR_CAMERA	= 1 << 8;
		private const int BIT_DISABLE_FAR_CAMERA = 1 << 9;
		private const int BIT_TMP_DISABLE = 1 << 10;
		private BIT bit;
        /// <summary>
        /// Shares the value 1&lt;&lt;0 with BIT_INPUT but is tested against bit2, so the two flags
        /// never collide.
        /// </summary>
        private const int BIT_FIX_IN_STAGE_X = 1 << 0;
		/// <summary>
		/// Unlike bit, bit2 is not written by write, so after loading bFixInStageX holds the
		/// constructor value.
		/// </summary>
		private BIT bit2;

		protected RectTouch touch;
		public DisplayInfo displayInfo;
		public KeyMan curWorkKeyMan;
		public bool bForceHide;
		public bool bFarDelete;
		public bool bSummonDelete;

        public bool bOnSoftBlockX { get { return bit.check(BIT_ON_SOFT_BLOCK_X); } }
		public bool bFarCamera { get { return bit.check(BIT_FAR_CAMERA); } set { bit.copy(BIT_FAR_CAMERA, value); } }
		public bool bDisableFarCamera { get { return bit.check(BIT_DISABLE_FAR_CAMERA); } set { bit.copy(BIT_DISABLE_FAR_CAMERA, value); } }
		public bool bTmpDisable { get { return bit.check(BIT_TMP_DISABLE); } set { bit.copy(BIT_TMP_DISABLE, value); } }

		public int getSID() { return Stage.typeMan.findTypeID(this); }

		public void regenGUID() { mGuid = System.Guid.NewGuid(); }
		public void setGUID(System.Guid g) { mGuid = g; }
        public bool bFixInStageX { get { return bit2.check(BIT_FIX_IN_STAGE_X); } set { bit2.copy(BIT_FIX_IN_STAGE_X, value); } }

        /// <summary>
        /// Bit 0 of bankMask marks the NORMAL bank and bit 1 the DISASTER bank; any other bank
        /// value is logged and counts as present.
        /// </summary>
        public bool checkBank(Stage.BANK bank) 
		{
			if (bank == Stage.BANK.NORMAL) 
				return (bankMask & 0x1) != 0;
			if (bank == Stage.BANK.DISASTER)
				return (bankMask & 0x2) != 0;
			Debug.Log("unknow bank !!!");
			return true;
		}

		public void setBank(bool bNormal,bool bDisaster) 
		{
			// Rebuilds the mask from scratch; e.g. (true, false) gives 0x1, while the default 0x3
			// means both banks.
			bankMask = 0;
			if (bNormal)
				bankMask |= 0x1;
			if (bDisaster)
				bankMask |= 0x2;
		}

		public bool bEnable { get { return mbEnable; } }
	
		private bool mbEnable = true;
		private int bankMask = 0x3;
		//   Get/Set Bit.
		public bool bInitFaceRight { get { return bit.check(BIT_INIT_FACE_RIGHT); } set { bit.copy(BIT_INIT_FACE_RIGHT, value); } }
		public bool bNeedDelete { get { return bit.check(BIT_NEED_DELETE); } set { bit.copy(BIT_NEED_DELETE, value); } }
		
		public bool bFaceRight { get { return bit.check(BIT_FACE_RIGHT); } set { bit.copy(BIT_FACE_RIGHT, value); } }
		public bool bNoWriteEditor { get { return bit.check(BIT_NO_WRITE_EDITOR); } set { bit.copy(BIT_NO_WRITE_EDITOR, value); } }
		public bool bNoAutoRelease { get { return bit.check(BIT_NO_AUTO_RELEASE); } set { bit.copy(BIT_NO_AUTO_RELEASE, value); } }
		public bool bAIControlMove { get { return bit.check(BIT_AI_CONTROL_MOVE); } set { bit.copy(BIT_AI_CONTROL_MOVE, value); } }

		public bool bUseInput { get {return bit.check(BIT_INPUT);} set {bit.copy(BIT_INPUT,value);} }

		public       string name = "?";
		public		 string dialogName = "?";
		public 		 bool bCurNeedWork = true;
		public		bool bBeginBattle = true;

		public		Point		defPos;
		public		Point		windShift;
		public StageObj()
		{
            bFixInStageX = true;
		}
		//	Move Control
		public MoveControl	moveControl;
		
		//	Overlap
		public const int	OVERLAP_BIT_PLAYER = 0x00000001;
		public const int	OVERLAP_BIT_NPC = 0x00000002;
		public const int	OVERLAP_BIT_MONSTER = 0x00000004;

		// attackTargetFlag 的攻擊對象
		public static class objType
		{
			public const int Hero = OVERLAP_BIT_PLAYER;
		}
		public static class ATTRIBUTE
		{
			public const int COLLIDEABLE = OVERLAP_BIT_PLAYER;
		}

		public		int		attackTargetFlag;
		public		OverlapGroup	activeOverlapGroup;		
		public		OverlapObj		passiveOverlapObj;

		public void setHitOverlapType(int _attackTargetFlag,int defendFlag) 
		{
			attackTargetFlag = _attackTargetFlag;
			passiveOverlapObj.setMask(defendFlag);
		}

		public	virtual	void	checkFarCamera(Rect cameraFarRect) 
		{
			// An object is far when its rect misses the camera's far rect; a far object with
			// bFarHide gets hidden, and any hidden object is then treated as far regardless of
			// position.
			bFarCamera = !rect.isOverlap(cameraFarRect);
			if (displayInfo != null) 
			{
				if (bFarCamera && displayInfo.bFarHide)
					displayInfo.bShow = false;
				if (!displayInfo.bShow)
					bFarCamera = true;
			}
		}

		public void updateDisplayInfoInScript() 
		{
			if (displayInfo != null)
			{
				enable(displayInfo.bShow);
			}
			else
			{
				enable(true);
			}
		}
		public void updateDisplayInfoLoadStage()
		{
			if (displayInfo != null)
			{
				// On stage load, objects that hide when far or when leaving the stage start
				// hidden, and both flags are cleared so they no longer hide by themselves.
				if (displayInfo.bLeaveStageHide || displayInfo.bFarHide)
				{
					displayInfo.bFarHide = false;
					displayInfo.bLeaveStageHide = false;
					displayInfo.bShow = false;
				}
				enable(displayInfo.bShow);
			}
			else
			{
				enable(true);
			}
		}

		public  void		faceTo(StageObj	so)
		{
			// A null target leaves facing unchanged; faceToReverse sets the opposite of what
			// faceTo would.
			if (so != null)
				bFaceRight = !selfAtRightside(so);
		}

		public	void		faceToReverse(StageObj	so)
		{
			if (so != null)
				bFaceRight = selfAtRightside(so);
		}

		public	bool		isFaceTarget(StageObj	targetObj) 
		{
			// Equal x counts as not facing; e.g. at x=3 facing right, a target at x=5 is faced and
			// one at x=3 is not.
			if (bFaceRight)
				return targetObj.pos.x > pos.x;
			else
				return targetObj.pos.x < pos.x;
		}

		public	abstract	bool	isDead();

		public	virtual	bool isDeadFinish()
		{
			return false;
		}

		public	bool		isFaceBack(StageObj	targetObj) 
		{
			// True only when both face the same way and the target lies ahead, i.e. this object
			// sees the target's back; e.g. both facing right, self at x=2 and target at x=4 gives
			// true.
			if (bFaceRight == targetObj.bFaceRight) 
			{
				if (bFaceRight)
					return targetObj.pos.x > pos.x;
				else
					return targetObj.pos.x < pos.x;
			}
			return false;
		}

		//AI
		public AIGraph	aiGraph;
		public AIData	aiData;
		public bool		hasAI() { return aiGraph != null; }
		public AIWork	startAI(string aiName) 
		{
			if (aiGraph != null)
				return aiGraph.start(aiName, aiData);
			return null;
		}
		
		public void	enableAI(bool b) { if (aiGraph != null)	aiGraph.bEnable = b; }

		public virtual void enable(bool b) 
		{ 
			// Enabling drives the AI graph and the passive overlap together, so a disabled object
			// neither runs AI nor takes part as a passive overlap target.
			mbEnable = b; 
			enableAI(mbEnable); 
			enablePassiveOverlap(mbEnable); 
		}

		public void		addAIGraph(AIGraph	aig) 
		{
			aiGraph = aig;
			// aiData is built only on the first call and keeps the first graph; the cast throws
			// InvalidCastException unless this object is a Night.StageObj.
			if (aiData == null) 
			{
				aiData = new AIData();
				aiData.selfObj = (Night.StageObj)this;
				aiData.aiGraph = aiGraph;
			}
		}
		
		public	abstract	void	onSetAni(string aniName, float extSpeed, float actLen, bool bLoop, bool bKeepFinalFrame, bool bAniNoBlend);

		public	virtual		void	onEnterStage(Stage	stage)
		{
			if (passiveOverlapObj != null)
				stage.passiveOverlapGroup.addPassive(passiveOverlapObj);
			// Entering a stage resets facing to the editor-set initial direction.
			bFaceRight = bInitFaceRight;
		}

		public	virtual		void	onLeaveStage(Stage	stage)
		{
			if (passiveOverlapObj != null)
				stage.passiveOverlapGroup.releasePassive(passiveOverlapObj);
		}
		
		public void queryActiveOverlapGroup() 
		{
			if (activeOverlapGroup == null)
				activeOverlapGroup = new OverlapGroup();
		}

		public void clearActiveOverlap() { if (activeOverlapGroup != null) activeOverlapGroup.clearActive(); }

		public virtual OverlapObj addActiveOverlap(ActionSys actSys, WeaponTrail wt, AE_Overlap aeOverlap, float timeLen, AniObj aniObj)
		{
			// Returns null unless queryActiveOverlapGroup ran first; each new active overlap takes
			// attackTargetFlag as its mask and timeLen as its remaining life.
			if (activeOverlapGroup != null) 
			{
				OverlapObj oo = activeOverlapGroup.addActive(actSys, wt, this, bFaceRight, this, aeOverlap); 
				oo.setMask(attackTargetFlag);
				oo.lefTime = timeLen;
				return oo;
			}
			return null;
		}

		public	void	queryPassiveOverlap(int mask) 
		{
			// The passive overlap is taken from the pool only once; later calls just change its
			// mask.
			if (passiveOverlapObj == null) 
			{
				passiveOverlapObj = OverlapObj.Pool.Query();
				passiveOverlapObj.setPassive(this);
			}
			passiveOverlapObj.setMask(mask);

		}

		public	bool	isEnablePassiveOverlap() { return passiveOverlapObj != null && passiveOverlapObj.bEnable; }
		public	void	enablePassiveOverlap(bool b) 
		{
			if (passiveOverlapObj != null)
				passiveOverlapObj.bEnable = b;
		}

		public	virtual	void	onOverlap(OverlapObj activeOO, OverlapObj passiveOO,object passiveObj) {}
		public  virtual void onPassiveOverlap(AE_Overlap aeop, object activeObj, object passiveObj) {}

		// Add Command
		public bool	isInCommand() {	return curCmd != null; }
		
		/// <summary>
		/// Counts the running command too, since the head leaves vObjCmd only when it ends.
		/// </summary>
		public	bool	hasCommand() { return vObjCmd.Count > 0;}
		public	void	addCmdMoveRelative(Point relativepos, float speed)
		{
			vObjCmd.Add(new CmdMoveRelative(relativepos,speed));
		}

		public	void	addCmdMoveTo(Point targetpos, float speed)
		{
			vObjCmd.Add(new CmdMoveTarget(targetpos,speed));
		}
		
		public	void	addCmdSetAni(string aniName)
		{
			vObjCmd.Add(new CmdAni(aniName));
		}
		
		public void		clearCmd() { vObjCmd.Clear();curCmd = null; }

		public	void	addCmdWait(float time) 
		{
			vObjCmd.Add(new CmdWait(time));
		}

		//   Reset
		public	virtual	void	reset() 
		{
			resetToDefPos();

			if (moveControl != null)
				moveControl.mode = MoveControl.MODE.BACKWARD;

			bFaceRight = bInitFaceRight;
		}

		public	virtual	void	resetToDefPos() 
		{
			setPos(defPos);
			if (moveControl != null)
				moveControl.baseOffset = defPos;			
		}

		//   PreWork/Work
		private	void	doCommand(StageInfo	info) 
		{
			// Works the queue head; when a command ends on its first work call, the loop starts
			// the next one in the same frame, so several instant commands can finish together,
			// while a command still running stops the loop.
			while (vObjCmd.Count > 0) 
			{
				if (curCmd == null) 
				{
					curCmd = vObjCmd[0];
					curCmd.start(this);
				}
				curCmd.work(this,info.timeInfo);
				if (curCmd.isEnd()) 
				{
					vObjCmd.RemoveAt(0);
					curCmd= null;
				}
				else
					break;
			}
		}		
		public	virtual	void	preWork(StageInfo	info) 
		{
			preWork(info.timeInfo);
			
			// dirControl is applied before AI and commands run, so they can still change facing
			// later in this frame.
			if (dirControl == DIR_CONTROL.LEFT)
				bFaceRight= false;
			else if (dirControl == DIR_CONTROL.RIGHT)
				bFaceRight = true;
			
			// AI is skipped while this object is the stage's temporary control object, so direct
			// control and AI never drive it together.
			if (info.stage.getTmpControlObj() != this && aiGraph != null) 
			{
				aiData.timeInfo = info.timeInfo;
				aiData.stage = info.stage;
				aiGraph.work(aiData);
			}
			
			doCommand(info);
			
			if (moveControl != null)
				moveControl.work(info.timeInfo.timePass, this);
			// The wind shift is consumed once and zeroed, so it must be supplied again every frame
			// to keep pushing.
			addExtShift(windShift);
			windShift.reset();
		}
		
		public	virtual	void	work(StageInfo	info) 
		{
			// The true argument is passed as onObjStepOnGround to the PhysicObj work step.
			work(info.timeInfo.timePass,info.physicMan,true /*onObjStepOnGround*/);
		}
		
		public	virtual	void	finalWork(StageInfo	info) 
		{
			// External shifts added in preWork are cleared here, after the physics step has used
			// them.
			clearExtShift();
			if (activeOverlapGroup != null)
				activeOverlapGroup.work(info.stage.passiveOverlapGroup,info.timeInfo.timePass);
		}

		public	virtual	void	afterWork(StageInfo	info) 
		{
            if (bFixInStageX)
                info.stage.fixObjXPos(this);

			if (touch != null) 
				touch.setData(rect,(pos.x - prePos.x) / info.timeInfo.timePass,bOnGroundOrObj);
		}

		public	abstract	BoxCollider2D	findAniBox(string boxName);

		//   soft block
		private	List<BoxCollider2D>	vExtSoftBlockX;
		public	void	addSoftBlock(BoxCollider2D b2d) 
		{
			if (b2d == null)
				return;
			if (vExtSoftBlockX == null)
				vExtSoftBlockX = new List<BoxCollider2D>();
			vExtSoftBlockX.Add(b2d);
		}

		public void doBlockX(Rect blockRect,PhysicMan	physicMan) 
		{
			// A hard block is applied with both factors at 1; the on-soft-block flag it sets is
			// only cleared by the other doSoftBlockX overload.
			if (checkSoftBlockX(blockRect,SOFT_BLOCK.HARD,1.0f,1.0f)) 
			{
				bit.or(BIT_ON_SOFT_BLOCK_X);
				doSoftBlockX(physicMan);
			}
		}

		private	bool		FilterSoftBlockX(StageObj soA,StageObj soB)
		{
			// Rules in order: NULL never blocks, HARD always blocks, and otherwise an action with
			// BLOCK_TYPE.NO on either side, or a dead blocker, lets the objects pass.
			if (soB.softBlock == SOFT_BLOCK.NULL)
				return false;
			if (soB.softBlock == SOFT_BLOCK.HARD)
				return true;
			if (soA is Night.StageActObj &&  ((Night.StageActObj)soA).actSys.curAct != null &&  ((Night.StageActObj)soA).actSys.curAct.blockType == Action.BLOCK_TYPE.NO)
				return false;
			if (soB is Night.StageActObj) 
			{
				if (((Night.StageActObj)soB).unitAttr.bDead)
					return false;
				else if (((Night.StageActObj)soB).actSys.curAct != null && ((Night.StageActObj)soB).actSys.curAct.blockType == Action.BLOCK_TYPE.NO)
					return false;
			}	
			return true;
		}

		public void doSoftBlockX(int[] vObjType, StageInfo stageInfo) 
		{
			// The flag is cleared on each call, and an object without its own soft block is never
			// pushed.
			bit.clear(BIT_ON_SOFT_BLOCK_X);
			if (softBlock == SOFT_BLOCK.NULL)
				return;

			Rect		rc;
			for (int i=0;i<vObjType.Length;i++) 
			{
				List<StageObj>	vObj = stageInfo.stage.getObjListInType(vObjType[i]);
				for (int j=0;j<vObj.Count;j++) 
				{
					StageObj		so = vObj[j];
					if (so == this)
						continue;
					if (!so.bEnable || so.bTmpDisable)
						continue;
					if (!FilterSoftBlockX(this,so))
						continue;
					// Extra boxes added by addSoftBlock replace the object's own rect as blockers;
					// the first hit pushes once and ends the whole scan.
					if (so.vExtSoftBlockX != null)
					{
						for (int k = 0; k < so.vExtSoftBlockX.Count; k++)
						{
							rc = new Rect(so.vExtSoftBlockX[k]);
							if (checkSoftBlockX(rc, so.softBlock, 0, 2.0f))
							{
								bit.or(BIT_ON_SOFT_BLOCK_X);
								doSoftBlockX(stageInfo.physicMan);
								return;
							}
						}
					}
					else if (checkSoftBlockX(so, 0, 2.0f))
					{
						bit.or(BIT_ON_SOFT_BLOCK_X);
						doSoftBlockX(stageInfo.physicMan);
						return;
					}
				}
			}
		}

        public MoveControl		enableMoveControl(bool bEnable) 
		{
			// Disabling drops the controller and its state; enabling again creates a new one with
			// defaults.
			if (bEnable) 
			{
				if (moveControl == null)
					moveControl = new MoveControl();
			}
			else
				moveControl = null;
			return moveControl;
		}

		/// IO
		public bool bInMemory;

		public	override	void	write(BinWriter	io) 
		{
			base.write(io);
			// Field order must match read; bump ver and gate the new field in read when appending.
			byte ver = 4;
			io.write(ver);
			// Writes the whole flag word, so runtime bits such as current facing and need-delete
			// are stored as well.
			bit.write(io);
			defPos.write(io);
			io.write(name);
			io.write(mGuid);
			io.write(dialogName);
			io.write(bankMask);
			io.write(bInMemory);
		}

		private List<SoundClipR>	vSoundClip;
		/// <summary>
		/// Pooled clips are tracked in vSoundClip so release can return every one of them.
		/// </summary>
		protected SoundClipR	querySoundClip() {
			if (vSoundClip == null)
				vSoundClip = new List<SoundClipR>();
			SoundClipR		sc = SoundClipR.Query();
			vSoundClip.Add(sc);
			return sc;
		}
		protected SoundClipR	querySoundClip(string pathName)
		{
			SoundClipR		sc = querySoundClip();
			sc.load(pathName);
			return sc;
		}
		
		public	override	void	read(BinReader	io) 
		{
			base.read(io);
			byte ver = 0;
			io.read(out ver);
			bit.read(io);
			defPos.read(io);

			io.read(out name);
			// Older data keeps the constructor values: version 0 stops after name, so the GUID,
			// dialogName, bankMask 0x3 and bInMemory stay as they were.
			if (ver >= 1)
				io.read(out mGuid);
			if (ver >= 2)
				io.read(out dialogName);
			if (ver >= 3)
				io.read(out bankMask);
			if (ver >= 4)
				io.read(out bInMemory);
		}

		public override void writeSave(BinWriter io)
		{
			base.writeSave(io);
			// Save data adds only a version byte beyond the base; readSave consumes it to keep the
			// stream aligned.
			byte ver = 0;
			io.write(ver);
		}

		public override void readSave(BinReader io)
		{
			base.readSave(io);
			byte ver = io.readByte();
		}

		public virtual void restoreOriGO() { }
		public virtual void continueOriGO() {}

		protected void queryTouch() 
		{
			// Touch comes from the current stage's grass manager and is returned there by release.
			if (touch == null)
				touch =	Game.theOne.curStage.grassMan.queryTouch();
		}

		private void	releaseSoundClip() 
		{
			if (vSoundClip != null) 
			{
				for (int i=0;i<vSoundClip.Count;i++)
					SoundClipR.Release(vSoundClip[i]);
				vSoundClip.Clear();
				vSoundClip = null;
			}

		}

		public	virtual	void	release() 
		{
			releaseSoundClip();
			// The passive overlap is disabled first, then touch and the active group are returned;
			// the passive object is removed from the stage's passive group before it goes back to
			// the pool.
			enablePassiveOverlap(false);
			if (touch != null) 
			{
				Game.theOne.curStage.grassMan.releaseTouch(touch);
				touch = null;
			}
			if (activeOverlapGroup != null) 
			{
				activeOverlapGroup.release();
				activeOverlapGroup= null;
			}
			if (passiveOverlapObj != null) 
			{
				Game.theOne.curStage.passiveOverlapGroup.releasePassive(passiveOverlapObj);
				OverlapObj.Pool.Release(passiveOverlapObj);
				passiveOverlapObj = null;
			}
		}

		/// Editor 
		public	virtual	void	makeGUI() 
		{
			ED_GUI.BeginHorizontal();
			ED_GUI.LabelField("物件災變前/後  回憶",140);
			// The bank toggles are read from bankMask and written back to it on every GUI pass.
			bool bNormal = checkBank(Stage.BANK.NORMAL);
			bNormal = ED_GUI.Toggle(bNormal,20);
			bool bDisaster = checkBank(Stage.BANK.DISASTER);
			bDisaster = ED_GUI.Toggle(bDisaster,20);
			setBank(bNormal, bDisaster);
			bInMemory = ED_GUI.Toggle(bInMemory, 20);
			ED_GUI.EndHorizontal();

			ED_GUI.LabelField("script名稱/對話名稱");
			ED_GUI.BeginHorizontal();
			name = ED_GUI.TextField(name,100);
			dialogName = ED_GUI.TextField(dialogName, 100);
			ED_GUI.EndHorizontal();

			ED_GUI.BeginHorizontal();
			if (aiGraph != null) 
			{
				AIWork		aiWork = aiGraph.getCurAIWork();
				if (aiWork != null)
					ED_GUI.LabelField(aiWork.name, 100);
			}
			if (ED_GUI.Button("reset",80)) 
				reset();
			if (ED_GUI.Button("另存物件",80)) 
				Game.theOne.curStage.writeStageObj(this);
			if (ED_GUI.Button("匯入物件",80)) 
			{
				// Importing marks this object for deletion and makes the object loaded at its
				// defPos the one being edited.
				bNeedDelete = true;
				Night.StatusWnd.curEditObj = Game.theOne.curStage.loadStageObj(defPos) as Night.StageObj;
			}
			if (ED_GUI.Button("更換GUID", 80))
				regenGUID();
			
			ED_GUI.EndHorizontal();
			ED_GUI.BeginHorizontal();
            ED_GUI.LabelField("面對右邊", 90);
            bInitFaceRight = ED_GUI.Toggle(bInitFaceRight, 50);
            ED_GUI.EndHorizontal();
        }

        public override void draw(DrawTool dt)
        {
			base.draw(dt);
			Rect		rc;
			// Marks defPos with a 0.2-wide green square for the NORMAL bank and a 0.4-wide red
			// square for DISASTER, so an object in both banks shows nested squares.
			if (checkBank(Stage.BANK.NORMAL)) 
			{
				rc = new Rect(defPos.x - 0.1f, defPos.y + 0.1f, defPos.x + 0.1f, defPos.y - 0.1f);
				dt.drawBox2D(rc, Color.green);
			}
			if (checkBank(Stage.BANK.DISASTER))
			{
				rc = new Rect(defPos.x - 0.2f, defPos.y + 0.2f, defPos.x + 0.2f, defPos.y - 0.2f);
				dt.drawBox2D(rc, Color.red);
			}
		}
    }
}
