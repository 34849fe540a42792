/*
 * Implements a falling ice block tied to one hero. Init stores the hero, places the cube, builds
 * three shared effect infos on first use and loads the animation; it must run before the first
 * afterWork. While falling, touching a non-dodging hero damages and slows them and explodes the
 * cube. Landing on another ice cube explodes both; otherwise the cube switches to ground mode and
 * registers a physics block. Hero hits lower its hp by the hero's attack, and exploding at zero or
 * below marks it for deletion and removes the block, as release also does.
 */
using UnityEngine;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Physic;
using Talribex.Effect;
using Talribex.Time;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    // 冰雹
    public class IceCube : StageObj
    {

        //==================================================================
        // preload
        static EffectInfo preloadExplodeEffectInfo;
        /// <summary>
        /// Shared by all cubes, created by the first Init that finds them null, and never cleared
        /// here.
        /// </summary>
        static EffectInfo preloadHitEffectInfo;
        static EffectInfo preloadDustEffectInfo;

        enum MODE
        {
            FALL,
            GROUND
        }

        /// <summary>
        /// The default 0 is FALL, the first enum member, so a new cube starts falling.
        /// </summary>
        MODE mode = 0;
        /// <summary>
        /// Set once the hero is damaged, so the overlap branch in workFall cannot hit the hero a
        /// second time.
        /// </summary>
        bool bHitHero = false;

        //==================================================================
        //==================================================================
        public IceCube()
            : base()
        {
            defZ = -4f;
            softBlock = PhysicObj.SOFT_BLOCK.NO;
            mRecordMode = RecordMode.BLUE;
            // Collides with no bits itself but targets every hero object bit.
            selfCollideBit = HIT_MAP_BIT.NO_BIT;
            targetCollideBit = HIT_MAP_BIT.HERO_OBJ_ALL_BIT;
            queryPassiveOverlap(4);

            bNoWriteEditor = true;
            bFaceRight = true;

            aniObj.show(true);

            // Gravity 1 makes the cube fall, and bOnGroundOrObj then signals the landing to
            // workFall.
            gravityScale = 1;


        }

        //==================================================================
        //==================================================================
        public void Init(Point initPos, Hero _hero)
        {
            // workFall and onHitByHero both dereference hero, so Init must be called before the
            // cube's first afterWork or hit.
            hero = _hero;

            setPos(initPos);

            // Each effect info is built once for all cubes and pre-creates its game object; later
            // Inits reuse it.
            if (preloadExplodeEffectInfo == null)
            {
                preloadExplodeEffectInfo = new EffectInfo();
                preloadExplodeEffectInfo.effectPathName = "Effect/Enemies/Princess/Princess_Ice Cube_Explode";
                preloadExplodeEffectInfo.maxEmitTime = 1.5f;
                preloadExplodeEffectInfo.maxLeftTime = 3f;
                preloadExplodeEffectInfo.localZ = -2f;
                preloadExplodeEffectInfo.preCreateFreeGameObject();
            }

            if (preloadHitEffectInfo == null)
            {
                preloadHitEffectInfo = new EffectInfo();
                preloadHitEffectInfo.effectPathName = "Effect/DmgEffects/Ice_Big";
                preloadHitEffectInfo.maxEmitTime = 1.5f;
                preloadHitEffectInfo.maxLeftTime = 3f;
                preloadHitEffectInfo.localZ = -2f;
                preloadHitEffectInfo.preCreateFreeGameObject();
            }


            if (preloadDustEffectInfo == null)
            {
                preloadDustEffectInfo = new EffectInfo();
                preloadDustEffectInfo.effectPathName = "Effect/Enemies/Princess/Princess_Ice_cube_dust";
                preloadDustEffectInfo.maxEmitTime = 1.5f;
                preloadDustEffectInfo.maxLeftTime = 3f;
                preloadDustEffectInfo.localZ = -2f;
                preloadDustEffectInfo.preCreateFreeGameObject();
            }


            // The animation prefab is loaded on every Init, not cached like the effects.
            UnityEngine.Object o = AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.EFFECT, "Effect/Enemies/Princess/Princess_Ice Cube");
            loadAniPrefab(o);



            aniObj.show(true);

        }

        //==================================================================
        public void checkHitByArrow(Line hitLine)
        {
            // A hit counts when the arrow's line overlaps the cube's rect.
            if (rect.isOverlap(hitLine))
            {
                onHitByHero();
            }
        }

        //==================================================================
        public void onHitByHero()
        {
            // Each hit removes the hero's current attack, truncated to int. Example: with ATK
            // 35.9, hp goes 100, 65, 30, -5, so the third hit explodes the cube.
            this.hp -= (int)this.hero.getCurTotalATK();

            EffectInfo hitEffectInfo = EffectMan.AddEffectInternal(preloadHitEffectInfo);

            Point pos = this.pos;
            // The effect is raised by half the cube's height from pos.
            pos.y += this.size.y / 2f;
            hitEffectInfo.setPosition(pos);

            if (this.hp <= 0)
            {
                this.doExplode();
            }
        }

        /// <summary>
        /// Any passive overlap counts as a hero hit. The attack data passed in is not read; damage
        /// comes from the hero's ATK.
        /// </summary>
        public override void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj)
        {
            this.onHitByHero();
        }

        //==================================================================
        //==================================================================
        private void doExplode()
        {

            EffectInfo effectInfo = EffectMan.AddEffectInternal(preloadExplodeEffectInfo);

            Point pos = this.pos;
            pos.y += this.size.y / 2f;
            effectInfo.setPosition(pos);

            // Deletion is only flagged here, but the ground block is removed at once rather than
            // waiting for release.
            this.bNeedDelete = true;

            if (this.lineGroup != null)
            {
                Game.theOne.curStage.physicMan.delExtLine(this.lineGroup);
                this.lineGroup = null;
            }
        }

        //==================================================================
        //==================================================================
        private void workFall(StageInfo info)
        {
            TimeInfo timeInfo = info.timeInfo;

            // 找到Hero的話
            if ((this.bHitHero == false) &&
                (this.hero.actSys.isDodge() == false) &&
                (this.rect.isOverlap(this.hero.rect) == true))
            {

                aniObj.getUnityGO().GetComponent<DamageCom>().applyHit(this.hero);
                this.bHitHero = true;
                this.hero.addIceSlow();

                this.doExplode();
            }

            // 落到地面的話
            if (this.bOnGroundOrObj == true)
            {
                // Checks a band under the cube, with top = bottom - 0.1 and then bottom = bottom -
                // 1. Example: a bottom at 5 gives a band from 4 to 4.9.
                Rect checkRect = this.rect;
                checkRect.top = checkRect.bottom - 0.1f;
                checkRect.bottom -= 1;


                // Landing on another ice cube destroys both and skips turning into ground.
                IceCube ice = info.stage.getObjInRect(new int[] { SID.ICE_CUBE }, checkRect) as IceCube;
                if (ice != null)
                {
                    ice.doExplode();
                    this.doExplode();
                    return;
                }

                this.mode = MODE.GROUND;
                // The block's line group is kept so that doExplode and release can remove it from
                // the physics manager.
                this.lineGroup = info.stage.physicMan.addExtBlock(this.rect, true, true, true, false);

                EffectInfo effectInfo = EffectMan.AddEffectInternal(preloadDustEffectInfo);
                // Unlike the hit and explode effects, the dust is placed at pos without the
                // half-height lift.
                effectInfo.setPosition(pos);

            }
        }

        //==================================================================
        //==================================================================
        private void workGround(StageInfo info)
        {
        }

        //==================================================================
        //==================================================================
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            // 不會動的座標修正
            this.doSoftBlockX(vBlockObjID, info);

            if (this.mode == MODE.FALL)
            {
                this.workFall(info);
            }
            else if (this.mode == MODE.GROUND)
            {
                this.workGround(info);
            }
        }

        //==================================================================
        //==================================================================
        public override void release()
        {
            base.release();

            if (this.lineGroup != null)
            {
                // Removal is skipped when Game.theOne is null, but lineGroup is cleared either
                // way.
                if (Game.theOne != null)
                    Game.theOne.curStage.physicMan.delExtLine(this.lineGroup);

                this.lineGroup = null;
            }
        }

        //==================================================================
        //==================================================================
        public static int[] vBlockObjID = { SID.HERO, SID.ICE_CUBE };

        LineGroup lineGroup;
        /// <summary>
        /// Starting hit points, lowered only by onHitByHero.
        /// </summary>
        int hp = 100;
        Hero hero;

    } // CLASS END
}
