/*
 * Tracks every registered Leaves2D. Each work() call marks which of them lie inside the stage
 * camera rect, then lets each visible one react to GrassMan's visible touch rectangles. The
 * constructor publishes the instance in theOne and logs when one already existed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeavesMan {
    public static LeavesMan theOne;

    List< Leaves2D > vLeaves2D = new List< Leaves2D>();

    public LeavesMan() {
        if (theOne != null) {
            Debug.Log("multi LeavesMan !");
        }
        theOne = this;
    }

    public void work () {
        
        Talribex.Geometry.Rect rect = Night.Game.theOne.curStage.getCameraRect();

        for (int i=0;i< vLeaves2D.Count ;i++) {
            // Destroyed Unity objects compare equal to null. They are removed, and i is stepped
            // back so the next entry isn't skipped.
            if ( vLeaves2D[i] == null ) {
                vLeaves2D.RemoveAt(i);
                i--;
                continue;
            }
            vLeaves2D[i].checkCamera( rect);
        }
        // This second pass runs only after nulls are gone and checkCamera has refreshed curRect,
        // which checkWalkBy relies on.
        for (int i = 0; i < vLeaves2D.Count; i++) {
            if ( vLeaves2D[i].bInCamera ) {
                foreach (RectTouch rectTouch in GrassMan.theOne.vTouch ) {
                    if ( rectTouch.bInCamera ) {
                        if (vLeaves2D[i].checkWalkBy( rectTouch.rect, rectTouch.speedX)) {
                            break;//これ以上上書きしない
                        }
                    }
                }
            }
        }
    }
    public void add(Leaves2D g2d) {
        vLeaves2D.Add(g2d);
    }
}
