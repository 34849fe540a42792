/*
 * Runs the whole game. initMini registers types, loads tables and sounds, builds a stage with a
 * hero that does not come from the stage file, enters the first stage and opens the title, while
 * frameWorker spreads the rest of setup over later frames. work runs once per frame: time, the
 * switch from title to play, queued work, input, UI and the side menu, and then the stage only
 * while playing and not paused. Stage changes go through beginEnterWorld. With a fade, enterStage
 * is deferred to the fade-out callback, and bEnterWorld is cleared only once the fade-in ends, so
 * isPlay stays false for the whole change. Saving records the stage and position that a return to
 * the save point uses.
 */
using UnityEngine;
using Talribex.IO;
using Talribex.GUI;
using Talribex.Sound;
using Talribex.Script;
using Talribex.SideScroller;
using Talribex.Geometry;

namespace Night
{
    // 遊戲: 建立關卡, 主角, 介面與各表, 每個frame推動它們; 換關/回存檔點/結局
    public class Game : Talribex.SideScroller.Game
    {
        /// <summary>
        /// Hides the base singleton with a typed cast; a null base instance gives null, which
        /// callers such as GameKeyMap check for.
        /// </summary>
        public static new Game theOne { get { return (Game)Talribex.SideScroller.Game.theOne; } }

        public static Talribex.Text.TextTable itemInfoTable = new Talribex.Text.TextTable();
        const string ITEM_INFO_PATH = "Config/item_text";

        public enum DIFFICULT
        {
            EASY, NORMAL, HARD
        }

        public enum RETURN_SAVE_POINT
        {
            DEATH, USE_ITEM
        }

        enum MODE
        {
            INIT, MAIN_TITLE, PLAY
        }

        const float FADE_TIME = 0.5f;
        const string AUTO_SLOT_FILE = "slot_auto.sav";

        public DIFFICULT difficult = DIFFICULT.NORMAL;
        public GameUI gameUI;
        public KeyMan keyMan;
        public Stage stage { get { return curStage; } }
        public static bool bMapEditor;
        public EditorMan editorMan;

        public SoundClipR[] vSndDoor = new SoundClipR[3];
        public SoundClipR doorSoundWalk;

        /// <summary>
        /// INIT only until initMini finishes, which switches to MAIN_TITLE.
        /// </summary>
        MODE mode = MODE.INIT;
        bool bLoadGame;
        /// <summary>
        /// Holds work queued with addWork; doWork is called from work every frame.
        /// </summary>
        FrameWorker frameWorker = new FrameWorker();
        WndInfo wndInfo = new WndInfo();

        // 換關
        bool bEnterWorld;
        bool bFadeInStage;
        string nextStageName;
        string nextDoorName;
        /// <summary>
        /// Null means the door position or the stage's initial position is used instead.
        /// </summary>
        Point? nextPos;

        // 最後的存檔點
        string saveStageName;
        Point savePos;

        public Game(bool bRunInBackground)
        {
            // Unity's setting: with true, the game keeps updating while its window is out of
            // focus.
            Application.runInBackground = bRunInBackground;
        }

