/*
 * Shows a question with up to four answer lines taken from Game.itemInfoTable under a variable
 * name, and on confirm passes the 1-based choice to the script VM under that same name. init must
 * run once to bind the prefab's text objects and the focus frame before open. open loads the text,
 * blanks unused choice slots and shows the window. work then reads keys each frame until the
 * answer is sent, and closing is handed to beginWaitKeyNotPress.
 */
using UnityEngine;
using TMPro;
using Talribex.GUI;
using Talribex.Text;
using Talribex.Script;
using Talribex.SideScroller;

namespace Night
{
    // 問答: 文字的第一行是題目, 其後每行一個選項; 選到的第幾項 (從 1 起) 寫進同名的全域變數
    public class QuizWnd : PrefabWnd
    {
        const int MAX_CHOICE = 4;
        /// <summary>
        /// Vertical distance between choice rows; update moves the focus frame down by this much
        /// per index, so index 2 sits 1.2 below oriSelectY.
        /// </summary>
        const float SELECT_DY = 0.6f;

        string varName;
        string[] vChoice = new string[0];
        int curSelect;
        TextMeshPro tmQuestion;
        TextMeshPro[] vtmChoice = new TextMeshPro[MAX_CHOICE];
        GameObject goSelect;
        float oriSelectY;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Quiz", "UI/UI_FULL/UI_QUIZ", 6, 0, 4, 8);
            tmQuestion = SubUI.FindChild(goUI, "QUESTION").GetComponent<TextMeshPro>();
            for (int i = 0; i < MAX_CHOICE; i++)
                vtmChoice[i] = SubUI.FindChild(goUI, "CHOICE_" + i).GetComponent<TextMeshPro>();
            goSelect = SubUI.FindChild(goUI, "FOCUS_FRAME");
            oriSelectY = goSelect.transform.localPosition.y;
            show(false);
        }

        public void open(string _varName)
        {
            varName = _varName;
            // Literal backslash-n pairs in the table text become real newlines before splitting,
            // so a one-line entry "Q\nA\nB" gives the question Q and two choices.
            string[] vLine = Game.itemInfoTable.find(varName).Replace("\\n", "\n").Split('\n');
            tmQuestion.text = vLine[0];
            // Lines past the fourth choice are dropped, and a text holding only the question gives
            // count 0.
            int count = Mathf.Min(vLine.Length - 1, MAX_CHOICE);
            vChoice = new string[count];
            for (int i = 0; i < MAX_CHOICE; i++)
            {
                if (i < count)
                    vChoice[i] = vLine[i + 1];
                // Slots past count get empty text so leftovers from an earlier quiz do not show.
                vtmChoice[i].text = i < count ? vChoice[i] : "";
            }
            curSelect = 0;
            update();
            show(true);
        }

        void update()
        {
            goSelect.transform.localPosition = new Vector3(goSelect.transform.localPosition.x,
                oriSelectY - curSelect * SELECT_DY, goSelect.transform.localPosition.z);
        }

        void doClose()
        {
            show(false);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            if (keyMan == null || bInWaitKeyNotePress)
                return;
            if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                // Zero choices sends 0; otherwise index 0 sends 1 and index 3 sends 4.
                ScriptVM.shareVT.setVarAdd(varName, vChoice.Length == 0 ? 0 : curSelect + 1);
                // Closing waits on beginWaitKeyNotPress, and while bInWaitKeyNotePress is set,
                // work ignores all keys.
                beginWaitKeyNotPress(this.doClose);
            }
            else if (keyMan.isBufferMenuUp() && curSelect > 0)
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                curSelect--;
                update();
            }
            else if (keyMan.isBufferMenuDown() && curSelect < vChoice.Length - 1)
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                curSelect++;
                update();
            }
        }
    }
}
