/*
 * Script command that plays a sound prefab at a given volume and continues at once. One SoundClipR
 * is taken from SoundClipR.Query when the command object is built, and it is reused: each preWork
 * releases what the clip held, loads the named prefab and plays it. release hands the clip back
 * through SoundClipR.Release and clears the field.
 */
using Talribex.Sound;
using Talribex.Script;
using Talribex.Effect;
using Talribex.SideScroller;
using Talribex.IO;
using Talribex;
using Talribex.Geometry;
using Talribex.Time;
using UnityEngine;

namespace Night
{
    public class CmdPlaySound : ScriptCmd
    {
        /// <summary>
        /// The clip is owned by this command until release returns it.
        /// </summary>
        SoundClipR soundClip = SoundClipR.Query();

        public CmdPlaySound()
        {
            addParamStr("prefab");
            // Volume parameter, default 1, passed straight to play.
            addParamFloat( 1 );
        }
        // for edit 
        public override Point getBoxSize()
        {
            return new Point(140, 20);
        }
        public override void preWork(ScriptEvent se, VarTable localVT)
        {
            string pefabName = getParamStr(0);
            float vol  = getParamFloat(1);
            if (soundClip != null)
            {
                // Releasing first drops what an earlier run loaded before the new prefab is
                // loaded.
                soundClip.release();
                soundClip.load(pefabName);
                soundClip.play( vol );
            }
            se.beginCmd(nextCmd, localVT);
        }

        public override void work(ScriptEvent se, VarTable localVT)
        {
        }

        public override void release() {
            base.release();
            // The null check and the cleared field keep a second release from returning the clip
            // twice.
            if( soundClip != null ) {
                SoundClipR.Release(soundClip);
                soundClip = null;
            }
        }
        public override string getInfo()
        {
            return "音效:" + getParamStr(0);
        }


        // 存檔
        override public void write(BinWriter io)
        {
            base.write(io);
            byte reserve = 0;
            io.write(reserve);
        }

        // 讀檔 
        override public void read(BinReader io)
        {
            base.read(io);
            byte reserve;
            io.read(out reserve);
        }
    }

} // namespace Night
