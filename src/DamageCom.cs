/*
 * Deals an effect's damage through its box colliders. Each frame, Update scans the current stage's
 * action objects, skips those already hit or not targeted, and calls applyHit on the first whose
 * passive box overlaps any child collider. applyHit sends heroes to dmgHP_Hero and everything else
 * to dmgHP_Monster, with an optional filter and an after-hit callback. doInit instead hands the
 * same settings to a flying object.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.ActSystem;
using Talribex.Geometry;
using Night;

// 特效上的傷害元件: 打中目標時依設定扣血
public class DamageCom : MonoBehaviour
{
    public enum TARGET
    {
        NULL,       // 不限對象
        HERO,
        MONSTER,
    }

    public delegate bool FN_CheckHitTarget(StageActObj targetSO);

    public TARGET target = TARGET.HERO;
    public int damage;
    public int hurtGate;
    public Talribex.ActSystem.AE_Overlap.HURT hurtType;
    public Point force;
    public FN_CheckHitTarget fnCheckHitTarget;
    public FN_CheckHitTarget fnAfterHitTarget;
    /// <summary>
    /// A negative value turns this exclusion off; otherwise isTarget rejects every object with this
    /// SID.
    /// </summary>
    public int exclusiveTargetSID = -1;     // 不會打到的物件種類

    Talribex.SideScroller.StageObj attackerSO;
    /// <summary>
    /// Direction of the attack. doInit uses it to mirror the force, and applyHit uses it to decide
    /// whether a hit on the hero comes from the front.
    /// </summary>
    bool bAttackFaceRight = true;
    bool bDisable;
    /// <summary>
    /// Each target is hit at most once for this component's life, since the list is only ever added
    /// to.
    /// </summary>
    List<StageActObj> vHitObj = new List<StageActObj>();

    public void setPreSetTarget(TARGET _target)
    {
        target = _target;
    }

    public void setInitDir(Talribex.SideScroller.StageObj so, bool bFaceRight)
    {
        attackerSO = so;
        bAttackFaceRight = bFaceRight;
    }

    // 每幀: 框碰到的對象各打一次
    void Update()
    {
        Talribex.SideScroller.Game game = Talribex.SideScroller.Game.theOne;
        if (bDisable || game == null || game.curStage == null)
        {
            return;
        }
        BoxCollider2D[] vBox2D = GetComponentsInChildren<BoxCollider2D>();
        List<StageObj> vObj = game.curStage.getObjList();
        for (int i = 0; i < vObj.Count; i++)
        {
            StageActObj so = vObj[i] as StageActObj;
            if (so == null || vHitObj.Contains(so) || !so.isEnablePassiveOverlap() || !isTarget(so))
            {
                continue;
            }
            so.passiveOverlapObj.updateBoxRect();
            for (int j = 0; j < vBox2D.Length; j++)
            {
                if (so.passiveOverlapObj.checkOverlap(new Talribex.Geometry.Rect(vBox2D[j])))
                {
                    vHitObj.Add(so);
                    applyHit(so);
                    // One overlapping collider is enough; breaking here keeps the same target from
                    // being hit twice in one frame.
                    break;
                }
            }
        }
    }

    public void setDisable()
    {
        bDisable = true;
    }

    // 給飛行物用: 取得對象, 韌性傷害與力量, 傳回傷害
    public int doInit(Talribex.SideScroller.StageObj attacker, ref int[] vTargetType, float dmgRate, ref int atkDamageGate, ref Point hurtForce)
    {
        setInitDir(attacker, attacker.bFaceRight);
        if (target == TARGET.HERO)
        {
            // vTargetType is written only for HERO or MONSTER; with NULL, the caller's array is
            // left as it was.
            vTargetType = new int[] { SID.HERO };
        }
        else if (target == TARGET.MONSTER)
        {
            vTargetType = Hero.vMonsterID;
        }
        atkDamageGate = hurtGate;
        // Force x is mirrored when the attacker faces left: force (3, 2) facing left gives (-3,
        // 2).
        hurtForce = new Point(bAttackFaceRight ? force.x : -force.x, force.y);
        // Damage is scaled and truncated: 10 at rate 1.5 gives 15, and 7 at rate 0.5 gives 3.
        return (int)(damage * dmgRate);
    }

    public bool isTarget(StageActObj so)
    {
        if (exclusiveTargetSID >= 0 && so.getSID() == exclusiveTargetSID)
        {
            return false;
        }
        if (target == TARGET.HERO)
        {
            return so is Hero;
        }
        if (target == TARGET.MONSTER)
        {
            // MONSTER accepts anything that is not a Hero.
            return !(so is Hero);
        }
        return true;
    }

    public void applyHit(Talribex.SideScroller.StageObj targetObj)
    {
        StageActObj so = targetObj as StageActObj;
        if (bDisable || so == null || so.unitAttr == null || so.unitAttr.bDead || !isTarget(so))
        {
            return;
        }
        if (fnCheckHitTarget != null && !fnCheckHitTarget(so))
        {
            return;
        }
        if (so is Hero)
        {
            // With no attacker set, the hit counts as frontal; otherwise it is frontal when the
            // hero and the attack face opposite ways.
            bool bFront = attackerSO == null || so.bFaceRight != bAttackFaceRight;
            so.dmgHP_Hero(damage, StageObj.LOST_HP.HIT, hurtGate, bFront);
        }
        else
        {
            so.dmgHP_Monster(damage, StageObj.LOST_HP.HIT, hurtGate);
        }
        if (fnAfterHitTarget != null)
        {
            fnAfterHitTarget(so);
        }
    }
}
