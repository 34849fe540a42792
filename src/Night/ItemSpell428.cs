/*
 * Implements spell 428: on cast it charges MP and fires six light balls outward in a ring from a
 * point in front of the hero. Each LightBall registers with ExtObjMan, moves its effect toward its
 * target on every frame and scans monsters through fnCheckHitObj. A ball damages each target at
 * most once. The spell builds two preload effects in its constructor and passes both to every
 * ball, so all balls share them.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.AI;
using Talribex.ActSystem;
using Talribex.Time;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    public class LightBall : ExtObj
    {
        Talribex.Effect.EffectInfo hitPreloadEffectInfo;
        Talribex.Effect.EffectInfo ballEffectInfo;
        BoxCollider2D box2D;
        Point curPos;
        Point targetPos;
        bool bEnd;
        /// <summary>
        /// Actors this ball has already damaged; fnCheckHitObj skips them so that one ball hits
        /// each target only once.
        /// </summary>
        List<StageActObj> vHitObj = new List<StageActObj>();
        /// <summary>
        /// Upper bound on the ball's life, even if it never reaches targetPos.
        /// </summary>
        Clock lifeClock = new Clock(5f);
        int dmg = 10;
        bool bInitFaceRight;
        public LightBall( Point initPos, Point _targetPos, int _dmg, EffectInfo ballPreloadEffectInfo, EffectInfo _hitPreloadEffectInfo )
        {
            ExtObjMan.theOne.add( this );
            this.hitPreloadEffectInfo = _hitPreloadEffectInfo;

            curPos = initPos;
            targetPos = _targetPos;
            // Fixed at spawn from the direction of travel, then compared with each target's facing
            // to pick the hit side.
            bInitFaceRight = targetPos.x > curPos.x;
            dmg = _dmg;

            ballPreloadEffectInfo.setPosition( initPos );
            this.ballEffectInfo = EffectMan.AddEffectInternal( ballPreloadEffectInfo );

            // Taken from the added effect instance and turned into a fresh Rect on every check.
            box2D = ballEffectInfo.goEffect.GetComponent<BoxCollider2D>();

            curPos = initPos;
        }

        public override bool isEnd()
        {
            return bEnd;
        }

        public bool fnCheckHitObj( StageObj so )
        {
            if (ItemSpell.CheckCanHitTarget(Game.theOne.curStage.getMainObj(), so) == false) return false;
            if (so is StageActObj == false) return false;
            StageActObj obj = so as StageActObj;

            for( int i=0; i<vHitObj.Count; i++ )
            {
                if( vHitObj[i] == so ) return false;
            }

            Rect ballRect = new Rect( box2D );
            Rect objRect = so.rect;
            objRect.shrink( 0.8f );
            // True when the target faces against the ball's direction of travel; it is passed as
            // the last argument of _beHitAI.
            bool bAttackBack = (so.bFaceRight == bInitFaceRight) ? false : true;
            Point hitForce = new Point( 2.5f, 0f );

            if( ballRect.isOverlap( objRect ) )
            {
                bool bExtraEnergy = false;
                AE_Overlap info = new AE_Overlap();
                int value = dmg;
                int lastDmg = value;
                // The same dmg value is given both as the damage and as the last damage, and that
                // value is also the gate passed to _beHitAI.
                obj.onOverlapDamageAI_Arrow(value, lastDmg, false, info, obj, AE_Overlap.HURT.NORMAL_BACK, ref bExtraEnergy);
                // A target killed by this hit goes straight to its death state instead of playing
                // the hit reaction.
                if (obj.unitAttr.bDead)
                    obj.startAI("死亡");
                else
                    obj._beHitAI(null, AE_Overlap.HURT.NORMAL_BACK, 
                        hitForce, 0f, lastDmg, bAttackBack);
                hitPreloadEffectInfo.setPosition(curPos);
                EffectMan.AddEffectInternal(hitPreloadEffectInfo);
                // Recorded even if the target died, so it is never processed twice.
                vHitObj.Add(obj);
            }

            return true;
        }

        public override void work( float timePass )
        {
            // moveTo steps 20 units per second and its result marks arrival. A ball on the 50-unit
            // ring arrives after 2.5 seconds, well inside its 5-second life.
            if( bEnd == false )
                bEnd = curPos.moveTo( targetPos, timePass * 20 );

            ballEffectInfo.setPosition( curPos );

            lifeClock.work( timePass );
            if (lifeClock.bEnd ) 
                bEnd = true;

            if (bEnd)
                ballEffectInfo.beginFade(0.2f);

            // Hit checks still run on the frame the ball ends.
            Game.theOne.curStage.doObjList(Hero.vMonsterID, fnCheckHitObj );
        }

        public override void release()
        {
            ballEffectInfo.beginFade();
        }
    }
    public class ItemSpell428 : ItemSpell
    {
        public EffectInfo       ballPreloadEffectInfo;
        public EffectInfo       hitPreloadEffectInfo;
        public EffectInfo       effectInfo;
        public ItemSpell428():
            base(428)
        {
            this.ballPreloadEffectInfo = new EffectInfo();
            ballPreloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_428_A";
            ballPreloadEffectInfo.maxEmitTime = 999.0f;
            ballPreloadEffectInfo.maxLeftTime = 0.1f;
            ballPreloadEffectInfo.preCreateFreeGameObject();

            this.hitPreloadEffectInfo = new EffectInfo();
            hitPreloadEffectInfo.effectPathName = "Effect/Hero/Spells/ITEM_428_B";
            hitPreloadEffectInfo.maxEmitTime = 3f;
            hitPreloadEffectInfo.maxLeftTime = 2;
            hitPreloadEffectInfo.preCreateFreeGameObject();
        }
        public override int getCostMP()
        {
            return FormulaTable.theOne.spell428_CostMP;
        }
        public override void updateMaxCooldown()
        {
            cooldown.setMax(FormulaTable.theOne.spell428_CoolDown / hero._getTotalSpellCooldownRegenRate());
        }
        public override bool restart(Talribex.Item.ItemSlot slot)
        {
            if( base.restart( slot ) == false ) return false;

            hero.unitAttr.MP.add( -getCostMP() );
           
            int dmg = calcDmgPower(FormulaTable.theOne.spell428_BaseDmg);

            // Final damage is the base from calcDmgPower times the level rate, truncated to an
            // int; for example, 50 × 1.3 = 65.
            float atkPowerRate = getLevelTableFloat(FormulaTable.theOne.vSpell428_LevelPower, FormulaTable.theOne.vSpell428_DmgRate);
            dmg = (int)(dmg * atkPowerRate);

            // Balls start 3 units ahead of the hero's center in the facing direction and 2 units
            // up.
            Point startPos = hero.centerPos;
            if (hero.bFaceRight)
                startPos.x += 3f;
            else
                startPos.x -= 3f;
            startPos.y += 2f;

            for (int i=0;i< 6;i++)
            {
                // Six balls go out at 0°, 60° and so on up to 300°, each aimed 50 units out; i = 1
                // gives 60° and a target at (+25, +43.3) from the start.
                float radian = Talribex.Math.degreeToRad(60 * i);
                Point targetPos = startPos;
                targetPos.x += 50f * Mathf.Cos(radian);
                targetPos.y += 50f * Mathf.Sin(radian);
                new LightBall(startPos, targetPos, dmg, ballPreloadEffectInfo, hitPreloadEffectInfo);
            }

            return true;
        }
        public override void preWork()
        {
        }
        public override void afterWork()
        {
        }
        public override void onChangeStage()
        {
        }
    }
}
