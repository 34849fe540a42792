/*
 * Collects a stage's collision data: one static LineGroup, a list of extra LineGroups built from
 * rectangles or lines, registered PhysicObj bodies and mud rectangles. Hit and walk queries pass a
 * caller-owned info object through the static group, then the extra groups, then each other body
 * whose collide type matches. Each of these updates the info, and the result is read from it
 * afterwards. Line queries instead return the first hit, trying the static group before the extra
 * groups in list order. Only gravity and the static lines are saved and loaded; after loading or
 * moving the static lines a Unity collider object is rebuilt from them.
 */
using System.Collections.Generic;
using System;
using BIT = System.UInt32;
using Talribex.Render;
using Talribex.Geometry;
using Talribex.IO;
using UnityEngine;
using Rect = Talribex.Geometry.Rect;

namespace Talribex.Physic
{
    public class PhysicMan
    {
        private LineGroup staticLG;
        private List<LineGroup> vExtLG;
        private List<PhysicObj> vPhysicObj;

        /// <summary>
        /// Serialized by write and restored by read, so a loaded stage replaces this default.
        /// </summary>
        public float gravityY = -65;

        // 碰撞群組的位元: 0 地圖, 1 怪物, 2 主角, 3 物件
        public const int BIT_0 = 1 << 0;
        public const int BIT_1 = 1 << 1;
        public const int BIT_2 = 1 << 2;
        public const int BIT_3 = 1 << 3;

        GameObject goStaticCollider;
        /// <summary>
        /// Destroys the previous stage collider first, so at most one GameObject created here
        /// exists at a time, then builds a new one on the "StageCollision" layer from the static
        /// lines.
        /// </summary>
        public void makeCollider()
        {
            if (goStaticCollider != null)
            {
                GameObject.Destroy(goStaticCollider);
            }
            goStaticCollider = new GameObject("Stage Collider");
            goStaticCollider.layer = LayerMask.NameToLayer("StageCollision");
            staticLG.makeCollider(goStaticCollider);
        }

        public void buildStaticGrid( int _gridWCount, int _gridHCount, Point _gridSize )
        {
            staticLG.buildGrid(_gridWCount, _gridHCount, _gridSize);
        }

        private List<MudInfo> vMudInfo;
        /// <summary>
        /// Returns the first mud area, in insertion order, that overlaps objRect; mudRectTop is
        /// written only on a hit and left as passed in on a miss.
        /// </summary>
        public bool checkInMud(Rect objRect, ref float mudRectTop)
        {
            for (int n = 0; n < vMudInfo.Count; ++n)
            {
                if (vMudInfo[n].isOverlap(objRect))
                {
                    mudRectTop = vMudInfo[n].rect.top;
                    return true;
                }
            }
            return false;
        }
        public void addMudInfo(BoxCollider2D b2d)
        {
            vMudInfo.Add(new MudInfo(b2d));
        }

        public void clearAllMudInfo()
        {
            vMudInfo.Clear();
        }

        public PhysicMan()
        {
            staticLG = new LineGroup();
            vExtLG = new List<LineGroup>();
            vPhysicObj = new List<PhysicObj>();
            vMudInfo = new List<MudInfo>();
        }

        public void clearStaticLG()
        {
            staticLG.clear();
        }

        /// <summary>
        /// The collider is rebuilt after the move so Unity collision follows the shifted lines.
        /// </summary>
        public void shiftStaticLine(float dx, float dy)
        {
            staticLG.shift(dx, dy);
            makeCollider();
        }
        /// <summary>
        /// Uses the single-argument shift of the static group, then rebuilds the collider the same
        /// way as shiftStaticLine.
        /// </summary>
        public void raiseStaticLineY(float diff)
        {
            staticLG.shift(diff);
            makeCollider();
        }

        public void addLine(Floor.TYPE type, Line line)
        {
            staticLG.addLine(type, line);
        }

