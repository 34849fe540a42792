/*
 * Drives an ice boss on a side-scrolling stage, from setup through its attacks to its death. The
 * constructor wires the action system, components and a PrincessAI, but the AI stays disabled
 * until beginBattle sets bBeginBattle; until then preWork and afterWork keep it off every frame.
 * Each frame, preWork advances the AI and applies frost contact slowing to the hero, and afterWork
 * soft-blocks nearby units and drains action-system notifications, turning each recognised label
 * into an attack spawn. onDeadNow records the kill in quest and shared script variables and
 * restores the stage's music, camera and hero health.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Talribex.Physic;
using Talribex.Script;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Sound;


namespace Night {
	public class Princess:StageActObj 
	{
		private Hero hero;
		private PrincessAI princessAI;
		private const float MIN_X = 325f;
		private const float MAX_X = 360f;

		public Princess () 
		{
			bBoss = true;
			bBeginBattle = false;
			defZ = 0.5f;

			gravityScale = 0.0f;


			bAIControlMove = true;

			bNoShowDodge = true;
			bDisableFarCamera = true;
			this.filePathName = "Character/Princess";
			// Collision layers: this object sits on bit 1 and targets bits 0 and 2.
			this.softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.SOFT; // for hero
			this.bUseInput = false; // not player
			this.bNoWriteEditor = false;
			bNoAutoRelease = false;
			mRecordMode = StageObj.RecordMode.NORMAL;
			this.selfCollideBit = 1 << 1;
			this.targetCollideBit = 1 << 0 | 1 << 2;
			this.attackTargetFlag = 1;
			
			// add attrCom
			this.queryUnitAttr(false);
			this.queryActiveOverlapGroup();
			this.queryPassiveOverlap(4);
			this.queryLifeBar();

			// action
			actSys.fnChangeAct = onChangeAct;

			// hero
			hero = (Game.theOne.curStage.getMainObj () as Hero);
			princessAI = new PrincessAI(this);
			addAIGraph(princessAI);
			// The AI graph is added but kept off until beginBattle enables it.
			aiGraph.bEnable = false;
		}
		public override void onEnterStage (Stage stage)
		{
			base.onEnterStage(stage);

		}
		/// <summary>
		/// Returns true when newPos is within 5 units of, or beyond, either horizontal edge of the
		/// side camera's posRange.
		/// </summary>
		public bool checkOutsideBattleRoom (Talribex.Geometry.Point newPos)
		{
			if (newPos.x <= (Game.theOne.curStage.camera as Talribex.SideScroller.SideCamera).posRange.left + 5)
				return true;
			if (newPos.x >= (Game.theOne.curStage.camera as Talribex.SideScroller.SideCamera).posRange.right - 5)
				return true;
			return false;
		}
		public void toRandomNearHeroGroundPos(float minDX, float maxDX)
		{
			bool bAtRight = UnityEngine.Random.Range (0, 2) == 0;
			this.toNearHeroGroundPosDir (bAtRight, minDX, maxDX);
		}
		public void toNearHeroGroundPosDir (bool bAtRight, float minDX, float maxDX)
		{
			Talribex.Geometry.Point heroPos = hero.pos;
			// X is drawn from MIN_X to MAX_X while Y stays the hero's, so the ground search starts
			// at the hero's height. If no ground is found the position is left unchanged, but the
			// boss still turns to face the hero.
			heroPos.x = UnityEngine.Random.Range (MIN_X, MAX_X);
			Talribex.Geometry.Point groundPos = new Talribex.Geometry.Point ();
			if (Game.theOne.curStage.physicMan.getGround (heroPos, ref groundPos) != null) {
				heroPos = groundPos;
				heroPos.y += 0.001f;
				this.setPos (heroPos);
			}
			this.faceTo(hero);
		}
		public void toRandomNearHeroAirPos(float minDX, float maxDX, float minDY, float maxDY)
		{
			Talribex.Geometry.Point heroPos = hero.pos;
			heroPos.x = UnityEngine.Random.Range (MIN_X, MAX_X);
			Talribex.Geometry.Point groundPos = new Talribex.Geometry.Point ();
			if (Game.theOne.curStage.physicMan.getGround (heroPos, ref groundPos) != null) {
				heroPos = groundPos;
				heroPos.y += 0.001f;
				// Places the boss 10 units above the ground hit, e.g. ground at y 2 gives y
				// 12.001.
				heroPos.y += 10;
				this.setPos (heroPos);
			}
			this.faceTo(hero);
		}
		public void onChangeAct(Talribex.ActSystem.Action newAct, Talribex.ActSystem.Action curAct)
		{
		}
		private List< CollideCom > vCollideCom;
		private void doFrostCollide(float timePass)
		{
			// The collide components are cached on the first call and reused every frame after
			// that.
			if( vCollideCom == null )
			{
				vCollideCom = new List< CollideCom >();
				this.actSys.getCollideComNotClone(vCollideCom);
			}
			for( int i = 0;i < vCollideCom.Count;i ++)
			{
				CollideCom col = vCollideCom[i];
				if( col != null )
				{
					if ( col.checkCollide(hero.rect) != null )
					{
						hero.addIceSlow();
					}
				}
				else
				{
					vCollideCom.RemoveAt(i);				
					i--;
				}
			}		
		}
		/// <summary>
		/// Object IDs passed to doSoftBlockX each frame in afterWork.
		/// </summary>
		private static int[] vBlockObjID = new int[]{
			SID.MINION_A,
			SID.HERO,
			SID.HEAVY_KNIGHT
		};
		public override void preWork(StageInfo info)
		{
			// Re-disabled every frame before battle, so nothing can switch the AI on early.
			if( !bBeginBattle )
				this.enableAI(false);
			
			base.preWork(info);

			princessAI.doExtShift();
			this.doFrostCollide(info.timeInfo.timePass);
		}

		private void addIceWall(bool bDouble, float extOffset)
		{
			Talribex.Geometry.Point standPos = this.pos;
			if( this.bFaceRight )
				standPos.x += extOffset;
			else
				standPos.x -= extOffset;

			// add wall
			IceWall wall = new IceWall(standPos, this.bFaceRight, hero);

			// With bDouble, a second wall is placed mirrored behind the boss and faces the other
			// way; facing right at x 340 with extOffset 7 gives walls at 347 and 333.
			if( bDouble )
			{
				standPos = this.pos;

				if( this.bFaceRight )
					standPos.x -= extOffset;
				else
					standPos.x += extOffset;
				
				wall = new IceWall(standPos, !this.bFaceRight, hero);				
			}		


		}

		private void addIceSparklePillar(StageInfo info)
		{
			Talribex.Geometry.Point pillarStandPos = this.pos;
			pillarStandPos.y += 4;

			float sparkleOffsetX = 11;

			if( hero.pos.x < this.pos.x )
				sparkleOffsetX *= -1; // set to left

			// Three sparkles fan out toward the hero: facing right, their X velocity offsets are
			// 4, 15 and 26; with the hero to the left they are -4, -15 and -26.
			for( int i = 0;i < 3;i ++ )
			{
				IceSparkle iceColl = info.stage.createObj(SID.ICE_SPARKLE) as IceSparkle;

				// Integer arguments select the int overload, so the height is 20 to 34.
				float height = UnityEngine.Random.Range(20, 35);

				Talribex.Geometry.Point sparkleVelocityOffset = new Talribex.Geometry.Point();
				if( hero.pos.x < this.pos.x )
				{
					sparkleVelocityOffset = new Talribex.Geometry.Point(
						-4 + (sparkleOffsetX * i), height);
				}
				else
				{
					sparkleVelocityOffset = new Talribex.Geometry.Point(
						4 + (sparkleOffsetX * i), height);
				}

				iceColl.init(pillarStandPos, sparkleVelocityOffset);
			}
		}

		private void addIceSpikeList(StageInfo info)
		{
			IceSpikeList spikeList = new IceSpikeList(pos, bFaceRight);
		}
		private void addIceStorm(StageInfo info)
		{
			// from random to near ground 
			int diffX = UnityEngine.Random.Range(6, 15);
			Talribex.Geometry.Point stormPos = this.topPos;
			if( bFaceRight )
				stormPos.x += diffX;
			else
				stormPos.x -= diffX;

			Talribex.Geometry.Point groundPos = new Talribex.Geometry.Point();
			// If no ground lies under the point, the storm starts at the boss's top height
			// instead.
			if( info.stage.physicMan.getGround(stormPos, ref groundPos) != null )
				stormPos = groundPos;

			IceStorm iceStorm = new IceStorm(stormPos);				
		}
		private void addWindDir()
		{
			// Wind is always set opposite to the way the boss is facing.
			if( this.bFaceRight )
				princessAI.toWindDir(PrincessAI.WIND_DIR.LEFT);
			else
				princessAI.toWindDir(PrincessAI.WIND_DIR.RIGHT);
		}

		public override void beginBattle()
		{
			base.beginBattle();

			bBeginBattle = true;
			Game.theOne.gameUI.openBossWnd(this);
			this.enableAI(true);
			enablePassiveOverlap(true);
			

			Game.theOne.gameUI.openBossWnd(this);
		}
		public override bool onDeadNow ()
		{
			base.onDeadNow ();
			
			actSys.startAct("死亡");
			this.enableAI(false);

            Talribex.Script.Quest quest = Talribex.Script.ScriptVM.questTable.getQuest("BOSS");
			// The kill counts as a first only if the quest variable was not already "dead"; it is
			// set right after, so later kills take the else branch.
			bool bFirst = quest.varTable.getVarString("Princess") != "dead";

			quest.varTable.setVar("Princess",  "dead");
            if( bFirst )
            {
				Achievement.Set( "NEW_ACHIEVEMENT_1_28_NAME" );
    			Talribex.Script.ScriptVM.shareVT.setVarAdd("第一次擊倒BOSS", "yes");	
            }else
    			Talribex.Script.ScriptVM.shareVT.setVarAdd("第一次擊倒BOSS", "no");

	
			// Re-fetches the hero from the stage rather than using the cached field.
			Hero hero = (Game.theOne.curStage.getMainObj() as Hero);
			ItemDropTable.theOne.doDrop(SID.PRINCESS);
			hero.disableCameraRange( true );
			MusicMan.StopMusic();

						
			Game.theOne.gameUI.closeBossWnd();			
				
			Talribex.Script.ScriptVM.shareVT.setVar("作戰中", false);

			Game.theOne.curStage.camera.toDefaultCameraSize(false);
            // The hero is fully healed once the fight ends.
            hero.unitAttr.full();// heal hero

			Game.theOne.curStage.runDelayScript(Talribex.SideScroller.Stage.DELAY_SCRIPT.BOSS_DEATH, "冰女死亡");
            Game.theOne.curStage.playMusic();
			return true;
		}
		public override void afterWork (StageInfo info)
		{
			base.afterWork(info);

			if( !bBeginBattle )
				this.aiGraph.bEnable = false;

            this.doSoftBlockX(vBlockObjID, info);

			AE_Notify notify = actSys.popNotify();
			// Drains every queued notification this frame; labels that match no branch are
			// discarded.
			while( notify != null )
			{
				if( notify.info == "冰牆" )
				{
					this.addIceWall(false, 6 );
				}else if ( notify.info == "雙冰牆")
					this.addIceWall(true, 7);
				else if ( notify.info == "冰柱")
					this.addIceSparklePillar(info);
				else if ( notify.info == "連續冰牆")
					this.addIceSpikeList(info);
				else if ( notify.info == "冰暴")
					this.addIceStorm(info);			
				else if ( notify.info == "起風")
					this.addWindDir();
		

				notify = actSys.popNotify();
			}
		}
		public override void release ()
		{
			base.release ();
            // The AI is released after the base object.
            princessAI.release();
		}
	}
}
