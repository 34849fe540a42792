/*
 * Title screen run as a state machine in `work`. MENU moves a focus frame over four entries, and
 * confirm branches to the difficulty picker, the load window, the setup window or a quit dialog.
 * Each sub-state passes input to its child window every frame and returns to MENU when that child
 * ends or is cancelled. Picking a difficulty or loading a save enters START, which fades out,
 * hides the title and fades back in. `open` resets the state to MENU with NEW_GAME focused, while
 * the chosen difficulty carries over between opens.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.SideScroller;

namespace Night
{
    // 標題: 開始新遊戲 (選難度), 讀取存檔, 設定, 離開; 關掉後遊戲開始
    public class MainTitleWnd : PrefabWnd
    {
        public enum TO_MAIN_TITLE
        {
            NORMAL,
            FAKE_END_NO_STAFF,     // 假結局: 不播工作人員名單, 直接回標題
        }

        public enum MENU
        {
            NEW_GAME,
            LOAD_GAME,
            SETUP,
            QUIT,
            COUNT,
        }

        public enum STATE
        {
            MENU,
            DIFFICULT,
            LOAD,
            SETUP,
            QUIT,
            DEMO_REMINDER,
            START,
        }

        const float FADE_TIME = 0.5f;

        public STATE state;
        public MENU curMenu;
        public Game.DIFFICULT curDifficult = Game.DIFFICULT.NORMAL;
        /// <summary>
        /// Indexed by (int)curDifficult, so its order must follow Game.DIFFICULT from EASY to HARD.
        /// </summary>
        static readonly string[] vDifficultName = { "簡單", "普通", "困難" };   // Game.DIFFICULT 的名字 (字串表的鍵)
        public TO_MAIN_TITLE toMainTitle;

        /// <summary>
        /// One label per MENU entry, found by the entry's name, for example NEW_GAME.
        /// </summary>
        TMPro.TextMeshPro[] vtmMenu = new TMPro.TextMeshPro[(int)MENU.COUNT];
        GameObject goMenuFocus;
        GameObject goDifficult;
        TMPro.TextMeshPro tmDifficult;
        GameObject goDemoReminder;
        LoadWnd loadWnd;
        ConfirmWnd confirmWnd;
        SystemWnd systemWnd;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "MainTitle", "UI/UI_MINI/UI_MAIN_TITLE", 0, 0, 4, 8);
            for (int i = 0; i < vtmMenu.Length; i++)
                vtmMenu[i] = SubUI.FindChild(goUI, ((MENU)i).ToString()).GetComponent<TMPro.TextMeshPro>();
            goMenuFocus = SubUI.FindChild(goUI, "MENU_FOCUS");
            goDifficult = SubUI.FindChild(goUI, "DIFFICULT");
            tmDifficult = SubUI.FindChild(goDifficult, "TEXT").GetComponent<TMPro.TextMeshPro>();
            goDemoReminder = SubUI.FindChild(goUI, "DEMO_REMINDER");
            // The load window and the confirm dialog live under this title's UI; the system window
            // is a separate window in main-title mode.
            loadWnd = new LoadWnd(goUI, null, true);
            confirmWnd = new ConfirmWnd(goUI, false);
            systemWnd = new SystemWnd();
            systemWnd.init(wndMan, stg, SystemWnd.MODE.MAIN_TITLE);
            bBlockInput = true;
            show(false);
        }

        public void open(TO_MAIN_TITLE _toMainTitle)
        {
            toMainTitle = _toMainTitle;
            show(true);
            // Hides any leftover child windows so every open starts clean in MENU.
            loadWnd.hide();
            confirmWnd.hide();
            goDifficult.SetActive(false);
            goDemoReminder.SetActive(false);
            state = STATE.MENU;
            curMenu = MENU.NEW_GAME;
            updateMenu();
        }

        // 試玩版: 先顯示提醒, 按確定後回到選單
        public void openDemoReiminder()
        {
            open(TO_MAIN_TITLE.NORMAL);
            goDemoReminder.SetActive(true);
            state = STATE.DEMO_REMINDER;
        }

        void updateMenu()
        {
            goMenuFocus.transform.localPosition = vtmMenu[(int)curMenu].transform.localPosition;
            // The difficulty label is refreshed together with the menu focus and translated
            // through the text table.
            tmDifficult.text = Talribex.Text.TextTrans.Find(vDifficultName[(int)curDifficult]);
        }

        void beginStart()
        {
            state = STATE.START;
            // No branch in work handles START, so input is ignored from here on. onFadeOutStart is
            // given as the fade-out callback.
            GameUI.theOne.uiFadeWnd.beginFadeOut(FADE_TIME, onFadeOutStart);
        }

        void onFadeOutStart()
        {
            show(false);
            GameUI.theOne.uiFadeWnd.beginFadeIn(FADE_TIME);
        }

        void workMenu(KeyMan keyMan)
        {
            if (keyMan.isBufferMenuUp())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                // Wraps upward; from NEW_GAME (0), (0 + 4 - 1) % 4 = 3 selects QUIT.
                curMenu = (MENU)(((int)curMenu + (int)MENU.COUNT - 1) % (int)MENU.COUNT);
                updateMenu();
            }
            else if (keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                curMenu = (MENU)(((int)curMenu + 1) % (int)MENU.COUNT);
                updateMenu();
            }
            else if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.ENTER);
                if (curMenu == MENU.NEW_GAME)
                {
                    state = STATE.DIFFICULT;
                    goDifficult.SetActive(true);
                }
                else if (curMenu == MENU.LOAD_GAME)
                {
                    state = STATE.LOAD;
                    loadWnd.open();
                }
                else if (curMenu == MENU.SETUP)
                {
                    state = STATE.SETUP;
                    systemWnd.open(null);
                }
                else if (curMenu == MENU.QUIT)
                {
                    state = STATE.QUIT;
                    confirmWnd.open("確定離開遊戲嗎？");
                }
            }
        }

        void workDifficult(KeyMan keyMan)
        {
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                goDifficult.SetActive(false);
                state = STATE.MENU;
            }
            else if (keyMan.isBufferMenuLeft() && curDifficult > Game.DIFFICULT.EASY)
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                curDifficult--;
                updateMenu();
            }
            else if (keyMan.isBufferMenuRight() && curDifficult < Game.DIFFICULT.HARD)
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_RIGHT);
                curDifficult++;
                updateMenu();
            }
            else if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.SELECT_DIFFICULT);
                goDifficult.SetActive(false);
                // The pick is stored on the game before the fade starts.
                Game.theOne.difficult = curDifficult;
                beginStart();
            }
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            // Input handling needs the game's KeyMan; with any other key manager only base.work
            // runs.
            KeyMan keyMan = info.keyMan as KeyMan;
            if (keyMan == null)
                return;
            if (state == STATE.MENU)
                workMenu(keyMan);
            else if (state == STATE.DIFFICULT)
                workDifficult(keyMan);
            else if (state == STATE.DEMO_REMINDER)
            {
                if (keyMan.isPressConfirm() || keyMan.isPressCancel())
                {
                    goDemoReminder.SetActive(false);
                    state = STATE.MENU;
                }
            }
            else if (state == STATE.LOAD)
            {
                loadWnd.work(keyMan);
                // bCancel decides the way back: a cancel returns to the menu, otherwise a save was
                // loaded and the title fades away.
                if (loadWnd.isEnd())
                {
                    loadWnd.hide();
                    if (loadWnd.bCancel)
                        state = STATE.MENU;
                    else
                        beginStart();
                }
            }
            else if (state == STATE.SETUP)
            {
                systemWnd.work(info);
                if (systemWnd.bEnd)
                {
                    systemWnd.show(false);
                    state = STATE.MENU;
                }
            }
            else if (state == STATE.QUIT)
            {
                confirmWnd.work(keyMan);
                if (confirmWnd.result == ConfirmWnd.RESULT.CONFIRM)
                {
                    // Calls the file writer before quitting the application.
                    Talribex.IO.File.WriteOneFile(true);
                    Application.Quit();
                }
                else if (confirmWnd.result == ConfirmWnd.RESULT.CANCEL)
                {
                    confirmWnd.hide();
                    state = STATE.MENU;
                }
            }
        }
    }
}
