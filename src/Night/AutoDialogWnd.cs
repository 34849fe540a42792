/*
 * Shows a non-blocking speech bubble that follows the speaker of each dialog cell on screen and
 * advances by itself. beginShowID looks up the dialog in DialogWnd.dialogTable, resets the
 * counters and loads the first cell through updateText, which also picks the object to track.
 * Every work call moves the window over that object and reveals one more character each time
 * stepTextClock ends. Once the text is complete it waits on closeClock before moving to the next
 * cell, and it repeats the whole dialog count times. The window hides its UI while the side menu
 * or a main dialog is showing.
 */
using Talribex.Time;
using UnityEngine;
using Talribex.Text;
using Talribex.GUI;
using Talribex.Geometry;

using UnityEngine.UI;
using TMPro;
using Talribex.SideScroller;

namespace Night
{
    public class AutoDialogWnd : Talribex.GUI.PrefabWnd
    {
        Stage stage;
        DialogInfo dialogInfo;
        int curDialogCell;


        string curFullText = "";
        string curStepText = "";
        /// <summary>
        /// Reveals one character each time 0.05 seconds of timePass have accumulated.
        /// </summary>
        Clock stepTextClock = new Clock(0.05f);

        /// <summary>
        /// How long a fully revealed cell stays on screen before work advances to the next one.
        /// </summary>
        Clock closeClock = new Clock(3f);


        public bool bForceClose;
        StageObj trackObj;


        /// <summary>
        /// OwlIcon is shown only while the whole cell text is visible.
        /// </summary>
        GameObject goNotify;

        bool bFullText = false;

        /// <summary>
        /// maxCount is the number of full passes through the dialog, and leftCount counts them
        /// down. A count of 0 or less makes the dialog loop until closed.
        /// </summary>
        int maxCount;
        int leftCount;

        public void init(Talribex.GUI.WndMan wndMan, Stage stg)
        {
            stage = stg;

            init(
                wndMan,
                "AutoDialog",//name
                "UI/UI_FULL/UI_DIALOG",    //prefab
                6f,     //depth
                0f,     //rotate
                4f,      //vx
                8f);    //vy

            goNotify = getChild("OwlIcon");
            goNotify.SetActive(false);

            setPos(new Point(0, 0));

            bBack = false;
            bFrame = false;

            bSelfShow = false;
            // work never reads keyMan, and the window is registered as not blocking input.
            bBlockInput = false;

            show(false);

            
        }


        /// <summary>
        /// Closes the bubble only when the cell currently showing is spoken by the given name. The
        /// guards make it a no-op when there is no dialog or the cell index is past the end.
        /// </summary>
        public void closeIfNpc(string name)
        {
            if (dialogInfo == null)
            {
                return;
            }

            if (dialogInfo.vCell == null) { return; }
            if (curDialogCell >= dialogInfo.vCell.Count) { return; }
            if (dialogInfo.vCell[curDialogCell].name == name)
            {
                close();
            }

        }

        bool isCurSelect()
        {
            return (dialogInfo.vCell[curDialogCell].name == "選項");
        }

        /// <summary>
        /// Places the window one unit above the screen position of the tracked object's top, and
        /// keeps its position when nothing is tracked.
        /// </summary>
        void updatePos()
        {
            if (trackObj == null)
            {
                return;
            }

            Point point = Talribex.GUI.UIRender.theOne.WorldToScreenPos(trackObj.topPos);
            point.y += 1;
            setPos(point);
        }

        void stepText()
        {
            // For example, with full text "hello" and step text "hel", the new length is 4, giving
            // "hell" with the icon off. The next step reaches 5, clamps to the full length, turns
            // the icon on and sets bFullText. For an empty full text the length clamps to 0.
            int newLength = curStepText.Length + 1;

            if (newLength >= curFullText.Length)
            {
                newLength = curFullText.Length;

                goNotify.SetActive(true);
                bFullText = true;
            }
            else
            {
                bFullText = false;
                goNotify.SetActive(false);
            }


            curStepText = curFullText.Substring(0, newLength);

            setChildText("Text", curStepText);
        }
        public void close()
        {
            show(false);
        }

