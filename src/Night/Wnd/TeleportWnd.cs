/*
 * Teleport list opened from a save point. open gathers the enabled teleport cells, sorts them by
 * order and resets the selection. work moves the selection, confirms or cancels. update scrolls a
 * MAX_VIEW-row window so the selection stays visible and puts the focus frame on it. Confirm and
 * cancel go through beginWaitKeyNotPress. The deferred doTeleport or doCancel then hides the
 * window and hands control to the stage jump or the save-point menu.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Talribex.GUI;
using Talribex.Text;
using Talribex.SideScroller;

namespace Night
{
    // 傳送: 列出已啟用的存檔點 (依順序), 確定後跳到那一關的那個位置; 取消回存檔點的選單
    public class TeleportWnd : PrefabWnd
    {
        const int MAX_VIEW = 8;
        const float SELECT_DY = 0.6f;

        Hero hero;
        SavePoint savePoint;
        List<TeleportCell> vCell = new List<TeleportCell>();
        int curSelect;
        int viewY;
        TextMeshPro[] vtmCell = new TextMeshPro[MAX_VIEW];
        GameObject goSelect;
        /// <summary>
        /// Local y of the focus frame on the first visible row; each lower row is offset down from
        /// it by SELECT_DY.
        /// </summary>
        float oriSelectY;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Teleport", "UI/UI_FULL/UI_TELEPORT", 6, 0, 4, 8);
            for (int i = 0; i < MAX_VIEW; i++)
                vtmCell[i] = SubUI.FindChild(goUI, "CELL_" + i).GetComponent<TextMeshPro>();
            goSelect = SubUI.FindChild(goUI, "FOCUS_FRAME");
            oriSelectY = goSelect.transform.localPosition.y;
            show(false);
        }

        public void open(Hero _hero, SavePoint _savePoint)
        {
            hero = _hero;
            savePoint = _savePoint;
            TeleportTable.theOne.getEnableTeleportCells(vCell);
            vCell.Sort((a, b) => a.order.CompareTo(b.order));
            curSelect = 0;
            viewY = 0;
            update();
            show(true);
        }

        void update()
        {
            // Scrolls just enough to keep curSelect visible. Example: curSelect 10 with viewY 0
            // gives viewY = 10 - 8 + 1 = 3, so rows 3..10 show and the frame sits on row 7, at
            // oriSelectY - 7 * 0.6 = oriSelectY - 4.2.
            if (curSelect < viewY)
                viewY = curSelect;
            if (curSelect >= viewY + MAX_VIEW)
                viewY = curSelect - MAX_VIEW + 1;
            for (int i = 0; i < MAX_VIEW; i++)
            {
                int offset = viewY + i;
                vtmCell[i].text = offset < vCell.Count ? TextTrans.Find(vCell[offset].info) : "";
            }
            goSelect.transform.localPosition = new Vector3(goSelect.transform.localPosition.x,
                oriSelectY - (curSelect - viewY) * SELECT_DY, goSelect.transform.localPosition.z);
        }

        void doCancel()
        {
            show(false);
            GameUI.theOne.openTalkMenuSavePoint(hero, savePoint, false);
        }

        void doTeleport()
        {
            show(false);
            // The default windows are shown again before the jump begins.
            GameUI.theOne.showDefaultWnd(true);
            TeleportCell cell = vCell[curSelect];
            Game.theOne.beginJumpStage(cell.posInStage, cell.stageID, true);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            if (keyMan == null || bInWaitKeyNotePress)
                return;
            if (keyMan.isPressCancel() || keyMan.isPress(KeyMan.CMD.MENU_START))
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                beginWaitKeyNotPress(this.doCancel);
            }
            else if (keyMan.isPressConfirm() && vCell.Count > 0)
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                beginWaitKeyNotPress(this.doTeleport);
            }
            else if (keyMan.isBufferMenuUp() && curSelect > 0)
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                curSelect--;
                update();
            }
            else if (keyMan.isBufferMenuDown() && curSelect < vCell.Count - 1)
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                curSelect++;
                update();
            }
        }
    }
}
