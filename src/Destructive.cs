/*
 * Makes a breakable block. While intact it adds blocking lines to the stage physics. When it is
 * struck by a line, by a rectangle or through its ExtFallPhysic callback, it plays an effect and a
 * sound, calls explode on its ExtFallPhysic, flags its save record and removes its lines. As a
 * ComponentRW it saves a version byte and its state, and a read that restores BREAK replays the
 * break. If read runs before Start, extFallPhysic is still null there, so Start performs the break
 * instead.
 */
using UnityEngine;
using System;
using Talribex.Sound;
using Talribex.Effect;
using Night;
using Talribex.IO;
using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

public class Destructive : MonoBehaviour, ComponentRW
{
    public ExtFallPhysic.MODE mode;
    public AudioClip audioClip;
    public float volume = 1f;
    public UnityEngine.Object prefabEffect;
    public float dx, dy;
    public float powerXMax = 500;
    public float powerYMin = 200;
    public float powerYMax = 400;

    public bool bBlockLeft = true;
    public bool bBlockRight = true;
    public bool bBlockTop = true;
    public bool bBlockBottom = true;

    public bool bDestroyLeft = true;
    public bool bDestroyRight = true;
    public bool bDestroyTop = true;
    public bool bDestroyBottom = true;
    public string uniqueSaveName = "";
    public bool bDestroyByBomb = true;

    Talribex.Physic.LineGroup lineGroup;
    ExtFallPhysic extFallPhysic;
    enum STATE {
        NORMAL,
        BREAK,
    };
    STATE state;
    // Use this for initialization
    void Start() {
        Game.theOne.curStage.componentRWMan.add(this);
        // onExplode is handed to ExtFallPhysicMan.query as a callback that receives a facing and
        // an attack position.
        extFallPhysic = ExtFallPhysicMan.theOne.query(gameObject, mode, onExplode);
        if (state == STATE.BREAK) {
            extFallPhysic.explode(true, powerXMax, powerYMin, powerYMax);
            extFallPhysic.release();
            return;
        }
        BoxCollider2D col = GetComponent<BoxCollider2D>();
        Rect rect = new Rect(col);
        // Only the sides whose bBlock flag is set become blocking lines; lineGroup is kept so
        // those lines can be deleted on break or on destroy.
        lineGroup = Game.theOne.curStage.physicMan.addExtBlock(rect, bBlockLeft, bBlockRight, bBlockTop, bBlockBottom);
    }

    public bool hitByLine(Talribex.Geometry.Line line) {
        if (!gameObject.activeInHierarchy)
            return false;
        if (state == STATE.BREAK)
            return false;
        if (mode == ExtFallPhysic.MODE.CONTROL)
            return false;
        if (extFallPhysic == null)
            return false;

        BoxCollider2D col = GetComponent<BoxCollider2D>();
        Talribex.Geometry.Rect rect = new Rect();
        if (col == null)
            return false;

        rect = new Rect(col);

        bool bTouch = false;
        Point posInter = new Point();

        // The left and right edges only count when the line starts outside that side, e.g. p1.x 2
        // with rect.left 4 tests the left edge. Top and bottom are tested wherever the line
        // starts, and the first edge hit wins.
        if (bDestroyLeft && line.p1.x < rect.left) {
            if (rect.leftLine.getIntersection(line, out posInter)) {
                bTouch = true;
            }
        }
        if (bDestroyRight && !bTouch && line.p1.x > rect.right) {
            if (rect.rightLine.getIntersection(line, out posInter)) {
                bTouch = true;
            }
        }

        if (bDestroyTop && !bTouch) {
            if (rect.topLine.getIntersection(line, out posInter)) {
                bTouch = true;
            }
        }
        if (bDestroyBottom && !bTouch) {
            if (rect.bottomLine.getIntersection(line, out posInter)) {
                bTouch = true;
            }
        }

        if (bTouch) {
            // A line hit always passes bFaceRight as true.
            doExplode(true);
        }
        return bTouch;
    }

