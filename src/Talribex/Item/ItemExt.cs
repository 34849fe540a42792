/*
 * Abstract per-instance item data that slots create from their BaseItem, serialize, update each
 * tick and edit; vLevelStr holds the labels "1" to "10".
 */
using Talribex.IO;
using Talribex.Editor;
using UnityEngine.UI;
using UnityEngine;

namespace Talribex.Item
{
    public abstract class ItemExt
    {

        static public string[] vLevelStr = new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" };

        public abstract void write(BinWriter io);
        public abstract void read(BinReader io, BaseItem baseItem);
        public abstract void work(BaseItem itemNight, float timePass);

        public abstract void makeGUI();
    }
}
