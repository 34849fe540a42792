/*
 * Shows scripted dialog from a shared table as a speech box that follows the speaking stage object
 * and types its text one character at a time. beginShowID looks up an entry; it either hands a
 * leading choice cell to selectWnd, or resets state and opens the window. work then drives a loop
 * through INIT (name and pointer fade in), STEP_TEXT (reveal text and wait for confirm) and TO_END
 * (fade out, then advance to the next cell). A cell with the same speaker as the one before
 * advances in place, a new speaker restarts the fade-in, and a note cell or the last cell closes
 * the window. close opens selectWnd when the current cell is a choice, and setAutoEnd adds a timer
 * that closes the window on its own.
 */
using System;

using UnityEngine;

using Talribex.SideScroller;
using Talribex.ActSystem;

namespace Night
{
    public class DialogWnd: Talribex.GUI.PrefabWnd
    {
        /// <summary>
        /// Static, so every DialogWnd reads the same table; reloadDialog refills it from dialog.tbl
        /// for the configured language.
        /// </summary>
        public static Talribex.Text.DialogTable dialogTable = new Talribex.Text.DialogTable();

        enum MODE
        {
            INIT,
            STEP_TEXT,
            TO_END,
            END,
        }
        MODE        mode;

        Stage       stage;

        Talribex.Text.DialogInfo    dialogInfo;

        int                 curDialogCell;      //目前的對話項目

        TMPro.TextMeshPro   tmName;
        TMPro.TextMeshPro   tmText;

        public bool         bForceClose = false;   //強制關掉視窗
        GameObject          goText;

        StageObj            trackObj;   //漂浮著的名稱要追蹤的

        Animator            animator;

        string              curFullText = "";
        string              curStepText = "";

        /// <summary>
        /// One character is revealed each time this ends and restarts, so a 40-character line takes
        /// about 40 × 0.05 = 2 seconds.
        /// </summary>
        Talribex.Time.Clock    textStepClock = new Talribex.Time.Clock(0.05f);
        /// <summary>
        /// Length of the fade-in in MODE.INIT; its rate drives the alpha of the name and pointer.
        /// </summary>
        Talribex.Time.Clock    textDelayClock = new Talribex.Time.Clock(0.15f);
        /// <summary>
        /// Length of the fade-out in MODE.TO_END before the next cell is chosen.
        /// </summary>
        Talribex.Time.Clock    toEndClock = new Talribex.Time.Clock(0.15f);

        Talribex.Time.Clock    autoCloseClock = new Talribex.Time.Clock(1);
        GameObject          goNotify;   //閃爍的提示

        SpriteRenderer      srPointer;  //三角形提示物件

        bool                bAutoClose = false;

        float               twoLineY;
        float               threeLineY;

        public void init( Talribex.GUI.WndMan wndMan, Stage stg )
        {
            stage = stg;

            init( wndMan, "Dialog", "UI/UI_FULL/UI_DIALOG", 6, 0, 4, 8 );

            goNotify = getChild("OwlIcon");
            goNotify.SetActive(false);

            tmName = getChild( "Name" ).GetComponent<TMPro.TextMeshPro>();
            tmText = getChild( "Text" ).GetComponent<TMPro.TextMeshPro>();
            animator = getChild("DialogBox").GetComponent<Animator>();
            srPointer = getChild("OwlIcon").GetComponent<SpriteRenderer>();

            setPos( new Talribex.Geometry.Point( 0, 0 ) );

            bBack = false;
            bFrame = false;
            bSelfShow = false;
            bBlockInput = true;
            show( false );

            reloadDialog();

            // Starts ended so the auto-close branch in work does nothing until setAutoEnd sets and
            // restarts it.
            autoCloseClock.setEnd();


            goText = getChild("Text");
            twoLineY = goText.transform.localPosition.y;

            // Baseline for text with three or more lines, 0.4 units above the position read from
            // the prefab for shorter text.
            threeLineY = twoLineY + 0.4f;

        }
        public void reloadDialog()
        {
            dialogTable.read( "Config", "dialog.tbl", Talribex.SideScroller.Game.theOne.gameConfig.language );

        }
        public void setAutoEnd(float time)
        {
            bAutoClose = true;

            autoCloseClock.set(time);
            autoCloseClock.restart();
        }
        bool isCurSelect()
        {
            // Callers must keep curDialogCell inside vCell; close checks the bound before calling
            // this.
            return dialogInfo.vCell[ curDialogCell ].name == "選項";
        }
        void updatePos()
        {
            if ( trackObj == null ) return;

            Talribex.Geometry.Point  scrPnt = Talribex.GUI.UIRender.theOne.WorldToScreenPos( trackObj.topPos );
            // Lifts the box 2 units above the tracked object's top so it sits over the speaker.
            scrPnt.y += 2;

            setPos( scrPnt );
        }
        /// <summary>
        /// Counts '\r' characters in curFullText to get the line count: "a\rb\rc" has 2, giving 3
        /// lines and the higher threeLineY; anything under 3 lines uses twoLineY.
        /// </summary>
        void updateTextY()
        {
            int     lineCount = 1;

            for ( int i = 0; i < curFullText.Length; i++ )
            {
                if ( curFullText[i] == '\r' )
                {
                    lineCount++;
                }
            }
            if ( lineCount >= 3 )
            {
                goText.transform.localPosition = new Vector3(
                        goText.transform.localPosition.x, threeLineY,
                        goText.transform.localPosition.z );
            }
            else
            {
                goText.transform.localPosition = new Vector3(
                        goText.transform.localPosition.x, twoLineY,
                        goText.transform.localPosition.z );
            }

        }

