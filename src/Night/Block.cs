/*
 * A stage object that moves back and forth along a move-control path, following a linked switch.
 * Each preWork looks up the named ground switch or lever until it finds it. After that, the block
 * moves forward while the switch reports complete and backward otherwise. Gravity is off, so only
 * move control places the block. Level data stores a version byte, the move-control setup and the
 * link name; save data stores only a version byte.
 */
using UnityEngine;
using Talribex.Time;
using Talribex.IO;
using Talribex.Geometry;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.Physic;
using Talribex.ActSystem;
using Talribex.Editor;

namespace Night
{
    public class Block : StageObj
    { 
        /// <summary>
        /// Name of the switch to follow; preWork searches for it by this name on every call until a
        /// match is found.
        /// </summary>
        public string linkObjName = "?";
        StageObj linkObj = null;
        public Block()
        {
            gravityScale = 0.0f;
            enableMoveControl( true );
            // The default path runs from the start position to an offset of (1, 2) relative to it.
            moveControl.setFromToRelativeDefPos( new Point(), new Point(1.0f, 2.0f) );
            mRecordMode = RecordMode.BLUE;

            selfCollideBit = 4;
        }

        public override void reset()
        {
            base.reset();
            // Dropping the cached link makes the next preWork search again by linkObjName.
            linkObj = null;
            mRecordMode = RecordMode.BLUE;
        }
        public override void preWork( StageInfo info )
        {
            base.preWork(info);

            Stage stage = (Stage)info.stage;

            if ( linkObj == null )
            {
                linkObj = (StageObj)stage.getObjInName( new int[]{ SID.SWTICH_GROUND, SID.SWTICH_LEVER }, linkObjName );
            }
            // With no matching switch, the move mode is left as it was.
            if ( linkObj != null )
            {
                if ( linkObj.isComplete() )
                {
                    moveControl.mode = MoveControl.MODE.FORWARD;
                }
                else
                {
                    moveControl.mode = MoveControl.MODE.BACKWARD;
                }
            }
        }
        public override void write(BinWriter io)
        {
            base.write(io);
            byte ver = 0;
            io.write( ver );

            moveControl.write( io );
            io.write( linkObjName );
        }
        public override void read(BinReader io)
        {
            base.read(io);

            byte ver = 0;
            io.read( out ver );

            moveControl.read( io );
            io.read( out linkObjName );

            // Read ends with reset, so state from before loading, such as the cached link, does
            // not carry over.
            reset();
        }

        public override void writeSave( BinWriter io )
        {
            base.writeSave( io );
            byte ver = 0;
            io.write( ver );
        }

        public override void readSave( BinReader io )
        {
            base.readSave( io );
            // Consumes the version byte written by writeSave; its value is not checked.
            io.readByte();
        }
    }
}