        /// <summary>
        /// The same grid value is passed for both of delLine's size arguments.
        /// </summary>
        public void delLine(Point pnt, float grid)
        {
            staticLG.delLine(pnt, grid, grid);
        }

        /// <summary>
        /// Reference comparison: true only for the very group this manager owns.
        /// </summary>
        public bool checkStaticLG(LineGroup lg)
        {
            return (staticLG == lg);
        }

        /// <summary>
        /// Closed box: walls on both sides, ground along the top and ceiling along the bottom. The
        /// group is registered in vExtLG so queries see it, and the returned handle is what
        /// delExtLine takes.
        /// </summary>
        public LineGroup addExtBlock(Rect rect)
        {
            LineGroup lg = new LineGroup();
            vExtLG.Add(lg);

            lg.addWall(new Line(rect.leftBottom, rect.leftTop));
            lg.addWall(new Line(rect.rightBottom, rect.rightTop));
            lg.addFloor(Floor.TYPE.GROUND, rect.leftTop, rect.rightTop, true, true);
            lg.addFloor(Floor.TYPE.CEILING, rect.leftBottom, rect.rightBottom, true, true);
            return lg;
        }

        /// <summary>
        /// Unlike addExtBlock, no ground is added; the top and bottom edges can only become
        /// ceilings, each chosen by its flag.
        /// </summary>
        public LineGroup addExtRoom(Rect rect, bool bWallL, bool bWallR, bool bTopCeiling, bool bBottomCeiling = false)
        {
            LineGroup lg = new LineGroup();
            vExtLG.Add(lg);
            if (bWallL)
            {
                lg.addWall(new Line(rect.leftBottom, rect.leftTop));
            }
            if (bWallR)
            {
                lg.addWall(new Line(rect.rightBottom, rect.rightTop));
            }
            if (bTopCeiling)
            {
                lg.addFloor(Floor.TYPE.CEILING, rect.leftTop, rect.rightTop, true, true);
            }
            if (bBottomCeiling)
            {
                lg.addFloor(Floor.TYPE.CEILING, rect.leftBottom, rect.rightBottom, true, true);
            }
            return lg;
        }


        /// <summary>
        /// A top ground also gets a ceiling 0.2 below it; for a top at y = 5 the ceiling lies at y
        /// = 4.8, spanning the same x range.
        /// </summary>
        public LineGroup addExtBlock(Rect rect, bool bWallL, bool bWallR, bool bTopGround, bool bBottomCeiling)
        {
            LineGroup lg = new LineGroup();
            vExtLG.Add(lg);
            if (bTopGround)
            {
                lg.addFloor(Floor.TYPE.GROUND, rect.leftTop, rect.rightTop, true, true);
                Point pnt1 = rect.leftTop;
                Point pnt2 = rect.rightTop;
                pnt1.y -= 0.2f;
                pnt2.y -= 0.2f;
                lg.addFloor(Floor.TYPE.CEILING, pnt1, pnt2, true, true);
            }
            if (bWallL)
            {
                lg.addWall(new Line(rect.leftBottom, rect.leftTop));
            }
            if (bWallR)
            {
                lg.addWall(new Line(rect.rightBottom, rect.rightTop));
            }
            if (bBottomCeiling)
            {
                lg.addFloor(Floor.TYPE.CEILING, rect.leftBottom, rect.rightBottom, true, true);
            }
            return lg;
        }

        public LineGroup addExtWall(Rect rect)
        {
            LineGroup lg = new LineGroup();
            vExtLG.Add(lg);
            lg.addWall(rect);

            return lg;
        }

        public LineGroup addExtLine(Floor.TYPE type, Line line)
        {
            LineGroup lg = new LineGroup();
            vExtLG.Add(lg);
            lg.addLine(type, line);
            return lg;
        }