        public void initMini()
        {
            AssetPrefabMan.InitMiniAssetBundle();
            StageObjTypes.register();
            ScriptCmdTypes.register();

            Action.Init();
            Talribex.UnitAttrib.UnitAttrTable.Init();
            keyMan = new KeyMan();
            new Talribex.Light.LightMaskMan();
            new ExtObjMan();

            gameUI = new GameUI();
            curStage = new Stage();
            curStage.setKeyMan(keyMan);
            // Scanned after the stage exists, since the scan is given this game.
            curStageDataMan.scanDirectory(this);

            // The hero is created through the stage and made its main object before reset runs.
            Hero hero = (Hero)curStage.createObj(SID.HERO);
            hero.bUseInput = true;
            hero.bNoWriteEditor = true;
            curStage.setMainObj(hero);
            hero.reset();   // 主角不在關卡檔裡: 如關卡讀入的物件, reset 載入動畫與受傷框

            new EnvSoundMan().read();
            new DamageSound().read();
            new TeleportTable().readTable();
            itemInfoTable.read(ITEM_INFO_PATH);
            Talribex.Text.TextTrans.ReadTable("Config/text_table");
            ScriptVM.readResource();

            // Each slot gets a clip object first, then indices 0 to 2 are loaded with their door
            // sounds.
            for (int i = 0; i < vSndDoor.Length; i++)
                vSndDoor[i] = SoundClipR.Query();
            vSndDoor[0].load("Sound_Mini/door_open_001");
            vSndDoor[1].load("Sound_Mini/door_open_002");
            vSndDoor[2].load("Sound_Mini/door_electric_001");
            doorSoundWalk = SoundClipR.Query();
            doorSoundWalk.load("Sound_Mini/door_walk_001");

            gameUI.initMini(curStage);

            // 關卡的怪物 (數值的周目加成) 與進入場景的怪物群要用的表, 在進入關卡之前讀
            FormulaTable.theOne.readRoundMonsterTSV();
            FormulaTable.theOne.readMonsterTSV();
            // With no position and no door, the hero is placed at the stage's initial position.
            enterStage(gameConfig.initStage, null, null);

            // 標題顯示時, 完整介面與主角 (物品, 裝備, 數值表) 在之後的frame分批建立
            mode = MODE.MAIN_TITLE;
            gameUI.openWnd(typeof(MainTitleWnd));
            gameUI.mainTitleWnd.open(MainTitleWnd.TO_MAIN_TITLE.NORMAL);
            TDebug.Log("Game.initMini main title");
            // Queued only after the title opens, so the title shows before these heavier steps
            // run.
            frameWorker.addWork(SoundLine.INIT, "SoundLine.INIT");
            frameWorker.addWork(gameUI.initFull, "GameUI.initFull");
            frameWorker.addWork(hero.initFull, "Hero.initFull");
            if (bMapEditor)
                initEditor();
        }

        // 地圖編輯 (debug_options.txt 的 "MAP EDITOR"): 編輯器與它的視窗, 物件清單窗打開
        void initEditor()
        {
            editorMan = new EditorMan();
            editorMan.init(curStage);
            ObjListEdWnd objListEdWnd = new ObjListEdWnd();
            objListEdWnd.init(editorMan, curStage);
            editorMan.addWnd(objListEdWnd);
            TimeWnd timeWnd = new TimeWnd();
            timeWnd.init(editorMan, curStage);
            editorMan.addWnd(timeWnd);
            objListEdWnd.show(true);
            TDebug.Log("Game.initEditor");
        }

        // 標題視窗關掉就進入遊戲; 沒有讀檔就是新遊戲
        void beginPlay()
        {
            TDebug.Log(bLoadGame ? "Game.beginPlay load" : "Game.beginPlay new game");
            mode = MODE.PLAY;
            // A new game queues the hero's reset instead of running it here; clearing bLoadGame
            // makes the next start default to a new game again.
            if (!bLoadGame)
                frameWorker.addWork(curStage.hero.toNewGame, "Hero.toNewGame");
            bLoadGame = false;
        }

        /// <summary>
        /// False during any stage change, so gameplay checks such as the side menu are skipped
        /// while it runs.
        /// </summary>
        public override bool isPlay() { return mode == MODE.PLAY && !bEnterWorld; }
        public bool isModePlay() { return mode == MODE.PLAY; }
        public bool isInEnterWorld() { return bEnterWorld; }

        public void toMainTitle(MainTitleWnd.TO_MAIN_TITLE toMainTitle)
        {
            mode = MODE.MAIN_TITLE;
            gameUI.openMainTitleWnd(toMainTitle);
        }

