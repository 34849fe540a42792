/*
 * Side menu of six entries that opens the matching full-screen window and tracks its own life
 * through STATE. open shows it in NORMAL, close starts a FADE that ends in forceClose after
 * FADE_TIME, and openSubUI hides the menu and opens the chosen window. While the stage runs a
 * script, work hides the menu in HIDE and restores NORMAL once the script ends. Keys are read only
 * in NORMAL.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
    // 側邊選單: 選一項打開它的介面 (SUB_UI); 那個介面關掉時 GameUI.openSideMenuWnd 回到這裡
    public class SideMenuWnd : PrefabWnd
    {
        public enum STATE
        {
            END,        // 沒開
            NORMAL,     // 選單中
            HIDE,       // 劇情中暫時藏起來
            FADE,       // 關閉中
            SUB_UI,     // 打開了某個介面
        }

        public enum MENU
        {
            ITEM,
            EQUIPMENT,
            SKILL,
            MAP,
            NOTE,
            SYSTEM,
            COUNT,
        }

        const float FADE_TIME = 0.2f;

        public STATE state = STATE.END;
        public MENU curMenu;
        Stage stage;
        Clock fadeClock = new Clock(FADE_TIME);
        /// <summary>
        /// One label per MENU entry, found in init by the entry's name, such as a child called
        /// ITEM.
        /// </summary>
        TMPro.TextMeshPro[] vtmMenu = new TMPro.TextMeshPro[(int)MENU.COUNT];
        GameObject goFocus;

        public void init(WndMan wndMan, Stage stg)
        {
            stage = stg;
            init(wndMan, "SideMenu", "UI/UI_FULL/UI_SIDE_MENU", 0, 0, 4, 8);
            for (int i = 0; i < vtmMenu.Length; i++)
                vtmMenu[i] = SubUI.FindChild(goUI, ((MENU)i).ToString()).GetComponent<TMPro.TextMeshPro>();
            goFocus = SubUI.FindChild(goUI, "FOCUS_FRAME");
            bBlockInput = true;
            show(false);
        }

        public void open(bool bReset)
        {
            // Without a reset the focus stays on the last chosen entry, as when returning from a
            // sub window.
            if (bReset)
                curMenu = MENU.ITEM;
            state = STATE.NORMAL;
            show(true);
            updateFocus();
        }

        public void close()
        {
            // Closing an already closed menu does nothing and does not restart the fade.
            if (state == STATE.END)
                return;
            state = STATE.FADE;
            fadeClock.restart();
        }

        public void forceClose()
        {
            state = STATE.END;
            show(false);
        }

        void updateFocus()
        {
            goFocus.transform.localPosition = vtmMenu[(int)curMenu].transform.localPosition;
        }

        void openSubUI()
        {
            GameUI gameUI = GameUI.theOne;
            state = STATE.SUB_UI;
            show(false);
            switch (curMenu)
            {
                case MENU.ITEM: gameUI.openItemSetupWnd(); break;
                case MENU.EQUIPMENT: gameUI.openEquipmentWnd(); break;
                case MENU.SKILL: gameUI.openSkillWnd(); break;
                case MENU.MAP: gameUI.openMapWnd(true); break;
                // Only NOTE also hides the default windows here.
                case MENU.NOTE: gameUI.openNoteWnd(); gameUI.showDefaultWnd(false); break;
                case MENU.SYSTEM: gameUI.openSystemWnd(); break;
            }
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            // FADE is checked before the script test, so a closing menu finishes closing even
            // while a script runs.
            if (state == STATE.FADE)
            {
                fadeClock.work(info.timePass);
                if (fadeClock.bEnd)
                    forceClose();
                return;
            }
            bool bInScript = stage.isInScript();
            if (state == STATE.HIDE)
            {
                if (!bInScript)
                {
                    state = STATE.NORMAL;
                    goUI.SetActive(true);
                }
                return;
            }
            // A running script switches the menu to HIDE and deactivates goUI; the HIDE branch
            // above brings it back once the script is over.
            if (bInScript)
            {
                state = STATE.HIDE;
                goUI.SetActive(false);
                return;
            }
            KeyMan keyMan = info.keyMan as KeyMan;
            if (state != STATE.NORMAL || keyMan == null || bInWaitKeyNotePress)
                return;
            if (keyMan.isPressMenu() || keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                close();
            }
            else if (keyMan.isBufferMenuUp())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                // Adding COUNT - 1 wraps upward without going negative: from ITEM (0) the focus
                // moves to SYSTEM (5).
                curMenu = (MENU)(((int)curMenu + (int)MENU.COUNT - 1) % (int)MENU.COUNT);
                updateFocus();
            }
            else if (keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                curMenu = (MENU)(((int)curMenu + 1) % (int)MENU.COUNT);
                updateFocus();
            }
            else if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.ENTER);
                // The sub window opens through beginWaitKeyNotPress, and meanwhile work ignores
                // keys.
                beginWaitKeyNotPress(openSubUI);
            }
        }
    }
}
