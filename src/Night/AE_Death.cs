/*
 * Action event that only carries a next-act name in editor data and save files. Its work call
 * casts the info and returns false, so it has no effect during play.
 */
using UnityEngine;
using Talribex.ActSystem;
using Talribex;
using Talribex.IO;
using Talribex.Editor;
namespace Night
{
    public class AE_Death : ActEvent
    {
        public string nextActName = "";
        public AE_Death()
        {            
        }

        public override void onStartAct(Talribex.ActSystem.ActInfo _info)
        {
            base.onStartAct(_info);
        }

        public override void updateActName(string oriName, string newName)
        {
        }
        public override bool work( Talribex.ActSystem.ActInfo _info)
        {
            ActInfo info = (ActInfo)(object)_info;

            return false;
        }

        public override void write(BinWriter io)
        {
            base.write(io);
            // Version 0 layout: the name follows the version byte, and read expects exactly this
            // order.
            byte sVer = 0;
            io.write(sVer);
            io.write(nextActName);
        }
        public override void read(BinReader io)
        {
            base.read(io);
            byte sVer;
            io.read(out sVer);
            io.read(out nextActName);
            sVer++;
        }
        public override void release()
        {
        }
        public override void makeGUI(FN_ActionList fnActList)
        {
            if (bOnyEditSound) return;
            base.makeGUI(fnActList);
            // Plain text field, unlike the act picker used elsewhere. updateActName leaves this
            // name unchanged when acts are renamed.
            nextActName = ED_GUI.TextField(nextActName, 120);
        }
    }
}