    public bool hitByRect(Talribex.Geometry.Rect attackRect) {
        if (!gameObject.activeInHierarchy)
            return false;
        if (state == STATE.BREAK)
            return false;
        if (mode == ExtFallPhysic.MODE.CONTROL)
            return false;
        if (extFallPhysic == null)
            return false;

        BoxCollider2D col = GetComponent<BoxCollider2D>();
        Talribex.Geometry.Rect rect = new Rect();
        if (col == null)
            return false;

        rect = new Rect(col);
        if (!rect.isOverlap(attackRect))
            return false;

        doExplode(true);
        return true;
    }

    public void doExplode(bool bFaceRight) {
        if (!gameObject.activeInHierarchy)
            return;

        Point pos = new Point(gameObject.transform.position.x + dx, gameObject.transform.position.y + dy);
        if (prefabEffect != null)
            EffectMan.AddEffectInternal(prefabEffect, 3, 3, pos, -2, EffectInfo.FLIP.NULL);

        if (extFallPhysic != null)
            extFallPhysic.explode(bFaceRight, powerXMax, powerYMin, powerYMax);

        SoundClipR.Play(audioClip, volume);

        // The record keyed by uniqueSaveName is flagged bTrigger whenever addRecord returns one.
        ObjRecord rec = Game.theOne.curStage.objRecordMan.addRecord(uniqueSaveName);
        if (rec != null)
            rec.bTrigger = true;

        // Setting BREAK makes later hitByLine and hitByRect calls return false.
        state = STATE.BREAK;
        if (lineGroup != null) {
            Game.theOne.curStage.physicMan.delExtLine(lineGroup);
            lineGroup = null;
        }

    }
    void onExplode(bool bFaceRight, Point attackPos) {
        if (!gameObject.activeInHierarchy)
            return;

        bool bDesc = false;
        BoxCollider2D col = GetComponent<BoxCollider2D>();
        Rect rect = new Rect();

        if (col != null) {
            rect = new Rect(col);

            // Each enabled side lets the attack position break the block. Left and right compare x
            // with the centre, while top and bottom need the position above the top or below the
            // bottom; e.g. centre x 5 and attack x 3 break it when bDestroyLeft is set. Without a
            // collider it always breaks.
            if (bDestroyLeft && attackPos.x < rect.center.x)
                bDesc = true;
            if (bDestroyRight && attackPos.x > rect.center.x)
                bDesc = true;
            if (bDestroyTop && attackPos.y > rect.top)
                bDesc = true;
            if (bDestroyBottom && attackPos.y < rect.bottom)
                bDesc = true;
        } else {
            bDesc = true;
        }

        if (bDesc) {
            doExplode(bFaceRight);
        }
    }

    public void preWrite() {

    }
    public void afterWrite() {

    }


    public string getUniqueName() {
        return uniqueSaveName;
    }


    public void write(BinWriter io) {
        // The layout is one version byte (0) followed by the state as a byte, and read consumes
        // them in the same order.
        byte ver = 0;
        io.write(ver);
        io.write((byte) state);
    }
    public void read(BinReader io) {
        byte ver = 0;
        io.read(out ver);
        state = (STATE) io.readByte();

        // A restored BREAK replays the fall without the effect, sound or record, then releases the
        // ExtFallPhysic and removes the lines.
        if (state == STATE.BREAK) {
            if (extFallPhysic != null) {
                extFallPhysic.explode(true, powerXMax, powerYMin, powerYMax);
                extFallPhysic.release();
            }

            Game.theOne.curStage.physicMan.delExtLine(lineGroup);
            lineGroup = null;
        }

        ver++;
    }

    void OnDestroy() {
        // The lines and the componentRWMan entry are removed only while lineGroup is still set and
        // Game.theOne exists.
        if (lineGroup != null) {
            if (Game.theOne != null) {
                Game.theOne.curStage.physicMan.delExtLine(lineGroup);
                Game.theOne.curStage.componentRWMan.del(this);
            }
            lineGroup = null;
        }
    }
}