        void stepText()
        {
            // Grows the shown text by one character. With "abc" fully loaded and "ab" shown, step
            // is 3 and gets clamped to 3, and the notify icon turns on. Empty text gives a step of
            // 1, clamped to 0, so the icon turns on at once.
            int     step = curStepText.Length+1;

            if ( step >= curFullText.Length )
            {
                step = curFullText.Length;
                goNotify.SetActive(true);
            }else
            {
                goNotify.SetActive(false);
            }

            curStepText = curFullText.Substring( 0, step );

            tmText.text = curStepText;
        }
        void updateText()
        {
            // The raw cell name is shown first; it is replaced below whenever a tracking object is
            // found.
            string  name = dialogInfo.vCell[ curDialogCell ].name;
            tmName.text = name;

            curFullText = dialogInfo.vCell[ curDialogCell ].infoText;
            curStepText = "";
            tmText.text = curStepText;

            int[]   nameID = new int[]{ SID.NPC, SID.SHOP };
            // Looks for an NPC or shop object whose name matches the speaker; if none is found,
            // the box follows the hero instead.
            trackObj = (StageObj)stage.getObjInName(nameID, name);
            if ( trackObj == null )
            {
                trackObj = Game.theOne.stage.hero;

            }

            if ( trackObj != null )
            {
                string  dialogName;

                // An empty dialogName or "?" falls back to a fixed default name, which is also
                // passed through TextTrans.
                if ( trackObj.dialogName != "" && trackObj.dialogName != "?" )
                {
                    dialogName = Talribex.Text.TextTrans.Find( trackObj.dialogName );

                }else
                {
                    dialogName = Talribex.Text.TextTrans.Find( "蕾拉" );

                }

                tmName.text = dialogName;

            }


        }
        public void beginShowID( string textID )
        {
            dialogInfo = dialogTable.find( textID );
            // An unknown ID leaves the window untouched and shows nothing.
            if ( dialogInfo == null ) return;

            for ( int i = 0; i < dialogInfo.vCell.Count; i++ )
            {
                // Each cell whose name starts with "筆記:" adds textID to the note window. An entry
                // made of one such cell stops here and never opens the box.
                if ( dialogInfo.vCell[i].name.IndexOf("筆記:") == 0 )
                {
                    GameUI.theOne.noteWnd.addNote( textID, true );

                    if ( dialogInfo.vCell.Count == 1 ) return;

                }
            }

            // A choice as the first cell goes straight to selectWnd at this window's position; the
            // dialog box itself is not opened or reset.
            if ( dialogInfo.vCell.Count > 0 && dialogInfo.vCell[0].name == "選項" )
            {
                //有選項時
                GameUI.theOne.selectWnd.beginShow( pos, dialogInfo.vCell[0].infoText );


            }else
            {

                mode = MODE.INIT;
                bForceClose = false;

                goNotify.SetActive(false);

                // Name starts fully transparent; workInit fades it in.
                tmName.color = new Color( tmName.color.r, tmName.color.g, tmName.color.b, 0 );
                textDelayClock.restart();
                // Turning the box object off and on again makes its animation start over for each
                // new dialog.
                animator.gameObject.SetActive(false);
                animator.gameObject.SetActive(true);
                animator.enabled = true;
                curDialogCell = 0;

                if ( dialogInfo == null )
                {
                    tmText.text = "未知對話 : " + textID;

                }else if ( dialogInfo.vCell.Count == 0 )
                {
                    // An empty entry shows a placeholder with the ID. curFullText is set so
                    // stepText reveals it the normal way, and the reader can dismiss it.
                    tmText.text = "空白對話 : " + textID;
                    curFullText = tmText.text;
                    curStepText = "";

                }else{
                    updateText();


                }
                show( true );
                // Registers this window as open with its manager, keyed by type, after show(true).
                getWndMan().openWnd( GetType() );
                updatePos();

            }

        }
        void close()
        {
            show( false );

            // Both quick-item clocks restart each time the dialog closes.
            Game.theOne.gameUI.quickItemWnd.foldWnd.waitUseItemClock.restart();
            GameUI.theOne.quickItemWnd.noUseItemClock.restart();

            // The bound check is needed because workToEnd may call close after curDialogCell has
            // moved past the last cell.
            if ( curDialogCell < dialogInfo.vCell.Count && isCurSelect() )
            {
                GameUI.theOne.selectWnd.beginShow( pos, dialogInfo.vCell[ curDialogCell ].infoText );

            }

        }
        void workInit( KeyMan keyMan, float timePass )
        {
            textDelayClock.work( timePass );
            // Once the fade-in ends, the animator is stopped and text starts stepping; the alphas
            // below follow textDelayClock.rate until then.
            if ( textDelayClock.bEnd )
            {
                animator.enabled = false;
                mode = MODE.STEP_TEXT;

            }
            srPointer.color = new Color( srPointer.color.r, srPointer.color.g, srPointer.color.b, textDelayClock.rate );
            tmName.color = new Color( tmName.color.r, tmName.color.g, tmName.color.b, textDelayClock.rate );

        }

