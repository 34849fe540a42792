/*
 * Pairs grass sprites with moving bodies. RectTouch holds one body's rectangle, horizontal speed
 * and ground flag; queryTouch creates and registers one, setData fills it, and releaseTouch
 * removes it. GrassMan.work refreshes visibility for grass and touches, then lets each visible
 * grass check the visible touches. The touch flags set here are also read by BushMan.work.
 */
using UnityEngine;
using System.Collections.Generic;
using Talribex.IO;
using Talribex.Sound;
using Talribex.Effect;
using Night;
using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

public class RectTouch {
    public bool bInCamera;
    public Rect rect;
    public float speedX;
    public bool bOnGround;

    public void checkCamera(Rect cameraRect) {
        bInCamera = cameraRect.isOverlap(rect);
    }
    public void setData(Rect _rect, float _speedX, bool _bOnGround) {
        rect = _rect;
        speedX = _speedX;
        bOnGround = _bOnGround;
    }
}

public class GrassMan
{
    public static GrassMan theOne;
    List<Grass2D> vGrass2D = new List<Grass2D>();
    public List<RectTouch> vTouch = new List<RectTouch>();

    public GrassMan()
    {
        if (GrassMan.theOne != null)
            UnityEngine.Debug.Log("multi GrassMan !");
        GrassMan.theOne = this;
    }

    public RectTouch queryTouch() {
        RectTouch tch = new RectTouch();

        vTouch.Add(tch);
        return tch;
    }

    public void releaseTouch(RectTouch to) {
        vTouch.Remove(to);
    }

    public void work()
    {
        Rect cameraRect = Game.theOne.curStage.getCameraRect();

        for (int i = 0; i < vGrass2D.Count; ++i)
        {
            if (vGrass2D[i] == null)
            {
                vGrass2D.RemoveAt(i);
                --i;
                continue;
            }

            vGrass2D[i].checkCamera(cameraRect);
        }

        for (int ti = 0; ti < vTouch.Count; ++ti) {
            vTouch[ti].checkCamera(cameraRect);
        }

        for (int i = 0; i < vGrass2D.Count; ++i)
        {
            if ( vGrass2D[i].bInCamera )
            {
                for ( int ti = 0; ti < vTouch.Count; ++ti )
                {
                    // checkWalkBy runs for each visible touch until one overlaps. Each call also
                    // eases the grass values, so a blade can step more than once per frame when
                    // several touches are visible.
                    if (vTouch[ti].bInCamera && vGrass2D[i].checkWalkBy(vTouch[ti].rect, vTouch[ti].speedX))
                        break;
                }		
            }
        }
    }

    public void add(Grass2D g2d) {
        vGrass2D.Add(g2d);
    }

}
