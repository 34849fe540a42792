/*
 * Lets the player pick one of three save slots, asks before overwriting through an optional
 * ConfirmWnd when the slot's file exists, and writes the game to that slot's file. open resets the
 * end flags and shows the group, and a quick save writes at once to curSlot. Otherwise the caller
 * runs work each frame and polls isEnd, with bCancel telling a cancel from a finished save. While
 * the overwrite prompt is open, keys go only to confirmWnd.
 */
using UnityEngine;

namespace Night
{
    // 存檔: 選一個存檔欄, 已有存檔時先確認覆蓋, 寫進該欄的檔案
    public class SaveWnd
    {
        public const int SLOT_COUNT = 3;

        /// <summary>
        /// Set together with bEnd when the player backs out, so callers can tell a cancel from a
        /// save.
        /// </summary>
        public bool bCancel;
        public bool bForceSave;     // 戰鬥中也能存
        /// <summary>
        /// Not reset by begin, so the focus starts on the last used slot.
        /// </summary>
        public int curSlot;

        protected GameObject goGroup;
        protected TMPro.TextMeshPro[] vtmSlot = new TMPro.TextMeshPro[SLOT_COUNT];
        protected GameObject goFocus;
        protected ConfirmWnd confirmWnd;
        protected bool bEnd;
        /// <summary>
        /// True while the overwrite prompt owns input.
        /// </summary>
        protected bool bConfirmOpen;
        SaveGameInfo.TYPE type;

        public static string SlotFileName(int slot)
        {
            // Slot 0 maps to "slot_0.sav"; the number shown to the player is one higher.
            return "slot_" + slot + ".sav";
        }

        public static bool HasSlot(int slot)
        {
            // A slot counts as used when its save file can be opened for reading; the reader is
            // released right away.
            Talribex.IO.BinReader io = Talribex.IO.File.OpenReadSave(SlotFileName(slot));
            if (io == null)
                return false;
            io.release();
            return true;
        }

        public SaveWnd(GameObject goParent, GameObject _goGroup, bool bUseConfirm) : this(goParent, _goGroup, bUseConfirm, "SAVE_UI")
        {
        }

        protected SaveWnd(GameObject goParent, GameObject _goGroup, bool bUseConfirm, string groupName)
        {
            // An explicit group wins; otherwise it is looked up by name under goParent, "SAVE_UI"
            // for the public constructor.
            goGroup = _goGroup != null ? _goGroup : SubUI.FindChild(goParent, groupName);
            for (int i = 0; i < SLOT_COUNT; i++)
                vtmSlot[i] = SubUI.FindChild(goGroup, "SLOT_" + i).GetComponent<TMPro.TextMeshPro>();
            goFocus = SubUI.FindChild(goGroup, "FOCUS_FRAME");
            // Without a ConfirmWnd, confirming on a used slot overwrites it without asking.
            if (bUseConfirm)
                confirmWnd = new ConfirmWnd(goGroup, false);
        }

        public bool isEnd()
        {
            return bEnd;
        }

        public void hide()
        {
            goGroup.SetActive(false);
            if (confirmWnd != null)
                confirmWnd.hide();
            bEnd = true;
        }

        // bQuickSave: 不選欄, 直接存到目前的欄
        public void open(bool bQuickSave, SaveGameInfo.TYPE _type)
        {
            type = _type;
            begin();
            if (bQuickSave)
                save();
        }

        protected void begin()
        {
            bEnd = false;
            bCancel = false;
            goGroup.SetActive(true);
            if (confirmWnd != null)
                confirmWnd.hide();
            updateSlot();
        }

        protected void updateSlot()
        {
            for (int i = 0; i < SLOT_COUNT; i++)
                vtmSlot[i].text = (i + 1) + "  " + Talribex.Text.TextTrans.Find(HasSlot(i) ? "存檔" : "空白");
            goFocus.transform.localPosition = vtmSlot[curSlot].transform.localPosition;
        }

        void save()
        {
            // Unless bForceSave is set, a NORMAL save during battle plays an error and returns
            // with bEnd unset, leaving the window open.
            if (!bForceSave && type == SaveGameInfo.TYPE.NORMAL
                && GameUI.theOne.systemWnd != null
                && GameUI.theOne.systemWnd.checkCanSave(false) == SystemWnd.SAVE_STATE.BATTLE)
            {
                GameUI.PlaySound(GameUI.SOUND.ERROR);
                return;
            }
            Game.theOne.writeSlotGame(SlotFileName(curSlot));
            GameUI.PlaySound(GameUI.SOUND.CONFIRM);
            updateSlot();
            // Only a completed write ends the window, which also covers a quick save from open.
            bEnd = true;
        }

        protected bool workSelect(KeyMan keyMan)
        {
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                bCancel = true;
                bEnd = true;
                return false;
            }
            if (keyMan.isBufferMenuUp() && curSlot > 0)
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                curSlot--;
                updateSlot();
            }
            else if (keyMan.isBufferMenuDown() && curSlot < SLOT_COUNT - 1)
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                curSlot++;
                updateSlot();
            }
            // Cancel has already returned false, so true here means a confirm press on the current
            // slot.
            return keyMan.isPressConfirm();
        }

        public virtual void work(KeyMan keyMan)
        {
            if (bEnd || keyMan == null)
                return;
            if (bConfirmOpen)
            {
                confirmWnd.work(keyMan);
                // A result of NULL means the prompt is still waiting; any other result closes it,
                // and only CONFIRM saves.
                if (confirmWnd.result == ConfirmWnd.RESULT.CONFIRM)
                    save();
                if (confirmWnd.result != ConfirmWnd.RESULT.NULL)
                {
                    confirmWnd.hide();
                    bConfirmOpen = false;
                }
                return;
            }
            if (workSelect(keyMan))
            {
                if (confirmWnd != null && HasSlot(curSlot))
                {
                    confirmWnd.open("確定覆蓋存檔嗎？");
                    bConfirmOpen = true;
                }
                else
                    save();
            }
        }
    }
}