        void workStepText( KeyMan keyMan, float timePass )
        {
            // Forces the name fully opaque in case the fade-in did not reach alpha 1.
            tmName.color = new Color( tmName.color.r, tmName.color.g, tmName.color.b, 1 );

            textStepClock.work( timePass );

            if ( textStepClock.bEnd )
            {
                stepText();

                textStepClock.restart();

            }

            // Confirm comes from the jump or use-item command, or directly from Space or Return.
            if ( keyMan.isPress( KeyMan.CMD.JUMP ) ||
                 keyMan.isPress( KeyMan.CMD.USE_ITEM ) ||
                 Input.GetKeyDown( KeyCode.Space ) ||
                 Input.GetKeyDown( KeyCode.Return ) )
            {
                if ( curStepText.Length >= curFullText.Length )
                {
                    if ( dialogInfo != null && dialogInfo.vCell.Count > 0 )
                    {

                        string      curName = dialogInfo.vCell[ curDialogCell ].name;

                        // Another cell exists. If it is a note or has a different speaker, the box
                        // fades out through TO_END; if the speaker is the same, the next line
                        // loads at once with no fade.
                        if ( curDialogCell+1 < dialogInfo.vCell.Count )
                        {
                            if ( isNote( curDialogCell+1 ) )
                            {
                                animator.enabled = true;
                                mode = MODE.TO_END;
                                // Re-enables the box animator and plays layer 0 from normalized
                                // time 0.7 for the closing animation.
                                animator.Play( "", 0, 0.7f );
                                goNotify.SetActive(false);
                                toEndClock.restart();

                            }else if ( curName != dialogInfo.vCell[ curDialogCell+1 ].name )
                            {
                                animator.enabled = true;
                                mode = MODE.TO_END;
                                animator.Play( "", 0, 0.7f );
                                goNotify.SetActive(false);
                                toEndClock.restart();

                            }else{
                                goNotify.SetActive(false);
                                curDialogCell ++;
                                curStepText = "";
                                updateText();

                            }

                        }else{
                            animator.enabled = true;
                            mode = MODE.TO_END;
                            animator.Play( "", 0, 0.7f );
                            goNotify.SetActive(false);
                            toEndClock.restart();

                        }

                    }else
                    {
                        animator.enabled = true;
                        mode = MODE.TO_END;
                        animator.Play( "", 0, 0.7f );
                        goNotify.SetActive(false);
                        toEndClock.restart();
                    }

                }else
                {
                    // The first press while text is still typing shows the whole line; the next
                    // stepText call then turns the notify icon on, and a second press advances.
                    curStepText = curFullText;

                }
            }
        }
        /// <summary>
        /// offset is a cell index; an index past the last cell counts as not a note.
        /// </summary>
        bool isNote( int offset )
        {
            if ( offset >= dialogInfo.vCell.Count ) return false;

            if ( dialogInfo.vCell[ offset ].name.IndexOf("筆記:") == 0 )
            {
                return true;
            }

            return false;

        }