        //   換關
        // pos 為 null 時放在關卡的起始位置
        void enterStage(string stageName, Point? pos, string doorName)
        {
            // Cleared before loading, so effect objects from the previous stage never run in the
            // new one.
            ExtObjMan.ReleaseAll();     // 前一關的火球、能量球...
            _refreshBank();
            Talribex.SideScroller.StageBaseData data = curStageDataMan.getStageBaseData(stageName);
            // Uses cached stage data when present, and reads it only on a miss.
            if (data == null)
                data = readStageBaseData(stageName);
            curStage.load(stageName, data as Night.StageBaseData, getBank());
            TDebug.Log("Game.enterStage " + stageName + ": " + curStage.getObjCount() + " objects");

            Talribex.SideScroller.StageObj hero = curStage.getMainObj();
            Point heroPos = pos.HasValue ? pos.Value : curStage.baseData.initPos;
            // A door overrides the position: if the door is found, the hero stands at the door; if
            // it is not found, pos or initPos stays in use.
            if (doorName != null)
            {
                Talribex.SideScroller.StageObj door = curStage.getObjInName(SID.DOOR, doorName);
                if (door != null)
                    heroPos = door.pos;
            }
            hero.setPos(heroPos);
            // The camera is aimed only after the hero is placed, so it starts on the hero's new
            // position.
            curStage.setCameraTarget(hero);
            curStage.applyCameraInfo();
            curStage.playMusic();

            // 進入場景的腳本 (舊檔的 "初始化"): 關卡的與物件的 (NPC 都有這個事件)
            curStage.scriptVM.beginScript("進入場景");
            foreach (StageObj so in curStage.getObjList())
                so.beginScript("進入場景");
        }

        void beginEnterWorld(string stageName, Point? pos, string doorName, bool bFade)
        {
            // A request made while a change is already running is dropped, not queued.
            if (bEnterWorld)
                return;
            bEnterWorld = true;
            nextStageName = stageName;
            nextPos = pos;
            nextDoorName = doorName;
            if (bFade)
                curStage.layerCover.beginFadeOut(FADE_TIME, onFadeOutEnterWorld);
            else
            {
                // Without a fade, the stage loads at once and the flag is cleared right away.
                enterStage(stageName, pos, doorName);
                bEnterWorld = false;
            }
        }

        void onFadeOutEnterWorld()
        {
            // 死後回到存檔點: 主角復活 (reset 重載動畫與受傷框, 血滿), 裝備重新掛上
            Hero hero = curStage.hero;
            // Only a dead hero is revived, so door and jump changes leave the hero's state alone.
            if (hero.unitAttr.bDead)
            {
                hero.reset();
                hero.actSys.startAct("站立");
                hero.updateEquipMeshActSys(true, true, true);
            }
            enterStage(nextStageName, nextPos, nextDoorName);
            curStage.layerCover.beginFadeIn(FADE_TIME, true, 2);
            // work watches this flag and ends the change once the fade-in cover is fully off.
            bFadeInStage = true;
        }

        public void beginJumpStage(Point pos, string stageName, bool bFade)
        {
            beginEnterWorld(stageName, pos, null, bFade);
        }

        public void beginEnterDoor(string linkStageName, string linkDoorName)
        {
            beginEnterWorld(linkStageName, null, linkDoorName, true);
        }

        public void beginReturnSavePoint(RETURN_SAVE_POINT type)
        {
            // Goes to the last save point if one was recorded, otherwise to the initial stage at
            // its start position.
            if (saveStageName != null)
                beginEnterWorld(saveStageName, savePos, null, true);
            else
                beginEnterWorld(gameConfig.initStage, null, null, true);
        }

        public void beginEndMovie(string movieName, float fadeOutTime)
        {
            // The movie window opens only when the fade-out completes; no stage change is started
            // here.
            curStage.layerCover.beginFadeOut(fadeOutTime, delegate ()
            {
                gameUI.openMovieWnd(movieName, 0, true);
            });
        }

        public void beginSlowTime(float time, float initSpeed, float finalSpeed)
        {
            timeInfo.beginSlow(time, initSpeed, finalSpeed);
        }

        //   存檔
        public void writeAutoSlotGame(bool bShowInfo)
        {
            writeAutoSlotGame(null, curStage.getMainObj().pos, bShowInfo);
        }

        public void writeAutoSlotGame(string stageName, Point pos, bool bShowInfo)
        {
            // A null stage name means the current stage, so the save point is where the hero
            // stands now.
            saveStageName = stageName != null ? stageName : curStage.baseData.stageID;
            savePos = pos;
            writeSlotGame(AUTO_SLOT_FILE);
            if (bShowInfo)
                gameUI.openInfo(Talribex.Text.TextTrans.Find("存檔完成"));
        }