        /// <summary>
        /// Clears and removes only the first entry equal to lg by reference; if lg is not
        /// registered, nothing happens.
        /// </summary>
        public void delExtLine(LineGroup lg)
        {
            for (int n = 0; n < vExtLG.Count; ++n)
            {
                if (vExtLG[n] == lg)
                {
                    lg.clear();
                    vExtLG.RemoveAt(n);
                    return;
                }
            }
        }

        /// <summary>
        /// Each group is cleared before the list is emptied; entries may be null and are skipped.
        /// </summary>
        public void clearExtLine()
        {
            for (int n = 0; n < vExtLG.Count; ++n)
            {
                if (vExtLG[n] != null)
                {
                    vExtLG[n].clear();
                }
            }
            vExtLG.Clear();
        }

        /// <summary>
        /// No duplicate check; delPhysic's List.Remove drops only the first matching entry.
        /// </summary>
        public void addPhysic(PhysicObj po)
        {
            vPhysicObj.Add(po);
        }

        public void delPhysic(PhysicObj po)
        {
            vPhysicObj.Remove(po);
        }


        /// <summary>
        /// Only the version, gravityY and the static lines are written; extra groups, bodies and
        /// mud areas are not part of the stream.
        /// </summary>
        public void write(BinWriter io)
        {
            byte ver = 0;
            io.write(ver);

            io.write(gravityY);

            staticLG.write(io);
        }

        public void read(BinReader io)
        {
            byte ver = 0;
            io.read(out ver);

            io.read(out gravityY);

            staticLG.read(io);

            // The static lines just changed, so the Unity collider is rebuilt to match them.
            makeCollider();
        }

        /// <summary>
        /// With bPlatform only platforms count as ground; otherwise the GROUND and PLATFORM flags
        /// are combined. Extra groups are consulted only when bCheckExtLG is set. Other bodies are
        /// always consulted, except testObj itself and those its collide type rejects.
        /// </summary>
        public bool doHitGround(HitGroundInfo info, PhysicObj testObj, bool bPlatform, bool bCheckExtLG )
        {
            Floor.TYPE type = bPlatform ? Floor.TYPE.PLATFORM : (Floor.TYPE.GROUND | Floor.TYPE.PLATFORM);

            if (testObj.bCollideStatic)
            {
                staticLG.doHitGround(info, Floor.TYPE.GROUND, type);
            }

            if (bCheckExtLG)
            {
                for (int n = 0; n < vExtLG.Count; ++n)
                {
                    vExtLG[n].doHitGround(info, Floor.TYPE.GROUND, type);
                }
            }
            for (int n = 0; n < vPhysicObj.Count; ++n)
            {
                PhysicObj po = vPhysicObj[n];
                if (po == testObj)
                {
                    continue;
                }
                if (testObj.matchCollideType(po))
                {
                    info.doHitGround(po, true, true);
                }
            }
            return info.bHit;
        }

        /// <summary>
        /// Unlike the ground and wall queries, extra groups are always consulted here, with no flag
        /// to skip them.
        /// </summary>
        public bool doHitCeiling(HitCeilingInfo info, PhysicObj testObj)
        {
            if (testObj.bCollideStatic)
            {
                staticLG.doHitCeiling(info);
            }
            for (int n = 0; n < vExtLG.Count; ++n)
            {
                vExtLG[n].doHitCeiling(info);
            }
            for (int n = 0; n < vPhysicObj.Count; ++n)
            {
                PhysicObj po = vPhysicObj[n];
                if (po == testObj)
                {
                    continue;
                }
                if (testObj.matchCollideType(po))
                {
                    info.doHitCeiling(po);
                }
            }
            return info.bHit;
        }

        /// <summary>
        /// Continuing along the current floor is supported only for the static group; a floor from
        /// any other group returns false at once.
        /// </summary>
        public bool doWalkOriGround(WalkGroundInfo info, LineGroup oriLG, Floor oriFloor, PhysicObj testObj)
        {
            if (staticLG != oriLG)
            {
                return false;
            }
            return staticLG.doWalkOriGround(info, oriFloor);
        }



