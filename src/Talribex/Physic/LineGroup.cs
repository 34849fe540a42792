/*
 * Holds one group of 2D collision segments, namely typed floors (ground, ceiling and platform) and
 * vertical walls, and answers the character-movement queries run against them. Builder methods
 * (set*, add*, delLine, addWallXOR) fill or replace the two lists. read and write serialise them,
 * and makeCollider copies them into Unity EdgeCollider2D children. Every public query has two
 * paths. Once buildGrid has run, it gathers candidate list indices from the grid cells its bounds
 * cover into static scratch lists shared by every instance, bracketed by getFloorIndex and
 * freeFloorIndex, and tests only those. Without a grid it scans the lists directly. Results come
 * back either as a Floor plus a ref intersection point, or by being written into the passed info
 * object.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Talribex.IO;
using Talribex.Geometry;
using Talribex.Render;
using Rect = Talribex.Geometry.Rect;


//注意：
//1) Floor 是在 X 方向獲得從小到大排序，而不是numeric上的排序
//所以，物理計算，都假設Floor.line.p1.x < Floor.line.p2.x


namespace Talribex.Physic
{
    public class LineGroup
    {
        /// <summary>
        /// Floors are taken from the Floor pool with Floor.Query and go back through Floor.Release
        /// in clearFloor and delLine. A floor's list position is the index that buildGrid records,
        /// and it is also how setFloor, updatePlatform and updteBlock address it.
        /// </summary>
        protected List<Floor> vFloor = new List<Floor>();
        /// <summary>
        /// addLine, addWall(Rect), setWall and setBlock(Point, ...) store walls with p1 below p2,
        /// which rangeCheck(Line, HitWallInfo) reads as bottom and top.
        /// </summary>
        protected List<Line> vWall = new List<Line>();


        /// <summary>
        /// Stays null until buildGrid runs, and becomes null again after releaseGrid, read or
        /// clear. Every public query tests it to choose the grid path or the linear path.
        /// </summary>
        private GridLineIndex [,] vvGridLineIndex;
        /// <summary>
        /// Width and height of one cell in world units. Query bounds are divided by it to turn
        /// coordinates into cell indices.
        /// </summary>
        private Point gridSize;
        /// <summary>
        /// The cell counts along x and y. limitMaxRange clamps query bounds to them, and
        /// releaseGrid walks exactly this many cells.
        /// </summary>
        private int gridWCount;
        private int gridHCount;


        /// <summary>
        /// Linear scan comparing with ==, so the cost grows with the number of floors.
        /// </summary>
        public bool hasFloor(Floor flor)
        {
            for (int i = 0; i < vFloor.Count; i++) {
                if (flor == vFloor[i])
                    return true;
            }
            return false;
        }
        /// <summary>
        /// There is no empty check here, so on a group with no floors the List indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Floor getFirstFloor()
        {
            return vFloor[0];
        }
        /// <summary>
        /// Unlike setFloor and updatePlatform, this does nothing on an empty group instead of
        /// throwing.
        /// </summary>
        public void setFirstFloor(Line line)
        {
            if (vFloor.Count > 0)
                vFloor[0].line = line;
        }
        /// <summary>
        /// offset is a list position and is not range-checked. Grid cells keep the membership
        /// computed from the old geometry until buildGrid runs again.
        /// </summary>
        public void setFloor(Line line, int offset)
        {
            vFloor[offset].line = line;
        }


        /// <summary>
        /// Floors are moved in place through their Floor reference. Each wall is read out, shifted
        /// and written back into its slot so the list holds the moved value. Grid cells and
        /// colliders already made are not moved.
        /// </summary>
        public void shift(float dx, float dy)
        {
            for (int i = 0; i < vFloor.Count; i++)
                vFloor[i].line.shift(dx, dy);
            for (int i = 0; i < vWall.Count; i += 1) {
                Line line = vWall [i];
                line.shift(dx, dy);
                vWall [i] = line;
            }
        }
        /// <summary>
        /// Vertical-only form of shift, with the same read, shift and write-back handling for
        /// walls.
        /// </summary>
        public void shift(float dy)
        {
            for (int i = 0; i < vFloor.Count; i++)
                vFloor[i].line.shift(0.0f, dy);
            for (int i = 0; i < vWall.Count; i += 1) {
                Line line = vWall [i];
                line.shift(0.0f, dy);
                vWall [i] = line;
            }
        }




        /// <summary>
        /// Makes one child GameObject per floor and per wall, each with a two-point EdgeCollider2D
        /// on the parent's layer. A new GameObject starts at the world origin, and assigning
        /// transform.parent keeps its world pose, so the points end up in world coordinates as of
        /// this call and afterwards move with the parent. Later shift or scale calls do not touch
        /// these colliders.
        /// </summary>
        public void makeCollider(GameObject goParent)
        {
            for (int i = 0; i < vFloor.Count; i++) {
                GameObject goFloor = new GameObject("Floor : " + i);
                goFloor.transform.parent = goParent.transform;

                EdgeCollider2D ec2D = goFloor.AddComponent<EdgeCollider2D>();
                goFloor.layer = goParent.layer;
                Vector2[] colliderPoints = new Vector2[2];
                colliderPoints[0] = new Vector2(vFloor[i].line.p1.x, vFloor[i].line.p1.y);
                colliderPoints[1] = new Vector2(vFloor[i].line.p2.x, vFloor[i].line.p2.y);
                ec2D.points = colliderPoints;
            }
            for (int i = 0; i < vWall.Count; i++) {
                GameObject goWall = new GameObject("Wall : " + i);
                goWall.transform.parent = goParent.transform;
                goWall.layer = goParent.layer;

                EdgeCollider2D ec2D = goWall.AddComponent<EdgeCollider2D>();
                Vector2[] colliderPoints = new Vector2[2];
                colliderPoints[0] = new Vector2(vWall[i].p1.x, vWall[i].p1.y);
                colliderPoints[1] = new Vector2(vWall[i].p2.x, vWall[i].p2.y);
                ec2D.points = colliderPoints;
            }
        }
        /// <summary>
        /// Logs only the two list counts.
        /// </summary>
        public void DebugLog()
        {
            Debug.Log("vFloor : " + vFloor.Count.ToString() + " vWall : " + vWall.Count.ToString());
        }


        /// <summary>
        /// Exact endpoint match through isSame against this group's floors only; walls are not
        /// checked. makeEdge calls it on the other groups.
        /// </summary>
        private bool hasFloorPoint(Point pos) {
            foreach (Floor flr in vFloor) {
                if (flr.line.p1.isSame(pos))    return true;
                if (flr.line.p2.isSame(pos))    return true;
            }
            return false;
        }



        /// <summary>
        /// Routes a segment into the wall list or the floor list and normalises its direction
        /// first, so later code can rely on walls running bottom to top and floors running left to
        /// right.
        /// </summary>
        public void addLine(Floor.TYPE type, Line line) {
            // Zero-length segments are dropped without any notice to the caller.
            if (line.bZero)     return;


            // Vertical segments become walls, swapped so that p1 is the lower end.
            if (line.bVert) {           //wall ;
                if (line.p1.y > line.p2.y)
                    line.swap();
                addWall(line);
            }
            else {
                // Every non-vertical segment becomes a floor, sloped ones included. It is ordered
                // left to right and starts with both edge flags set, which makeEdge can clear
                // later.
                if (line.p1.x > line.p2.x)
                    line.swap();
                addFloor(type, line.p1, line.p2, true, true);
            }
        }


        //沒有被其他LineGroup連到，就是EDGE
        public void makeEdge(List<LineGroup> vLG)
        {
            // Both flags are reset on every call, so running makeEdge again after groups change
            // gives a fresh result. For example, if this floor is (0,0)-(5,0) and another group
            // has a floor starting at (5,0), bEdgeR becomes false and bEdgeL stays true.
            foreach (Floor flr in vFloor) {
                flr.bEdgeL = true;
                flr.bEdgeR = true;


                // Each floor is checked against every floor of every other group, so the cost is
                // floors times groups times their floors. Run it after all groups are filled.
                foreach (LineGroup group in vLG) {
                    if (this == group)  continue;
                    if (group.hasFloorPoint(flr.line.p1)) {
                        flr.bEdgeL = false;
                    }
                    if (group.hasFloorPoint(flr.line.p2)) {
                        flr.bEdgeR = false;
                    }
                }
            }
        }
        /// <summary>
        /// Same in-place and write-back pattern as shift. Grid and colliders are left as they were.
        /// </summary>
        public void scale(float scale)
        {
            for (int i = 0; i < vFloor.Count; i++) {
                vFloor[i].line.scale(scale);
            }
            for (int i = 0; i < vWall.Count; i++) {
                Line line = vWall[i];
                line.scale(scale);
                vWall[i] = line;
            }
        }


        /// <summary>
        /// Layout is a version byte, an int floor count, each floor, an int wall count, then each
        /// wall. read must consume exactly this order.
        /// </summary>
        public void write(BinWriter io)
        {
        	//version
        	byte version = 0;
            // The version written is always 0.
            io.write(version);

            int count = vFloor.Count;
            io.write(count);
            foreach (Floor flr in vFloor) {
                flr.write(io);
            }

            count = vWall.Count;
            io.write(count);
            foreach (Line wall in vWall) {
                wall.write(io);
            }
        }
        /// <summary>
        /// Returns every cell to the GridLineIndex pool and drops the array. From then on every
        /// query takes its linear path until buildGrid runs again.
        /// </summary>
        private void releaseGrid() {
            if (vvGridLineIndex != null) {
                for (int h = 0; h < gridHCount; h += 1) {
                    for (int w = 0; w < gridWCount; w += 1) {
                        GridLineIndex.Release(vvGridLineIndex[w, h]);
                        vvGridLineIndex[w, h] = null;
                    }
                }
                vvGridLineIndex = null;
            }
        }
        /// <summary>
        /// Replaces the whole group with data laid out by write.
        /// </summary>
        public void read(BinReader io)
        {
        	//version
        	byte version;
        	// The version byte is read to keep the stream aligned, but its value does not change
        	// how the rest is parsed.
        	io.read(out version);

            // Old floors go back to the pool before new ones are pulled from it.
            clearFloor();
            int count; 
            io.read(out count);
            for ( ; count > 0; count -= 1) {
                Floor flr = Floor.Query();
                flr.read(io);
                vFloor.Add(flr);
            }

            vWall.Clear();
            io.read(out count);
            for ( ; count > 0; count -= 1) {
                Line wall = new Line();
                wall.read(io);
                vWall.Add(wall);
            }
            // The grid is dropped because its stored indices point at the old lists.
            releaseGrid();
        }

        /// <summary>
        /// Empties both lists, returns the floors to the pool and drops the grid.
        /// </summary>
        public void clear()
        {
            clearFloor();
            vWall.Clear();
            releaseGrid();
        }
        /// <summary>
        /// True only when there are no floors and no walls.
        /// </summary>
        public bool isEmpty()
        {
            return (vFloor.Count == 0) &&  (vWall.Count == 0);
        }

        /// <summary>
        /// Appends the rectangle's left and right edges as bottom-to-top walls and adds no floors.
        /// </summary>
        public void addWall(Rect rect)
        {
            Line leftLine = new Line(rect.left, rect.bottom, rect.left, rect.top);
            Line rightLine = new Line(rect.right, rect.bottom, rect.right, rect.top);
            vWall.Add(leftLine);
            vWall.Add(rightLine);
        }
        /// <summary>
        /// Replaces the contents with a block whose sides are chosen by the four flags. With every
        /// flag false the group ends up empty.
        /// </summary>
        public void setBlock(Rect rect, bool bWallL, bool bWallR, bool bTopGround, bool bBottomCeiling)
        {
            clearFloor();
            vWall.Clear();
            if (bTopGround) {
                addFloor(Floor.TYPE.GROUND, rect.leftTop, rect.rightTop, true, true);
                Point cp1 = rect.leftTop;
                Point cp2 = rect.rightTop;
                // The extra ceiling sits 0.2 units under the top ground, so a top at y = 5 gives a
                // ceiling at y = 4.8.
                cp1.y -= 0.2f; cp2.y -= 0.2f;
                addFloor(Floor.TYPE.CEILING, cp1, cp2, true, true);
            }
            if (bWallL) {
                addWall(new Line(rect.leftBottom, rect.leftTop));
            }
            if (bWallR) {
                addWall(new Line(rect.rightBottom, rect.rightTop));
            }
            if (bBottomCeiling) {
                addFloor(Floor.TYPE.CEILING, rect.leftBottom, rect.rightBottom, true, true);
            }
        }
        /// <summary>
        /// Appends without clearing. Only on an empty group do the results land at floor indices 0
        /// and 1 and wall indices 0 and 1, the layout updteBlock expects. Only the top ground gets
        /// buildSoundLine.
        /// </summary>
        public void addBlock(Rect rect)
        {
            Floor flr = Floor.Query();
            flr.line = rect.topLine;
            flr.type = Floor.TYPE.GROUND;
            flr.bEdgeL = true;
            flr.bEdgeR = true;
            flr.buildSoundLine();
            vFloor.Add(flr);
            flr = Floor.Query();
            flr.line = rect.bottomLine;
            flr.type = Floor.TYPE.CEILING;
            flr.bEdgeL = true;
            flr.bEdgeR = true;
            vFloor.Add(flr);

            vWall.Add(rect.leftLine);
            vWall.Add(rect.rightLine);
        }
        /// <summary>
        /// Stored as given, without the zero-length check or ordering that addLine applies.
        /// </summary>
        public void addWall(Line wall) {
            vWall.Add(wall);
        }
        /// <summary>
        /// The points are stored as passed, not reordered, so callers must give p1 as the left end.
        /// </summary>
        public void addFloor(Floor.TYPE type, Point p1, Point p2, bool bEdgeL, bool bEdgeR)
        {
            Floor flr = Floor.Query();
            flr.line.p1 = p1;
            flr.line.p2 = p2;
            flr.type = type;
            flr.bEdgeL = bEdgeL;
            flr.bEdgeR = bEdgeR;
            flr.buildSoundLine();
            vFloor.Add(flr);
        }
        /// <summary>
        /// Toggles a wall. If one already lies within 0.01 of the line under isClose it is removed;
        /// otherwise the line is added.
        /// </summary>
        public void addWallXOR(Line line)
        {
            foreach (Line tmp in vWall) {
                if (tmp.isClose(line, 0.01f)) {
                    // Returning right after Remove matters, because changing a List during foreach
                    // makes the enumerator throw on its next step.
                    vWall.Remove(tmp);
                    return;
                }
            }
            vWall.Add(line);
        }


        /// <summary>
        /// Snaps mousePos to the first endpoint found within size. Floors are searched before
        /// walls, in list order, so the snap target is the first match rather than the closest one.
        /// mousePos is left unchanged when this returns false.
        /// </summary>
        public bool getNearPoint(ref Point mousePos, float size)
        { 
            foreach (Floor tmp in vFloor) {
                if (tmp.line.p1.isShorter(mousePos, size)) {
                    mousePos = tmp.line.p1;
                    return true;
            	}
                if (tmp.line.p2.isShorter(mousePos, size)) {
                    mousePos = tmp.line.p2;
                    return true;
            	}
            }
            foreach (Line tmp in vWall)
            {
                Point pp = tmp.p1;
                if (pp.isShorter(mousePos, size))
                {
                    mousePos = tmp.p1;
                    return true;
                }
                pp = tmp.p2;
                if (pp.isShorter(mousePos, size))
                {
                    mousePos = tmp.p2;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Deletes only the first segment that isTouch matches with the gridX and gridY tolerances,
        /// searching floors before walls. It returns right after removing, so neither the index
        /// shift nor the enumerator is a problem.
        /// </summary>
        public bool delLine(Point pos, float gridX, float gridY)
        {
            for (int i = 0; i < vFloor.Count; i += 1) {
                if (vFloor[i].line.isTouch(pos, gridX, gridY)) {
                    // The floor goes back to the pool before it leaves the list, so any outside
                    // reference to it must no longer be used.
                    Floor.Release(vFloor[i]);
                    vFloor.RemoveAt(i);
                    return true;
                }
            }
            foreach (Line tmp in vWall)
            {
                if (tmp.isTouch(pos, gridX, gridY))
                {
                    vWall.Remove(tmp);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Releases each non-null floor to the pool, then empties the list.
        /// </summary>
        private void clearFloor()
        {
            for (int i = 0; i < vFloor.Count; i += 1) {
                if (vFloor[i] != null)
                    Floor.Release(vFloor[i]);
            }
            vFloor.Clear();
        }
        /// <summary>
        /// Replaces the contents with one wall of the given height starting at pos and returns
        /// false for zero height.
        /// </summary>
        public bool setWall(Point pos, float height)
        {
            if (height == 0)
                return false;
            // A negative height grows the wall downward, so pos.y = 3 and height = -2 become a
            // wall from y = 1 to y = 3, still bottom to top.
            if (height < 0) {
                pos.y += height;
                height = -height;
            }
            
            clearFloor();
            vWall.Clear();
            vWall.Add(new Line(pos.x, pos.y, pos.x, pos.y + height));
            return true;
        }



        /// <summary>
        /// Replaces the contents with one GROUND floor between two points. It rejects equal points
        /// and vertical lines and returns false for them.
        /// </summary>
        public bool setGround2(Point p1, Point p2)
        {
            if (p1.equal(p2))
                return false;
            if (p1.x == p2.x)   //不允許 垂直線 當作 floor ;
                return false;

            // Puts the points in left-to-right order, as the file's physics assumes.
            if (p1.x > p2.x) {
                Point temp = p1;
                p1 = p2;
                p2 = temp;
            }

            clearFloor();
            vWall.Clear();
            Floor flr = Floor.Query();
            flr.line.p1 = p1;
            flr.line.p2 = p2;
            flr.type = Floor.TYPE.GROUND;
            flr.bEdgeL = true;
            flr.bEdgeR = true;
            vFloor.Add(flr);
            return true;
        }
        /// <summary>
        /// One horizontal GROUND floor from pos rightward. w must be positive to keep p1 left of
        /// p2.
        /// </summary>
        public void setGround(Point pos, float w)
        {
            clearFloor();
            vWall.Clear();
            Floor flr = Floor.Query();
            flr.line.p1 = pos;
            flr.line.p2.x = pos.x + w;
            flr.line.p2.y = pos.y;
            flr.type = Floor.TYPE.GROUND;
            flr.bEdgeL = true;
            flr.bEdgeR = true;
            vFloor.Add(flr);
        }
        /// <summary>
        /// Swaps the line of floor 0, the single floor setPlatform creates, and throws on an empty
        /// group.
        /// </summary>
        public void updatePlatform(Line line)
        {
            vFloor[0].line = line;
        }
        /// <summary>
        /// Same shape as setGround, but typed PLATFORM.
        /// </summary>
        public void setPlatform(Point pos, float w)
        {
            clearFloor();
            vWall.Clear();
            Floor flr = Floor.Query();
            flr.line.p1 = pos;
            flr.line.p2.x = pos.x + w;
            flr.line.p2.y = pos.y;
            flr.type = Floor.TYPE.PLATFORM;
            flr.bEdgeL = true;
            flr.bEdgeR = true;
            vFloor.Add(flr);
        }



        /// <summary>
        /// Assumes the layout made by setBlock(Point, ...), setBlock2 with bNeedBottom, or addBlock
        /// on an empty group: top and bottom floors at indices 0 and 1, left and right walls at 0
        /// and 1.
        /// </summary>
        public void updteBlock(Rect rect) {
            vFloor[0].line = rect.topLine;
            vFloor[1].line = rect.bottomLine;

            vWall[0] = rect.leftLine;
            vWall[1] = rect.rightLine;
        }
        /// <summary>
        /// Replaces the contents with an axis-aligned block spanning two corner points in any
        /// order. It returns false when width or height is zero.
        /// </summary>
        public bool setBlock2(Point _p1, Point _p2, bool bNeedBottom)
        {     
            Point p1 = _p1;
            Point p2 = _p2;
            float w = Mathf.Abs(p1.x - p2.x);
            float h = Mathf.Abs(p1.y - p2.y);
            if (w == 0 || h == 0)   return false;

            // Normalises so that p1 is the top-left corner and p2 the bottom-right. For example,
            // (4,1) and (0,3) become p1 = (0,3) and p2 = (4,1), and the top ground runs from (0,3)
            // to (4,3).
            if (p1.x > p2.x) {
                float tmp = p1.x;
                p1.x = p2.x;
                p2.x = tmp;
            }
            if (p1.y < p2.y) {
                float tmp = p1.y;
                p1.y = p2.y;
                p2.y = tmp;
            }
            clearFloor();
            vWall.Clear();
            Floor flr = Floor.Query();
            flr.line.p1 = p1;
            flr.line.p2.x = p2.x;
            flr.line.p2.y = p1.y;
            flr.type = Floor.TYPE.GROUND;
            flr.bEdgeL = true;
            flr.bEdgeR = true;
            vFloor.Add(flr);
            // The optional bottom segment is typed GROUND, not CEILING, and both of its edge flags
            // are false.
            if (bNeedBottom) {
                flr = Floor.Query();
                flr.type = Floor.TYPE.GROUND;
                flr.bEdgeL = false;
                flr.bEdgeR = false;
                flr.line.p1.x = p1.x;
                flr.line.p1.y = p2.y;
                flr.line.p2 = p2;
                vFloor.Add(flr);
            }
            // Both walls here run from the top y down to the bottom y.
            Line wall;
            //Line Left
            wall = new Line();
            wall.p1.x = p1.x;
            wall.p1.y = p1.y;
            wall.p2.x = p1.x;
            wall.p2.y = p2.y;
            vWall.Add(wall);
            //Line Right
            wall = new Line();
            wall.p1.x = p2.x;
            wall.p1.y = p1.y;
            wall.p2.x = p2.x;
            wall.p2.y = p2.y;
            vWall.Add(wall);
            return true;
        }



        /// <summary>
        /// pos is the bottom centre of the block. For pos (10,0), w 4 and h 2, the floors are
        /// (8,2)-(12,2) and (8,0)-(12,0), and the walls stand at x 8 and x 12 from y 0 to y 2.
        /// </summary>
        public void setBlock(Point pos, float w, float h)
        {
            clearFloor();
            vWall.Clear();
            Floor flr = Floor.Query();
            flr.line.p1.x = pos.x - w / 2;
            flr.line.p1.y = pos.y + h;
            flr.line.p2.x = pos.x + w / 2;
            flr.line.p2.y = pos.y + h;
            flr.type = Floor.TYPE.GROUND;
            flr.bEdgeL = true;
            flr.bEdgeR = true;
            vFloor.Add(flr);

            flr = Floor.Query();
            flr.type = Floor.TYPE.GROUND;
            flr.bEdgeL = true;
            flr.bEdgeR = true;
            flr.line.p1.x = pos.x - w / 2;
            flr.line.p1.y = pos.y;
            flr.line.p2.x = pos.x + w / 2;
            flr.line.p2.y = pos.y;
            vFloor.Add(flr);

            Line line;
            //Line Left
            line = new Line();
            line.p1.x = pos.x - w / 2;
            line.p1.y = pos.y;
            line.p2.x = pos.x - w / 2;
            line.p2.y = pos.y + h;
            vWall.Add(line);
            //Line Right
            line = new Line();
            line.p1.x = pos.x + w / 2;
            line.p1.y = pos.y;
            line.p2.x = pos.x + w / 2;
            line.p2.y = pos.y + h;
            vWall.Add(line);
        }
        /// <summary>
        /// Replaces the contents with three GROUND floors: a left slope, a flat top and a right
        /// slope, all with edge flags false, and no walls. For pos (0,0), w1 2, w2 6 and h 1, the
        /// floors are (-3,0)-(-1,1), (-1,1)-(1,1) and (1,1)-(3,0). The left-to-right ordering holds
        /// only when w2 is greater than w1.
        /// </summary>
        public void setTShape(Point pos, float w1, float w2, float h)
        {
            clearFloor();
            vWall.Clear();
            Floor flr = Floor.Query();
            flr.line.p1.x = pos.x - w2 / 2 ;
            flr.line.p1.y = pos.y;
            flr.line.p2.x = pos.x - w1 / 2;
            flr.line.p2.y = pos.y + h;
            flr.type = Floor.TYPE.GROUND;
            flr.bEdgeL = false;
            flr.bEdgeR = false;
            vFloor.Add(flr);

            flr = Floor.Query();
            flr.line.p1.x = pos.x + w1 / 2;
            flr.line.p1.y = pos.y + h;
            flr.line.p2.x = pos.x + w2 / 2 ;
            flr.line.p2.y = pos.y;
            flr.type = Floor.TYPE.GROUND;
            flr.bEdgeL = false;
            flr.bEdgeR = false;
            vFloor.Add(flr);

            flr = Floor.Query();
            flr.line.p1.x = pos.x - w1 / 2;
            flr.line.p1.y = pos.y + h;
            flr.line.p2.x = pos.x + w1 / 2;
            flr.line.p2.y = pos.y + h;
            flr.type = Floor.TYPE.GROUND;
            flr.bEdgeL = false;
            flr.bEdgeR = false;
            vFloor.Add(flr);
        }


        /// <summary>
        /// True on the first GROUND or PLATFORM floor the line crosses. It always scans linearly,
        /// even after buildGrid.
        /// </summary>
        public bool isHitGround(Line line)
        {
            Point itrPos = new Point();
            foreach (Floor flr in vFloor) {
                if (flr.type == Floor.TYPE.GROUND || flr.type == Floor.TYPE.PLATFORM) {
                    if (line.getIntersection(flr.line, out itrPos)) {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Overlap test between the info's [minX, maxX] span and the floor's x span. It relies on
        /// p1.x being no greater than p2.x.
        /// </summary>
        bool rangeCheck(Floor flr, HitHeadInfo info)
        {
            if (info.minX > flr.line.p2.x)
                return false;
            if (info.maxX < flr.line.p1.x)
                return false;
            return true;
        } 
        /// <summary>
        /// Passes only when the probe's p1.x lies inside the floor's x span, ends included.
        /// </summary>
        bool rangeCheck(Floor flr, WalkGroundInfo info)
        {
            if (info.line.p1.x < flr.line.p1.x)
                return false;
            if (info.line.p1.x > flr.line.p2.x)
                return false;
            return true;
        }
        /// <summary>
        /// Same span-overlap test as the HitHeadInfo overload.
        /// </summary>
        bool rangeCheck(Floor flr, HitGroundInfo info)
        {
            if (info.maxX < flr.line.p1.x)
                return false;
            if (info.minX > flr.line.p2.x)
                return false;
            return true;
        }




        /// <summary>
        /// Finds the intersection closest to line.p1 across all floors and walls. itrPos is written
        /// only when a closer hit is found, so it is untouched when this returns false.
        /// </summary>
        bool doHitLine(Line line, ref Point itrPos)
        {
            Point curPos = new Point();
            // Sentinel distance. A hit exactly 1,000,000 away or farther is never recorded.
            float distance = 1000000.0f;
            for (int i = 0; i < vFloor.Count; i++) {
                if (vFloor[i].line.getIntersection(line, out curPos)) {
                    float d2 = curPos.getDistance(line.p1);
                    if (d2 < distance) {
                        itrPos = curPos;
                        distance = d2;
                    }
                }
            }

            for (int i = 0; i < vWall.Count; i++) {
                if (vWall[i].getIntersection(line, out curPos)) {
                    float d2 = curPos.getDistance(line.p1);
                    if (d2 < distance) {
                        itrPos = curPos;
                        distance = d2;
                    }
                }
            }
            if (distance == 1000000.0f)
                return false;
            return true;
        }


        /// <summary>
        /// Returns the first CEILING candidate from the covered cells that passes _checkCeiling.
        /// The candidates are in gathering order, so this is not necessarily the nearest ceiling.
        /// </summary>
        Floor checkCeilingGrid(Line line, ref Point itrPos)
        {
            // Claims the shared static scratch lists. Every early exit has to go through
            // freeFloorIndex, and no other grid query may start before that happens.
            getFloorIndex();
            BoundF bbf = new BoundF(line);
            // Turns world bounds into cell coordinates. With 10-unit cells, an x span of 15 to 35
            // becomes 1.5 to 3.5 before toInt makes indices of it.
            bbf.scaleDiv(gridSize);
            BoundI bi = bbf.toInt();
            bi.limitMaxRange(gridWCount, gridHCount);
            for (int h = bi.minY; h <= bi.maxY; h++) {
                for (int w = bi.minX; w <= bi.maxX; w++) {
                    GridLineIndex gli = vvGridLineIndex[w, h];
                    gli.accuFloorIndex(vFloorIndex, vFloor, Floor.TYPE.CEILING, Floor.TYPE.NULL);
                }
            }
            Floor ceilingFlr = null;
            for (int i = 0; i < vFloorIndex.Count; i++) {
                int floorIndex = vFloorIndex[i];
                // Skips indices that buildGrid recorded but that no longer fit the current floor
                // list.
                if (floorIndex >= vFloor.Count) continue;
                Floor flr = vFloor[floorIndex];
                if (_checkCeiling(flr, line, ref itrPos)) {
                    ceilingFlr = flr;
                    break;
                }
            }
            freeFloorIndex();
            return ceilingFlr;
        }


        /// <summary>
        /// Linear form of the ceiling search: the first CEILING floor in list order that passes
        /// _checkCeiling.
        /// </summary>
        Floor checkCeilingNormal(Line line, ref Point itrPos)
        {
            foreach (Floor flr in vFloor) {
                if (flr.type != Floor.TYPE.CEILING)   continue;
                if (_checkCeiling(flr, line, ref itrPos)){
                    return flr;
                }
            }
            return null;
        }
        /// <summary>
        /// Requires line.p1.x to lie within the floor's x span before testing for an intersection.
        /// Because getIntersection writes its out value, itrPos can change even when this returns
        /// false.
        /// </summary>
        bool _checkCeiling(Floor flr, Line line, ref Point itrPos)
        {
        	if( flr.line.p1.x <= line.p1.x &&
               flr.line.p2.x >= line.p1.x &&
        		line.getIntersection(flr.line, out itrPos))
			{
				return true;
			}
			return false;
        }
        /// <summary>
        /// Uses the grid when one is built and otherwise scans every floor.
        /// </summary>
        public Floor checkCeiling(Line line, ref Point itrPos){
            if (vvGridLineIndex != null) {
                return checkCeilingGrid(line, ref itrPos);
            }
            else {
                return checkCeilingNormal(line, ref itrPos);
            }
        }



        /// <summary>
        /// Gathers wall indices from the covered cells and stops at the first wall the line
        /// crosses, writing the hit into itrPos.
        /// </summary>
        public bool checkWallGrid(Line line, ref Point itrPos)
        {
            getFloorIndex();
            BoundF bbf = new BoundF(line);
            bbf.scaleDiv(gridSize);
            BoundI bi = bbf.toInt();
            bi.limitMaxRange(gridWCount, gridHCount);
            for (int h = bi.minY; h <= bi.maxY; h++) {
                for (int w = bi.minX; w <= bi.maxX; w++) {
                    GridLineIndex gli = vvGridLineIndex[w, h];
                    gli.accuWallIndex(vWallIndex);
                }
            }
            bool bRes = false;
            for (int i = 0; i < vWallIndex.Count; i++) {
                int wallIndex = vWallIndex[i];
                Line wall = vWall[wallIndex];
                if (_checkWall(wall, line, ref itrPos)) {
                    bRes = true;
                    break;
                }
            }
            freeFloorIndex();
            return bRes;
        }
        bool _checkWall(Line wall, Line line, ref Point itrPos)
        {
            if (line.getIntersection(wall, out itrPos)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tests only walls whose x lies within the line's x span, then returns on the first
        /// intersection found.
        /// </summary>
        public bool checkWallNormal(Line line, ref Point itrPos)
        {
            // Start values of plus and minus ten million are replaced by the line's real min and
            // max x. A line from x 7 to x 3 gives x1 = 3 and x2 = 7.
            float x1 = 10000 * 1000;
            float x2 = -10000 * 1000;
            if (x1 > line.p1.x) x1 = line.p1.x;
            if (x1 > line.p2.x) x1 = line.p2.x;
            if (x2 < line.p1.x) x2 = line.p1.x;
            if (x2 < line.p2.x) x2 = line.p2.x;
            foreach (Line wall in vWall) {
                // Walls are vertical, so p1.x is the wall's x position.
                if (wall.p1.x < x1 || wall.p1.x > x2) continue;
                if (_checkWall(wall, line, ref itrPos)) {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Uses the grid when one is built and otherwise the linear wall scan.
        /// </summary>
        public bool checkWall(Line line, ref Point itrPos)
        {
            if (vvGridLineIndex != null) {
                return checkWallGrid(line, ref itrPos);
            }
            return checkWallNormal(line, ref itrPos);
        }


        /// <summary>
        /// Builds a vertical probe from pos to pos.y + dy, so pos (2,5) with dy -3 probes down to
        /// (2,2). It asks for GROUND, with Floor.TYPE.NULL as the second accepted type, and returns
        /// the highest hit.
        /// </summary>
        public Floor checkGround(Point pos, float dy, ref Point itrPos)
        {
            Line ln = new Line(pos, pos);
            ln.p2.y += dy;
            return checkFloor(ln, ref itrPos, Floor.TYPE.GROUND, Floor.TYPE.NULL);
        }

        /// <summary>
        /// Keeps the higher of the current best and this floor. A floor counts only if line.p1.x
        /// lies within its x span and the line crosses it above itrPos.y. The hit goes into a local
        /// first, so itrPos changes only when this floor wins.
        /// </summary>
        void __accuCheckHighGround(ref Floor floor, Floor flr, Line line, ref Point itrPos)
        {
            Point pt = new Point(0, 0);
            if( flr.line.p1.x <= line.p1.x &&
               flr.line.p2.x >= line.p1.x &&
                line.getIntersection(flr.line, out pt) && 
                pt.y > itrPos.y)
            {
                itrPos = pt;
                floor = flr;
            }
        }

        /// <summary>
        /// Returns the highest floor of typeA or typeB crossed by the line, using grid candidates.
        /// </summary>
        Floor _checkFloorGrid(Line line, ref Point itrPos, Floor.TYPE typeA, Floor.TYPE typeB)
        {
            getFloorIndex();
            // Starting at -1,000,000 lets any real hit count as higher. When nothing is found, the
            // caller gets null and itrPos.y holds this value.
            itrPos.y = -1000 * 1000;
            BoundF bbf = new BoundF(line);
            bbf.scaleDiv(gridSize);
            BoundI bi = bbf.toInt();
            bi.limitMaxRange(gridWCount, gridHCount);

            for (int h = bi.minY; h <= bi.maxY; h++) {
                for (int w = bi.minX; w <= bi.maxX; w++) {
                    // Any exception raised while gathering from a cell is caught and ignored, and
                    // the loop moves on to the next cell.
                    try
                    {
                        vvGridLineIndex[w, h].accuFloorIndex(vFloorIndex, vFloor, typeA, typeB);
                    }
                    catch
                    { 
                    }
                }
            }
            Floor ground = null;
            for (int i = 0; i < vFloorIndex.Count; i++) {
                int floorIndex = vFloorIndex[i];
                if (floorIndex >= vFloor.Count)   continue;
                __accuCheckHighGround(ref ground, vFloor[floorIndex], line, ref itrPos);
            }
            freeFloorIndex();

            return ground;
        }

        /// <summary>
        /// Linear form of _checkFloorGrid with the same -1,000,000 start and the same highest-hit
        /// rule.
        /// </summary>
        Floor _checkFloorNormal(Line line, ref Point itrPos, Floor.TYPE typeA, Floor.TYPE typeB) {
            Floor ground = null;
            itrPos.y = -1000 * 1000;
            foreach (Floor tmp2 in vFloor)
            {
                if (tmp2.type != typeA && tmp2.type != typeB)
                    continue;
                __accuCheckHighGround(ref ground, tmp2, line, ref itrPos);
            }
            return ground;
        }
        /// <summary>
        /// Uses the grid when one is built and otherwise scans every floor of the two types.
        /// </summary>
        public Floor checkFloor(Line line, ref Point itrPos, Floor.TYPE typeA, Floor.TYPE typeB)
        {
            if (vvGridLineIndex != null) {
                return _checkFloorGrid(line, ref itrPos, typeA, typeB);
            }
            return _checkFloorNormal(line, ref itrPos, typeA, typeB);
        }




        /// <summary>
        /// Returns the first PLATFORM candidate from the covered cells that _checkPlatformExtend
        /// accepts, in gathering order.
        /// </summary>
        public Floor checkPlatformExtendGrid(Line line, float extW, ref Point itrPos)
        {
            getFloorIndex();
            BoundF bbf = new BoundF(line);
            bbf.scaleDiv(gridSize);
            BoundI bi = bbf.toInt();
            bi.limitMaxRange(gridWCount, gridHCount);
            for (int h = bi.minY; h <= bi.maxY; h++) {
                for (int w = bi.minX; w <= bi.maxX; w++) {
                    GridLineIndex gli = vvGridLineIndex[w, h];
                    gli.accuFloorIndex(vFloorIndex, vFloor, Floor.TYPE.PLATFORM, Floor.TYPE.NULL);
                }
            }
            
            Floor platformFlr = null;
            for (int i = 0; i < vFloorIndex.Count; i++) {
                int floorIndex = vFloorIndex[i];
                if (floorIndex >= vFloor.Count) continue;
                Floor flr = vFloor[floorIndex];
                if (_checkPlatformExtend(flr, line, extW, ref itrPos)) {
                    platformFlr = flr;
                    break;
                }
            }
            freeFloorIndex();
            return platformFlr;
        }
        /// <summary>
        /// Tests a platform as though it reached extW further past each end. With extW of zero or
        /// less, it falls back to the plain x-span and intersection test.
        /// </summary>
        bool _checkPlatformExtend(Floor flr, Line line, float extW, ref Point itrPos) {
            Line extLine = new Line();
            if (extW > 0)
            {
                // A horizontal platform is lengthened at both ends, so x 2 to 6 with extW 0.5
                // becomes 1.5 to 6.5. There is no x-span check on line.p1.x in this case.
                if (flr.isHoriz())
                {
                    extLine = flr.line;
                    extLine.p1.x = extLine.p1.x - extW;
                    extLine.p2.x = extLine.p2.x + extW;
                    if (line.getIntersection(extLine, out itrPos))
                    {
                        return true;
                    }
                }
                else
                {
                    // A sloped platform is tried as it is first, then as two flat stubs at its end
                    // heights.
                    if (flr.line.p1.x <= line.p1.x && flr.line.p2.x >= line.p1.x &&
                        line.getIntersection(flr.line, out itrPos))
                    {
                        return true;
                    }
                    //extend left
                    extLine.p1 = flr.line.p1;
                    extLine.p2 = flr.line.p1;
                    // The left stub runs from extW left of p1 to p1 at p1's height, keeping its
                    // own left-to-right order.
                    extLine.p1.x = extLine.p1.x - extW;
                    if (line.getIntersection(extLine, out itrPos))
                    {
                        return true;
                    }
                    //extend right
                    extLine.p1 = flr.line.p2;
                    extLine.p2 = flr.line.p2;
                    // The right stub runs from p2 to extW right of it at p2's height.
                    extLine.p2.x = extLine.p2.x + extW;
                    if (line.getIntersection(extLine, out itrPos))
                    {
                        return true;
                    }
                }
            }
            else {
                if (flr.line.p1.x <= line.p1.x && flr.line.p2.x >= line.p1.x &&
                       line.getIntersection(flr.line, out itrPos)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Linear form: the first PLATFORM floor in list order that _checkPlatformExtend accepts.
        /// </summary>
        public Floor checkPlatformExtendNormal(Line line, float extW, ref Point itrPos)
        {
            foreach (Floor flr in vFloor) {
                if (flr.type != Floor.TYPE.PLATFORM) continue;
                if (_checkPlatformExtend(flr, line, extW, ref itrPos)) {
                    return flr;
                }
            }
            return null;
        }
        /// <summary>
        /// Uses the grid when one is built and otherwise scans every platform.
        /// </summary>
        public Floor checkPlatformExtend(Line line, float extW, ref Point itrPos)
        {
            if (vvGridLineIndex != null) {
                return checkPlatformExtendGrid(line, extW, ref itrPos);
            }
            return checkPlatformExtendNormal(line, extW, ref itrPos);
        }



        /// <summary>
        /// Hands each floor that passes the x-overlap check to the info object, together with this
        /// group and the floor's edge flags, so info decides what a hit means.
        /// </summary>
        void __doHitGroundAccu(Floor flr, HitGroundInfo info)
        {
            if (rangeCheck(flr, info))
            {
                info.doHitGround(this, flr, flr.bEdgeL, flr.bEdgeR);
            }
        }
        /// <summary>
        /// Filters by the two requested types before the range check.
        /// </summary>
        void _doHitGroundNormal(HitGroundInfo info, Floor.TYPE typeA, Floor.TYPE typeB)
        {
            int imax = vFloor.Count;
            for (int i = 0; i < imax; ++i) {
                Floor flr = vFloor[i];
                if(flr.type == typeA || flr.type == typeB )
                   __doHitGroundAccu(vFloor[i], info);
            }
        }
        /// <summary>
        /// Candidates come from the cells covered by info.getGridRect, and each one is still
        /// range-checked before it reaches info.
        /// </summary>
        void _doHitGroundGrid(HitGroundInfo info, Floor.TYPE typeA, Floor.TYPE typeB)
        {
            getFloorIndex();
            BoundF bbf = new BoundF(info.getGridRect());
            bbf.scaleDiv(gridSize);
            BoundI bi = bbf.toInt();
            bi.limitMaxRange(gridWCount, gridHCount);
            for (int h = bi.minY; h <= bi.maxY; h++) {
                for (int w = bi.minX; w <= bi.maxX; w++) {
                    vvGridLineIndex[w, h].accuFloorIndex(vFloorIndex, vFloor, typeA, typeB);
                }
            }
            for (int i = 0; i < vFloorIndex.Count; i++) {
                int floorIndex = vFloorIndex[i];
                if (floorIndex >= vFloor.Count) continue;
                __doHitGroundAccu(vFloor[floorIndex], info);
            }
            freeFloorIndex();
        }
        
        
        /// <summary>
        /// Marks the shared static scratch lists as in use and empties them. A second call before
        /// freeFloorIndex only logs an error and then reuses the same lists anyway.
        /// </summary>
        private void getFloorIndex()
        {
            if (bUseFloorIndex)     Debug.Log("Error !!! getFloorIndex");
            bUseFloorIndex = true;
            vFloorIndex.Clear();
            vWallIndex.Clear();
        }
        /// <summary>
        /// Releases the claim. Calling it without a matching getFloorIndex logs an error.
        /// </summary>
        private void freeFloorIndex() {
            if (!bUseFloorIndex)    Debug.Log("Error !!! freeIndex");
            bUseFloorIndex = false;
        }


        /// <summary>
        /// Uses the grid when one is built and otherwise scans every floor of the two types.
        /// </summary>
        public void doHitGround(HitGroundInfo info, Floor.TYPE typeA, Floor.TYPE typeB) {
            if (vvGridLineIndex != null)
                _doHitGroundGrid(info, typeA, typeB);
            else
                _doHitGroundNormal(info, typeA, typeB);
        }




        /// <summary>
        /// Overlap test between the info's x span and the floor's x span, used only on the linear
        /// ceiling path.
        /// </summary>
        bool rangeCheck(Floor flr, HitCeilingInfo info)
        {
            if (info.maxX < flr.line.p1.x)
                return false;
            if (info.minX > flr.line.p2.x)
                return false;
            return true;
        }

        /// <summary>
        /// Flat ceilings are left to info.doHitCeiling. Sloped ones are tried against
        /// info.lineCentralUp first and then info.lineTopHorz, and the lowest hit below the current
        /// info.itrPos.y becomes info.lowCeiling.
        /// </summary>
        void __accuDoHitCeiling(Floor flr, HitCeilingInfo info)
        {
            if (flr.line.bHorz) {
                info.doHitCeiling(flr);
            }
            else {
                Point ip = new Point();
                if (flr.line.getIntersection(info.lineCentralUp, out ip)) {
                    if (ip.y < info.itrPos.y) {
                        info.lowCeiling = flr;
                        info.itrPos = ip;
                    }
                }
                else if (flr.line.getIntersection(info.lineTopHorz, out ip)) {
                    if (ip.y < info.itrPos.y) {
                        info.lowCeiling = flr;
                        info.itrPos = ip;
                    }
                }
            }
        }
        /// <summary>
        /// The grid path uses cell gathering in place of rangeCheck and passes each CEILING
        /// candidate straight on.
        /// </summary>
        void doHitCeilingGrid(HitCeilingInfo info)
        {
            getFloorIndex();
            BoundF bbf = info.getBoundF();
            bbf.scaleDiv(gridSize);
            BoundI bi = bbf.toInt();
            bi.limitMaxRange(gridWCount, gridHCount);
            for (int h = bi.minY; h <= bi.maxY; h++) {
                for (int w = bi.minX; w <= bi.maxX; w++) {
                    vvGridLineIndex[w, h].accuFloorIndex(vFloorIndex, vFloor, Floor.TYPE.CEILING, Floor.TYPE.NULL);
                }
            }
            for (int i = 0; i < vFloorIndex.Count; i++) {
                int floorIndex = vFloorIndex[i];
                if (floorIndex >= vFloor.Count) continue;
                __accuDoHitCeiling(vFloor[floorIndex], info);
            }
            freeFloorIndex();
        }
        /// <summary>
        /// Applies the x-overlap check and the CEILING type check before accumulating.
        /// </summary>
        void doHitCeilingNormal(HitCeilingInfo info)
        {
            foreach (Floor flr in vFloor) {
                if (!rangeCheck(flr, info))   continue;
                if (flr.type != Floor.TYPE.CEILING)  continue;
                __accuDoHitCeiling(flr, info);
            }
        }
        /// <summary>
        /// Uses the grid when one is built and otherwise scans every ceiling.
        /// </summary>
        public void doHitCeiling(HitCeilingInfo info)
        {
            if (vvGridLineIndex != null)
                doHitCeilingGrid(info);
            else
                doHitCeilingNormal(info);
        }





        /// <summary>
        /// y-overlap test that reads wall.p1 as the bottom end and wall.p2 as the top.
        /// </summary>
        bool rangeCheck(Line wall, HitWallInfo info)
        {
            if (wall.p1.y > info.maxY)
                return false;
            if (wall.p2.y < info.minY)
                return false;

            return true;
        }
        /// <summary>
        /// Tests only the floor the walker is already on. On a hit it writes wgf.itrPos and leaves
        /// wgf.highFloor alone.
        /// </summary>
        public bool doWalkOriGround(WalkGroundInfo wgf, Floor oriFloor)
        {
            Point pos = new Point();
            if (oriFloor.line.getIntersection(wgf.line, out pos))
            {
                wgf.itrPos = pos;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Two passes over the same cell bounds. GROUND candidates are reduced to the highest hit
        /// first; then, if bCheckPlatform is set, PLATFORM candidates compete with that result
        /// using the rule for wgf._moveType.
        /// </summary>
        bool doWalkGroundGrid(WalkGroundInfo wgf, bool bCheckPlatform)
        {
           
            getFloorIndex();
            BoundF bbf = wgf.getBoundF();
            bbf.scaleDiv(gridSize);
            BoundI bi = bbf.toInt();
            bi.limitMaxRange(gridWCount, gridHCount);
            for (int h = bi.minY; h <= bi.maxY; h++) {
                for (int w = bi.minX; w <= bi.maxX; w++) {
                    vvGridLineIndex[w, h].accuFloorIndex(vFloorIndex, vFloor, Floor.TYPE.GROUND, Floor.TYPE.NULL);
                }
            }
            for (int i = 0; i < vFloorIndex.Count; i++) {
                int floorIndex = vFloorIndex[i];
                Floor flr = vFloor[floorIndex];
                _doWalkGround_A(flr, wgf);
            }

            freeFloorIndex();

            // The second pass reclaims the scratch lists, which needs the first pass's
            // freeFloorIndex to have run already.
            if (bCheckPlatform) {
                getFloorIndex();
                for (int h = bi.minY; h <= bi.maxY; h++) {
                    for (int w = bi.minX; w <= bi.maxX; w++) {
                        vvGridLineIndex[w, h].accuFloorIndex(vFloorIndex, vFloor, Floor.TYPE.PLATFORM, Floor.TYPE.NULL);
                    }
                }
                // UP_STAIR and the default keep the higher hit, while DOWN_STAIR keeps the lower
                // one. With a ground hit at y 5 and a platform at y 3, DOWN_STAIR settles on the
                // platform and UP_STAIR keeps the ground.
                if (wgf._moveType == WalkGroundInfo.MOVE_TYPE.UP_STAIR) {
                    for (int i = 0; i < vFloorIndex.Count; i++) {
                        int floorIndex = vFloorIndex[i];
                        Floor flr = vFloor[floorIndex];
                        _doWalkGround_B(flr, wgf);
                    }
                }
                else if (wgf._moveType == WalkGroundInfo.MOVE_TYPE.DOWN_STAIR) {
                    for (int i = 0; i < vFloorIndex.Count; i++) {
                        int floorIndex = vFloorIndex[i];
                        Floor flr = vFloor[floorIndex];
                        _doWalkGround_C(flr, wgf);
                    }
                }
                else {
                    for (int i = 0; i < vFloorIndex.Count; i++) {
                        int floorIndex = vFloorIndex[i];
                        Floor flr = vFloor[floorIndex];
                        _doWalkGround_D(flr, wgf);
                    }
                }
                freeFloorIndex();
            }

            // The return value is false on every path. Results come back through wgf.highFloor and
            // wgf.itrPos.
            return false;
        }

        /// <summary>
        /// The first hit is always taken, and later hits replace it only when higher. The floor
        /// must also contain the probe's p1.x.
        /// </summary>
        void _doWalkGround_A(Floor flr, WalkGroundInfo wgf) {
            Point pos = new Point();
            if (rangeCheck(flr, wgf) && flr.line.getIntersection(wgf.line, out pos)) {
                if (wgf.highFloor != null) {
                    if (pos.y > wgf.itrPos.y) {
                        wgf.itrPos = pos;
                        wgf.highFloor = flr;
                    }
                }
                else {
                    wgf.itrPos = pos;
                    wgf.highFloor = flr;
                }
            }        
        }
        /// <summary>
        /// Same highest-hit rule as _doWalkGround_A, used for platforms when walking up stairs.
        /// </summary>
        void _doWalkGround_B(Floor flr, WalkGroundInfo wgf)
        {
            Point pos = new Point();
            if (rangeCheck(flr, wgf) && flr.line.getIntersection(wgf.line, out pos))
            {
                if (wgf.highFloor != null){ 
                    if (pos.y > wgf.itrPos.y)
                    {
                        wgf.itrPos = pos;
                        wgf.highFloor = flr;
                    }
                }
                else{
                    wgf.itrPos = pos;
                    wgf.highFloor = flr;
                }
            }        
        }

        /// <summary>
        /// Keeps the lower hit instead, so a platform below the current result wins.
        /// </summary>
        void _doWalkGround_C(Floor flr, WalkGroundInfo wgf) {
            Point pos = new Point();
            if (rangeCheck(flr, wgf) && flr.line.getIntersection(wgf.line, out pos))
            {
                if (wgf.highFloor != null) {
                    if (pos.y < wgf.itrPos.y)
                    {
                        wgf.itrPos = pos;
                        wgf.highFloor = flr;
                    }
                }
                else {
                    wgf.itrPos = pos;
                    wgf.highFloor = flr;
                }
            }        
        }
        /// <summary>
        /// Same highest-hit rule, used for platforms for any other move type.
        /// </summary>
        void _doWalkGround_D(Floor flr, WalkGroundInfo wgf)
        {
            Point pos = new Point();
            if (rangeCheck(flr, wgf) && flr.line.getIntersection(wgf.line, out pos))
            {
                if (wgf.highFloor != null)
                {
                    if (pos.y > wgf.itrPos.y)
                    {
                        wgf.itrPos = pos;
                        wgf.highFloor = flr;
                    }
                }
                else
                {
                    wgf.itrPos = pos;
                    wgf.highFloor = flr;
                }
            }
        }
        /// <summary>
        /// Linear form of doWalkGroundGrid, with the same ground pass followed by the optional
        /// platform pass.
        /// </summary>
        bool doWalkGroundNormal(WalkGroundInfo wgf, bool bCheckPlatform)
        {
            Floor flr;
            for (int i = 0; i < vFloor.Count; i += 1) {
                flr = vFloor[i];
                if (flr.type == Floor.TYPE.GROUND) {
                    _doWalkGround_A(flr, wgf);
                }
            }

            if (bCheckPlatform) {
                if (wgf._moveType == WalkGroundInfo.MOVE_TYPE.UP_STAIR) {
                    for (int i = 0; i < vFloor.Count; i += 1) {
                        flr = vFloor[i];
                        if (flr.type == Floor.TYPE.PLATFORM) {
                            _doWalkGround_B(flr, wgf);
                        }
                    }
                }
                else if (wgf._moveType == WalkGroundInfo.MOVE_TYPE.DOWN_STAIR) {
                    for (int i = 0; i < vFloor.Count; i += 1) {
                        flr = vFloor[i];
                        if (flr.type == Floor.TYPE.PLATFORM) {
                            _doWalkGround_C(flr, wgf);
                        }
                    }
                }
                else {
                    for (int i = 0; i < vFloor.Count; i += 1) {
                        flr = vFloor[i];
                        if (flr.type == Floor.TYPE.PLATFORM) {
                            _doWalkGround_D(flr, wgf);
                        }
                    }
                }
            }
            
            return false;
        }
        /// <summary>
        /// Uses the grid when one is built and otherwise scans every floor.
        /// </summary>
        public bool doWalkGround(WalkGroundInfo wgf, bool bCheckPlatform)
        {
            if (vvGridLineIndex != null) {
                return doWalkGroundGrid(wgf, bCheckPlatform);
            }
            return doWalkGroundNormal(wgf, bCheckPlatform);
        }



        /// <summary>
        /// Passes GROUND candidates from the cells covered by info.getBoundF to _doHitHead.
        /// </summary>
        void doHitHeadGrid(HitHeadInfo info)
        {
            getFloorIndex();
            BoundF bbf = info.getBoundF();
            bbf.scaleDiv(gridSize);
            BoundI bi = bbf.toInt();
            bi.limitMaxRange(gridWCount, gridHCount);
            for (int h = bi.minY; h <= bi.maxY; h++) {
                for (int w = bi.minX; w <= bi.maxX; w++) {
                    vvGridLineIndex[w, h].accuFloorIndex(vFloorIndex, vFloor, Floor.TYPE.GROUND, Floor.TYPE.NULL);
                }
            }
            for (int i = 0; i < vFloorIndex.Count; i++) {
                int floorIndex = vFloorIndex[i];
                Floor flr = vFloor[floorIndex];
                _doHitHead(flr, info);
            }
            freeFloorIndex();
        }
        /// <summary>
        /// Horizontal floors are skipped, so only sloped ground inside the info's x span is handed
        /// to info.doHitHead.
        /// </summary>
        void _doHitHead(Floor flr, HitHeadInfo info){
            if (flr.line.bHorz == true) return;
            if (rangeCheck(flr, info) == true) {
                info.doHitHead(flr.line);
            }
        }
        /// <summary>
        /// Linear form: every GROUND floor goes through _doHitHead.
        /// </summary>
        void doHitHeadNormal(HitHeadInfo info)
        { 
            Floor flr;
            for (int i = 0; i < vFloor.Count; i += 1) {
                flr = vFloor[i];
                if (flr.type == Floor.TYPE.GROUND) {
                   _doHitHead(flr ,info);
                }
            }
        }

        /// <summary>
        /// Uses the grid when one is built and otherwise scans every ground floor.
        /// </summary>
        public void doHitHead(HitHeadInfo info)
        {
            if (vvGridLineIndex != null)
                doHitHeadGrid(info);
            else
                doHitHeadNormal(info);
        }

        /// <summary>
        /// Hands the wall to info only when its y span overlaps the info's.
        /// </summary>
        void _doHitWall(Line wall, HitWallInfo info){
             if (rangeCheck(wall, info) == true) {
                    info.doHitWall(wall);
                }
        }
        /// <summary>
        /// Gathers wall indices from the covered cells and range-checks each wall before handing it
        /// on.
        /// </summary>
        void doHitWallGrid(HitWallInfo info)
        {
            getFloorIndex();
            BoundF bbf = info.getBoundF();
            bbf.scaleDiv(gridSize);
            BoundI bi = bbf.toInt();
            bi.limitMaxRange(gridWCount, gridHCount);
            for (int h = bi.minY; h <= bi.maxY; h++) {
                for (int w = bi.minX; w <= bi.maxX; w++) {
                    vvGridLineIndex[w, h].accuWallIndex(vWallIndex);
                }
            }
            for (int i = 0; i < vWallIndex.Count; i++) {
                int wallIndex = vWallIndex[i];
                _doHitWall(vWall[wallIndex], info);
            }
            freeFloorIndex();
        }
        /// <summary>
        /// Linear form: every wall goes through the y-overlap check.
        /// </summary>
        void doHitWallNormal(HitWallInfo info)
        {
            foreach (Line wall in vWall) {
                _doHitWall(wall, info);
            }
        }
        /// <summary>
        /// Uses the grid when one is built and otherwise scans every wall.
        /// </summary>
        public void doHitWall(HitWallInfo info)
        {
            if (vvGridLineIndex != null)
                doHitWallGrid(info);
            else
                doHitWallNormal(info);
        }




        /// <summary>
        /// Probes from 0.7 below mousePos up to mousePos and tags every floor the probe crosses,
        /// not just the first.
        /// </summary>
        public void fillSoundLine(Point mousePos, int soundID)
        {
            Line ln = new Line(mousePos, mousePos);
            ln.p1.y -= 0.7f;

            Point crossPt = new Point();
            int w;
            foreach (Floor flr in vFloor) {
                if (flr.line.getIntersection(ln, out crossPt)) {
                    // The slot is the mouse's x offset from the floor's left end, truncated toward
                    // zero, so p1.x 10 and mouse x 13.8 give slot 3.
                    w = (int)(mousePos.x - flr.line.p1.x);
                    flr.setSound(w, soundID);
                }
            }
        }


        /// <summary>
        /// Build this after floors and walls are final. Cells store list indices and membership
        /// from the current geometry, and later adds, removals or line changes are not reflected
        /// until buildGrid runs again.
        /// </summary>
        public void buildGrid(int _gridWCount, int _gridHCount, Point _gridSize)
        {
            gridSize = _gridSize;
            gridWCount = _gridWCount;
            gridHCount = _gridHCount;
            vvGridLineIndex = new GridLineIndex[gridWCount, gridHCount];
            for (int h = 0; h < gridHCount; h += 1) {
                for (int w = 0; w < gridWCount; w += 1) {
                    // Cell (w, h) spans x from w*gridSize.x to (w+1)*gridSize.x and y from
                    // h*gridSize.y to (h+1)*gridSize.y, so the grid starts at the world origin.
                    Rect gridRect = new Rect(w * gridSize.x, (h + 1) * gridSize.y, (w + 1) * gridSize.x, h * gridSize.y);
                    vvGridLineIndex[w, h] = GridLineIndex.Query(gridRect);
                }
            }

            // Every cell is offered every floor and every wall together with its list index, and
            // GridLineIndex decides which ones to keep.
            for (int h = 0; h < gridHCount; h += 1) {
                for (int w = 0; w < gridWCount; w += 1) {
                    GridLineIndex gli = vvGridLineIndex[w, h];
                    for (int i = 0; i < vFloor.Count; i += 1) {
                        gli.makeFloorIndex(vFloor[i], i);
                    }
                    for (int i = 0; i < vWall.Count; i += 1) {
                        gli.makeWallIndex(vWall[i], i);
                    }
                }
            }      
        }
        /// <summary>
        /// Draws sound lines only for floors whose line touches screenRect.
        /// </summary>
        public void drawSoundLine(DrawTool dt, Rect screenRect)
        {
            foreach (Floor tmp in vFloor) {
                if (tmp.line.isTouch(screenRect))
                    tmp.drawSoundLine(dt);
            }
        }
        /// <summary>
        /// Colours by type: GROUND gray, CEILING blue, any other type yellow. Walls are drawn gray.
        /// </summary>
        public void draw(DrawTool dt)
        {
            foreach (Floor tmp in vFloor) {
                if (tmp.type == Floor.TYPE.GROUND)
                    dt.drawLine2D(tmp.line, Color.gray);
                else if (tmp.type == Floor.TYPE.CEILING)
                    dt.drawLine2D(tmp.line, Color.blue);
                else
                    dt.drawLine2D(tmp.line, Color.yellow);
            }
            foreach (Line tmp in vWall) {
                dt.drawLine2D(tmp, Color.gray);
            }
        }
        /// <summary>
        /// One flag for all instances. It only reports overlapping use of the shared scratch lists
        /// and does not block it.
        /// </summary>
        static bool bUseFloorIndex = false;
        /// <summary>
        /// Scratch candidate lists shared by every LineGroup and refilled on each grid query. They
        /// can grow past their starting capacity.
        /// </summary>
        static private List<int> vFloorIndex = new List<int>(FLOOR_INDEX_DEF_CAPACITY);
        static private List<int> vWallIndex = new List<int>(FLOOR_INDEX_DEF_CAPACITY);
        /// <summary>
        /// Being const, this value is fixed at compile time, so the static lists above can use it
        /// even though it is declared after them.
        /// </summary>
        private const int FLOOR_INDEX_DEF_CAPACITY = 100;
    }
}
