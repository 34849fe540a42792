/*
 * A short-lived fire area. It spawns a burn effect at a position and uses that effect's
 * BoxCollider2D as its hit rectangle. For BURN_TIME seconds it applies burn damage, reduced by
 * fire resistance, to monsters whose rect overlaps it. It adds itself to ExtObjMan on
 * construction. work advances its clock, isEnd reports when the clock has run out, and release
 * fades the effect.
 */
using UnityEngine;
using Talribex.Time;
using Talribex.Geometry;
using Talribex.Effect;
using Talribex.AI;

namespace Night
{
    public class BurnCell : ExtObj
    {
        private Clock lifeClock = new Clock(BURN_TIME);
        private int dmg = 5;

        private const float BURN_TIME = 1.0f;
        private EffectInfo burnEffectInfo;
        private Talribex.Geometry.Rect burnRect;

        public BurnCell(int _dmg, Point initPos, EffectInfo preloadEffectInfo)
        {
            dmg = _dmg;
            ExtObjMan.theOne.add(this);
            lifeClock.restart();
            preloadEffectInfo.maxEmitTime = BURN_TIME;
            // maxEmitTime is set on the passed-in info before the effect is added, so the effect
            // stops emitting when the burn ends.
            burnEffectInfo = EffectMan.AddEffectInternal(preloadEffectInfo);
            burnEffectInfo.setPosition(initPos);
            BoxCollider2D box2d = burnEffectInfo.goEffect.GetComponent<BoxCollider2D>();
            // The rectangle is read only once, here. The burn area therefore stays where the
            // effect was first placed.
            burnRect = new Talribex.Geometry.Rect(box2d);
        }

        public override bool isEnd()
        {
            return lifeClock.bEnd;
        }

        public override void work(float timePass)
        {
            lifeClock.work(timePass);
            // The clock advances before the check, so no damage is applied on the frame it runs
            // out.
            if (lifeClock.bEnd) return;
            Game.theOne.curStage.doObjList(Hero.vMonsterID,
            _fnObjInRect);
        }

        public override void release()
        {
            if (burnEffectInfo != null)
            {
                burnEffectInfo.beginFade();
                // Clearing the reference stops a second release from fading the same effect again.
                burnEffectInfo = null;
            }
        }

        public bool _fnObjInRect(Talribex.SideScroller.StageObj _so)
        {
            if (!ItemSpell.CheckCanHitTarget(Game.theOne.curStage.getMainObj(),
                _so))
                return false;
            StageObj so = _so as StageObj;
            // Only targets that pass CheckCanHitTarget against the main object and overlap the
            // fixed burn rectangle get a burn effect.
            if (so.rect.isOverlap(burnRect))
            {
                int _hurtDamage = ItemSpell.calcElementResistInt(
                    so as StageActObj,
                    dmg,
                    ItemNight.ELEMENT.FIRE);
                so.addBurnEffect(_hurtDamage);

                return true;
            }
            return false;
        }
    }
}