        public void writeSlotGame(string fileName)
        {
            // A direct save with no earlier save point records the current stage and the hero's
            // position.
            if (saveStageName == null)
            {
                saveStageName = curStage.baseData.stageID;
                savePos = curStage.getMainObj().pos;
            }
            BinWriter io = File.OpenWriteSave(fileName);
            if (io == null)
                return;
            // Layout: version byte, stage name, position, difficulty byte, hero, shared script
            // variables, object records, display state, components. loadSlotGame reads the same
            // fields in the same order.
            byte ver = 0;
            io.write(ver);
            io.write(saveStageName);
            savePos.write(io);
            io.write((byte)difficult);
            curStage.getMainObj().writeSave(io);
            ScriptVM.shareVT.writeSave(io);
            curStage.objRecordMan.write(io);
            curStage.objDisplayMan.write(io);
            curStage.componentRWMan.write(io);
            io.release();
        }

        // 讀檔: 主角與全域變數立即讀入, 關卡在下一個frame換到存檔點
        public bool loadSlotGame(string fileName)
        {
            BinReader io = File.OpenReadSave(fileName);
            if (io == null)
                return false;
            byte ver;
            io.read(out ver);
            io.read(out saveStageName);
            savePos.read(io);
            // The byte is cast back to the enum, so the enum's order must stay the same for old
            // saves.
            difficult = (DIFFICULT)io.readByte();
            curStage.getMainObj().readSave(io);
            ScriptVM.shareVT.readSave(io);
            curStage.objRecordMan.read(io);
            curStage.objDisplayMan.read(io);
            curStage.componentRWMan.read(io);
            io.release();
            // Marks a load so beginPlay skips the new-game reset; the stage itself is switched by
            // the faded change that follows.
            bLoadGame = true;
            beginEnterWorld(saveStageName, savePos, null, true);
            return true;
        }

        //   每個frame
        public void work()
        {
            timeInfo.work();
            // Closing the title window starts play.
            if (mode == MODE.MAIN_TITLE && !gameUI.mainTitleWnd.bSelfShow)
                beginPlay();
            frameWorker.doWork();

            Talribex.SideScroller.StageObj mainObj = curStage.getMainObj();
            // The key manager is told the main object's facing, and false when there is no main
            // object.
            keyMan.work(mainObj != null && mainObj.bFaceRight);

            wndInfo.init(timeInfo.timePass, keyMan);
            gameUI.work(wndInfo);
            if (editorMan != null)
                editorMan.work(wndInfo);

            // 遊戲中按選單鍵打開側邊選單 (和 NPC 說完話後的幾個frame不開)
            if (isPlay() && keyMan.isPressMenu() && !gameUI.isBlockInput() && !curStage.isInScript() && curStage.hero.stopSideMenuCounter == 0)
                gameUI.openSideMenuWnd();

            // 標題時關卡停著 (主角的完整初始化在標題時分批完成)
            if (mode == MODE.PLAY && !gameUI.isPauseGame())
            {
                // The stage gets no key manager while the UI blocks input or a stage change runs,
                // so the hero ignores keys then.
                curStage.setKeyMan(gameUI.isBlockInput() || bEnterWorld ? null : keyMan);
                curStage.work(timeInfo);
                ExtObjMan.theOne.work(timeInfo.timePass);
            }

            // Both flags clear together, which ends the change and lets isPlay return true again.
            if (bFadeInStage && curStage.layerCover.isFadeOff())
            {
                bFadeInStage = false;
                bEnterWorld = false;
            }
        }

        // Unity 的 GUI pass (MainCom.OnGUI): 輸入中的文字欄 (TextWnd.onInputGUI) 收打的字
        public void onGUI()
        {
            gameUI.onGUI();
            if (editorMan != null)
                editorMan.onGUI();
        }

        public void lateWork()
        {
            // Runs after work: the stage's late update, then bloom, light masks, music and the
            // check for finished sound clips.
            curStage.lateWork(timeInfo);
            curStage.baseData.bloomParam.work(timeInfo.timePass);
            Talribex.Light.LightMaskMan.theOne.work(timeInfo.timePass);
            MusicMan.theOne.work();
            SoundClipR.CheckEnding();
        }

        public override void release()
        {
            // The UI is released before the base game.
            gameUI.release();
            base.release();
        }
    }
}
