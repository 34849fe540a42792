/*
 * A flying ice projectile that speeds up along a fixed direction, damages each valid target it
 * overlaps once, and on landing deletes itself and spawns an IcePillar with the same targets,
 * damage and rockTime. init sets it up after construction. Each frame preWork moves it, then
 * afterWork runs the hit check and the landing check for the current mode. The hit list vHitSo is
 * shared by reference with the nested filter, so targets already struck drop out of later queries.
 */
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using UnityEngine;

namespace Night
{
    public class IceSpear : StageObj
    {
        /// <summary>
        /// Query filter for getObjListInRect. set must be called before each query so func sees the
        /// current hit list and attacker.
        /// </summary>
        public class OBJ_FILTER : Stage.OBJ_FILTER
        {
            System.Collections.Generic.List<Talribex.SideScroller.StageObj> vHitSo;
            Talribex.SideScroller.StageObj attackerSO;
        
            public void set(System.Collections.Generic.List<Talribex.SideScroller.StageObj> _vHitSo, Talribex.SideScroller.StageObj _attackerSO)
            {
                vHitSo = _vHitSo;
                attackerSO = _attackerSO;
            }

            /// <summary>
            /// Rejects targets that CheckCanHitTarget refuses for the attacker, and any object
            /// already in vHitSo by reference. Everything else passes.
            /// </summary>
            public override bool func(Talribex.SideScroller.StageObj so)
            {
                if (!ItemSpell.CheckCanHitTarget(attackerSO, so))
                    return false;

                for (int i = 0; i < vHitSo.Count; i++)
                {
                    if (vHitSo[i] == so)
                        return false;
                }

                return true;
            }
        }

        enum MODE
        {
            FLY,
            GROUND,
        }

        MODE mode;

        /// <summary>
        /// Defaults that init overwrites. rockTime is only handed on to the spawned IcePillar.
        /// </summary>
        float rockTime = 4;
        int dmg = 30;
        Hero hero;
        /// <summary>
        /// Every object struck so far. It only grows, so each target takes damage at most once per
        /// spear.
        /// </summary>
        System.Collections.Generic.List<Talribex.SideScroller.StageObj> vHitSo = new System.Collections.Generic.List<Talribex.SideScroller.StageObj>();
        OBJ_FILTER objFilter = new OBJ_FILTER();

        LineGroup lineGroup;

        Point moveDir;
        float curSpeed;
        float curTime;

        int[] vTargetSID;

        Talribex.SideScroller.StageObj attackerSO;

        public IceSpear()
        {
            defZ = -4f;
            softBlock = PhysicObj.SOFT_BLOCK.NO;
            mRecordMode = RecordMode.BLUE;
            // With gravityScale 0 below, the spear moves only by the shifts added in preWork.
            selfCollideBit = 0;
            targetCollideBit = 5;
            queryPassiveOverlap(4);// bit2:主角攻擊判定

            bNoWriteEditor = true;
            bFaceRight = true;
            aniObj.show(true);
            gravityScale = 0;
        }

        /// <summary>
        /// moveRad is in radians and sets the travel direction, while showDegree only rotates the
        /// visual. Example: moveRad 0 gives moveDir (1,0) and faces right. A leftward or straight
        /// vertical direction (x &lt;= 0) leaves bInitFaceRight false.
        /// </summary>
        public void init(Talribex.SideScroller.StageObj _attackerSO, Point initPos, float showDegree, float moveRad, int[] _vTargetSID, int _dmg, float _rockTime)
        {
            attackerSO = _attackerSO;
            vTargetSID = _vTargetSID;
            rockTime = _rockTime;
            dmg = _dmg;
            moveDir = new Point(Mathf.Cos(moveRad), Mathf.Sin(moveRad));

            bInitFaceRight = moveDir.x > 0;

            aniObj.setExtRotateZ(showDegree);
            setPos(initPos);

            // The main stage object cast to Hero. It receives the ice slow and is credited as the
            // attacker when monsters are hit.
            hero = Game.theOne.curStage.getMainObj() as Hero;


            var refAsset = AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.EFFECT, "Effect/Enemies/Princess/Princess_Ice Spike");
            loadAniPrefab(refAsset);
            aniObj.show(true);
        }

