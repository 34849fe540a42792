/*
 * Holds, for one grid rectangle, the indices of the walls and floors that fall inside it, so
 * queries only test nearby lines. Indices are added once per cell while the grid is built, and the
 * accu methods merge a cell's indices into a caller's list without duplicates. Instances are
 * pooled and their lists are cleared on both Query and Release.
 */
using Talribex.Geometry;
using Talribex.Render;
using System.Collections.Generic;

namespace Talribex.Physic
{
    public class GridLineIndex
    {
        private static ObjPool2<GridLineIndex> Pool = new ObjPool2<GridLineIndex>("GridLineIndex");
        public static GridLineIndex Query(Rect _gridRect)
        {
            GridLineIndex gi = Pool.Query();
            gi.init(_gridRect);
            return gi;
        }

        public static void Release(GridLineIndex gi)
        {
            if (gi != null)
            {
                gi.release();
                Pool.Release(gi);
            }
        }

        private const int INIT_CAPACITY = 10;
        private List<int> vWallIndex = new List<int>(INIT_CAPACITY);
        private List<int> vFloorIndex = new List<int>(INIT_CAPACITY);
        private Rect gridRect;

        private void release()
        {
            vWallIndex.Clear();
            vFloorIndex.Clear();
        }

        private void init(Rect _gridRect)
        {
            release();

            gridRect = _gridRect;
        }

        /// <summary>
        /// Only p1.x is tested against the x range, so the wall is treated as vertical at that x.
        /// The y test keeps the wall when p1.y is at or below top and p2.y is at or above bottom.
        /// </summary>
        public void makeWallIndex(Line wall, int wallIndex)
        {
            if (wall.p1.x < gridRect.left) return;
            if (wall.p1.x > gridRect.right) return;
            if (wall.p1.y > gridRect.top) return;
            if (wall.p2.y < gridRect.bottom) return;
            vWallIndex.Add(wallIndex);
        }
        /// <summary>
        /// Keeps floors of either given type; the IndexOf check makes each merge linear in the size
        /// of the target list.
        /// </summary>
        public void accuFloorIndex(List<int> vAccuFloorIndex, List<Floor> vAllFloor,
            Floor.TYPE typeA, Floor.TYPE typeB)
        {
            int num = vFloorIndex.Count;
            int floorIndex;
            Floor floor;
            for (int i = 0; i < num; i++)
            {
                floorIndex = vFloorIndex[i];
                floor = vAllFloor[floorIndex];
                if (floor.type == typeA || floor.type == typeB)
                {
                    if (vAccuFloorIndex.IndexOf(floorIndex) < 0)
                    {
                        vAccuFloorIndex.Add(floorIndex);
                    }
                }
            }
        }
        public void accuWallIndex(List<int> vAccuWallIndex)
        {
            int num = vWallIndex.Count;
            int wallIndex;
            for (int i = 0; i < num; i++)
            {
                wallIndex = vWallIndex[i];
                if (vAccuWallIndex.IndexOf(wallIndex) < 0)
                {
                    vAccuWallIndex.Add(wallIndex);
                }
            }
        }

        /// <summary>
        /// The early returns stop a floor from being added twice when its p1 is inside the rect and
        /// its line also overlaps the rect.
        /// </summary>
        public void makeFloorIndex(Floor floor, int floorIndex)
        {
            if (gridRect.isTouch(floor.line.p1))
            {
                vFloorIndex.Add(floorIndex);
                return;
            }
            if (gridRect.isOverlap(floor.line))
            {
                vFloorIndex.Add(floorIndex);
                return;
            }
        }
    }
}
