/*
 * Ladder areas registered with LadderMan, plus geometry tests against the hero's rect and the
 * points where climbing begins. The ladder rect is taken once from the BoxCollider2D in Start, and
 * the tests treat larger y as higher, with top above bottom.
 */
using System;
using Talribex.Geometry;
using UnityEngine;
using Rect = Talribex.Geometry.Rect;

public class Ladder : MonoBehaviour {
    public enum DIR {
        LEFT,
        RIGHT,
    }

    public DIR dir;
    private BoxCollider2D box2d;

    private Talribex.Geometry.Rect ladderRect;

    // Use this for initialization
    void Start() {
        LadderMan.theOne.add(this);

        box2d = GetComponent<BoxCollider2D>();
        if (box2d != null) {
            // Without a collider, ladderRect stays the default rect.
            ladderRect = new Rect(box2d);
        }
    }

    public bool isAtTopLadder(Rect heroRect) {
        return heroRect.bottom > ladderRect.top - 0.5f;
    }

    public bool isAtBottomLadder(Rect heroRect) {
        return heroRect.bottom < (ladderRect.bottom - 2);
    }

    /// <summary>
    /// Probe strip one unit tall just above the ladder top; facing right it spans six units
    /// centered on the left edge (left-3 to left+3), otherwise three units out from the right edge.
    /// </summary>
    public bool isTouchTop(Rect heroRect, Boolean bHeroFaceRight) {
        Rect r = default(Rect);

        if (bHeroFaceRight) {
            r.left  = ladderRect.left -3;
            r.right = ladderRect.left + 3;
        } else {
            r.left = ladderRect.right;
            r.right = ladderRect.right + 3;
        }

        r.top    = ladderRect.top + 1;
        r.bottom = ladderRect.top;

        return heroRect.isOverlap(r);
    }

    /// <summary>
    /// Passes only when the hero lies vertically within the ladder with its top at least 0.5 below
    /// the ladder top; horizontally an airborne hero must overlap, while a grounded one gets 1.5
    /// units of slack on each side.
    /// </summary>
    public bool isTouchMidBottom(Rect heroRect, Boolean bHeroInAir) {
        if (heroRect.bottom > ladderRect.top)
            return false;

        if (heroRect.top < ladderRect.bottom)
            return false;

        if (heroRect.top >= ladderRect.top - 0.5f)
            return false;

        if (bHeroInAir) {
            if (ladderRect.right > heroRect.left && ladderRect.left < heroRect.right) {
                return true;
            }
        } else {
            if (ladderRect.right + 1.5f > heroRect.left && ladderRect.left < heroRect.right + 1.5f) {
                return true;
            }
        }

        return false;
    }

    public bool isTouch(Rect heroRect) {
        return ladderRect.isOverlap(heroRect);
    }

    public bool isUnderTop(Rect heroRect) {
        return heroRect.top <= ladderRect.top - 0.1f;
    }
    
    public float getAirBeginPosX() {
        if (dir == DIR.RIGHT) {
            return ladderRect.right + 1.2f;
        } 
        
        return ladderRect.left - 0.8f;
    }

    /// <summary>
    /// LEFT ladders shift the top point one unit right, RIGHT ladders 1.3 units left.
    /// </summary>
    public Point getTopBeginPos() {
        Point p = ladderRect.topPos;
        if (dir == DIR.LEFT) {
            p.x++;
        } else {
            p.x -= 1.3f;
        }

        return p;
    }

    /// <summary>
    /// Also measured from topPos, shifted 1.5 units left for LEFT and right for RIGHT.
    /// </summary>
    public Point getBottomBeginPos() {
        Point p = ladderRect.topPos;
        if (dir == DIR.LEFT) {
            p.x -= 1.5f;
        } else {
            p.x += 1.5f;
        }

        return p;
    }

    // Update is called once per frame
    void Update() {
    }

    void OnDestroy() {
        LadderMan.theOne.del(this);
    }

    public void doGUI() {
    }
}