        void workToEnd( KeyMan keyMan, float timePass )
        {
            // Resets text to full opacity each frame so it is visible again once the fade ends;
            // during the fade the else branch below overrides it.
            tmText.color = new Color( tmText.color.r, tmText.color.g, tmText.color.b, 1 );

            toEndClock.work( timePass );
            if ( toEndClock.bEnd )
            {
                if ( dialogInfo != null && dialogInfo.vCell.Count > 0 )
                {

                    string      curName = dialogInfo.vCell[ curDialogCell ].name;

                    // Advances to the next cell, then picks the next step: close at the end or on
                    // a note cell, a fresh fade-in (INIT) for a new speaker, or plain stepping for
                    // the same speaker.
                    curDialogCell ++;

                    if ( curDialogCell >= dialogInfo.vCell.Count )
                    {
                        close();

                    }else
                    {
                        if ( isNote( curDialogCell ) )
                        {
                            close();

                        }else if ( curName != dialogInfo.vCell[ curDialogCell ].name )
                        {
                            animator.enabled = true;
                            animator.gameObject.SetActive(false);
                            animator.gameObject.SetActive(true);

                            goNotify.SetActive(false);
                            textDelayClock.restart();
                            mode = MODE.INIT;


                        }else{
                            mode = MODE.STEP_TEXT;
                            goNotify.SetActive(false);
                        }
                        // Runs after the mode is chosen. A choice cell closes the box so close can
                        // open selectWnd; any other cell loads its text.
                        if ( isCurSelect() )
                        {
                            close();
                        }else{
                            updateText();
                        }

                    }
                }else{
                    close();
                }

            }else
            {
                // A rateR of 0.6 gives alpha 0.35, and any rateR at or below 0.25 gives 0, so the
                // name, text and pointer are fully clear a little before the clock ends.
                float   alpha = toEndClock.rateR - 0.25f;
                if ( alpha < 0 ) alpha = 0;

                tmName.color = new Color( tmName.color.r, tmName.color.g, tmName.color.b, alpha );
                tmText.color = new Color( tmText.color.r, tmText.color.g, tmText.color.b, alpha );
                srPointer.color = new Color( srPointer.color.r, srPointer.color.g, srPointer.color.b, alpha );

            }

        }

        public override void work( Talribex.GUI.WndInfo info )
        {
            if (stage.getMainObj() == null)
            {
                //是發生在down痕跡時
                return;
            }
            // Follows the tracked object every frame, before the mode step runs.
            updatePos();

            KeyMan      keyMan = (KeyMan)info.keyMan;

            if ( mode == MODE.INIT )
            {
                workInit( keyMan, info.timePass );

            }else if ( mode == MODE.STEP_TEXT )
            {
                workStepText( keyMan, info.timePass );

            }else if ( mode == MODE.TO_END )
            {
                workToEnd( keyMan, info.timePass );

            }


            // Runs next to the mode loop and fires close once when the clock ends; after that the
            // ended clock keeps this branch idle until setAutoEnd restarts it.
            if ( bAutoClose )
            {
                if ( !autoCloseClock.bEnd )
                {
                    autoCloseClock.work(info.timePass);
                    if ( autoCloseClock.bEnd )
                    {
                        close();
                    }
                }
            }
        }
    }
}
