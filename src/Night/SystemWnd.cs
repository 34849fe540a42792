/*
 * Runs the system menu: a vertical list of setup pages (game, keyboard, joystick, video, sound)
 * plus load and return-to-title entries, with a frame that marks the chosen row. It is used from
 * the in-game side menu or from the main title, and the mode chosen in init limits which rows can
 * be selected. Each frame, work sends input either to the row list (while bInSelect is true) or to
 * the child window of the row in sub. A child window hands input back by setting its bEnd or
 * bCancel flag. init must run before open, openLoad or work, because it builds every child window
 * and the row positions.
 */
using System.Timers;
using Talribex;
using Talribex.Geometry;
using Talribex.GUI;
using Talribex.SideScroller;
using UnityEngine;

namespace Night
{
    public class SystemWnd : PrefabWnd
    {
        /// <summary>
        /// Where the menu was opened from. MAIN_TITLE hides the LOAD_GAME and MAIN_TITLE rows and
        /// limits the cursor to the first five rows.
        /// </summary>
        public enum MODE
        {
            SIDE_MENU,
            MAIN_TITLE,
        }
        KeyboardSetupWnd keySetupWnd;

        /// <summary>
        /// The rows in display order. The numeric value of each entry is also its index into
        /// vSubFramePos, and COUNT is the number of rows.
        /// </summary>
        enum SUB
        {
            GAME_SETUP,
            KEYBOARD_SETUP,
            JOYSTICK_SETUP,
            VIDEO_SETUP,
            SOUND_SETUP,
            LOAD,
            MAIN_TITLE,
            COUNT,
        }
        SUB sub;
        GameObject goSubFrame;
        GameSetupWnd gameSetupWnd;
        JoystickSetupWnd joystickSetupWnd;
        GraphicSetupWnd graphicSetupWnd;
        SoundSetupWnd soundSetupWnd;
        SaveWnd saveWnd;
        LoadWnd loadWnd;
        ConfirmWnd confirmWnd;
        MODE mode;
        /// <summary>
        /// Set when the player backs out of the row list with the menu or cancel key. open and
        /// openLoad reset it to false.
        /// </summary>
        public bool bEnd;
        /// <summary>
        /// True while the row list owns input. False while a child window or the confirm box owns
        /// it.
        /// </summary>
        bool bInSelect = true;

        /// <summary>
        /// Local position of the selection frame for each row, one entry per SUB value, filled in
        /// by init.
        /// </summary>
        Point[] vSubFramePos = new Point[(int)SUB.COUNT];

