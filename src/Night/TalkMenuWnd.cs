/*
 * Runs the menu shown when talking to a blacksmith NPC or using a save point. open fills a shared
 * MenuCom list with that mode's labels and callbacks. The callbacks either hand off to another
 * game window and close, or switch an internal state so that work sends input to the embedded save
 * or load window. A short wait after opening and the global UI input block both stop work before
 * any input is read. The END_SAVE mode sends work only to the save window. A close requested by
 * the player goes through a short timed wait state before the menu hides.
 */
using Talribex;
using Talribex.GUI;
using Talribex.Script;
using Talribex.SideScroller;
using Talribex.Time;
using UnityEngine;
using Night;

namespace Night
{
    public class TalkMenuWnd : PrefabWnd
    {
        public enum MODE
        {
            BLACK_SMITH,
            SAVE_POINT,
            END_SAVE,
            NULL,
        }

        /// <summary>
        /// The menu list. open replaces its callbacks and labels, and init sets its cancel handler.
        /// </summary>
        MenuCom menuCom;
        MODE mode;
        /// <summary>
        /// Decides where work sends input. SAVE and LOAD give it to the embedded windows.
        /// WAIT_RELEASE_KEY only runs the close timer.
        /// </summary>
        enum STATE
        {
            NORMAL,

            SAVE,
            LOAD,
            WAIT_RELEASE_KEY,
        }
        STATE state;
        GameObject goMenuGroup;
        GameObject goBlackBG;
        ConfirmWnd confirmWnd;
        SaveWnd saveWnd;
        LoadWnd loadWnd;
        Hero hero;
        NPC theNPC;
        SavePoint savePoint;
        /// <summary>
        /// The menu group's prefab position. It is restored before each open, so the facing-based
        /// shift does not build up over repeated opens.
        /// </summary>
        Vector3 oriPos;
        /// <summary>
        /// Time, 0.1, that WAIT_RELEASE_KEY lasts before close runs.
        /// </summary>
        Clock waitReleaseKeyClock = new Clock(0.1f);
        GameObject goInstruction;
        public void init(WndMan wndMan, Stage stg)
        {
            // Starts in the finished state, and beginClose restarts it.
            waitReleaseKeyClock.setEnd();
            init(wndMan, "TalkMenu", "UI/UI_FULL/UI_TALK_MENU",
                0, 0, 4, 8);

            menuCom = goUI.GetComponentInChildren<MenuCom>();

            confirmWnd = new ConfirmWnd(goUI, true);
            confirmWnd.hide();
            saveWnd = new SaveWnd(goUI, null, true);
            // Saves from this menu are made with bForceSave set.
            saveWnd.bForceSave = true;
            saveWnd.hide();
            loadWnd = new LoadWnd(goUI, null, true);
            loadWnd.hide();

            goBlackBG = getChild("UI_BLACK");
            goBlackBG.SetActive(false);

            goMenuGroup = getChild("MENU");
            goMenuGroup.SetActive(true);
            oriPos = goMenuGroup.transform.localPosition;
            
            // Only the cancel handler is set here. The item callbacks come from open, for each
            // mode.
            menuCom.init(null, null, onCancel);
            goInstruction = getChild("Instruction");


            show(false);
        }
        /// <summary>
        /// Tells callers whether the embedded save or load window currently has input.
        /// </summary>
        public bool isInSaveLoadUI()
        {
            return state == STATE.SAVE || state == STATE.LOAD;
        }

