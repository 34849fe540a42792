/*
 * Shows up to four dialogue options, wraps the focus with up and down, and on confirm stores the
 * chosen text in the script variable VAR_NAME and hides itself. beginShow splits the text, fills
 * the item labels, records the opening frame and registers the window with its WndMan; work
 * handles input afterwards. Nothing is read while the item list is empty.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.Geometry;
using Talribex.Script;
using Talribex.SideScroller;

namespace Night
{
    // 對話的選項: 上下選, 確定後把選的文字寫到全域變數 "對話選項", 給劇本的 switch 比對
    public class SelectWnd : PrefabWnd
    {
        public const string VAR_NAME = "對話選項";
        const int MAX_ITEM = 4;

        public string[] vItem = new string[0];
        public int curSelect;
        TMPro.TextMeshPro[] vtmItem = new TMPro.TextMeshPro[MAX_ITEM];
        GameObject goFocus;
        int openFrame;      // 打開的那個 frame 的確定 (關掉對話的那一下) 不算

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Select", "UI/UI_FULL/UI_SELECT", 0, 0, 4, 8);
            for (int i = 0; i < MAX_ITEM; i++)
                vtmItem[i] = SubUI.FindChild(goUI, "ITEM_" + i).GetComponent<TMPro.TextMeshPro>();
            goFocus = SubUI.FindChild(goUI, "FOCUS_FRAME");
            bBlockInput = true;
            show(false);
        }

        // 選項以換行或 '|' 分開
        public void beginShow(Point pnt, string infoText)
        {
            // Empty pieces are dropped, so "\r\n" line ends or a trailing '|' add no blank option;
            // "Yes|No" gives two items.
            vItem = infoText.Split(new char[] { '\r', '\n', '|' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (vItem.Length > MAX_ITEM)
                System.Array.Resize(ref vItem, MAX_ITEM);
            for (int i = 0; i < MAX_ITEM; i++)
            {
                // Labels past the item count are deactivated as well as blanked.
                vtmItem[i].gameObject.SetActive(i < vItem.Length);
                vtmItem[i].text = i < vItem.Length ? vItem[i] : "";
            }
            curSelect = 0;
            openFrame = Time.frameCount;
            setPos(pnt);
            show(true);
            getWndMan().openWnd(GetType());
            updateFocus();
        }

        void updateFocus()
        {
            goFocus.transform.localPosition = vtmItem[curSelect].transform.localPosition;
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            if (keyMan == null || vItem.Length == 0)
                return;
            if (keyMan.isBufferMenuUp())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                // Adding Length - 1 keeps the value non-negative before the modulo: with three
                // items, 0 moves to 2.
                curSelect = (curSelect + vItem.Length - 1) % vItem.Length;
                updateFocus();
            }
            else if (keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                // With three items, 2 moves back to 0.
                curSelect = (curSelect + 1) % vItem.Length;
                updateFocus();
            }
            else if (keyMan.isPressConfirm() && Time.frameCount != openFrame)
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                // The stored value is the option's text, not its index.
                ScriptVM.shareVT.setVar(VAR_NAME, vItem[curSelect]);
                show(false);
                GameUI.theOne.quickItemWnd.noUseItemClock.restart();
            }
        }
    }
}
