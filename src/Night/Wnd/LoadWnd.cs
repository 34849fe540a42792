/*
 * Load screen built on SaveWnd's slot list. `workSelect` picks a slot, an optional confirm dialog
 * asks again, and `load` then reads that slot's file into the game. A successful load ends this
 * window and closes any system window or side menu that is showing.
 */
using UnityEngine;

namespace Night
{
    // 讀檔: 選一個有存檔的欄, 讀進遊戲
    public class LoadWnd : SaveWnd
    {
        public LoadWnd(GameObject goParent, GameObject _goGroup, bool bUseConfirm) : base(goParent, _goGroup, bUseConfirm, "LOAD_UI")
        {
        }

        public void open()
        {
            begin();
        }

        void load()
        {
            // An empty slot or a failed load plays the error sound and leaves the window open for
            // another pick.
            if (!HasSlot(curSlot) || !Game.theOne.loadSlotGame(SlotFileName(curSlot)))
            {
                GameUI.PlaySound(GameUI.SOUND.ERROR);
                return;
            }
            GameUI.PlaySound(GameUI.SOUND.CONFIRM);
            // Ends this window so work ignores further input.
            bEnd = true;
            // 讀完後回到遊戲: 關掉打開它的選單
            GameUI gameUI = GameUI.theOne;
            if (gameUI.systemWnd != null && gameUI.systemWnd.bSelfShow)
            {
                gameUI.systemWnd.show(false);
                gameUI.showDefaultWnd(true);
            }
            if (gameUI.sideMenuWnd != null)
                gameUI.closeSideMenuWnd(true);
        }

        public override void work(KeyMan keyMan)
        {
            if (bEnd || keyMan == null)
                return;
            if (bConfirmOpen)
            {
                confirmWnd.work(keyMan);
                if (confirmWnd.result == ConfirmWnd.RESULT.CONFIRM)
                    load();
                // Any non-NULL result, confirm or cancel, closes the dialog; for confirm, load has
                // already run above.
                if (confirmWnd.result != ConfirmWnd.RESULT.NULL)
                {
                    confirmWnd.hide();
                    bConfirmOpen = false;
                }
                return;
            }
            if (workSelect(keyMan))
            {
                // Selecting an empty slot plays the error sound and opens no dialog.
                if (!HasSlot(curSlot))
                    GameUI.PlaySound(GameUI.SOUND.ERROR);
                else if (confirmWnd != null)
                {
                    confirmWnd.open("確定讀取存檔嗎？");
                    bConfirmOpen = true;
                }
                else
                    load();
            }
        }
    }
}