        void onBlackSmithDialog()
        {
            theNPC.beginScript("選單對話");
            close();
        }
        /// <summary>
        /// Passes the NPC's name and BLACK_SMITH mode to the shop window, then hides this menu.
        /// </summary>
        void onBlackSmithTrade()
        {
            GameUI.PlaySound(GameUI.SOUND.ENTER);
            
            GameUI.theOne.openShopWnd(theNPC.name, MODE.BLACK_SMITH);
            close();
        }
        /// <summary>
        /// When tutorials are disabled, the forge tutorial flag is cleared first, so the tutorial
        /// branch cannot run.
        /// </summary>
        void onBlackSmithCraft()
        {
            GameUI.PlaySound(GameUI.SOUND.ENTER);
            if (GameConfig.theOne.bDisableTutorial)
            {
                GameConfig.theOne.bTutorialForge = false;
            }
            // The flag is cleared and the config written before the tutorial opens, so it shows
            // only once. This menu stays open in this branch, and the NPC is handed to the
            // tutorial window through setOpenForge.
            if (GameConfig.theOne.bTutorialForge)
            {
                GameConfig.theOne.bTutorialForge = false;
                Game.theOne.writeConfig();
                GameUI.theOne.openTutorialWnd("強化教學", true, null);
                GameUI.theOne.tutorialWnd.setOpenForge(theNPC);
                
            }
            else
            {
                GameUI.theOne.openForgeWnd(MODE.BLACK_SMITH, theNPC);
                close();
            }
        }

        /// <summary>
        /// Same flow as onBlackSmithCraft, but uses the enchant tutorial flag and the enchant
        /// window.
        /// </summary>
        void onBlackSmithEnchant()
        {
            if (GameConfig.theOne.bDisableTutorial)
            {
                GameConfig.theOne.bTutorialEnchant = false;
            }
            GameUI.PlaySound(GameUI.SOUND.ENTER);
            if (GameConfig.theOne.bTutorialEnchant)
            {
                GameConfig.theOne.bTutorialEnchant = false;
                Game.theOne.writeConfig();
                GameUI.theOne.openTutorialWnd("鑲嵌教學", true, null);
                GameUI.theOne.tutorialWnd.setOpenEnchant(theNPC);
            }
            else
            {
                GameUI.theOne.openEnchantWnd(MODE.BLACK_SMITH, theNPC);
                close();
            }
        }
        /// <summary>
        /// Hides the menu and the default window, then picks a closing line. Stage WS00D takes one
        /// of two lines at random. Otherwise quest variables decide: the chapter-three flag set to
        /// 1 gives a fixed line, and a dead TentacleMan passes two lines together. Any other case
        /// picks one of two at random.
        /// </summary>
        void onBlackSmithQuit()
        {
            close();
            GameUI.theOne.showDefaultWnd(false);
            if (Game.theOne.curStage.baseData.stageID == "WS00D")
            {
                string[] vStr = new string[2] { "武器店對話_離開1", "武器店對話_離開2" };
                // The integer form of Random.Range leaves out its upper bound, so index is 0 or 1.
                int index = UnityEngine.Random.Range(0, vStr.Length);
                GameUI.theOne.openMovieText(vStr[index]);
                return;
            }
            Quest chapter3 = ScriptVM.questTable.getQuest("第三章");
            Quest boss = ScriptVM.questTable.getQuest("BOSS");
            if (chapter3.varTable.getVarInt("有套裝") == 1)
            {
                GameUI.theOne.openMovieText("武器店對話_離開4x");
                return;
            }
            if ( boss.varTable.getVarString("TentacleMan") == "dead")
            {
                string[] vStr = new string[2] { "武器店對話_離開1", "武器店對話_離開3" };
                GameUI.theOne.openMovieText(vStr);
                return;
            }
            else
            {
                string[] vStr = new string[2] { "武器店對話_離開1", "武器店對話_離開2" };
                int index = UnityEngine.Random.Range(0, vStr.Length);
                GameUI.theOne.openMovieText(vStr[index]);
            }
        }
        /// <summary>
        /// Hides the menu behind the black background. Setting state to SAVE makes work send keys
        /// to the save window until it reports it is finished.
        /// </summary>
        void onSavePointSave()
        {
            saveWnd.open(false, SaveGameInfo.TYPE.NORMAL);
            goBlackBG.SetActive(true);
            goMenuGroup.SetActive(false);
            state = STATE.SAVE;
            GameUI.PlaySound(GameUI.SOUND.ENTER);
        }
        /// <summary>
        /// Same as onSavePointSave, but for the load window.
        /// </summary>
        void onSavePointLoad()
        {
            loadWnd.open();
            goBlackBG.SetActive(true);
            goMenuGroup.SetActive(false);
            GameUI.PlaySound(GameUI.SOUND.ENTER);
            state = STATE.LOAD;
        }
        /// <summary>
        /// Hides this menu before opening the warehouse window.
        /// </summary>
        void onSavePointWareHouse()
        {
            close();
            GameUI.PlaySound(GameUI.SOUND.ENTER);
            GameUI.theOne.openWareHouseWnd();
        }

