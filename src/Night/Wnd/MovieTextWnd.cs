/*
 * Plays dialog lines gathered from the dialog table for a list of IDs, typing each line out one
 * character per 0.05 s tick. Jump or confirm first completes the current line and then advances to
 * the next. The window closes at the end of the list or at a cell named as a choice, and a choice
 * cell's text is handed to the select window. `bForceClose` records a `show(false)` from elsewhere
 * while lines remain; `close` avoids setting it by calling `base.show` directly.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.Time;
using Talribex.Text;
using Talribex.SideScroller;

namespace Night
{
    // 劇情字幕: 依序顯示一串對話編號的每一句, 一字一字出現, 按確定到下一句; 最後是選項時開選項框
    public class MovieTextWnd : PrefabWnd
    {
        public bool bForceClose = false;   // 沒播完就被關掉

        Stage stage;
        TMPro.TextMeshPro tmName;
        TMPro.TextMeshPro tmText;
        GameObject goNotify;
        System.Collections.Generic.List<DialogInfo.Cell> vCell = new System.Collections.Generic.List<DialogInfo.Cell>();
        int curCell;
        string curFullText = "";
        public string curStepText = "";
        Clock textStepClock = new Clock(0.05f);

        public void init(WndMan wndMan, Stage stg)
        {
            stage = stg;
            init(wndMan, "MovieText", "UI/UI_FULL/UI_MOVIE_TEXT", 0, 0, 4, 8);
            tmName = SubUI.FindChild(goUI, "Name").GetComponent<TMPro.TextMeshPro>();
            tmText = SubUI.FindChild(goUI, "Text").GetComponent<TMPro.TextMeshPro>();
            goNotify = SubUI.FindChild(goUI, "OwlIcon");
            bBlockInput = true;
            show(false);
        }

        public void beginShowID(string[] vTextID)
        {
            vCell.Clear();
            // Unknown IDs are skipped, and the cells of all found IDs are joined in the given
            // order.
            foreach (string id in vTextID)
            {
                DialogInfo dialogInfo = DialogWnd.dialogTable.find(id);
                if (dialogInfo != null)
                    vCell.AddRange(dialogInfo.vCell);
            }
            bForceClose = false;
            // When nothing is found it returns without showing anything, leaving the window as it
            // was.
            if (vCell.Count == 0)
                return;
            curCell = 0;
            // A dialog that starts on a choice skips the text display and opens the choice at
            // once.
            if (isSelect())
            {
                close();
                return;
            }
            show(true);
            getWndMan().openWnd(GetType());
            updateText();
        }

        bool isSelect()
        {
            // Cells named 選項 are choices; their infoText is what close passes to the select
            // window.
            return vCell[curCell].name == "選項";
        }

        void updateText()
        {
            tmName.text = TextTrans.Find(vCell[curCell].name);
            curFullText = vCell[curCell].infoText;
            curStepText = "";
            tmText.text = "";
            goNotify.SetActive(false);
            textStepClock.restart();
        }

        public override void show(bool b)
        {
            // Counts as forced only when the window is showing and cells remain; close bypasses
            // this override.
            if (!b && bSelfShow && curCell < vCell.Count)
                bForceClose = true;
            base.show(b);
        }

        void close()
        {
            base.show(false);
            // Restarts the quick-item window's no-use clock, which blocks item use briefly after
            // the text closes.
            GameUI.theOne.quickItemWnd.noUseItemClock.restart();
            // curCell can equal vCell.Count after the last line, so the bound check must come
            // before isSelect.
            if (curCell < vCell.Count && isSelect())
                GameUI.theOne.selectWnd.beginShow(pos, vCell[curCell].infoText);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            if (stage.getMainObj() == null || vCell.Count == 0)
                return;
            KeyMan keyMan = info.keyMan as KeyMan;
            // One character is added each time the 0.05 s clock finishes, so a 20-character line
            // takes about 1 s.
            if (curStepText.Length < curFullText.Length)
            {
                textStepClock.work(info.timePass);
                if (textStepClock.bEnd)
                {
                    curStepText = curFullText.Substring(0, curStepText.Length + 1);
                    textStepClock.restart();
                }
            }
            if (keyMan != null && (keyMan.isPress(KeyMan.CMD.JUMP) || keyMan.isPressConfirm()))
            {
                // The first press reveals the whole line; the next press advances to the following
                // cell.
                if (curStepText.Length < curFullText.Length)
                    curStepText = curFullText;
                else
                {
                    curCell++;
                    if (curCell >= vCell.Count || isSelect())
                    {
                        close();
                        return;
                    }
                    updateText();
                }
            }
            tmText.text = curStepText;
            // The notify icon appears only when the whole line is shown.
            goNotify.SetActive(curStepText.Length >= curFullText.Length);
        }
    }
}
