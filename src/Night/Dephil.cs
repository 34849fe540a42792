/*
 * Sets up a weapon-carrying boss. Its constructor fixes collision bits, queries attributes and
 * overlaps, and adds a DephilAI graph. onEnterStage loads the weapon mesh from the boss's own
 * equipment set and restarts the weapon's effect and trail. beginBattle opens the boss bar. On
 * death it plays the death act, stops the AI, closes the bar and sets the script variable to
 * false.
 */
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.UnitAttrib;
using UnityEngine;

namespace Night
{
	// 迪菲爾: 拿武器的頭目, 像英雄一樣有武器模型與刀光, 攻擊框可沿著刀身 (刀頭到刀尾)
	public class Dephil : StageActObj
	{
		const int WEAPON_OFFSET = 0;

		public WeaponTrail weaponTrail = new WeaponTrail();
		public EquipMesh equipMesh = new EquipMesh();
		Equipments equipments = new Equipments(new ItemBag(false));

		public Dephil()
		{
			bBoss = true;
			bBeginBattle = false;

			defZ = 0.5f;

			filePathName = "Character/Dephil";

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.SOFT;

			bDisableFarCamera = true;
			bUseInput = false;

			bNoWriteEditor = false;
			bNoAutoRelease = false;

			mRecordMode = RecordMode.NORMAL;

			selfCollideBit = BIT.IDX.MONSTER;
			targetCollideBit = BIT.IDX.OVERLAP_INTERACTIVE | BIT.IDX.OVERLAP_ACTIVE;
			attackTargetFlag = Talribex.ActSystem.AEInfo.TARGET_FLAG_ENEMY;

			queryUnitAttr(false);
			queryActiveOverlapGroup();
			queryPassiveOverlap((int)BIT.IDX.OVERLAP_ACTIVE);

			addAIGraph(new DephilAI());
		}

		public override void onEnterStage(Stage stage)
		{
			base.onEnterStage(stage);
			bDisableFarCamera = true;
			equipMesh.reloadWeapon(actSys, aniObj, equipments);
			equipMesh.restartWeaponEffect(equipments, WEAPON_OFFSET);
			weaponTrail.onChangeWeapon(this);
		}

		public override void beginBattle()
		{
			base.beginBattle();
			bBeginBattle = true;
			Game.theOne.gameUI.openBossWnd(this);
		}

		public override bool onDeadNow()
		{
			base.onDeadNow();
			actSys.startAct("死亡");
			enableAI(false);
			Game.theOne.gameUI.closeBossWnd();
			Talribex.Script.ScriptVM.shareVT.setVar("作戰中", false);
			return true;
		}

		// 刀頭與刀尾 (攻擊框沿刀身時用)
		public void getWeaponLine(out GameObject goHead, out GameObject goTail)
		{
			equipMesh.getWeaponLine(out goHead, out goTail, WEAPON_OFFSET);
		}

		static int[] vBlockObjID = new int[] { SID.MINION_A, SID.HERO, SID.HEAVY_KNIGHT };

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			// Until beginBattle sets the flag, the AI is switched off again on every afterWork
			// call, so the boss stays idle before the fight.
			if (!bBeginBattle)
			{
				enableAI(false);
			}
			// The weapon trail and its attack overlaps are only updated while an act is running.
			if (actSys.curAct != null)
			{
				weaponTrail.work(this, aniObj, activeOverlapGroup, info, false);
			}

			doSoftBlockX(vBlockObjID, info);
		}
	}
}