        /// <summary>
        /// Valid overlapping targets are recorded before the dodge test, so a hero who dodges this
        /// spear can still never be hit by it later.
        /// </summary>
        void workFly(Talribex.SideScroller.StageInfo info)
        {
            float timePass = info.timeInfo.timePass;

            objFilter.set(vHitSo, attackerSO);
            System.Collections.Generic.List<StageObj> vTargetSo = info.stage.getObjListInRect(vTargetSID, rect, objFilter);

            for (int i = 0; i < vTargetSo.Count; i++)
            {
                Talribex.SideScroller.StageObj soTarget = vTargetSo[i];
                vHitSo.Add(vTargetSo[i]);

                StageActObj target = soTarget as StageActObj;
                bool bExcute = true;
                if (target is Hero && ((Hero)target).actSys.isDodge())
                    bExcute = false;

                if (bExcute)
                {
                    // A front hit happens when the target faces against the spear's initial
                    // facing. Example: spear flying right (true) and target facing left (false)
                    // gives true.
                    bool bActObjFrontAttack = target.bFaceRight != bInitFaceRight;
                    Point force = new Point(5, 0);
                    // Damage is reduced by the target's ice resistance. This resisted value drives
                    // HP loss, the hit reaction and the number shown.
                    int dmgGate = target.getResistDmg(dmg, ItemNight.ELEMENT.ICE);

                    if (target is Hero)
                    {
                        int dealDmg = dmgGate;
                        // For the hero, HP is subtracted directly first, then dmgHP_Hero and the
                        // hit reaction receive the same amount.
                        target.unitAttr.HP.add(-dmgGate);
                        target.dmgHP_Hero(dmgGate, StageObj.LOST_HP.HIT, dealDmg, true);

                        target._beHitHero(null, 0, Talribex.ActSystem.AE_Overlap.HURT.NORMAL_BACK, force, 0, dealDmg, bActObjFrontAttack);
                        hero.addIceSlow();
                        target.showDamageInfo(dmgGate);
                    }
                    else
                    {
                        target.dmgHP_Monster(dmgGate, StageObj.LOST_HP.HIT, 0);
                        target._beHitAI(hero, Talribex.ActSystem.AE_Overlap.HURT.NORMAL_BACK, force, 0, dmgGate, bActObjFrontAttack);
                        target.showDamageInfo(dmgGate);
                    }

                }
            }
            // Landing is checked after the hits, so a target overlapped on the landing frame is
            // still damaged. The pillar spawns at the landing position with size (1.6, 5).
            if (bOnGroundOrObj)
            {
                mode = MODE.GROUND;
                bNeedDelete = true;
                IcePillar pillar = info.stage.createObj(SID.ICE_PILLAR) as IcePillar;
                pillar.init(rockTime, pos, ItemSpell423.preloadPillarInfo, new Point(1.6f, 5), vTargetSID, dmg);
            }
        }

        void workGround(Talribex.SideScroller.StageInfo info)
        {

        }

        public override void preWork(Talribex.SideScroller.StageInfo info)
        {
            base.preWork(info);

            if (mode == MODE.FLY)
            {
                // Speed grows with the cube of flight time, 8*t^3: t=0.5 gives 1, t=1 gives 8,
                // t=1.5 gives 27. curTime only advances while flying.
                curTime += info.timeInfo.timePass;
                curSpeed = curTime * curTime * curTime * 8f;
                Point _moveDir = moveDir;
                // The direction, normalized with curSpeed, becomes this frame's extra shift.
                _moveDir.normalize(curSpeed);
                addExtShift(_moveDir);
            }
        }

        /// <summary>
        /// Movement happens in preWork, so hits here use the position after this frame's shift.
        /// </summary>
        public override void afterWork(Talribex.SideScroller.StageInfo info)
        {
            base.afterWork(info);
            if (mode == MODE.FLY)
            {
                workFly(info);
            }
            else if (mode == MODE.GROUND)
            {
                workGround(info);
            }
        }

        /// <summary>
        /// Removes the extra line group from stage physics only when one exists and Game.theOne is
        /// set. It then clears the reference, so a second release does nothing here.
        /// </summary>
        public override void release()
        {
            base.release();
            if (lineGroup != null)
            {
                if (Game.theOne != null)
                    Game.theOne.curStage.physicMan.delExtLine(lineGroup);
                lineGroup = null;
            }
        }
    }
}