        /// <summary>
        /// Passes the stage's main object as the hero, along with the save point this menu was
        /// opened for.
        /// </summary>
        void onSavePointTeleport()
        {
            close();
            GameUI.PlaySound(GameUI.SOUND.ENTER);
            GameUI.theOne.openTeleportWnd(Game.theOne.curStage.getMainObj() as Hero, savePoint);
        }
        void onSavePointQuit()
        {
            GameUI.PlaySound(GameUI.SOUND.CANCEL);
            beginClose();
        }
        /// <summary>
        /// Delays the real close by waitReleaseKeyClock. Until then, the WAIT_RELEASE_KEY state
        /// stops work from sending keys to the menu.
        /// </summary>
        void beginClose( )
        {
            state = STATE.WAIT_RELEASE_KEY;
            waitReleaseKeyClock.restart();
        }
        /// <summary>
        /// Closes at once, with no wait. It also restarts the quick-item window's noUseItemClock.
        /// </summary>
        public void close()
        {
            show(false);
            GameUI.theOne.quickItemWnd.noUseItemClock.restart();
        }
        /// <summary>
        /// Each array gives one label per callback passed to setMenuFunction in open, in the same
        /// order.
        /// </summary>
        string[] vMenuStrBlackSmith = new string[] { "交易", "強化", "鑲嵌", "關閉" };
        string[] vMenuStrSavePoint = new string[] { "儲存", "讀取", "傳送", "倉庫", "關閉"};

