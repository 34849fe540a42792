/*
 * Represents one moving block or platform spawned by a chain. The constructor clones a template
 * object and decides between block and platform by whether the clone's name contains "Block". It
 * then registers matching collision lines with the physics manager. Each frame the owning chain
 * calls work, which shifts the rect, the object and the registered lines together while the block
 * overlaps the chain's range, and carries or re-seats the hero. A hit, leaving the range, or
 * release destroys the object, removes its lines and sets bEnd so the chain drops the block.
 * Explosion effects go into a shared static list that DoExplodeEffect advances.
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
using StageObj = Talribex.SideScroller.StageObj;

public class MoveBlock {
    /// <summary>
    /// BLOCK registers a full solid rect with the physics manager; PLAFTORM registers only the
    /// rect's top line as a platform floor.
    /// </summary>
    enum TYPE
    {
        BLOCK,
        PLAFTORM,
    }

    /// <summary>
    /// Shared by every MoveBlock, created lazily on the first explosion and advanced by
    /// DoExplodeEffect separately from each block's own work call.
    /// </summary>
    static List< MoveBlockExplode >	vMoveBlockExploder;

          BoxCollider2D             box2D;
    public  GameObject              goBlock;
    private GameObject              goExplode;     
    private Rect                    rect;
    private Rect                    preRect;
    private LineGroup               lineGroup;
    /// <summary>
    /// Set when the block has been destroyed or could not be built; MoveBlockChain.work removes
    /// blocks with this flag.
    /// </summary>
    public  bool                    bEnd = false;
    private TYPE                    type;

    public MoveBlock (
        GameObject baseGO, 
        GameObject parentGO,
        PhysicMan physicMan)
    {
        goBlock = GameObject.Instantiate(baseGO);
        goBlock.transform.parent = parentGO.transform;
        goBlock.SetActive(true);
        goExplode = UnityUtility.findChildR_Force(goBlock, "EXPLODE");
        if ( goExplode != null ) {
            goExplode.SetActive(false);
        }

        // Case-sensitive substring test: a template named "MoveBlock_A" becomes BLOCK, while a
        // name without "Block" becomes PLAFTORM.
        if ( goBlock.name.IndexOf("Block") >= 0 ) {
            type = TYPE.BLOCK;
        }
        else {
            type = TYPE.PLAFTORM;
        }
	    box2D = goBlock.GetComponent<BoxCollider2D>();
        // Without a box collider there is no rect to move, so the clone is discarded and bEnd lets
        // the chain drop it; box2D stays null, so work also returns at once.
        if ( box2D == null ) {
            GameObject.Destroy(goBlock);
            bEnd = true;
            return;
        }
        // The rect is taken from the collider once, here, and from then on is moved by shifting
        // rather than reread from the collider.
        rect = new Rect(box2D);
        if ( type == TYPE.PLAFTORM ) {
            lineGroup = physicMan.addExtLine(Floor.TYPE.PLATFORM, rect.topLine);
        }
        else {
            lineGroup = physicMan.addExtBlock(rect);
        }
    }
    
    /// <summary>
    /// Advances every pending explosion by timePass and drops those whose work returns true; i is
    /// stepped back after RemoveAt so the element moved into slot i is not skipped.
    /// </summary>
    public static void DoExplodeEffect (float timePass)
    {
        if ( vMoveBlockExploder != null ) {
            for ( int i = 0; i < vMoveBlockExploder.Count; i++ ) {
                if ( vMoveBlockExploder[i].work(timePass) ) {
                    vMoveBlockExploder.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    private void showExplode ()
    {
        if ( vMoveBlockExploder == null ) {
            vMoveBlockExploder = new List< MoveBlockExplode >();
        }
        // A template without an EXPLODE child adds nothing, so the list can stay empty.
        if ( goExplode != null ) {
            vMoveBlockExploder.Add(new MoveBlockExplode(goExplode));
        }
    }

    /// <summary>
    /// Box hits destroy either kind of block whose rect overlaps the collider; a hero climbing this
    /// block has its climb state cleared before the object and its lines are removed.
    /// </summary>
    public void beHit (
        BoxCollider2D b2d,
        Hero hero,
        PhysicMan pman)
    {
        if ( rect.isOverlap(b2d) ) {
            showExplode();
            if ( hero.climbMoveBlock == this ) {
                hero.setNotOnLadderClilmb();
            }
            GameObject.Destroy(goBlock);
            pman.delExtLine(lineGroup);
            bEnd = true;
        }
    }

    public void beHit (
        CircleCollider2D c2d,
        Hero hero,
        PhysicMan pman)
    {
        // Circle hits only affect blocks that have an EXPLODE child; unlike the box overload, all
        // other blocks ignore them.
        if ( goExplode == null ) {
            return;
        }
        if ( rect.isOverlap(c2d) ) {
            showExplode();
            if ( hero.climbMoveBlock == this ) {
                hero.setNotOnLadderClilmb();
            }
            GameObject.Destroy(goBlock);
            pman.delExtLine(lineGroup);
            bEnd = true;
        }
    }

    /// <summary>
    /// Lets the chain map a physics floor back to its owning block by comparing it with the first
    /// floor of this block's line group.
    /// </summary>
    public bool findPlatform (Floor floor) { 
        if ( lineGroup.getFirstFloor() == floor ) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same teardown as a hit but without the explosion; used when the block leaves the range and
    /// when the chain clears all its blocks.
    /// </summary>
    public void release (PhysicMan physicMan, Hero hero)
    {
        if ( hero.climbMoveBlock == this ) {
            hero.setNotOnLadderClilmb();
        }
        GameObject.Destroy(goBlock);
        physicMan.delExtLine(lineGroup);
        bEnd = true;
    }

    public bool fnObjFilter (StageObj so) { return true; }

    public void work(
        MoveBlockChain moveBlockChain,
        Hero hero,
        float dx, 
        float dy,
        Rect rangeRect,
        PhysicMan physicMan)
    {
        // Guards blocks whose constructor returned early.
        if ( box2D == null ) return;

        // Keeps the position before this frame's shift.
        preRect = rect;
        // The overlap test uses the rect before shifting, so a block is released on the first
        // frame after it has moved fully outside the range.
        if ( rect.isOverlap(rangeRect) ) {
            rect.shift(dx, dy);
            goBlock.transform.Translate(dx, dy, 0);
            if ( type == TYPE.PLAFTORM ) {
                lineGroup.updatePlatform(rect.topLine);
            }
            else {
                lineGroup.updteBlock(rect);
            }
            // A climbing hero gets the same dx, dy as the block, so it stays at the same spot on
            // the block.
            if ( hero.climbMoveBlock == this ) {
                Point heroPos = hero.pos;
                heroPos.shift(dx, dy);
                hero.setPos(heroPos);
            }
            else {
                // The hero is standing on this block: vertical chains snap the hero 0.001 above
                // the block top and then correct against ceilings or other floors, while
                // horizontal chains only record the chain on the hero.
                if ( hero.hitGroundInfo.highLineGroup == lineGroup ) {
                    if ( moveBlockChain.dir == MoveBlockChain.DIR.TO_TOP ) {
                        Point heroPos = new Point(hero.pos.x, rect.top+0.001f);
                        hero.setPos(heroPos);
                        // 천장찾기.
                        Line vTestLine = new Line(hero.pos, hero.pos);
                        // The probe runs from the hero's feet to the top of the hero's rect; if a
                        // ceiling cuts it, the hero's top is placed 0.002 below it, e.g. a ceiling
                        // at y=10 with size.y=1.5 puts the feet at 8.498.
                        vTestLine.p2.y = hero.rect.top;
                        Point testPos = default(Point);
                        if ( Game.theOne.curStage.physicMan.checkCeiling(vTestLine, ref testPos) != null ) {
                            heroPos = hero.pos;
                            heroPos.y = testPos.y-0.002f-hero.size.y;
                            hero.setPos(heroPos);
                        }
                    }
                    else if ( moveBlockChain.dir == MoveBlockChain.DIR.TO_DOWN ) {
                        Point heroPos = new Point(hero.pos.x, rect.top+0.001f);
                        hero.setPos(heroPos);
                        Floor ff;
                        // 바닥찾기.
                        Line vTestLine = new Line(hero.pos, hero.topPos);
                        // The probe starts 0.003 below the feet, which after the snap is 0.002
                        // below the block top, and rises to the hero's top position, so a floor
                        // crossing the hero's body is found.
                        vTestLine.p1.y -= 0.003f;
                        Point testPos = default(Point);
                        ff = Game.theOne.curStage.physicMan.checkGround(vTestLine, ref testPos);
                        // The block's own floor is ignored; any other floor found lifts the hero
                        // to 0.001 above it, e.g. a floor at y=4 puts the hero at 4.001.
                        if ( ff != null && ff != lineGroup.getFirstFloor() ) {
                            heroPos = hero.pos;
                            heroPos.y = testPos.y + 0.001f;
                            hero.setPos(heroPos);
                        }
                    }
                    else {
                        hero.standOnMoveBlockChain = moveBlockChain;
                    }
                }
                else {
                    // The hero is not on this block: only upward chains act, lifting a hero whose
                    // feet the rising top line has passed.
                    if ( moveBlockChain.dir == MoveBlockChain.DIR.TO_TOP ) {
                        // With ground under the hero the probe reaches one unit up; without it the
                        // probe reaches only 0.1, so only a hero the top line has just crossed is
                        // caught.
                        if ( hero.hitGroundInfo.highFloor != null ) {
                            Point topPos = hero.pos;
                            topPos.y++;
                            Line testLine = new Line(hero.pos, topPos);
                            Point pos;
                            if ( rect.topLine.getIntersection(testLine, out pos) ) {
                                pos.y += 0.001f;
                                hero.setPos(pos);
                            }
                        }
                        else {
                            Rect preRectNew;
                            preRectNew = rect;
                            preRectNew.bottom = preRect.top;
                            Point topGP = hero.pos;
                            topGP.y += 0.1f;    // 0.1 수직 오차..
                            Line testLine = new Line(hero.pos, topGP);
                            Point pos;
                            if ( rect.topLine.getIntersection(testLine, out pos) ) {
                                pos.y += 0.001f;
                                hero.setPos(pos);
                            }
                        }
                    }
                }
            }
        }
        else {
            // The block has left the chain's range.
            release(physicMan, hero);
        }
    }
};
