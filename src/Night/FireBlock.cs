/*
 * A breakable block that places physics lines matching its rect so other objects collide with it.
 * On its first afterWork it finds the "BLOCK" and "BROKE" children. In NORMAL mode it registers
 * the block lines; in BREAK mode it hides both children. onBreak switches it to BREAK once,
 * removes the lines, shows the broken visual and plays its clip, then hides that visual after two
 * seconds. The mode is written to and read from save data.
 */
using UnityEngine;
using Talribex.Sound;
using Talribex.IO;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
    public class FireBlock : StageObj
    {
        enum MODE
        {
            NORMAL,
            BREAK
        }
        /// <summary>
        /// NORMAL keeps the block solid. BREAK means the block has been destroyed; onBreak does
        /// nothing further once this is set.
        /// </summary>
        MODE mode;
        /// <summary>
        /// Created by onBreak and cleared when it runs out. While set, afterWork counts it down to
        /// hide the broken visual.
        /// </summary>
        Clock hideClock;
        GameObject goBlock;
        GameObject goBreak;

        public FireBlock()
        {
            bNoWriteEditor = false;
            bNoPhysic = true;
            defZ = 3;
            mRecordMode = StageObj.RecordMode.BLUE;
            targetCollideBit = 5;
            bFaceRight = true;
            aniObj.show(true);

            loadAniFile("Obj/FIRE BLOCK");
        }

        /// <summary>
        /// Handle for the physics lines added for the block. It is null when no lines are
        /// registered, so each removal path checks it first.
        /// </summary>
        LineGroup lineGroup;
        public void onBreak()
        {
            if (mode == MODE.NORMAL)
            {
                if (goBreak != null)
                {
                    goBreak.SetActive(true);
                    // The clip comes from an AudioSource in the broken visual's children.
                    SoundClipR.Play(
                        goBreak.GetComponentInChildren<AudioSource>().clip,
                        1);
                }
                hideClock = new Clock(2);
                if (goBlock != null)
                {
                    goBlock.SetActive(false);
                }
                mode = MODE.BREAK;

                // The collision lines are removed so objects can pass through the broken block.
                if (null != lineGroup)
                {
                    Game.theOne.curStage.physicMan.delExtLine(lineGroup);
                    lineGroup = null;
                }
            }
        }

        public override void reset()
        {
            base.reset();
            mode = MODE.NORMAL;
            aniObj.show(true);
        }

        public override void write(BinWriter io)
        {
            base.write(io);
            // A single zero flag byte follows the base data. read consumes the same byte so the
            // stream stays aligned.
            byte flag = 0;
            io.write(flag);
        }

        public override void read(BinReader io)
        {
            base.read(io);
            byte flag = io.readByte();
        }

        public override void writeSave(BinWriter io)
        {
            base.write(io);
            byte flag = 0;
            io.write(flag);
            // The mode is stored as a byte after the flag. readSave reads the two bytes back in
            // the same order.
            io.write((byte)mode);
        }

        public override void readSave(BinReader io)
        {
            base.read(io);
            byte flag = io.readByte();
            mode = (MODE)io.readByte();
        }

        public override void preWork(StageInfo info)
        {
            base.preWork(info);
        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            if (hideClock != null)
            {
                hideClock.work(info.timeInfo.timePass);
                if (hideClock.bEnd)
                {
                    if (goBreak != null)
                    {
                        goBreak.SetActive(false);
                    }
                    hideClock = null;
                }
            }
            // goBlock being null marks the first afterWork (or the first after release). The child
            // lookup and line setup run then, not in the constructor.
            if (goBlock == null)
            {
                GameObject unityGO = aniObj.getUnityGO();
                if (mode == MODE.NORMAL)
                {
                    goBlock = aniObj.getGO("BLOCK");
                    goBreak = aniObj.getGO("BROKE");

                    // The broken visual starts hidden and only appears through onBreak.
                    goBreak.SetActive(false);

                    // The block's current rect is registered with the physics manager.
                    lineGroup = Game.theOne.curStage.physicMan.addExtBlock(
                        rect, true, true, false, false);
                }
                else
                {
                    // A block loaded in BREAK mode shows neither child, and any lines are removed.
                    goBlock = aniObj.getGO("BLOCK");
                    goBlock.SetActive(false);
                    goBreak = aniObj.getGO("BROKE");
                    goBreak.SetActive(false);
                    if (null != lineGroup)
                    {
                        Game.theOne.curStage.physicMan.delExtLine(lineGroup);
                        lineGroup = null;
                    }
                }
            }
        }

        public override void release()
        {
            base.release();
            {
                goBlock = null;
                goBreak = null;
                if (lineGroup != null)
                {
                    // The line removal is skipped when no Game instance exists. The handle is
                    // still cleared.
                    if (Game.theOne != null)
                    {
                        Game.theOne.curStage.physicMan.delExtLine(lineGroup);
                    }
                    lineGroup = null;
                }
            }
        }
    }
}
