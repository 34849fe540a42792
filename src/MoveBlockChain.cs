/*
 * Spawns and drives a stream of MoveBlock instances across an area given by the object's own
 * BoxCollider2D. Child objects act as hidden templates. Each time birthClock ends, the next
 * template is picked, either in order or at random without repeats until all have been used; it is
 * cloned into a MoveBlock under a shared group object and the clock restarts. work skips while the
 * object is inactive, while force-stopped, while a side-menu sub UI is open, or while the range is
 * outside the camera's far rect. Otherwise it moves every block by speed times elapsed time in dir
 * and drops blocks flagged as ended. Chains add themselves to a static list on Start and leave it
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using Talribex;
using Talribex.Effect;
using Talribex.Sound;
using Talribex.Time;
using Talribex.SideScroller;
using Talribex.Physic;
using Talribex.Geometry;
using Night;
using Game = Night.Game;
using Rect = Talribex.Geometry.Rect;

public class MoveBlockChain : MonoBehaviour {
    public  enum DIR {
        TO_LEFT,
        TO_RIGHT,
        TO_TOP,
        TO_DOWN,
    };
    public  enum MODE {
        SEQUENCE,
        RANDOM,
    };

    /// <summary>
    /// Static switch that pauses every chain's work at once.
    /// </summary>
    static public bool bForceStop = false;

    /// <summary>
    /// Shared parent for all spawned block clones, created by the first chain to start.
    /// </summary>
    static GameObject                           goGroup = null;
    public static List<MoveBlockChain>          vStageMoveBlockChain;

    List<MoveBlock>     vMoveBlock;
    GameObject[]        vBaseMoveBlockGO;
    /// <summary>
    /// Indices of templates not yet used in the current random round; null in SEQUENCE mode until a
    /// random pick needs it.
    /// </summary>
    List<int>           vBlockOffset;
    /// <summary>
    /// Stays null until work first runs while the range is inside the camera's far rect.
    /// </summary>
    Clock               birthClock;

    public  DIR         dir;
    /// <summary>
    /// Distance per unit of timePass; e.g. 5 with timePass 0.02 moves blocks 0.1 per frame.
    /// </summary>
    public  float       speed = 5f;
    public  float       maxbirthTime = 3f;
    BoxCollider2D       boxFullRange = null;
    /// <summary>
    /// A width of 0 means the range has not been computed yet.
    /// </summary>
    Rect                rangeRect;
    public  MODE        mode;
    int                 curSequence = 0;

	// Use this for initialization
	void Start () {
        if ( goGroup == null ) {
            goGroup = new GameObject("MoveBlockChain");
        }
        vMoveBlock = new List<MoveBlock>();

        _getBaseMoveBlock();

        if ( vStageMoveBlockChain == null ) {
            vStageMoveBlockChain = new List<MoveBlockChain>();
        }
        bool bNew = true;
        // Start can run on a chain that is already listed, so duplicates are skipped.
        for ( int i = 0; i < vStageMoveBlockChain.Count; i++ ) {
            if ( vStageMoveBlockChain[i] == this ) {
                bNew = false;
                break;
            }
        }
        if ( bNew ) {
            vStageMoveBlockChain.Add(this);
        }
	}

    /// <summary>
    /// Forwards the hit to every block; blocks destroyed here only set bEnd and are removed by the
    /// next work call.
    /// </summary>
    public void beHit (CircleCollider2D c2d, Hero hero, PhysicMan pman)
    {
        for ( int i = 0; i < vMoveBlock.Count; i++ ) {
            vMoveBlock[i].beHit(c2d, hero, pman);
        }
    }

    public void beHit (BoxCollider2D b2d, Hero hero, PhysicMan pman)
    {
        for ( int i = 0; i < vMoveBlock.Count; i++ ) {
            vMoveBlock[i].beHit(b2d, hero, pman);
        }
    }

    /// <summary>
    /// Returns the first block whose first floor is the given one, or null.
    /// </summary>
    public MoveBlock findPlatform (Floor floor)
    {
        if ( vMoveBlock != null ) {
            for ( int i = 0; i < vMoveBlock.Count; i++ ) {
                if ( vMoveBlock[i].findPlatform(floor) ) {
                    return vMoveBlock[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Refills the pool with every template index, e.g. 3 templates give 0, 1, 2.
    /// </summary>
    void _makeRandomList ()
    {
        vBlockOffset = new List<int>();
        for ( int i = 0; i < vBaseMoveBlockGO.Length; i++ ) {
            vBlockOffset.Add(i);
        }
    }

    /// <summary>
    /// Templates are deactivated so only clones appear; each template's EXPLODE child is hidden as
    /// well.
    /// </summary>
    void _getBaseMoveBlock ()
    {
        vBaseMoveBlockGO = new GameObject[transform.childCount];
        for ( int i = 0; i < transform.childCount; i++ ) {
            vBaseMoveBlockGO[i] = transform.GetChild(i).gameObject;
            vBaseMoveBlockGO[i].SetActive(false);
            GameObject goExplode = UnityUtility.findChildR_Force(vBaseMoveBlockGO[i], "EXPLODE");
            if ( goExplode != null ) {
                goExplode.SetActive(false);
            }
        }
        if ( mode == MODE.SEQUENCE ) {
            vBlockOffset = null;
        }
        else {
            _makeRandomList();
        }
    }

    /// <summary>
    /// SEQUENCE with 3 templates yields 0, 1, 2, 0, and so on; RANDOM draws one remaining index,
    /// removes it and refills once the pool is empty, so each round uses every template once.
    /// </summary>
    GameObject nextBaseMoveBlockGO ()
    {
        GameObject goNextBase = null;
        if ( mode == MODE.SEQUENCE ) {
            // With no templates, this returns null without indexing.
            if ( curSequence < vBaseMoveBlockGO.Length ) {
                goNextBase = vBaseMoveBlockGO[curSequence];
            }
            curSequence++;
            if ( curSequence >= vBaseMoveBlockGO.Length ) {
                curSequence = 0;
            }
        }
        else {
            if ( vBlockOffset == null ) {
                _makeRandomList();
            }
            // The integer overload excludes the upper bound, so offset is always a valid index of
            // a non-empty list.
            int offset = UnityEngine.Random.Range(0, vBlockOffset.Count);
            if ( offset < vBlockOffset.Count ) {
                int i = vBlockOffset[offset];
                if ( i < vBaseMoveBlockGO.Length ) {
                    goNextBase = vBaseMoveBlockGO[i];
                }
                vBlockOffset.RemoveAt(offset);
                if ( vBlockOffset.Count == 0 ) {
                    _makeRandomList();
                }
            }
        }
        return goNextBase;
    }

    /// <summary>
    /// Releases every block through the current stage's physics manager and hero, then empties the
    /// list.
    /// </summary>
    void releaseMoveBlock ()
    {
        Hero hero = (Hero)Game.theOne.curStage.getMainObj();
        if ( vMoveBlock != null ) {
            for ( int i = 0; i < vMoveBlock.Count; i++ ) {
                vMoveBlock[i].release(Game.theOne.curStage.physicMan, hero);
            }
            vMoveBlock.Clear();
        }
    }

    /// <summary>
    /// Reloads templates, removes all live blocks, sets an existing clock to fire at once and shows
    /// the templates; afterWrite hides them again.
    /// </summary>
    public void preWrite ()
    {
        _getBaseMoveBlock();
        releaseMoveBlock();
        if ( birthClock != null ) {
            birthClock.setMax(maxbirthTime);
            birthClock.setEnd();	// 처음 부터 나와라..
        }
        for ( int i = 0; i < transform.childCount; i++ ) {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void afterWrite ()
    {
        for ( int i = 0; i < transform.childCount; i++ ) {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    void OnDestroy () {
        // Removes only this chain's own entry.
        for ( int i = 0; i < vStageMoveBlockChain.Count; i++ ) {
            if ( vStageMoveBlockChain[i] == this ) {
                vStageMoveBlockChain.RemoveAt(i);
                i--;
                break;
            }
        }
        // Releasing blocks needs the current stage, so it is skipped once Game.theOne is gone.
        if ( Game.theOne != null ) {
            releaseMoveBlock();
        }
    }

    public void work(float timePass)
    {
        if ( !gameObject.activeInHierarchy ) {
            return;
        }
        if ( bForceStop ) {
            return;
        }
        else if ( GameUI.theOne.sideMenuWnd.state == SideMenuWnd.STATE.SUB_UI ) {
            return;
        }

        if ( vBaseMoveBlockGO == null ) return;
        if ( vBaseMoveBlockGO.Length == 0 ) return;
        // The range is computed once, from the collider, on the first active call.
        if ( rangeRect.width == 0 ) {
            if ( boxFullRange == null ) {
                boxFullRange = GetComponent<BoxCollider2D>();
                if ( boxFullRange == null ) {
                    return;
                }
            }

            rangeRect = new Rect(boxFullRange);
            // Fallback when the collider gives zero width: edges come from transform position plus
            // offset, e.g. x=10, offset 1, size 4 gives left 9, right 13.
            if ( rangeRect.width == 0 ) {
                rangeRect.left   = this.gameObject.transform.position.x + boxFullRange.offset.x - (boxFullRange.size.x/2);
                rangeRect.right  = rangeRect.left + boxFullRange.size.x;
                rangeRect.top    = this.gameObject.transform.position.y + boxFullRange.offset.y + (boxFullRange.size.y/2);
                rangeRect.bottom = rangeRect.top - boxFullRange.size.y; 
            }
        }

        Rect farRect = Game.theOne.curStage.camera.getFarRect();
        if ( !rangeRect.isOverlap(farRect) ) {
            return; // camera 보이는 거리 보다 멀리 있으면 pass.
        }

        // On the first call inside camera range the clock is created already ended, so the first
        // block spawns on the next call.
        if ( birthClock == null ) {
            birthClock = new Clock(maxbirthTime);
            birthClock.setEnd();	// 처음 부터 나와라..
        }
        else {
            birthClock.work(timePass);
            if ( birthClock.bEnd ) {
                GameObject goNextBase = nextBaseMoveBlockGO();
                if ( goNextBase != null ) {
                    if ( vMoveBlock != null ) {
                        MoveBlock md = new MoveBlock(
                            goNextBase,
                            goGroup,
                            Game.theOne.curStage.physicMan);
                        vMoveBlock.Add(md);
                    }
                    else {
                        Debug.Log("vMoveBlock is null");
                    }
                }
                else {
                    Debug.Log("goNextBase is null");
                }
                birthClock.restart();
            }
        }

        // Only one axis moves, chosen by dir.
        float totalMove = speed * timePass;
        float dx = 0;
        float dy = 0;

        if ( dir == DIR.TO_LEFT ) {
            dx = -totalMove;
        }
        else if ( dir == DIR.TO_RIGHT ) {
            dx = totalMove;
        }
        else if ( dir == DIR.TO_TOP) {
            dy = totalMove;
        }
        else if ( dir == DIR.TO_DOWN ) {
            dy = -totalMove;
        }

        if ( vMoveBlock != null ) {
            Hero hero = (Hero)Game.theOne.curStage.getMainObj();
            // Each block moves and may end itself; i is stepped back after RemoveAt so no block is
            // skipped.
            for ( int i = 0; i < vMoveBlock.Count; i++ ) {
                vMoveBlock[i].work(this, hero, dx, dy, rangeRect, Game.theOne.curStage.physicMan);
                if ( vMoveBlock[i].bEnd ) {
                    vMoveBlock.RemoveAt(i);
                    i--;
                }
            }
        }
    }
};
