/*
 * An ice pillar that deals one round of ice damage during a short window after it appears, then
 * removes itself when lifeClock runs out. init copies a pillar effect and takes its BoxCollider2D
 * children as hurt boxes. preWork advances curTime, and afterWork calls doHurtTarget before
 * ticking the lifetime. doHurtTarget queries each hurt box for objects of the target SIDs, with
 * OBJ_FILTER skipping anything already hit or not hittable, and the hero gets extra hurt and slow
 * handling.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Talribex;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Time;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
	public class IcePillar : StageObj
	{
		

        EffectInfo effectInfo;

		/// <summary>
		/// Hurt window in seconds of curTime, inclusive at both ends: 0.001 to 0.2.
		/// </summary>
		float hurtTimeBegin = 0.001f;
		float hurtTimeEnd = 0.2f;

        BoxCollider2D[] vHurtBox;

		float curTime = 0;

		Clock lifeClock = new Clock(1.3f);
	
		bool bHurtTarget = false;

		List<StageObj> vHitSo = new List<StageObj>();

		OBJ_FILTER objFilter = new OBJ_FILTER();

	
        Hero hero;

        int dmg;
        int[] vTargetSID;

		public IcePillar()
		{
			bCheckPlatform = false;

			gravityScale = 0;

			defZ = -4;

			this.mRecordMode = RecordMode.BLUE;

			this.selfCollideBit = ActCollideSystem.NONE;
			this.targetCollideBit = 5;
            this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;

			this.bNoWriteEditor = true;

			this.bFaceRight = true;

			aniObj.show(true);
		}

        StageObj attackerSO;
		private void doHurtTarget()
		{
			// Once any target has been hit, later frames do nothing. In the frame of the first hit
			// every hurt box is still checked, and vHitSo keeps a target that overlaps several
			// boxes from being hit more than once.
			if (bHurtTarget) return;
            if (curTime < hurtTimeBegin) return;
			if (curTime > hurtTimeEnd) return;               

			for (int i = 0; i < vHurtBox.Length; i ++)
			{
				Rect _rect = new Rect(vHurtBox[i]);
				
                objFilter.set(vHitSo, attackerSO);
				List<StageObj> vNewHitSo = Game.theOne.curStage.getObjListInRect(vTargetSID, _rect, objFilter);
				for (int n = 0; n < vNewHitSo.Count; n++)
				{				
					this.vHitSo.Add(vNewHitSo[n]);

					bHurtTarget = true;

                    StageActObj _targetSO = vNewHitSo[n] as StageActObj;                   

                    // The base dmg is reduced by the target's ice resistance before it is
                    // subtracted and shown.
                    int finalDmg = _targetSO.getResistDmg(dmg, ItemNight.ELEMENT.ICE);

                    _targetSO.unitAttr.HP.add(-finalDmg);

                    if (_targetSO is Hero)
                    {
                        // With Hero.bNoHeroDeath set, a hero brought to zero HP or below is
                        // refilled to full instead.
                        if (Hero.bNoHeroDeath && hero.unitAttr.HP.cur <= 0)
                        {
                            hero.unitAttr.HP.full();
                        }

                       hero.startActHurt(10, 0, true, AE_Overlap.HURT.NORMAL_BACK);

                        _targetSO.addIceSlow();
                    }

                    _targetSO._beHitAI(hero, AE_Overlap.HURT.NORMAL_BACK, new Point(10, 10), 1.0f, 30);
                    _targetSO.showDamageInfo(finalDmg);
                }
			}

		}	

        public class OBJ_FILTER : Stage.OBJ_FILTER
        {
            List<StageObj> vHitSo;
            StageObj attackerSO;

            public void set(List<StageObj> _vHitSo, StageObj _attackerSO)
            {
                this.vHitSo = _vHitSo;
                this.attackerSO = _attackerSO;
            }

            /// <summary>
            /// Accepts an object only if ItemSpell.CheckCanHitTarget allows it and it is not
            /// already in vHitSo. The list is the pillar's own list, held by reference, so hits
            /// added by doHurtTarget count in later queries.
            /// </summary>
            public override bool func(StageObj so)
            {
                if (!ItemSpell.CheckCanHitTarget(attackerSO, so))
                {
                    return false;
                }

                for (int i = 0; i < vHitSo.Count; i++)
                {
                    if (vHitSo[i] == so)
                    {
                        return false;
                    }
                }

                return true;                
            }
        }

        public void init(float rockTIme, Point initPos, EffectInfo preloadEffectInfo, Point useSize, int[] _vTargetSID, int _dmg)
		{

            lifeClock.setMax(rockTIme);
            lifeClock.restart();

            dmg = _dmg;
            vTargetSID = _vTargetSID;          

			setPos(initPos);

            // The shared template's emit time is overwritten before copying, so the effect stops
            // emitting half a second before the pillar expires. Example: rockTIme 5 gives 4.5.
            preloadEffectInfo.maxEmitTime = rockTIme - 0.5f;
            effectInfo = EffectMan.AddEffectInternal(preloadEffectInfo);
            effectInfo.setPosition(initPos);
            // The hurt boxes come from the copied effect, so their shape and count follow that
            // effect's prefab.
            vHurtBox = effectInfo.goEffect.GetComponentsInChildren<BoxCollider2D>();

            hero = Game.theOne.curStage.getMainObj() as Hero;

			setSize(useSize.x , useSize.y);            
		}

        public void init(Point initPos, int[] _vTargetSID, int _dmg, float rockTime)
        {
            // Random.Range with int bounds excludes the upper bound, so i is a valid index into
            // the pillar template array. The pillar size is fixed at 2.5 by 10.
            int i = UnityEngine.Random.Range(0, ItemSpell423.vPreloadPillarEffectInfo.Length);
            init(rockTime, initPos, ItemSpell423.vPreloadPillarEffectInfo[i], new Point(2.5f, 10), _vTargetSID, _dmg);
        }

		public override void preWork(StageInfo info)
		{
			base.preWork(info);

			// curTime is advanced before afterWork runs doHurtTarget, so the first check already
			// includes the first frame's time.
			curTime += info.timeInfo.timePass;
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

			doHurtTarget();

			lifeClock.work(info.timeInfo.timePass);
			if (lifeClock.bEnd)
			{
				bNeedDelete = true;
				return;
			}
		}

	}
}