        /// <summary>
        /// Cancel at the blacksmith goes through the closing-line path. At a save point, cancel
        /// closes after the timed wait.
        /// </summary>
        void onCancel(int offset)
        {
            if (mode == MODE.BLACK_SMITH)
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                onBlackSmithQuit();
            }
            else
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                beginClose();
            }
        }
        /// <summary>
        /// Resets the menu position, then shifts it 3 units to the side the hero faces, before the
        /// shared open.
        /// </summary>
        public void openBlackSmith(Hero _hero, NPC npc, bool bResetCurSel)
        {
            theNPC = npc;
                     hero = _hero;
            goMenuGroup.transform.localPosition = oriPos;
            if ( hero.bFaceRight)
                goMenuGroup.transform.Translate(3f,0, 0);
            else
                goMenuGroup.transform.Translate(-3f, 0, 0);

            open(MODE.BLACK_SMITH, hero, bResetCurSel);
        }
        /// <summary>
        /// Same as openBlackSmith, but shifts by 5 units.
        /// </summary>
        public void openSavePoint(Hero _hero, SavePoint sp, bool bResetCurSel)
        {
            hero = _hero;
            savePoint = sp;
            goMenuGroup.transform.localPosition = oriPos;
            if (hero.bFaceRight)
                goMenuGroup.transform.Translate(5, 0, 0);
            else
                goMenuGroup.transform.Translate(-5 , 0, 0);

            open(MODE.SAVE_POINT, hero, bResetCurSel);
        }
        /// <summary>
        /// Shows the window, restarts the no-input wait, hides the save and load windows, and puts
        /// in the mode's callbacks and labels. Other modes keep whatever callbacks were set before.
        /// </summary>
        void open(MODE _mode, Hero _hero,bool bResetSelect)
        {
            show(true);
            hero = _hero;
            mode = _mode;
            // For 0.1 of work time after opening, work ignores all input.
            noInputClock.restart();

            goMenuGroup.SetActive(true);
            loadWnd.hide();
            saveWnd.hide();
            goBlackBG.SetActive(false);
            if (mode == MODE.BLACK_SMITH)
            {
                menuCom.setMenuFunction(
                    onBlackSmithTrade,
                    onBlackSmithCraft,
                    onBlackSmithEnchant,
                    onBlackSmithQuit);
                menuCom.setAllItemText(vMenuStrBlackSmith);
            }
            else
            if (mode == MODE.SAVE_POINT)
            {
                menuCom.setMenuFunction(
                    onSavePointSave,
                    onSavePointLoad,
                    onSavePointTeleport,
                    onSavePointWareHouse,
                    onSavePointQuit);
                menuCom.setAllItemText(vMenuStrSavePoint);
			}
            state = STATE.NORMAL;
            GameUI.theOne.showDefaultWnd(false);
            // When false, the cursor stays on the item chosen last time.
            if (bResetSelect)
            {
                menuCom.setCurSel(0);
            }
        }
        /// <summary>
        /// Starts the input wait in open, and work checks it each frame.
        /// </summary>
        Clock noInputClock = new Clock(0.1f);
        /// <summary>
        /// Used in END_SAVE mode. When the save window finishes, the menu group is restored and the
        /// window closes, without going back to the menu list.
        /// </summary>
        public void workEndSave(WndInfo info)
        {
            KeyMan key = info.keyMan as KeyMan;
            saveWnd.work(key);
            if (saveWnd.isEnd())
            {
                saveWnd.hide();
                goBlackBG.SetActive(false);
                goMenuGroup.SetActive(true);
                state = STATE.NORMAL;
                close();
            }
        }
        /// <summary>
        /// The steps run in order: the no-input wait, then the global input block, then the
        /// END_SAVE route, then the dispatch by state. The wait clock is advanced even on frames
        /// the block then skips.
        /// </summary>
        public override void work( WndInfo info)
        {
            noInputClock.work(info.timePass);
            if (!noInputClock.bEnd)
                return;

            
            if (GameUI.theOne.isBlockInput_NotTalkMenu())
                return;

            if (mode == MODE.END_SAVE)
            {
                workEndSave(info);
                return;
            }
            KeyMan key = info.keyMan as KeyMan;
            if (state == STATE.NORMAL)
            {

                menuCom.work(key);
            }
            else
            if (state == STATE.WAIT_RELEASE_KEY)
            {
                // Advances the close timer and closes once it runs out. No keys are handled in
                // this state.
                waitReleaseKeyClock.work(info.timePass);
                if (waitReleaseKeyClock.bEnd)
                {
                    close();
                }
            }
            else
            if (state == STATE.SAVE)
            {
                // When saving finishes, the menu comes back, so the player can save again or
                // choose another item.
                saveWnd.work(key);
                if (saveWnd.isEnd())
                {
                    saveWnd.hide();
                    goBlackBG.SetActive(false);
                    goMenuGroup.SetActive(true);
                    state = STATE.NORMAL;
                }
            }
            else
              if (state == STATE.LOAD)
            {
                loadWnd.work(key);
                if (loadWnd.isEnd())
                {
                    // A cancelled load returns to the menu. A finished load closes the window and
                    // leaves the menu group hidden.
                    if (loadWnd.bCancel)
                    {
                        loadWnd.hide();
                        goBlackBG.SetActive(false);
                        goMenuGroup.SetActive(true);
                        state = STATE.NORMAL;
                    }
                    else
                    {
                        loadWnd.hide();
                        close();
                        goBlackBG.SetActive(false);
                        goMenuGroup.SetActive(false);
                        state = STATE.NORMAL;
                    }
                    
                }
            }
        }
    }
}
