/*
 * Runs a blocking text window that plays a dialog cell by cell through a small state machine.
 * beginShowID looks up the dialog, records note cells with the note window, resets to INIT and
 * loads the first cell. work advances by mode. INIT fades the speaker name in over textDelayClock.
 * STEP_TEXT reveals one character per textStepClock tick and reacts to confirm-like keys. TO_END
 * fades the name and text out over toEndClock before moving to the next cell or closing. close may
 * chain into the select window when the current cell is a choice cell, and setAutoEnd adds a timer
 * that closes the window on its own.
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
    public class BookWnd : Talribex.GUI.PrefabWnd
    {
        enum MODE
        {
            INIT,
            STEP_TEXT,
            TO_END,
            END,
        }

        /// <summary>
        /// Current phase, dispatched in work. beginShowID resets it to INIT and workToEnd sets it
        /// back to INIT or STEP_TEXT.
        /// </summary>
        MODE mode;
        Stage stage;
        TextMeshPro tmName;
        TextMeshProUGUI tmText;
        DialogInfo dialogInfo;
        int curDialogCell;


        string curFullText = "";
        string curStepText = "";
        /// <summary>
        /// textStepClock paces character reveal, textDelayClock times the name fade-in in INIT, and
        /// toEndClock times the fade-out in TO_END.
        /// </summary>
        Clock textStepClock = new Clock(0.05f);
        Clock textDelayClock = new Clock(0.15f);
        Clock toEndClock = new Clock(0.15f);
        
        public bool bForceClose;
		TextScrollUI textScrollUI;
        GameObject goText;
        GameObject goNotify;

		bool bAutoClose;

        float twoLineY;
        float threeLineY;
        /// <summary>
        /// setEnd in init marks this clock finished, so work does not count it down until
        /// setAutoEnd restarts it.
        /// </summary>
        Clock autoCloseClock=new Clock(1);
        public void init(Talribex.GUI.WndMan wndMan, Stage stg)
        {
            stage = stg;
			mode=MODE.INIT;

			init(
                wndMan, 
                "Book",//name
                "UI/UI_FULL/UI_BOOK",    //prefab
				6f,     //depth
				0f,     //rotate
				4f,      //vx
                8f);    //vy

			goNotify=getChild("OwlIcon");
            goNotify.SetActive(false);

			tmName=getChild("Name").GetComponent<TextMeshPro>();
			tmText=getChild("TMPro_Text").GetComponent<TextMeshProUGUI>();

			// TextScrollUI receives the current step and full text every frame in work.
			textScrollUI=new TextScrollUI(tmText,12);

			setPos( new Point(0,0));

			bBack = false;
			bFrame = false;

            bSelfShow = false;
            bBlockInput = true;

            show(false);

            autoCloseClock.setEnd();

            goText = getChild("Text");

            twoLineY = goText.transform.localPosition.y;
            // Text placement for three or more lines sits 0.4 units higher than the position the
            // prefab starts with.
            threeLineY = twoLineY + 0.4f;
        }

        /// <summary>
        /// Arms a one-shot close after the given time. work counts the clock down each frame and
        /// calls close once it ends.
        /// </summary>
        public void setAutoEnd(float time)
        {
            
            bAutoClose = true;
            autoCloseClock.set(time);
            autoCloseClock.restart();
            
        }


		bool isCurSelect()
		{
			// A cell whose speaker is "選項" marks a choice. close hands its infoText to the select
			// window.
			return (dialogInfo.vCell[curDialogCell].name == "選項");
		}

        void updatePos()
        {
            
        }

        void updateTextY()
        {
            // Line count is one plus the number of '\r' characters. For example, "a\rb\rc" counts
            // 3 lines and uses threeLineY.
            int line = 1;
            for (int i = 0; i < curFullText.Length; ++i)
            {
                if (curFullText[i] == '\r')
                {
                    ++line;                    
                }
            }

            if (line >= 3)
            {
                goText.transform.localPosition = new Vector3(goText.transform.localPosition.x, threeLineY, goText.transform.localPosition.z);
            }
            else
            {
                goText.transform.localPosition = new Vector3(goText.transform.localPosition.x, twoLineY, goText.transform.localPosition.z);
            }

        }
		void stepText()
		{
			// Adds one character per call and clamps at the full length. Reaching the end turns
			// OwlIcon on as the prompt to continue.
			int newLength=curStepText.Length+1;

            if (newLength >= curFullText.Length)
            {
                newLength = curFullText.Length;

                goNotify.SetActive(true);
            }
            else
            {

                goNotify.SetActive(false);
            }


            curStepText=curFullText.Substring(0, newLength);
            tmText.text=curStepText;		
		}

		void updateText()
        {
            
            string name=dialogInfo.vCell[curDialogCell].name;
            // The speaker name is translated through TextTrans before display, while the body text
            // is used as stored.
            tmName.text = Talribex.Text.TextTrans.Find (name);
            curFullText=dialogInfo.vCell[curDialogCell].infoText;

			curStepText="";
            tmText.text=curStepText;
        }		

        public void beginShowID(string textID)
        {
			// The scroll helper is opened even when the lookup below fails and the method returns
			// early.
			textScrollUI.open();
            dialogInfo = DialogWnd.dialogTable.find(textID);
            if (dialogInfo == null)
			{
				return;
			}

			// note
			for (int cellI = 0; cellI < dialogInfo.vCell.Count; ++cellI)
            {
                if (dialogInfo.vCell[cellI].name.IndexOf("筆記:") == 0 )
                {
					Night.GameUI.theOne.noteWnd.addNote(textID,true);
                    if (dialogInfo.vCell.Count == 1)
                    {
                        return;
                    }
				}
            }

            mode = MODE.INIT;
            bForceClose = false;
            goNotify.SetActive(false);
            // The name starts fully transparent so workInit can fade it in.
            tmName.color = new Color(tmName.color.r, tmName.color.g, tmName.color.b, 0);

            
            textDelayClock.restart();
            curDialogCell = 0;
            if (dialogInfo == null)
            {
                tmText.text = "未知對話 : " + textID;
            }
            else if (dialogInfo.vCell.Count == 0)
            {
                tmText.text = "空白對話 : " + textID;
                curFullText = tmText.text;
                curStepText = "";
            }
            else
            {
				updateText();
            }

            show(true);
            getWndMan().openWnd(GetType());

            updatePos();
        }

        public void close()
        {
			show(false);

			Game.theOne.gameUI.quickItemWnd.foldWnd.waitUseItemClock.restart();
			GameUI.theOne.quickItemWnd.noUseItemClock.restart();

			if (dialogInfo==null)
			{
				return;
			}

			// The index check matters because workToEnd calls close after stepping past the last
			// cell.
			if (curDialogCell<dialogInfo.vCell.Count && isCurSelect())
			{
                // A choice cell opens the select window at this window's position, with the cell's
                // text as its content.
                GameUI.theOne.selectWnd.beginShow(pos, dialogInfo.vCell[curDialogCell].infoText);
			}
		}

		void workInit(KeyMan keyMan,float timePass)
		{
			textDelayClock.work(timePass);
			if (textDelayClock.bEnd)
			{
				mode=MODE.STEP_TEXT;
			}

			// Name alpha follows textDelayClock.rate during the delay, then switches to STEP_TEXT.
			tmName.color = new Color(tmName.color.r, tmName.color.g, tmName.color.b, textDelayClock.rate);
        }

		void workStepText(KeyMan keyMan,float timePass)
		{
            tmName.color = new Color(tmName.color.r, tmName.color.g, tmName.color.b, 1);

            textStepClock.work(timePass);
			if (textStepClock.bEnd)
			{
				stepText();
				textStepClock.restart();
			}

			// Any of these keys first completes the text. Once the text is complete, the next
			// press decides whether to continue within the same speaker or fade out.
			if (keyMan.isPressCancel() || keyMan.isPressConfirm() || keyMan.isPressMenu() || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
			{
				if(curStepText.Length>=curFullText.Length)
				{
					if (dialogInfo != null && dialogInfo.vCell.Count > 0)
					{
						string oriName=dialogInfo.vCell[curDialogCell].name;
						if (curDialogCell+1<dialogInfo.vCell.Count)
						{
							// The next cell being a note forces a fade-out. workToEnd then closes,
							// so note cells are never shown as text.
							if (isNote(curDialogCell + 1))
							{
                                mode = MODE.TO_END;
                                goNotify.SetActive(false);
                                toEndClock.restart();
                                return;

                            }


                            // Consecutive cells from the same speaker swap text immediately
                            // without fading. A change of speaker goes through TO_END and then
                            // INIT.
                            if (oriName!=dialogInfo.vCell[curDialogCell+1].name)
							{
                                mode = MODE.TO_END;

                                goNotify.SetActive(false);
                                toEndClock.restart();
                            }
							else
							{
                                goNotify.SetActive(false);
                                ++curDialogCell;
								curStepText="";
								updateText();
							}
						}
						else
						{
                            mode = MODE.TO_END;
                            
                            goNotify.SetActive(false);
                            toEndClock.restart();
                        }
					}
					else
					{
                        mode = MODE.TO_END;

                        goNotify.SetActive(false);
                        toEndClock.restart();
                    }
				}
				else
				{
					// Only the step text is completed here. The next stepText call clamps to the
					// full length and turns on OwlIcon.
					curStepText=curFullText;
				}
			}
		}

        /// <summary>
        /// True when the cell at that index exists and its speaker starts with "筆記:". An index past
        /// the end returns false instead of throwing.
        /// </summary>
        bool isNote(int offset)
        {
            return ((offset < dialogInfo.vCell.Count) &&
                (dialogInfo.vCell[offset].name.IndexOf("筆記:") == 0));
        }


		void workToEnd(KeyMan keyMan,float timePass)
		{
            // Text alpha is reset to 1 on every call. When the clock ends and the method returns
            // early, the next cell therefore starts visible.
            tmText.color = new Color(tmText.color.r, tmText.color.g, tmText.color.b, 1);

            toEndClock.work(timePass);
			if (toEndClock.bEnd)
			{
				// 與下一個對話類似則直接轉換文字
				if (dialogInfo != null && dialogInfo.vCell.Count > 0)
				{
					string oriName=dialogInfo.vCell[curDialogCell].name;

                    // After a fade the cursor moves one cell. Past the end or on a note it closes.
                    // A different speaker goes back to INIT with a fresh delay, and the same
                    // speaker goes straight to STEP_TEXT.
                    ++curDialogCell;
                    if (curDialogCell >= dialogInfo.vCell.Count)
                    {
                        close();
                    }
                    else if (isNote(curDialogCell))
                    {
                        close();
                    }
                    else if (oriName != dialogInfo.vCell[curDialogCell].name)
                    {                        
                        goNotify.SetActive(false);
                        textDelayClock.restart();
                        mode = MODE.INIT;
                    }
                    else
                    {
                        
                        mode = MODE.STEP_TEXT;
                        goNotify.SetActive(false);
                        
                    }


                    // Once closed there is no cell left to load, so this return skips the choice
                    // check and the text load.
                    if (curDialogCell >= dialogInfo.vCell.Count || isNote(curDialogCell))
                    {
                        return;
                    }

                    if (isCurSelect()) 
						{
							close();
						}
						else
						{
							updateText();
						}
				}
				else
				{
					close();
				}
				return;
			}

			// Name and text alpha follow toEndClock.rateR less 0.25, floored at 0.
			float rate=toEndClock.rateR-0.25f;
			if (rate<0)
			{
				rate=0;
			}
			tmName.color = new Color(tmName.color.r, tmName.color.g, tmName.color.b, rate);
			tmText.color = new Color(tmText.color.r, tmText.color.g, tmText.color.b, rate);
		}

        

		public override void work(Talribex.GUI.WndInfo info)
        {
			if (stage.getMainObj() == null)
			{
				return;
			}

			textScrollUI.work(info,curStepText,curFullText);

            updatePos();

			// The direct cast assumes the window manager always passes a KeyMan.
			KeyMan keyMan = (KeyMan)info.keyMan;
			if (mode == MODE.INIT)
			{
				workInit(keyMan,info.timePass);
			}
			else if (mode == MODE.STEP_TEXT)
			{
				workStepText(keyMan,info.timePass);
			}
			else if (mode == MODE.TO_END)
			{
				workToEnd(keyMan,info.timePass);
			}
            
            // Auto-close runs in addition to the mode logic and fires only once per setAutoEnd,
            // because bEnd stays true afterwards.
            if (bAutoClose)
            {
                if (autoCloseClock.bEnd == false)
                {
                    autoCloseClock.work(info.timePass);
                    if (autoCloseClock.bEnd)
                    {
                        close();
                    }
                }

            }
            
        }
    }
}
