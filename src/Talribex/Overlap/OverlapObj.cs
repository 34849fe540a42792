/*
 * Describes one hit box (active) or hurt box (passive) of a stage object, reused through a pool.
 * setActive or setPassive first resets the object through _destruct and then fills it. Its rects
 * are then bound to colliders: a passive box uses a HurtBox child or the whole GameObject, and an
 * active box is looked up by the AE_Overlap box name. updateBoxRect must run each step before the
 * checkOverlap calls, because the rects and the weapon line hold only the last copied positions.
 * The hit list stops repeated hits within one attack, and onOverlap reports a hit to the notify
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.ActSystem;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.Render;
using Talribex.SideScroller;
using Rect = Talribex.Geometry.Rect;

namespace Talribex.Overlap
{
    // 物件的攻擊框 (主動) 或受傷框 (被動)
    public class OverlapObj : CollisionObj, PoolObj
    {
        /// <summary>
        /// Name of the child searched for under a passive GameObject; when it is absent, the
        /// GameObject's own colliders are used.
        /// </summary>
        const string HURT_BOX_NAME = "HurtBox";

        /// <summary>
        /// Owned rects; clearRect returns them to OverlapRect.Pool before any new set is bound.
        /// </summary>
        List<OverlapRect> vRect = new List<OverlapRect>();
        /// <summary>
        /// Passive objects already struck by this attack; it is emptied only by _destruct.
        /// </summary>
        List<OverlapObj> vHitObj = new List<OverlapObj>();
        StageObj obj;
        int mask;

        public ActionSys actSys;
        public WeaponTrail weaponTrail;
        public AE_Overlap aeOverlap;
        public OverlapNotifyObj overlapNotifyObj;
        public bool bFaceRight;
        /// <summary>
        /// Counted down by OverlapGroup.work; at zero or below the active object expires after its
        /// first pass.
        /// </summary>
        public float lefTime;
        /// <summary>
        /// True only from setActive until the end of the first work pass, or until the first hit.
        /// </summary>
        public bool bFirstWork;
        public bool bEnable = true;
        public bool bExtEnable = true;
        public bool bHitSuccess;
        public float dmgRate = 1;
        /// <summary>
        /// Passed to OverlapRect.update as useHeight; a positive value replaces each rect's top
        /// with bottom plus this height.
        /// </summary>
        public float extHeight;

        // 武器線段 (AE_Overlap.COLLIDE.LINE)
        GameObject goHead;
        GameObject goTail;
        Line weaponLine;

        OverlapObj()
        {
        }

        public void _construct()
        {
        }

        /// <summary>
        /// Restores every field to its default so a pooled object starts clean; setActive and
        /// setPassive call it before filling in values, so bFirstWork is false unless setActive
        /// sets it again.
        /// </summary>
        public void _destruct()
        {
            clearRect();
            vHitObj.Clear();
            obj = null;
            actSys = null;
            weaponTrail = null;
            aeOverlap = null;
            overlapNotifyObj = null;
            goHead = null;
            goTail = null;
            mask = 0;
            lefTime = 0;
            dmgRate = 1;
            extHeight = 0;
            bEnable = true;
            bExtEnable = true;
            bHitSuccess = false;
            bFirstWork = false;
        }

        public object getObj()
        {
            return obj;
        }

        public void setActive(ActionSys _actSys, WeaponTrail wt, StageObj _activeObj, bool _bFaceRight, OverlapNotifyObj on, AE_Overlap _aeOverlap)
        {
            _destruct();
            actSys = _actSys;
            weaponTrail = wt;
            obj = _activeObj;
            bFaceRight = _bFaceRight;
            overlapNotifyObj = on;
            aeOverlap = _aeOverlap;
            bFirstWork = true;
        }

        /// <summary>
        /// The StageObj doubles as the notify object, which is what lets OverlapGroup.work skip an
        /// attacker's own hurt box.
        /// </summary>
        public void setPassive(StageObj so)
        {
            _destruct();
            obj = so;
            overlapNotifyObj = so;
        }

        // 群組位元: 主動是攻擊對象, 被動是自己所屬
        public void setMask(int _mask)
        {
            mask = _mask;
        }

        /// <summary>
        /// Example: active mask 0b0110 against passive mask 0b0100 gives 0b0100, so they match;
        /// 0b0010 against 0b0100 gives 0.
        /// </summary>
        public bool checkMask(OverlapObj po)
        {
            return (mask & po.mask) != 0;
        }

        // 框
        void clearRect()
        {
            for (int i = 0; i < vRect.Count; i++)
            {
                OverlapRect.Pool.Release(vRect[i]);
            }
            vRect.Clear();
        }

        /// <summary>
        /// A null array adds nothing; otherwise each collider gets one pooled rect, all sharing
        /// drc's rate (or 1).
        /// </summary>
        void addBoxes(BoxCollider2D[] vBox2D, DmgRateCom drc)
        {
            if (vBox2D == null)
            {
                return;
            }
            for (int i = 0; i < vBox2D.Length; i++)
            {
                vRect.Add(OverlapRect.Pool.Query(vBox2D[i], i, drc));
            }
        }

        public void setPassiveBox(BoxCollider2D box2D)
        {
            clearRect();
            // The single collider gets damage rate 1 because no DmgRateCom is passed.
            addBoxes(new BoxCollider2D[] { box2D }, null);
        }

        public void matchPassiveBox(GameObject go)
        {
            clearRect();
            if (go == null)
            {
                return;
            }
            GameObject goHurt = UnityUtility.findChildR(go, HURT_BOX_NAME);
            // Colliders anywhere under the HurtBox child are used when it is found, otherwise
            // those under go itself.
            addBoxes((goHurt != null ? goHurt : go).GetComponentsInChildren<BoxCollider2D>(), null);
        }

        public void matchActiveBox(ref Night.NameGOMap nameGoMap)
        {
            clearRect();
            if (aeOverlap == null)
            {
                return;
            }
            BoxCollider2D[] vBox2D;
            GameObject[] vChildGO;
            DmgRateCom drc;
            // Of the lookup results, only the colliders and the damage-rate component are used;
            // with no aeOverlap the object is left without rects.
            nameGoMap.find(aeOverlap.goBoxName, out vBox2D, out vChildGO, out drc);
            addBoxes(vBox2D, drc);
        }

        public void setWeaponHeadTail(GameObject head, GameObject tail)
        {
            goHead = head;
            goTail = tail;
        }

        /// <summary>
        /// Line mode applies only when both ends are set; it changes how checkOverlap and
        /// checkRectForBreakable work.
        /// </summary>
        bool bLine
        {
            get { return goHead != null && goTail != null; }
        }

        public void updateBoxRect()
        {
            for (int i = 0; i < vRect.Count; i++)
            {
                vRect[i].update(extHeight);
            }
            if (bLine)
            {
                // The weapon line is rebuilt from the two GameObjects on every update, so it lags
                // their movement until this runs.
                weaponLine = new Line(goHead, goTail);
            }
        }

        // 主動框碰到被動框, dmgRate 為兩框的傷害倍率
        public bool checkOverlap(OverlapObj po, bool bTimeOver, ref float _dmgRate)
        {
            if (bLine)
            {
                for (int j = 0; j < po.vRect.Count; j++)
                {
                    if (po.vRect[j].isOverlap(weaponLine))
                    {
                        _dmgRate = po.vRect[j].getDmgRate();
                        return true;
                    }
                }
                return false;
            }
            for (int i = 0; i < vRect.Count; i++)
            {
                for (int j = 0; j < po.vRect.Count; j++)
                {
                    if (vRect[i].isOverlap(po.vRect[j]))
                    {
                        _dmgRate = vRect[i].getDmgRate() * po.vRect[j].getDmgRate();
                        return true;
                    }
                }
            }
            return false;
        }

        public bool checkOverlap(Rect rect)
        {
            for (int i = 0; i < vRect.Count; i++)
            {
                if (vRect[i].isOverlap(rect))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool checkOverlap(Geometry2D geo)
        {
            for (int i = 0; i < vRect.Count; i++)
            {
                if (geo.isOverlap(vRect[i].rect))
                {
                    return true;
                }
            }
            return false;
        }

        public bool checkLine(Line line)
        {
            for (int i = 0; i < vRect.Count; i++)
            {
                if (vRect[i].isOverlap(line))
                {
                    return true;
                }
            }
            return false;
        }

        public bool checkRectForBreakable(Rect rect)
        {
            // The weapon line is tried first in line mode, and the object's own rects are still
            // checked after it.
            if (bLine && rect.isOverlap(weaponLine))
            {
                return true;
            }
            return checkOverlap(rect);
        }

        // 同一次攻擊只打中一次
        public bool hasHitObj(OverlapObj po)
        {
            return vHitObj.Contains(po);
        }

        /// <summary>
        /// Duplicates are ignored, so the group sharing in OverlapGroup.work can add the same
        /// target safely.
        /// </summary>
        public void addHitObj(OverlapObj po)
        {
            if (!vHitObj.Contains(po))
            {
                vHitObj.Add(po);
            }
        }

        public void onOverlap(OverlapObj po)
        {
            // The hit is flagged even when there is no notify object to call.
            bHitSuccess = true;
            if (overlapNotifyObj != null)
            {
                overlapNotifyObj.onOverlap(this, po, po.getObj());
            }
        }

        public void draw(DrawTool dt)
        {
            for (int i = 0; i < vRect.Count; i++)
            {
                dt.drawBox2D(vRect[i].rect, Color.red);
            }
            if (bLine)
            {
                dt.drawLine2D(weaponLine, Color.red);
            }
        }

        public static _ObjPool Pool = new _ObjPool();
        public class _ObjPool : ObjPool<OverlapObj>
        {
            public _ObjPool() : base("OverlapObj")
            { }

            override public OverlapObj allocate()
            {
                return new OverlapObj();
            }
        }
    }
}
