/*
 * Defines the shared, serializable description of an item type: its ID, display name, info text
 * and base stack limit, plus an abstract factory for the per-instance ItemExt. A static creation
 * delegate must be registered with setCreateFunc before createItem is called. getCurMaxStack lets
 * the current hero's bag and skill tree raise the stack limit of consumable items at runtime. It
 * falls back to baseMaxStack whenever no game, stage or hero is available.
 */
using Talribex.IO;
using Talribex.Editor;
using UnityEngine.UI;
using UnityEngine;

namespace Talribex.Item
{
    public abstract class BaseItem : ReadWrite
    {
        public delegate BaseItem FN_CREATE_ITEM();

        static FN_CREATE_ITEM fnCreateItem;

        public abstract ItemExt createItemExt();

        
        public int ID
        {
            get { return mID; }
        }


        /// <summary>
        /// Returns baseMaxStack unless a game, stage and hero all exist and this item's sub is
        /// COMSUME. In that case the skill tree computes the limit from baseMaxStack and half the
        /// hero's count of item 250, zero-stack slots included, so three such items pass 1.5.
        /// </summary>
        public int getCurMaxStack()
        {
            if (Night.Game.theOne == null)
            {
                return baseMaxStack;
            }
            if (Night.Game.theOne.curStage == null)
            {
                return baseMaxStack;
            }
            Night.Hero hero = (Night.Hero)Night.Game.theOne.curStage.getMainObj();
            if (hero == null)
            {
                return baseMaxStack;
            }
            float Count残虐の顎 = 0.5f * hero.itemBag.getItemCount(250, true);
            if ((this as Night.ItemNight).sub == Night.ItemNight.SUB.COMSUME)
            {
                return hero.skillTree.getMiscSkill10ItemStack(baseMaxStack, Count残虐の顎);
            }
            return baseMaxStack;
        }


        /// <summary>
        /// 給Editor編輯慣的name
        /// </summary>
        public string name = "?";
        public string info = "?";

        int mID = -1;
        public int baseMaxStack = 1;

        public BaseItem(int id)
        {
            mID = id;
        }

        public void setID(int id)
        {
            mID = id;
        }


        public static void setCreateFunc(FN_CREATE_ITEM fnCreate)
        {
            fnCreateItem = fnCreate;
        }


        public static BaseItem createItem()
        {
            return fnCreateItem();
        }


        /// <summary>
        /// Writes a version byte 0, then name, info, ID and baseMaxStack; read must consume the
        /// same fields in this order.
        /// </summary>
        public virtual void write(BinWriter io)
        {
            byte version = 0;
            io.write(version);

            io.write(name);
            io.write(info);
            io.write(mID);
            io.write(baseMaxStack);
        }
        public virtual void read(BinReader io)
        {
            byte version;
            io.read(out version);

            io.read(out name);
            io.read(out info);
            io.read(out mID);
            io.read(out baseMaxStack);
        }

        /// <summary>
        /// 給Editor編輯慣的method
        /// </summary>
        public virtual void makeGUI()
        {
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField("名稱/起始最大堆疊", 140);
            name = ED_GUI.TextField(name, 150);
            baseMaxStack = ED_GUI.IntField(baseMaxStack, 30);
            ED_GUI.EndHorizontal();
        }

        static public BaseItem makeCreateGUI(ref int typeOffset, ref int newItemID)
        {
            return null;
        }
    }
}
