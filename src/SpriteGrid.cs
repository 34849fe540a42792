/*
 * Collects the sprite renderers whose bounds overlap one grid cell, so SpriteView can turn a whole
 * cell's sprites on or off together.
 */
using UnityEngine;
using System.Collections.Generic;

using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

public class SpriteGrid
{
    Rect subViewRect;
    List<SpriteRenderer> vGridSpriteRender;

    const float EXT_VIEW_GAP = 3;

    /// <summary>
    /// The cell's left and bottom are scaled by rx and ry while its width and height stay the same.
    /// Example: left 20, width 20 and rx 0.5 give a test span of 10 to 30. Each sprite's bounds are
    /// shifted by minus offset before the overlap test, renderers with no sprite are skipped, and a
    /// sprite that overlaps several cells is added to each of them.
    /// </summary>
    public SpriteGrid(SpriteRenderer[] vAllSpriteRender, Rect _subViewRect, Point offset, float rx, float ry)
    {
        subViewRect = _subViewRect;
        vGridSpriteRender = new List<SpriteRenderer>();

        float width = subViewRect.width;
        float height = subViewRect.height;

        _subViewRect.left *= rx;
        _subViewRect.right = _subViewRect.left + width;

        _subViewRect.bottom *= ry;
        _subViewRect.top = _subViewRect.bottom + height;

        for (int i = 0; i < vAllSpriteRender.Length; i++)
        {
            SpriteRenderer spriteRender = vAllSpriteRender[i];

            if (spriteRender.sprite != null)
            {
                Rect r = new Rect(spriteRender.bounds);

                r.shift(-offset.x, -offset.y);
                if (r.isOverlap(_subViewRect))
                {
                    vGridSpriteRender.Add(spriteRender);
                }
            }
        }
    }

    public void showSprite(bool bShow)
    {
        for(int i=0; i< vGridSpriteRender.Count; i++)
        {
            vGridSpriteRender[i].enabled = bShow;
        }
    }
}
