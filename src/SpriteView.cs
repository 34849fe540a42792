/*
 * Splits the current stage into camera-sized cells, groups a layer's sprite renderers by cell
 * through SpriteGrid, and keeps only the cells around the camera enabled. build creates the cells
 * and turns every sprite off. update then compares the camera's cell range with the previous one
 * and, when it has changed, hides the old range and shows the new one. update reads the static
 * CameraRect on every call.
 */
using UnityEngine;
using System.Collections.Generic;

using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

public struct SpriteState
{
    public bool bPreShow;
    public bool bMarkHide;
    public bool bMarkShow;

    public void init()
    {
        bMarkHide = true;
        bMarkShow = true;
        bPreShow = false;
    }
}


public class SpriteView
{
    GameObject goGroup;

    public static Point CameraLeftBottom;
    public static Rect CameraRect;

    SpriteRenderer[] vAllSprite;

    float GRID_H;
    float GRID_W;

    List<SpriteGrid> vSpriteGrid;
    int gridXCount;
    int gridYCount;

    /// <summary>
    /// -99 means no range has been shown yet, so the first hide pass loops over nothing.
    /// </summary>
    int preMinGridX = -99;
    int preMaxGridX = -99;
    int preMinGridY = -99;
    int preMaxGridY = -99;

    public void build(GameObject _goGroup, Point offset, float scrollXRate, float scrollYRate)
    {
        goGroup = _goGroup;

        if (vSpriteGrid == null)
        {
            vSpriteGrid = new List<SpriteGrid>();
        }
        else
        {
            vSpriteGrid.Clear();
        }

        // Cells are 12 units tall and as wide as the camera aspect makes them; at 16:9 that is
        // about 21.33.
        GRID_H = 12;
        GRID_W = GRID_H * Night.Game.theOne.curStage.camera.getAspect();

        Point stageSize = Night.Game.theOne.curStage.getSize();

        vAllSprite = goGroup.GetComponentsInChildren<SpriteRenderer>(); ;

        // Counts are truncated, so a strip narrower than one cell at the stage's right or top edge
        // gets no cell.
        gridXCount = (int)(stageSize.x / GRID_W);
        gridYCount = (int)(stageSize.y / GRID_H);

        float rx = scrollXRate;
        float ry = scrollYRate;

        for (int y = 0; y < gridYCount; y++)
        {
            for (int x = 0; x < gridXCount; x++)
            {
                float left = x * GRID_W;
                float bottom = y * GRID_H;
                Rect r = new Rect(left, bottom + GRID_H, left + GRID_W, bottom);
                // Cells are stored row by row, so cell (x, y) sits at index x + y * gridXCount,
                // the same indexing getSpriteGrid and showInGrid use.
                vSpriteGrid.Add(new SpriteGrid(vAllSprite, r, offset, rx, ry));
            }
        }

        // Every sprite starts hidden; the update call below enables only the cells near the
        // camera.
        for (int i = 0; i < vAllSprite.Length; i++)
        {
            vAllSprite[i].enabled = false;
        }

        update();
    }

    public SpriteGrid getSpriteGrid(int x, int y)
    {
        return vSpriteGrid[x + y * gridXCount];
    }

    public void showAll()
    {
        for (int i = 0; i < vSpriteGrid.Count; i++)
        {
            vSpriteGrid[i].showSprite(true);
        }
    }

    /// <summary>
    /// The min bounds are inclusive and the max bounds exclusive.
    /// </summary>
    void showInGrid(int _minGridX, int _maxGridX, int _minGridY, int _maxGridY, bool bShow)
    {
        for (int x = _minGridX; x < _maxGridX; x++)
        {
            for (int y = _minGridY; y < _maxGridY; y++)
            {
                SpriteGrid spriteGrid = vSpriteGrid[x + y * gridXCount];
                spriteGrid.showSprite(bShow);
            }
        }
    }

    public void update()
    {
        // The camera span in cells is widened by one cell on each side and clamped to 0..count.
        // Example: with left 30, right 51 and a cell width of 21.33, the range is 0 to 3, so
        // columns 0, 1 and 2 are shown.
        int minGridX = (int)(CameraRect.left / GRID_W) - 1;
        int maxGridX = (int)(CameraRect.right / GRID_W) + 1;
        if (minGridX < 0)
        {
            minGridX = 0;
        }

        if (maxGridX >= gridXCount)
        {
            maxGridX = gridXCount;
        }

        int minGridY = (int)(CameraRect.bottom / GRID_H) - 1;
        int maxGridY = (int)(CameraRect.top / GRID_H) + 1;
        if (minGridY < 0)
        {
            minGridY = 0;
        }

        if (maxGridY >= gridYCount)
        {
            maxGridY = gridYCount;
        }

        if (preMinGridX == minGridX && preMaxGridX == maxGridX && preMinGridY == minGridY && preMaxGridY == maxGridY)
        {
            return;
        }

        // The old range is hidden before the new one is shown, so cells in both ranges end up
        // shown; the reverse order would leave them hidden.
        showInGrid(preMinGridX, preMaxGridX, preMinGridY, preMaxGridY, false);
        showInGrid(minGridX, maxGridX, minGridY, maxGridY, true);

        preMinGridX = minGridX;
        preMaxGridX = maxGridX;
        preMinGridY = minGridY;
        preMaxGridY = maxGridY;
    }
}
