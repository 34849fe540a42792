/*
 * Drives every registered Bush2D once per work call: it first drops destroyed bushes and refreshes
 * their camera visibility, then pairs each visible bush with the touch bodies held by
 * GrassMan.theOne. The touches' bInCamera flags are not refreshed here; they come from the
 * RectTouch.checkCamera calls made in GrassMan.work.
 */
using UnityEngine;
using System.Collections.Generic;
using Talribex.IO;
using Talribex.Sound;
using Talribex.Effect;
using Night;
using Talribex.Geometry;

public class BushMan
{
    public static BushMan theOne;
    List<Bush2D> vBush2D = new List<Bush2D>();


    public BushMan()
    {
        if (BushMan.theOne != null)
            UnityEngine.Debug.Log("multi BushMan !");
        BushMan.theOne = this;
    }

    public void work()
    {
        Talribex.Geometry.Rect cameraRect = Night.Game.theOne.curStage.getCameraRect();

        for (int i = 0; i < vBush2D.Count; ++i)
        {
            if (vBush2D[i] == null)
            {
                // Unity reports destroyed components as null; stepping i back keeps the element
                // that slid into slot i from being skipped.
                vBush2D.RemoveAt(i);
                --i;
                continue;
            }

            vBush2D[i].checkCamera(cameraRect);
        }

        RectTouch t2d;
        for (int i = 0; i < vBush2D.Count; ++i)
        {
            if (vBush2D[i].bInCamera)
            {
                for (int ti = 0; ti < GrassMan.theOne.vTouch.Count; ++ti)
                {
                    t2d = GrassMan.theOne.vTouch[ti];

                    if(t2d.bInCamera)
                    {
                        // BUSH reacts to any visible touch, and GROUND only to touches marked as
                        // on the ground; the first touch that overlaps ends the search for this
                        // bush.
                        if (vBush2D[i].sub == Bush2D.SUB .BUSH )
                        {
                            if (vBush2D[i]._checkWalkBy(t2d.rect, t2d.speedX, Time.deltaTime))
                                break;
                        } else if (vBush2D[i].sub == Bush2D.SUB.GROUND)
                        {
                            if (t2d.bOnGround)
                            {
                                if( vBush2D[i]._checkStandOn(t2d.rect, t2d.speedX, Time.deltaTime))
                                    break;
                            }
                        }
                    }  
                }
            }
        }
    }

    public void add(Bush2D g2d) {
        vBush2D.Add(g2d);
    }

}