        public void init(WndMan wndMan, Stage stg, MODE _mode)
        {
            mode = _mode;

            init(wndMan, "System", "UI/UI_MINI/UI_SYSTEM",
                0, 0, 4, 8);


            goSubFrame = getChild("SUB_FRAME");
            // Row 0 takes the frame's position in the prefab. Each later row sits one unit lower,
            // so with the frame at (2, 5), row 3 (VIDEO_SETUP) is at (2, 2).
            vSubFramePos[0] = new Point(goSubFrame.transform.localPosition.x, goSubFrame.transform.localPosition.y);
            for (int i = 1; i < vSubFramePos.Length; i++)
            {
                vSubFramePos[i] = new Point(vSubFramePos[0].x, vSubFramePos[0].y - i);
            }



            // The confirm box and the save/load windows are built on the root UI object. The setup
            // pages are built on their own named children.
            confirmWnd = new ConfirmWnd(goUI, false);
          
            gameSetupWnd = new GameSetupWnd(getChild("GAME_SETUP_UI"));
            keySetupWnd = new KeyboardSetupWnd(goUI, getChild("KEYBOARD_SETUP_UI"));
            joystickSetupWnd = new JoystickSetupWnd(goUI, getChild("JOYSTICK_SETUP_UI")); 
            graphicSetupWnd = new GraphicSetupWnd(getChild("GRAPHIC_SETUP_UI"));
            soundSetupWnd = new SoundSetupWnd(getChild("SOUND_SETUP_UI"));

            saveWnd = new SaveWnd(goUI, null, true);
            saveWnd.hide();
            loadWnd = new LoadWnd(goUI, null, true);
            loadWnd.hide();

            // These two rows are hidden on the title screen, and workSelectSub's wrap rules keep
            // the cursor from landing on them.
            if (mode == MODE.MAIN_TITLE)
            {
                getChild("LOAD_GAME").SetActive(false);
                getChild("MAIN_TITLE").SetActive(false);
            }
            show(false);
        }
        public enum SAVE_STATE
        {
            NORMAL,
            BATTLE,
            NO_ITEM,
        }
        /// <summary>
        /// Returns NORMAL unless the current stage reports its battle-in-screen delay (BATTLE).
        /// When bNeedItem is set and the hero has a bag holding no item 390, it returns NO_ITEM,
        /// which replaces BATTLE. For example, in battle with zero of that item the result is
        /// NO_ITEM. With no hero or no bag, the item test is skipped. The current stage has to be a
        /// Stage, because stg is used without a null check.
        /// </summary>
        public SAVE_STATE checkCanSave(bool bNeedItem)
        {
            SAVE_STATE rs = SAVE_STATE.NORMAL;
            Stage stg = Game.theOne.curStage as Stage;
            if (stg.isBattleInScreenDelay())
            {
                rs = SAVE_STATE.BATTLE;
            }

            if (bNeedItem)
            {
                Hero hero = stg.getMainObj() as Hero;
                if ( hero!=null && hero.itemBag != null)
                {
                    int count = hero.itemBag.getItemCount(390, true);
                    if (count <= 0)
                    {
                        rs = SAVE_STATE.NO_ITEM;
                    }
                }
            }
            return rs;
        }
        public void open(Hero hero)
        {
            show(true);
            // Reopening always starts in the row list. sub is not reset, so the frame returns to
            // the row chosen last time.
            bInSelect = true;
            bEnd = false;
            confirmWnd.hide();
            keySetupWnd.hide();
            gameSetupWnd.hide();
            joystickSetupWnd.hide();
            graphicSetupWnd.hide();
            soundSetupWnd.hide();
            saveWnd.hide();
            checkCanSave(true);
            
            
                checkCanSave(true);
            setKeyConfirmClose();
            updateSubSelect();
        }
        void setKeyConfirmClose()
        {
        }
        void setKeyConfirmPrevious()
        {
        }
        public void openLoad(Hero hero)
        {
            // open runs first so every child window starts hidden. The load window is then shown,
            // and input goes to it directly instead of to the row list.
            open(hero);
            loadWnd.open();
            bInSelect = false;
            sub = SUB.LOAD;
            setKeyConfirmPrevious();
            updateSubSelect();

        }
        /// <summary>
        /// Each work* handler below passes the frame's keys to one child window. Once that window
        /// reports it has finished, input goes back to the row list.
        /// </summary>
        void workGraphicSetup(WndInfo info)
        {
            KeyMan key = info.keyMan as KeyMan;
            graphicSetupWnd.work(key);
            if (graphicSetupWnd.bEnd)
            {
                bInSelect = true;
                setKeyConfirmClose();
            }
        }
        void workSoundSetup(WndInfo info)
        {
            KeyMan key = info.keyMan as KeyMan;
            soundSetupWnd.work(key);
            if (soundSetupWnd.bEnd)
            {
                bInSelect = true;
                setKeyConfirmClose();
            }
        }
        void workSave(WndInfo info)
        {
            KeyMan key = info.keyMan as KeyMan;
            saveWnd.work(key);
            // The save and load windows signal that they are finished through bCancel, not bEnd.
            if (saveWnd.bCancel)
            {
                bInSelect = true;
                setKeyConfirmClose();
            }
        }
        void workLoad( WndInfo info)
        {
            KeyMan key = info.keyMan as KeyMan;
            loadWnd.work(key);
            if (loadWnd.bCancel)
            {
                bInSelect = true;
                setKeyConfirmClose();
            }
        }
        void workGameSetup(WndInfo info)
        {
            KeyMan key = info.keyMan as KeyMan;
            gameSetupWnd.work(key);
            if (gameSetupWnd.bEnd)
            {
                bInSelect = true;
                setKeyConfirmClose();
            }
        }
        void workKeyboardSetup(WndInfo info)
        {
            KeyMan key = info.keyMan as KeyMan;
            keySetupWnd.work(key);
            if (keySetupWnd.bEnd)
            {
                bInSelect = true;
                setKeyConfirmClose();
            }
        }
        void workJoystickSetup(WndInfo info)
        {
            KeyMan key = info.keyMan as KeyMan;


            joystickSetupWnd.work(key);
            if (joystickSetupWnd.bEnd)
            {
                bInSelect = true;
                setKeyConfirmClose();
            }
        }
        /// <summary>
        /// Runs after a delay through beginWaitKeyNotPress in workSelectSub. It hands control back
        /// to the side menu and the default HUD window.
        /// </summary>
        void doClose()
        {
            show(false);
            Game.theOne.gameUI.openSideMenuWnd();
            Game.theOne.gameUI.showDefaultWnd(true);
        }
        void workSelectSub(WndInfo info)
        {


            KeyMan key = info.keyMan as KeyMan;
            // In MAIN_TITLE mode, leaving only sets bEnd and does not hide anything here, so the
            // title screen's code has to react to bEnd.
            if (key.isPressMenu()||key.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                bEnd = true;
                if (mode == MODE.SIDE_MENU)
                {
                    beginWaitKeyNotPress(doClose);
                }
                return;
            }
            if (key.isPressConfirm())
            {
                // Each confirm branch opens the matching child window and clears bInSelect, so
                // from the next frame work sends keys to that window. The MAIN_TITLE row opens the
                // confirm box instead.
                if (sub == SUB.MAIN_TITLE)
                {
                    GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                    bInSelect = false;
                    confirmWnd.open("確定回主選單嗎？");
                    return;
                }
                else if (sub == SUB.GAME_SETUP)
                {
                    GameUI.PlaySound(GameUI.SOUND.ENTER);
                    gameSetupWnd.open(key);
                    bInSelect = false;
                    setKeyConfirmPrevious();
                    return;
                }
                else if (sub == SUB.KEYBOARD_SETUP)
                {
                    GameUI.PlaySound(GameUI.SOUND.ENTER);
                    keySetupWnd.open(key, true);
                    bInSelect = false;
                    setKeyConfirmPrevious();
                    return;
                }
                else if (sub == SUB.JOYSTICK_SETUP)
                {
                    GameUI.PlaySound(GameUI.SOUND.ENTER);
                    joystickSetupWnd.open(key, false);
                    bInSelect = false;
                    setKeyConfirmPrevious();
                    return;
                }
                else if (sub == SUB.VIDEO_SETUP)
                {
                    GameUI.PlaySound(GameUI.SOUND.ENTER);
                    graphicSetupWnd.open(key);
                    bInSelect = false;
                    setKeyConfirmPrevious();
                    return;
                }
                else if (sub == SUB.SOUND_SETUP)
                {
                    GameUI.PlaySound(GameUI.SOUND.ENTER);
                    soundSetupWnd.open(key);
                    bInSelect = false;
                    return;
                }
                else if (sub == SUB.LOAD)
                {
                    GameUI.PlaySound(GameUI.SOUND.ENTER);
                    loadWnd.open();
                    bInSelect = false;
                    setKeyConfirmPrevious();
                    return;
                }
            }
            else
            if (key.isBufferMenuUp())
            {
                // Decrementing from GAME_SETUP gives the value -1, which the checks below wrap. In
                // MAIN_TITLE mode it wraps to SOUND_SETUP, and in side-menu mode to MAIN_TITLE,
                // the last row.
                sub--;
                if (mode == MODE.MAIN_TITLE)
                {
                    if( sub< 0)
                        sub = SUB.SOUND_SETUP;
                }
                else
                if (sub < 0)
                    sub = SUB.MAIN_TITLE;
                updateSubSelect();
                checkCanSave(true);
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);

                return;
            }
            else
            if (key.isBufferMenuDown())
            {
                // Incrementing wraps to GAME_SETUP. In MAIN_TITLE mode this happens after
                // SOUND_SETUP, so LOAD and MAIN_TITLE are skipped. In side-menu mode it happens
                // after MAIN_TITLE, once sub reaches COUNT.
                sub++;

                if (mode == MODE.MAIN_TITLE)
                {
                    if (sub > SUB.SOUND_SETUP)
                        sub = SUB.GAME_SETUP;
                }
                else
                if (sub >= SUB.COUNT)
                    sub = SUB.GAME_SETUP;
                updateSubSelect();
                checkCanSave(true);
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);