        /// <summary>
        /// Success means some source set a highest floor on info; the platform flag is handed on to
        /// each line group.
        /// </summary>
        public bool doWalkGround(WalkGroundInfo info, PhysicObj testObj, bool bCheckPlatform, bool bCheckExtLG)
        {
            if (testObj.bCollideStatic)
            {
                staticLG.doWalkGround(info, bCheckPlatform);
            }
            if (bCheckExtLG)
            {
                for (int n = 0; n < vExtLG.Count; ++n)
                {
                    vExtLG[n].doWalkGround(info, bCheckPlatform);
                }
            }
            for (int n = 0; n < vPhysicObj.Count; ++n)
            {
                PhysicObj po = vPhysicObj[n];
                if (po == testObj)
                {
                    continue;
                }
                if (testObj.matchCollideType(po))
                {
                    info.doWalkGround(po);
                }
            }
            return (info.highFloor != null);
        }

        /// <summary>
        /// Only the static group is consulted, and only when testObj collides with statics; extra
        /// groups and bodies never produce a head hit.
        /// </summary>
        public bool doHitHead(HitHeadInfo info, PhysicObj testObj)
        {
            if (testObj.bCollideStatic)
            {
                staticLG.doHitHead(info);
            }
            return info.bHit;
        }

        /// <summary>
        /// Same source order as doHitGround: static group (if testObj collides with statics), extra
        /// groups when asked, then other matching bodies.
        /// </summary>
        public bool doHitWall(HitWallInfo info, PhysicObj testObj, bool bCheckExtLG)
        {
            if (testObj.bCollideStatic)
            {
                staticLG.doHitWall(info);
            }
            if (bCheckExtLG)
            {
                for (int n = 0; n < vExtLG.Count; ++n)
                {
                    vExtLG[n].doHitWall(info);
                }
            }
            for (int n = 0; n < vPhysicObj.Count; ++n)
            {
                PhysicObj po = vPhysicObj[n];
                if (po == testObj)
                {
                    continue;
                }
                if (testObj.matchCollideType(po))
                {
                    info.doHitWall(po);
                }
            }
            return info.bHit;
        }

        /// <summary>
        /// First hit wins, static group first, then extra groups in list order; itrPos carries the
        /// callee's intersection point and null means no hit. testObj's static flag is not
        /// consulted by these line queries.
        /// </summary>
        public Floor checkCeiling(Line line, ref Point itrPos)
        {
            Floor hitFloor = staticLG.checkCeiling(line, ref itrPos);
            if (hitFloor != null)
            {
                return hitFloor;
            }

            for (int n = 0; n < vExtLG.Count; ++n)
            {
                hitFloor = vExtLG[n].checkCeiling(line, ref itrPos);
                if (hitFloor != null)
                {
                    return hitFloor;
                }
            }
            return null;
        }

        public bool isStaticLine(Floor floor)
        {
            return staticLG.hasFloor(floor);
        }

        public bool checkWallExt(Line line, ref Point itrPos)
        {
            for (int n = 0; n < vExtLG.Count; ++n)
            {
                if (vExtLG[n].checkWall(line, ref itrPos))
                {
                    return true;
                }
            }
            return false;
        }

        public bool checkWallStatic(Line line, ref Point itrPos)
        {

            return staticLG.checkWall(line, ref itrPos);
        }

