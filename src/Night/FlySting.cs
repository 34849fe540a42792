/*
 * Throws a free-falling projectile at the hero that deletes itself on its first hit or when its
 * life clock runs out.
 */
using Talribex.SideScroller;
using Talribex.Geometry;
using Talribex.ActSystem;

namespace Night
{
    public class FlySting: FlyObj
    {
        public FlySting()
        {
            vTargetTypeID = new int[] { SID.HERO };
            defZ = -4.0f;
            mRecordMode = RecordMode.BLUE;

            targetCollideBit = 0x04 + 0x01;
            bNoWriteEditor = true;
            bFaceRight = true;
        }

        public void init(StageObj attackerSO, Point initPos, Point initForce)
        {
            setPos(initPos);
            lifeClock.restart();

            // Facing follows the sign of the initial x force.
            bFaceRight = (initForce.x > 0);
            initFreeFall(attackerSO, "Obj/Arrow/SkeletonArrow", "Obj/Arrow/SkeletonArrow_explode", initPos, initForce);
            enableHeadDir("obj");
        }

        public bool fnObjInRect(StageObj so)
        {
            // Dead or dodging act objects never count as inside. The test rectangle is this
            // object's rect with its bottom reduced by size.y.
            if (so is StageActObj)
            {
                StageActObj sao = (StageActObj)so;

                if (sao.unitAttr.bDead == true)
                    return false;
                if (sao.actSys.isDodge() == true)
                    return false;
            }

            Rect rc = this.rect;
            rc.bottom = rc.bottom - size.y;

            if (so.rect.isOverlap(rc))
                return true;
            return false;
        }
        public override bool onHitTarget(StageObj so)
        {
            if (so is Hero)
            {
                // Damage is 30 reduced by the hero's total defence rate and truncated: a rate of
                // 0.25 gives 30 × 0.75 = 22.5, which becomes 22. HP is only taken when
                // bNoHeroDeath is false, but the hit reaction always plays.
                int dmg = (int)(30 * (1.0f - ((Hero)so).getTotalDEFRate(true)));
                if (Hero.bNoHeroDeath == false)
                {
                    so.unitAttr.HP.add(-dmg);
                }

                ((Hero)so)._beHitHero(this, 0, AE_Overlap.HURT.NORMAL_BACK, new Point(1, 0), 99.99f, 0, true);
            }
            // Any hit target, hero or not, ends the sting.
            bNeedDelete = true;
            return true;
        }
        public override void onTimeUp(StageInfo info)
        {
            bNeedDelete = true;
        }
        public override void preWork(StageInfo info)
        {
            base.preWork(info);
        }
        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
        }
    }
}