                return;
            }
        }
        void updateSubSelect()
        {
            // sub is used directly as an array index, so it must stay between 0 and COUNT-1, which
            // the wrap rules in workSelectSub ensure.
            goSubFrame.transform.localPosition = new Vector3(vSubFramePos[(int)sub].x, vSubFramePos[(int)sub].y);
        }

        void workMainTitle(WndInfo info)
        {
            confirmWnd.work(info.keyMan as KeyMan);
            // On confirm, the menu is hidden and WriteOneFile(true) runs before the game switches
            // to the main title.
            if (confirmWnd.result == ConfirmWnd.RESULT.CONFIRM)
            {
                show(false);
                Talribex.IO.File.WriteOneFile(true);

                Game.theOne.toMainTitle(MainTitleWnd.TO_MAIN_TITLE.NORMAL);
             
            }
            else
                if (confirmWnd.result == ConfirmWnd.RESULT.CANCEL)
            {
                // Cancel closes the confirm box and returns to the row list with the MAIN_TITLE
                // row still selected.
                confirmWnd.hide();
                bInSelect = true;
                setKeyConfirmClose();
            }
        }
        void workQuitGame(WndInfo info)
        {
            confirmWnd.work(info.keyMan as KeyMan);
            if (confirmWnd.result == ConfirmWnd.RESULT.CONFIRM)
            {
                Talribex.IO.File.WriteOneFile(true);


                UnityEngine.Application.Quit();

            }
            else
                if (confirmWnd.result == ConfirmWnd.RESULT.CANCEL)
            {
                confirmWnd.hide();
                bInSelect = true;
                setKeyConfirmClose();
            }
        }

        public override void work(WndInfo info)
        {
            // The base class work runs first, before any input is read here.
            base.work(info);
            if (bInSelect)
            {
                workSelectSub(info);
            }
            else
            {

                // sub matches only one branch, so at most one child handler runs per frame, even
                // where a branch has no return.
                if (sub == SUB.GAME_SETUP)
                {
                    workGameSetup(info);
                }
                if (sub == SUB.VIDEO_SETUP)
                {

                    workGraphicSetup(info);
                }
                if (sub == SUB.SOUND_SETUP)
                {
                    workSoundSetup(info);
                    return;
                }
                if (sub == SUB.KEYBOARD_SETUP)
                {
                    workKeyboardSetup(info);
                    return;
                }
                if (sub == SUB.JOYSTICK_SETUP)
                {
                    workJoystickSetup(info);
                    return;
                }
                if (sub == SUB.LOAD)
                {
                    workLoad(info);
                    return;
                }
                if (sub == SUB.MAIN_TITLE)
                {
                    workMainTitle(info);
                }
            }

        }
    }

}