        /// <summary>
        /// Static walls are tried before extra walls, and the first group reporting a hit decides
        /// the result and itrPos.
        /// </summary>
        public bool checkWall(Line line, ref Point itrPos)
        {
            if (checkWallStatic(line, ref itrPos))
            {
                return true;
            }
            if (checkWallExt(line, ref itrPos))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// typeA and typeB name the floor types that count; checkGround passes NULL as typeB to ask
        /// for ground alone.
        /// </summary>
        Floor _checkFloor(Line line, ref Point itrPos, Floor.TYPE typeA, Floor.TYPE typeB)
        {
            Floor hitFloor = _checkFloorStatic(line, ref itrPos, typeA, typeB);
            if (hitFloor != null)
            {
                return hitFloor;
            }

            for (int n = 0; n < vExtLG.Count; ++n)
            {
                hitFloor = vExtLG[n].checkFloor(line, ref itrPos, typeA, typeB);
                if (hitFloor != null)
                {
                    return hitFloor;
                }
            }
            return null;
        }

        Floor _checkFloorStatic(Line line, ref Point itrPos, Floor.TYPE typeA, Floor.TYPE typeB)
        {
            Floor hitFloor = staticLG.checkFloor(line, ref itrPos, typeA, typeB);
            if (hitFloor != null)
            {
                return hitFloor;
            }
            return null;
        }

        public Floor checkGroundPlatform(Line line, ref Point itrPos)
        {
            return _checkFloor(line, ref itrPos, Floor.TYPE.GROUND, Floor.TYPE.PLATFORM);
        }

        public Floor checkGround(Line line, ref Point itrPos)
        {
            return _checkFloor(line, ref itrPos, Floor.TYPE.GROUND, Floor.TYPE.NULL);
        }

        public Floor checkGroundStatic(Line line, ref Point itrPos)
        {
            return _checkFloorStatic(line, ref itrPos, Floor.TYPE.GROUND, Floor.TYPE.NULL);
        }

        /// <summary>
        /// Probes a vertical segment from pos to pos shifted by depth in y; for pos.y = 10 and
        /// depth = -3 it runs from 10 to 7. itrPos starts at pos before the query.
        /// </summary>
        public Floor getGround(Point pos, float depth, ref Point itrPos)
        {
            Line line = new Line(pos, pos);
            line.p1.y += depth;
            itrPos = pos;
            return checkGround(line, ref itrPos);
        }
        public Floor getGroundPlatform(Point pos, float depth, ref Point itrPos)
        {
            Line line = new Line(pos, pos);
            line.p1.y += depth;
            itrPos = pos;
            return _checkFloor(line, ref itrPos, Floor.TYPE.GROUND, Floor.TYPE.PLATFORM);
        }

        /// <summary>
        /// Probes from pos down to the fixed y = -1000 rather than a relative depth.
        /// </summary>
        public Floor getGround(Point pos, ref Point itrPos)
        {
            Line line = new Line(pos, pos);
            line.p1.y = -1000;
            itrPos = pos;
            return checkGround(line, ref itrPos);
        }

        /// <summary>
        /// First hit wins, static group before extra groups, as in checkCeiling.
        /// </summary>
        public Floor checkPlatformExtend(Line line, float extW, ref Point itrPos)
        {
            Floor hitFloor = staticLG.checkPlatformExtend(line, extW, ref itrPos);
            if (hitFloor != null)
            {
                return hitFloor;
            }

            for (int n = 0; n < vExtLG.Count; ++n)
            {
                hitFloor = vExtLG[n].checkPlatformExtend(line, extW, ref itrPos);
                if (hitFloor != null)
                {
                    return hitFloor;
                }
            }
            return null;
        }

        /// <summary>
        /// Draws the static group first, then every extra group.
        /// </summary>
        public void drawStaticLG(DrawTool dt)
        {
            staticLG.draw(dt);
            for (int n = 0; n < vExtLG.Count; ++n)
            {
                vExtLG[n].draw(dt);
            }
        }

        /// <summary>
        /// Sound lines exist only on the static group; extra groups are not touched here or in
        /// drawSoundLine.
        /// </summary>
        public void fillSoundLine(Point mousePos, int soundID)
        {
            staticLG.fillSoundLine(mousePos, soundID);
        }
        public void drawSoundLine(DrawTool dt, Rect screenRect)
        {
            staticLG.drawSoundLine(dt, screenRect);
        }

    }
}
