/*
 * Raises the abstract onTouch at the trigger time to play a footstep or contact sound. The foot
 * type, touch type and volume come from serialized data. isTriggerTime always receives true as its
 * second argument, whatever range is set. Serialization is at version 1, which added volume.
 */
using Talribex.Editor;
using Talribex.IO;

namespace Talribex.ActSystem
{
    public abstract class AE_SoundLine : ActEvent
    {
        protected SoundLine.FOOT foot;
        protected SoundLine.TOUCH touch;
        /// <summary>
        /// Data older than version 1 never overwrites volume, so it stays at the default of 1.
        /// </summary>
        protected float volume = 1;

        public AE_SoundLine() { }

        public override void onStartAct(ActInfo _info) { }

        public override bool work(ActInfo _info)
        {
            if (_info.sys.isTriggerTime(getTriggerTime(), true))
            {
                onTouch(_info);
            }
            return false; // 還有別的行為要繼續做
        }

        public override void write(BinWriter io)
        {
            base.write(io);

            byte version = 1;
            io.write(version);

            // foot and touch are stored as single bytes, so their enum values must fit in a byte.
            io.write((byte)foot);
            io.write((byte)touch);
            io.write(volume);
        }

        public override void read(BinReader io)
        {
            base.read(io);

            byte version;
            io.read(out version);

            foot = (SoundLine.FOOT)io.readByte();
            touch = (SoundLine.TOUCH)io.readByte();

            if (version >= 1) { io.read(out volume); }

            version++;
        }

        public override void release() { }

        public override void makeGUI(FN_ActionList fnActList)
        {
            base.makeGUI(fnActList);
            ED_GUI.BeginHorizontal();
            // The choice is clamped to COUNT-1, so the COUNT entry can never be stored as a foot
            // type.
            foot = (SoundLine.FOOT)UnityEngine.Mathf.Min(ED_GUI.Popup((int)foot, SoundLine.vFootStepName, 80), (int)SoundLine.FOOT.COUNT - 1);
            touch = (SoundLine.TOUCH)ED_GUI.Popup((int)touch, SoundLine.vTouchName, 80);
            volume = ED_GUI.FloatField(volume, 40);
            ED_GUI.EndHorizontal();
        }

        public abstract void onTouch(ActInfo _info);
    }//end class
}//end namespace
