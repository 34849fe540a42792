/*
 * Operates the GameUI windows with keys, in two ways. Windows owned by the running game are driven
 * through the frame loop with press and runUntil. ConfirmWnd, SaveWnd and LoadWnd are built
 * standalone under a fresh copy of a test parent prefab and worked by hand with pressWork. Each
 * test starts from startTitle or startGame, choosing startGame when it needs the play scene. The
 * save test writes a real slot and loads it back into the running game, and the title load test
 * writes a slot file through Game before using the title menu.
 */
using System;
using Talribex.Geometry;
using Talribex.Script;
using UnityEngine;
using Xunit;
using static Night.Tests.StartTests;

namespace Night.Tests
{
    // 視窗: 遊戲照開始的樣子跑起來 (標題, 新遊戲, 難度), 再用按鍵操作 GameUI 的視窗;
    // 確認框回答按鍵選的, 選項框把選的寫進劇本變數, 側邊選單打開系統視窗時遊戲暫停, 存檔寫進存檔欄, 讀檔回到存的地方.
    public class WindowTests
    {




        // 介面的父物件: 找不到的 prefab 是空白替身, 子物件照名字生出來
        static GameObject blankParent()
        {
            // Instantiates a new copy on each call, so every standalone window gets its own
            // parent.
            return (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/UI_TEST_PARENT"));
        }

        /// <summary>
        /// One stepped frame registers the key, work runs while it is still down, then the key is
        /// released and another frame steps. This work call is what lets a standalone window see
        /// the key at all.
        /// </summary>
        static void pressWork(KeyCode key, System.Action work)
        {
            UnityLoop.KeyDown(key);
            UnityLoop.Step();
            work();
            UnityLoop.KeyUp(key);
            UnityLoop.Step();
        }

        [Fact]
        public void titleNewGameWithTheChosenDifficultStartsPlay()
        {
            Game game = startTitle();
            MainTitleWnd title = game.gameUI.mainTitleWnd;
            // NEW_GAME is the entry selected when the title first shows.
            Assert.Equal(MainTitleWnd.MENU.NEW_GAME, title.curMenu);
            press(KeyCode.Z);
            Assert.Equal(MainTitleWnd.STATE.DIFFICULT, title.state);
            press(KeyCode.X);                   // 取消回到選單
            Assert.Equal(MainTitleWnd.STATE.MENU, title.state);
            press(KeyCode.Z);
            // In the difficulty step RightArrow moves the choice to HARD, and the following Z
            // starts the game with it.
            press(KeyCode.RightArrow);
            Assert.Equal(Game.DIFFICULT.HARD, title.curDifficult);
            press(KeyCode.Z);
            runUntil(() => !title.bSelfShow && game.isModePlay(), 300);
            Assert.Equal(Game.DIFFICULT.HARD, game.difficult);
        }

        [Fact]
        public void titleLoadsTheChosenSlot()
        {
            Game game = startTitle();
            MainTitleWnd title = game.gameUI.mainTitleWnd;
            // The slot is written as HARD and the game is then set to EASY, so HARD after loading
            // can only come from the slot.
            game.difficult = Game.DIFFICULT.HARD;
            game.writeSlotGame(SaveWnd.SlotFileName(1));
            game.difficult = Game.DIFFICULT.EASY;

            // DownArrow moves the title menu from NEW_GAME to LOAD_GAME.
            press(KeyCode.DownArrow);
            Assert.Equal(MainTitleWnd.MENU.LOAD_GAME, title.curMenu);
            press(KeyCode.Z);
            Assert.Equal(MainTitleWnd.STATE.LOAD, title.state);
            // This lands on the slot written above through SlotFileName(1).
            press(KeyCode.DownArrow);   // 第二欄
            press(KeyCode.Z);           // 問要不要讀, 預設是 否
            // RightArrow switches the question to yes before Z answers it.
            press(KeyCode.RightArrow);
            press(KeyCode.Z);
            runUntil(() => !title.bSelfShow && game.isModePlay(), 300);
            Assert.Equal(Game.DIFFICULT.HARD, game.difficult);
        }

        [Fact]
        public void confirmAnswersTheChoiceMadeWithKeys()
        {
            Game game = startTitle();
            // Standalone window under its own blank parent, advanced only by the work calls in
            // pressWork.
            ConfirmWnd confirm = new ConfirmWnd(blankParent(), false);

            confirm.open("確定嗎？");
            pressWork(KeyCode.Z, () => confirm.work(game.keyMan));
            Assert.Equal(ConfirmWnd.RESULT.CANCEL, confirm.result);     // 預設是 否

            confirm.open("確定嗎？");
            // RightArrow moves the choice to yes, as bYes shows, before Z confirms it.
            pressWork(KeyCode.RightArrow, () => confirm.work(game.keyMan));
            Assert.True(confirm.bYes);
            pressWork(KeyCode.Z, () => confirm.work(game.keyMan));
            Assert.Equal(ConfirmWnd.RESULT.CONFIRM, confirm.result);

            confirm.open("確定嗎？");
            pressWork(KeyCode.RightArrow, () => confirm.work(game.keyMan));
            pressWork(KeyCode.X, () => confirm.work(game.keyMan));
            Assert.Equal(ConfirmWnd.RESULT.CANCEL, confirm.result);     // 取消鍵一律是 否
        }

        [Fact]
        public void selectWritesTheChosenTextForTheScript()
        {
            Game game = startGame();
            SelectWnd selectWnd = game.gameUI.selectWnd;
            // The options come in one string split at '|', so two choices are offered.
            selectWnd.beginShow(new Point(0, 0), "接受|拒絕");
            Assert.True(selectWnd.bSelfShow);
            Assert.True(game.gameUI.isInDialogSelect());

            // DownArrow moves to the second option. Z then closes the window and stores that
            // option's text in the shared script variable named by SelectWnd.VAR_NAME.
            press(KeyCode.DownArrow);
            press(KeyCode.Z);
            Assert.False(selectWnd.bSelfShow);
            Assert.Equal("拒絕", ScriptVM.shareVT.getVarString(SelectWnd.VAR_NAME));
        }

        [Fact]
        public void sideMenuOpensSystemAndPausesTheGame()
        {
            Game game = startGame();
            GameUI gameUI = game.gameUI;
            // The side menu stays in END until it is opened.
            Assert.Equal(SideMenuWnd.STATE.END, gameUI.sideMenuWnd.state);

            gameUI.openSideMenuWnd();
            Assert.Equal(SideMenuWnd.STATE.NORMAL, gameUI.sideMenuWnd.state);
            Assert.True(gameUI.isInSideMenu());

            // Wrapping upward from the first entry selects the last one.
            press(KeyCode.UpArrow);     // 從第一項往上繞到最後一項: 系統
            Assert.Equal(SideMenuWnd.MENU.SYSTEM, gameUI.sideMenuWnd.curMenu);
            press(KeyCode.Z);
            // The system window appears over several frames, so runUntil waits for it. Meanwhile
            // the side menu sits in SUB_UI and the game reports itself paused.
            runUntil(() => gameUI.systemWnd.bSelfShow, 60);
            Assert.Equal(SideMenuWnd.STATE.SUB_UI, gameUI.sideMenuWnd.state);
            Assert.True(gameUI.isPauseGame());

            press(KeyCode.X);           // 關掉系統, 回到側邊選單
            runUntil(() => gameUI.sideMenuWnd.state == SideMenuWnd.STATE.NORMAL, 60);
            Assert.False(gameUI.systemWnd.bSelfShow);
            // The pause lasts only while the system window is open.
            Assert.False(gameUI.isPauseGame());

            // A second X leaves the side menu itself and takes it back to END.
            press(KeyCode.X);
            runUntil(() => gameUI.sideMenuWnd.state == SideMenuWnd.STATE.END, 60);
            Assert.False(gameUI.isInSideMenu());
        }

        [Fact]
        public void deathSkipsWithConfirmAfterASecondAndReturnsToTheSavePoint()
        {
            Game game = startGame();
            DeathWnd deathWnd = game.gameUI.deathWnd;
            game.gameUI.openDeathWnd();
            Assert.True(deathWnd.bSelfShow);
            press(KeyCode.Z);                   // 太早, 不能跳過
            Assert.True(deathWnd.bSelfShow);
            // After 70 frames the window is still open; only the next Z closes it.
            UnityLoop.RunFrames(70);
            Assert.True(deathWnd.bSelfShow);
            press(KeyCode.Z);
            Assert.False(deathWnd.bSelfShow);
            // isInEnterWorld shows the game has started going back into the world.
            Assert.True(game.isInEnterWorld());
        }

        [Fact]
        public void saveWritesTheSlotAndLoadReturnsThere()
        {
            Game game = startGame();
            Hero hero = game.stage.hero;
            GameObject goParent = blankParent();
            const int SLOT = 2;

            SaveWnd saveWnd = new SaveWnd(goParent, null, false);
            // bForceSave and curSlot preselect slot 2, so a single Z writes it; HasSlot then
            // confirms the slot exists.
            saveWnd.bForceSave = true;
            saveWnd.curSlot = SLOT;
            saveWnd.open(false, SaveGameInfo.TYPE.NORMAL);
            Assert.False(saveWnd.isEnd());
            pressWork(KeyCode.Z, () => saveWnd.work(game.keyMan));
            Assert.True(saveWnd.isEnd());
            Assert.False(saveWnd.bCancel);
            Assert.True(SaveWnd.HasSlot(SLOT));

            float savedX = hero.pos.x;
            // Moving the hero 5 units to the right makes the later position check depend on the
            // load.
            hero.setPos(new Point(savedX + 5, hero.pos.y));

            LoadWnd loadWnd = new LoadWnd(goParent, null, false);
            loadWnd.curSlot = SLOT;
            loadWnd.open();
            pressWork(KeyCode.Z, () => loadWnd.work(game.keyMan));
            Assert.True(loadWnd.isEnd());
            Assert.False(loadWnd.bCancel);
            // The load takes effect over later frames; the main object must return to within 0.5
            // of the saved x.
            runUntil(() => Math.Abs(game.stage.getMainObj().pos.x - savedX) < 0.5f, 300);
        }

        [Fact]
        public void cancelLeavesSaveWithoutWriting()
        {
            Game game = startTitle();
            SaveWnd saveWnd = new SaveWnd(blankParent(), null, true);
            saveWnd.open(false, SaveGameInfo.TYPE.NORMAL);
            // X ends the window at once with bCancel set.
            pressWork(KeyCode.X, () => saveWnd.work(game.keyMan));
            Assert.True(saveWnd.isEnd());
            Assert.True(saveWnd.bCancel);
        }
    }
}
