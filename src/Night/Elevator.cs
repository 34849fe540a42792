/*
 * Moves an elevator platform between topY, taken from the scene object at init, and bottomY, which
 * lies extTotalRopeHeight lower. Its collision is an extra block or platform line registered with
 * the stage physics and shifted as the platform moves. The scene object and a hero standing on the
 * platform are carried along. In AUTO mode it rests for com.waitTime at each end before reversing;
 * in MANUAL mode only toTop and toBottom start a trip. Initialised elevators are kept in a static
 * list so ClearGroup can destroy them together.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.Time;
using Talribex.Physic;
using Talribex.SideScroller;
using Point = Talribex.Geometry.Point;
using Rect = Talribex.Geometry.Rect;

namespace Night
{
    // 電梯: 場景上的 ElevatorCom 建立; 平台在上方(起始位置)與下方(往下 extTotalRopeHeight)之間移動
    public class Elevator : StageObj
    {
        public enum MODE
        {
            BOTTOM, TOP, TO_TOP, TO_BOTTOM
        }

        public enum MOVE
        {
            MANUAL, AUTO
        }

        static List<Elevator> vGroup = new List<Elevator>();

        public static void ClearGroup()
        {
            // Copied to an array first because destroy removes each elevator from vGroup while the
            // loop runs.
            Elevator[] v = vGroup.ToArray();
            vGroup.Clear();
            for (int i = 0; i < v.Length; i++)
                v[i].destroy();
        }

        public MODE mode = MODE.BOTTOM;
        public MOVE move = MOVE.MANUAL;
        public float extTotalRopeHeight;
        public float segRopeHeight;
        public bool bBlock = true;

        GameObject goPlatform;
        ElevatorCom com;
        float topY;
        float curY;
        float platformW = 3;
        float platformH = 0.5f;
        LineGroup lineGroup;
        bool bNeedUpdateLineGroup;
        Clock waitClock = new Clock(0);

        public Elevator()
        {
            gravityScale = 0;
            softBlock = PhysicObj.SOFT_BLOCK.NO;
            bUseInput = false;
            bNoWriteEditor = true;
        }

        public void init(GameObject go, ElevatorCom _com)
        {
            goPlatform = go;
            com = _com;
            // The scene object's Y becomes both the platform top and the upper end of the trip.
            topY = go.transform.position.y;
            curY = topY;
            BoxCollider2D box = go.GetComponent<BoxCollider2D>();
            if (box != null)
            {
                // Platform size comes from the BoxCollider2D when one is present, otherwise from
                // the 3 by 0.5 defaults.
                Rect r = new Rect(box);
                platformW = r.right - r.left;
                platformH = r.top - r.bottom;
            }
            size = new Point(platformW, platformH);
            // The StageObj position sits platformH below curY, at the platform's bottom; syncPos
            // keeps this relation.
            setPos(new Point(go.transform.position.x, curY - platformH));
            waitClock.set(com.waitTime);
            // Guarded so that calling init again does not add the elevator twice.
            if (!vGroup.Contains(this))
                vGroup.Add(this);
        }

        float bottomY { get { return topY - extTotalRopeHeight; } }

        public void toTop()
        {
            if (mode != MODE.TOP)
                mode = MODE.TO_TOP;
        }

        public void toBottom()
        {
            if (mode != MODE.BOTTOM)
                mode = MODE.TO_BOTTOM;
        }

        public void setNeedUpdateLineGroup() { bNeedUpdateLineGroup = true; }

        /// <summary>
        /// Rect takes left, top, right, bottom, so the top edge is curY and the bottom edge is curY
        /// - platformH.
        /// </summary>
        Rect platformRect { get { return new Rect(pos.x - platformW / 2, curY, pos.x + platformW / 2, curY - platformH); } }

        // bForce: 依 mode 放回上/下端
        public void updateLineGroup(bool bForce)
        {
            // A forced update snaps curY to the end that matches a resting mode; moving modes keep
            // the current curY.
            if (bForce)
            {
                if (mode == MODE.TOP)
                    curY = topY;
                else if (mode == MODE.BOTTOM)
                    curY = bottomY;
            }
            PhysicMan physicMan = Game.theOne.curStage.physicMan;
            // The old collision is removed before the new one is added, so each elevator owns at
            // most one line group.
            if (lineGroup != null)
                physicMan.delExtLine(lineGroup);
            Rect r = platformRect;
            // bBlock gives a solid block; otherwise only the top edge becomes a platform line.
            lineGroup = bBlock ? physicMan.addExtBlock(r) : physicMan.addExtLine(Floor.TYPE.PLATFORM, r.topLine);
            syncPos();
        }

        void syncPos()
        {
            setPos(new Point(pos.x, curY - platformH));
            if (goPlatform != null)
            {
                Vector3 p = goPlatform.transform.position;
                goPlatform.transform.position = new Vector3(p.x, curY, p.z);
            }
        }

        void moveY(float dy, Stage stage)
        {
            if (dy == 0)
                return;
            // 站在平台上的主角跟著動
            Talribex.SideScroller.StageObj mainObj = stage.getMainObj();
            Rect r = platformRect;
            // The carry test runs before the move. The hero must be grounded, within 0.1 of the
            // platform top and between its left and right edges.
            bool bCarry = mainObj != null && mainObj.bOnGroundOrObj
                && Mathf.Abs(mainObj.pos.y - r.top) < 0.1f
                && mainObj.pos.x >= r.left && mainObj.pos.x <= r.right;
            curY += dy;
            if (lineGroup != null)
                lineGroup.shift(0, dy);
            syncPos();
            if (bCarry)
                mainObj.setPos(new Point(mainObj.pos.x, mainObj.pos.y + dy));
        }

        public override void work(StageInfo info)
        {
            float timePass = info.timeInfo.timePass;
            if (bNeedUpdateLineGroup)
            {
                bNeedUpdateLineGroup = false;
                updateLineGroup(false);
            }
            // Falls back to a speed of 5 units per second when no ElevatorCom is set.
            float step = (com != null ? com.speed : 5) * timePass;
            if (mode == MODE.TO_TOP)
            {
                // Clamped so the last step lands exactly on topY. For example, speed 5 over 0.1 s
                // gives a step of 0.5, but with only 0.2 left just 0.2 is moved.
                float dy = Mathf.Min(step, topY - curY);
                moveY(dy, info.stage);
                if (curY >= topY)
                {
                    mode = MODE.TOP;
                    waitClock.restart();
                }
            }
            else if (mode == MODE.TO_BOTTOM)
            {
                float dy = Mathf.Max(-step, bottomY - curY);
                moveY(dy, info.stage);
                if (curY <= bottomY)
                {
                    mode = MODE.BOTTOM;
                    waitClock.restart();
                }
            }
            else if (move == MOVE.AUTO)
            {
                // The clock only runs while resting in AUTO mode, and each arrival at an end
                // restarts it.
                waitClock.work(timePass);
                if (waitClock.bEnd)
                {
                    if (mode == MODE.TOP)
                        toBottom();
                    else
                        toTop();
                }
            }
        }

        public void destroy()
        {
            // Skips the physics removal when Game.theOne is null, but still clears the references
            // and leaves the group.
            if (lineGroup != null && Game.theOne != null)
                Game.theOne.curStage.physicMan.delExtLine(lineGroup);
            lineGroup = null;
            goPlatform = null;
            bNeedDelete = true;
            vGroup.Remove(this);
        }
    }
}