        /// <summary>
        /// Loads the current cell's speaker and text, empties the visible text so stepping starts
        /// from the first character, and chooses what to follow.
        /// </summary>
        void updateText()
        {

            string name = dialogInfo.vCell[curDialogCell].name;
            
            setChildText("Name", name);

            curFullText = dialogInfo.vCell[curDialogCell].infoText;

            curStepText = "";
            setChildText("Text", curStepText);

            // The speaker name is looked up as an NPC on the stage. When no NPC has that name, the
            // bubble follows the hero instead.
            trackObj = (StageObj)stage.getObjInName(SID.NPC, name);
            if (trackObj == null)
            {
                trackObj = Game.theOne.stage.hero;
            }
        }

        /// <summary>
        /// Starts an auto dialog by id and repeats it count times. An empty id only hides the
        /// window.
        /// </summary>
        public void beginShowID(string textID, int count)
        {
            if (textID == "")
            {
                goNotify.SetActive(false);
                show(false);
                return;
            }

            maxCount = count;
            leftCount = count;

            bFullText = false;

            // Restarting closeClock here gives the first cell its full display time even if a
            // previous dialog left the clock partly run.
            closeClock.restart();


            bForceClose = false;
            goNotify.SetActive(false);

            dialogInfo = DialogWnd.dialogTable.find(textID);
            curDialogCell = 0;
            curStepText = "";
            // For a missing or empty dialog a message with the id becomes the text to step
            // through. Auto-advance needs cells, so that message stays up until the window is
            // closed.
            if (dialogInfo == null)
            {
                curFullText = "未知對話 : " + textID;
                setChildText("Text", curFullText);
            }
            else if (dialogInfo.vCell.Count == 0)
            {
                curFullText = "空白對話 : " + textID;
                setChildText("Text", curFullText);
            }
            else
            {
                updateText();
            }

            show(true);
            getWndMan().openWnd(GetType());

            updatePos();
        }


        public override void work(Talribex.GUI.WndInfo info)
        {

            if (stage.getMainObj() == null)
            {
                return;
            }

            updatePos();

            stepTextClock.work(info.timePass);
            if (stepTextClock.bEnd)
            {
                stepText();
                stepTextClock.restart();
            }

            bool bEnd = false;

            // Advancing only happens after the full text is shown, and each cell change restarts
            // closeClock for the next cell.
            if (bFullText && dialogInfo != null && dialogInfo.vCell.Count > 0)
            {
                closeClock.work(info.timePass);
                if(closeClock.bEnd)
                {
                    closeClock.restart();
                    ++curDialogCell;
                    if (curDialogCell >= dialogInfo.vCell.Count)
                    {
                        // For example, with count 2 and three cells, finishing cell 3 drops
                        // leftCount to 1 and restarts at cell 0. Finishing the second pass drops
                        // it to 0 and ends the dialog.
                        if (maxCount > 0)
                        {
                            --leftCount;
                            if (leftCount <= 0)
                            {
                                bEnd = true;
                            }
                            else
                            {
                                curDialogCell = 0;
                                updateText();

                            }
                        }
                        else
                        {
                            curDialogCell = 0;
                            updateText();
                        }



                    }
                    else
                    {
                        updateText();
                    }
                }
            }

            // Only goUI is toggled, so the timers and cell state keep running while the bubble is
            // hidden.
            if (GameUI.theOne.sideMenuWnd.bSelfShow || GameUI.theOne.isShowDialog())
            {
                goUI.SetActive(false);
            }
            else
            {
                goUI.SetActive(true);
            }
            
            // Ending hides the icon and the window. dialogInfo and the counters stay as they are
            // until the next beginShowID.
            if (bEnd)
            {
                goNotify.SetActive(false);
                show(false);
            }

        }
    }
}
