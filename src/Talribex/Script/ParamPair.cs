/*
 * A named script variable with a default value and a current value, editable in the editor GUI.
 * write stores the name and both values for level data, while writeSave and readSave store only
 * the current value for save games. Each format starts with a version byte.
 */
using Talribex.Editor;
using Talribex.IO;
using UnityEngine;

namespace Talribex.Script
{
    public class ParamPair
    {
        public string name = "?";
        public object defValue = "字串";
        public object curValue = "字串";

        public void reset()
        {
            curValue = defValue;
        }
        public void makeGUI()
        {
            name = ED_GUI.TextField(name, 80);
            curValue = ED_GUI.BasicField(curValue, 120);
            defValue = ED_GUI.BasicField(defValue, 120);
            if (ED_GUI.Button("預設值", 80))
            {
                curValue = defValue;
            }
        }
        public void write(BinWriter io)
        {
            byte curVer = 0;
            io.write(curVer);
            io.write(name);
            io.writeBasicType(defValue);
            io.writeBasicType(curValue);
        }
        public void read(BinReader io)
        {
            byte version = io.readByte();
            io.read(out name);
            defValue = io.readBasicType();
            curValue = io.readBasicType();
        }
        /// <summary>
        /// Save data holds only curValue, so the name and default must already be set from level
        /// data before readSave.
        /// </summary>
        public void writeSave(BinWriter io)
        {
            byte curVer = 0;
            io.write(curVer);
            io.writeBasicType(curValue);
        }
        public void readSave(BinReader io)
        {
            byte version = io.readByte();
            curValue = io.readBasicType();
        }
    }
}
