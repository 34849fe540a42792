/*
 * Pickup log of up to five lines, each with text and an optional item icon. The add methods format
 * a message and call `addInfo`, which appends it with a fresh 3-second clock and drops the oldest
 * entry past five. `work` ticks every clock and removes expired entries. `updateLine` maps entry i
 * to line object i, so the oldest entry sits on LINE_0 and the newest on the highest used line.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.GUI;
using Talribex.Item;
using Talribex.Text;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
    // 撿到東西的提示: 一行一則, 最新的在最下面, 每則顯示一段時間後消失
    public class PickItemListWnd : PrefabWnd
    {
        public class Info
        {
            public string text;
            public string iconPathName;
            /// <summary>
            /// Initialized from SHOW_TIME, so every entry lasts 3 seconds after addInfo restarts
            /// its clock.
            /// </summary>
            public Clock clock = new Clock(SHOW_TIME);
        }

        const float SHOW_TIME = 3;
        const int MAX_LINE = 5;

        public List<Info> vInfo = new List<Info>();
        TMPro.TextMeshPro[] vtmLine = new TMPro.TextMeshPro[MAX_LINE];
        SpriteRenderer[] vsrIcon = new SpriteRenderer[MAX_LINE];

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "PickItemList", "UI/UI_FULL/UI_PICK_ITEM_LIST", 0, 0, 4, 8);
            for (int i = 0; i < MAX_LINE; i++)
            {
                GameObject goLine = SubUI.FindChild(goUI, "LINE_" + i);
                vtmLine[i] = SubUI.FindChild(goLine, "TEXT").GetComponent<TMPro.TextMeshPro>();
                vsrIcon[i] = SubUI.FindChild(goLine, "ICON").GetComponent<SpriteRenderer>();
            }
            bBlockInput = false;
            show(false);
            updateLine();
        }

        void addInfo(string text, string iconPathName)
        {
            Info info = new Info();
            info.text = text;
            info.iconPathName = iconPathName;
            info.clock.restart();
            vInfo.Add(info);
            // A sixth entry pushes out the oldest, keeping at most MAX_LINE entries.
            if (vInfo.Count > MAX_LINE)
                vInfo.RemoveAt(0);
            updateLine();
        }

        public void addPickItemInfo(ItemSlot slot)
        {
            addInfo(ItemInfoUI.TransItemName(slot.baseItem) + " x " + slot.curStack, slot.getIconPathName());
        }

        public void addReturnItemInfo(ItemSlot slot)
        {
            // The count is negated for display, so a slot with curStack -2 reads x 2.
            addInfo(TextTrans.Find("失去") + " " + ItemInfoUI.TransItemName(slot.baseItem) + " x " + (-slot.curStack), slot.getIconPathName());
        }

        public void addPickMoneyInfo(int money)
        {
            // Money and note lines pass a null icon path, which hides the icon on that line.
            addInfo(TextTrans.Find("金錢") + " + " + money, null);
        }

        public void addNoteInfo()
        {
            addInfo(TextTrans.Find("筆記已更新"), null);
        }

        // 放進主角的背包 (滿了放倉庫) 並提示
        public void addPickItem(Hero hero, int itemID, int count)
        {
            // Items are added one at a time, count times, with the warehouse passed to every call.
            for (int i = 0; i < count; i++)
                hero.itemBag.addItem(itemID, hero.wareHouse);
            // This flag makes QuickItemWnd redraw its icons on its next work.
            hero.itemBag.bUpdateUI = true;
            ItemSlot slot = new ItemSlot();
            // The notice uses a temporary slot holding the whole count, whatever bag or warehouse
            // each item ended up in.
            slot.createID(itemID, count);
            addPickItemInfo(slot);
        }

        void updateLine()
        {
            for (int i = 0; i < MAX_LINE; i++)
            {
                bool bLine = i < vInfo.Count;
                vtmLine[i].gameObject.SetActive(bLine);
                // The icon shows only on a used line whose entry has an icon path.
                vsrIcon[i].gameObject.SetActive(bLine && vInfo[i].iconPathName != null);
                if (!bLine)
                    continue;
                vtmLine[i].text = vInfo[i].text;
                if (vInfo[i].iconPathName != null)
                    vsrIcon[i].sprite = AssetPrefabMan.loadSprite(AssetPrefabMan.BANK.ITEMICON, vInfo[i].iconPathName);
            }
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            bool bChange = false;
            // Iterates backwards so that RemoveAt does not shift and skip the next entry.
            for (int i = vInfo.Count - 1; i >= 0; i--)
            {
                vInfo[i].clock.work(info.timePass);
                if (vInfo[i].clock.bEnd)
                {
                    vInfo.RemoveAt(i);
                    bChange = true;
                }
            }
            // The lines are redrawn only when some entry expired.
            if (bChange)
                updateLine();
        }
    }
}
