/*
 * A spinning bone thrown at monsters. It bounces for three seconds, losing 40% of its force on
 * each ground bounce, and passes through walls. Each monster is damaged at most once, which
 * vHitObj tracks. onHitTarget returns false, so FlyObj never deletes the bone on a hit. It ends
 * only when onTimeUp marks it for deletion, or through FlyObj's passive overlap or terrain checks.
 */
using System.Collections.Generic;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.SideScroller;
using Talribex.Physic;
using Talribex.Time;

namespace Night
{

    public class FlyBone : FlyObj
    {
        /// <summary>
        /// Monsters already struck by this bone. They are looked up so repeat contacts on later
        /// frames deal no damage.
        /// </summary>
        List<StageActObj> vHitObj = new List<StageActObj>();

        int dmg = 20;
        int atkHurtGate = 20;
        public FlyBone()
        {
            bPassWall = true;
            bDisableFarCamera = true;
            bCheckPlatform = false;
            bStopXIfHitWallObj = false;
            // Only monster types are searched as targets.
            vTargetTypeID = Hero.vMonsterID;
            defZ = -4;
            mRecordMode = StageObj.RecordMode.BLUE;
            selfCollideBit = 0;
            targetCollideBit = 0;
            softBlock = SOFT_BLOCK.NO;

            bNoWriteEditor = true;
            bFaceRight = true;
        }

        public void init(Talribex.SideScroller.StageObj attackerSO,
            int _dmg,
            int _atkHurtGate,
            Point initPos,
            Point initForce)
        {
            dmg = _dmg;
            atkHurtGate = _atkHurtGate;

            setPos(initPos);
            // The bounce lasts 3 seconds, and its force is multiplied by 0.6 on each axis per
            // ground bounce. For example, an initial y force of 10 becomes 6 and then 3.6.
            initBounce(
                attackerSO,
                3,
                "Obj/Explosive/FlyBone",
                initPos,
                initForce,
                new Point(0.6f, 0.6f));
            // Spin direction follows the initial horizontal force. FlyObj scales the spin by the
            // elapsed time, giving 1570.796 per second with the sign chosen here.
            if (initForce.x > 0)
            {
                enableRotate("Explosive", 1570.796f);
            }
            else
            {
                enableRotate("Explosive", -1570.796f);
            }
        }

        public bool fnObjInRect(Talribex.SideScroller.StageObj so)
        {
            if (!ItemSpell.CheckCanHitTarget(
                Game.theOne.curStage.getMainObj(),
                so))
                return false;
            Rect tRect = rect;
            // The bottom edge of a copy of the rect is moved by the object's height before the
            // overlap test. The bone's own rect is unchanged.
            tRect.bottom -= size.y;
            if (so.rect.isOverlap(tRect))
            {
                return true;
            }
            return false;
        }
        public override bool onHitTarget(StageObj so)
        {
            StageActObj _so = so as StageActObj;
            // A linear scan of the list. A monster already struck is refused without damage.
            for (int i = 0; i < vHitObj.Count; i++)
            {
                if (_so == vHitObj[i])
                    return false;
            }
            vHitObj.Add(_so);
            _so.dmgHP_Monster(
                dmg, StageObj.LOST_HP.HIT,
                0);
            _so.showDamageInfo(dmg);
            // The struck monster's AI target is set to the main object.
            _so.aiData.targetObj = Game.theOne.curStage.getMainObj();

            // There is no attacker, an empty force and a 0.1 hurt value with NORMAL_BACK hurt.
            _so._beHitAI(
                null,
                AE_Overlap.HURT.NORMAL_BACK,
                new Point(),
                0.1f,
                0,
                true);

            _so.showHitEffect(
                AE_Overlap.EFFECT.BOW,
                ItemNight.ELEMENT.NULL,
                this.centerPos,
                this.bFaceRight);
            // Returning false keeps FlyObj from stopping, recording or deleting the bone after the
            // hit.
            return false;
        }

        public override void onBounceWallGroundObj()
        {

        }

        public override void onTimeUp(StageInfo info)
        {
            // The lifetime ending is the bone's normal way out.
            bNeedDelete = true;
        }

        public override void preWork(Talribex.SideScroller.StageInfo info)
        {
            base.preWork(info);
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

        }
    }
}
