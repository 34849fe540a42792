/*
 * Global registry of live Ladder components, which add themselves in Start and remove themselves
 * in OnDestroy; the queries scan in registration order and return the first ladder whose test
 * passes, or null.
 */
using System;
using System.Collections.Generic;
using Talribex.Geometry;

public class LadderMan {
    public static LadderMan theOne = new LadderMan();

    private List<Ladder> vLadder = new List<Ladder>();

    public void clear() {
        vLadder.Clear();
    }

    public void add(Ladder ladder) {
        // The reference check keeps a ladder from being listed twice if add runs again.
        for (int i = 0; i < vLadder.Count; i++) {
            if (vLadder[i] == ladder) {
                return;
            }
        }

        vLadder.Add(ladder);
    }

    public void del(Ladder ladder) {
        vLadder.Remove(ladder);
    }

    public Ladder getTouchLadderTop(Rect heroRect, Boolean bHeroFaceRight) {
        foreach (var i in vLadder) {
            if (i.isTouchTop(heroRect, bHeroFaceRight)) {
                return i;
            }
        }

        return null;
    }

    public Ladder getTouchLadderMidBottom(Rect heroRect, Boolean bHeroInAir) {
        foreach (var i in vLadder) {
            if (i.isTouchMidBottom(heroRect, bHeroInAir)) {
                return i;
            }
        }

        return null;
    }

    public Ladder getTouchLadder(Rect heroRect) {
        foreach (var i in vLadder) {
            if (i.isTouch(heroRect)) {
                return i;
            }
        }

        return null;
    }
}
