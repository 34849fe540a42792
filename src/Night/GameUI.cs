/*
 * Owns the game's windows as one window manager. initMini fills the sound table and creates the
 * few windows needed before a stage is ready. initFull queues creation of the remaining in-game
 * windows on the current FrameWorker and ends with the hero's own UI setup. Code elsewhere reaches
 * the manager through the static theOne and calls the open/close helpers, which configure a window
 * and hand its type to the base openWnd. isBlockInput and isPauseGame report whether input is
 * blocked or the game paused. afterWork hides the status, weapon, quick-item and pick-list HUD
 * windows while a script or a full-screen window is active, and shows them again after a short
 * delay.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.SideScroller;

namespace Night
{
    public class GameUI : WndMan
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed GameUI; code
        /// elsewhere reaches the windows through it.
        /// </summary>
        public static GameUI theOne;
        /// <summary>
        /// Indexes the clip table by the enum's integer value. Only initMini fills that table, so
        /// calling this before initMini reads a null element.
        /// </summary>
        public static void PlaySound(SOUND snd) { vSoundClip[(int)snd].play(); }
        /// <summary>
        /// Holds one clip slot per SOUND value and is sized by the COUNT sentinel. Because it is
        /// static, every GameUI instance shares it.
        /// </summary>
        private static Talribex.Sound.SoundClipR[] vSoundClip = new Talribex.Sound.SoundClipR[(int)SOUND.COUNT];
        /// <summary>
        /// Each window field below stays null until the code that creates it has run: the title,
        /// movie, load-info, top-info and fade windows come from initMini, and the rest come from
        /// the work items that initFull queues.
        /// </summary>
        public StageNameWnd stageNameWnd;
        public GainSkillWnd gainSkillWnd;
        public InfoWnd infoWnd;
        public SideMenuWnd sideMenuWnd;
        public ItemSetupWnd itemSetupWnd;
        public EquipmentWnd equipmentWnd;
        public MapWnd mapWnd;
        public SystemWnd systemWnd;
        public PickItemListWnd pickItemListWnd;
        public ShopWnd shopWnd;
        public WareHouseWnd wareHouseWnd;
        public ForgeWnd forgeWnd;
        public EnchantWnd enchantWnd;
        public DeathWnd deathWnd;
        public SkillWnd skillWnd;
        public StatusWnd statusWnd;
        public TopInfoWnd topInfoWnd;        
        public BossWnd bossWnd;
        public AttribPlusWnd attribPlusWnd;
        public QuickItemWnd quickItemWnd;
        public MainWeaponWnd mainWeaponWnd;
        public DialogWnd dialogWnd;
        public MovieTextWnd movieTextWnd;
        public BookWnd bookWnd;
        public QuizWnd quizWnd;
        public TalkMenuWnd talkMenuWnd;        
        public TeleportWnd teleportWnd;
        public TutorialWnd tutorialWnd;
        public ItemSaveWnd itemSaveWnd;
        public NoteWnd noteWnd;
        public SelectWnd selectWnd;
        public MainTitleWnd mainTitleWnd;
        public MovieWnd movieWnd;
        public LoadInfoWnd loadInfoWnd;
        public UIFadeWnd uiFadeWnd;
        /// <summary>
        /// toggleDefaultWnd flips this flag. While it is true, afterWork keeps the HUD windows
        /// hidden whatever else is open.
        /// </summary>
        public bool bForceCloseDefaultWnd = false;

        /// <summary>
        /// Sets the delay before the HUD reappears. afterWork restarts it on every call that needs
        /// the HUD hidden and shows the HUD only once the clock reports bEnd.
        /// </summary>
        Talribex.Time.Clock hideDefaultWndClock = new Talribex.Time.Clock(0.1f);

        public GameUI()
        {
            theOne = this;
        }

        /// <summary>
        /// Indexes vSoundClip. COUNT must stay last because it sizes the array and bounds the fill
        /// loop in initMini, so a new sound goes above it and needs a matching load line there.
        /// </summary>
        public enum SOUND
        {
            ENTER = 0,
            CONFIRM,
            MOVE_LEFT,
            MOVE_RIGHT,
            MOVE_UP,
            MOVE_DOWN,
            SELECT_DIFFICULT,
            CANCEL,
            ERROR,
            PAGE_UP,
            PAGE_DOWN,
            SET_QUICK_ITEM,
            DEL_QUICK_ITEM,
            EQUIP_ITEM,
            UN_EQUIP_ITEM,
            SKILL_UPGRADE_ONE,
            SKILL_UPGRADE_MAX,
            WARE_HOUSE_GET,
            WARE_HOUSE_PUT,
            BIND_KEY,
            COUNT,
        }

        /// <summary>
        /// Initializes the base manager and fills the sound table. It then creates, initializes
        /// with the given stage, and registers the title, movie, load-info, top-info and fade
        /// windows immediately, in that order.
        /// </summary>
        public void initMini(Stage stage)
        {
            TDebug.ResetTime();
            TDebug.Log("GameUI.initMini A");
            TDebug.Log("GameUI.initMini B");
            this.init("GameUI", -5.0f);
            TDebug.Log("GameUI.initMini C");
            
            // Every slot gets a clip object first, so each SOUND value has a non-null entry even
            // if no load line below covers it. The loads then attach one asset path per slot,
            // addressed by enum name, so their order does not matter.
            for(int i=0; i<(int)SOUND.COUNT; i++)
            {
                vSoundClip[i] = Talribex.Sound.SoundClipR.Query();
            }
            vSoundClip[(int)SOUND.MOVE_LEFT].load("Sound_Mini/select_sound_001");
            vSoundClip[(int)SOUND.MOVE_RIGHT].load("Sound_Mini/select_sound_002");
            vSoundClip[(int)SOUND.MOVE_UP].load("Sound_Mini/select_sound_003");
            vSoundClip[(int)SOUND.MOVE_DOWN].load("Sound_Mini/select_sound_004");
            vSoundClip[(int)SOUND.ENTER].load("Sound_Mini/menu_enter_002");
            vSoundClip[(int)SOUND.CONFIRM].load("Sound_Mini/select_choose_003");
            vSoundClip[(int)SOUND.SELECT_DIFFICULT].load("Sound_Mini/menu_game_enter_002");
            vSoundClip[(int)SOUND.CANCEL].load("Sound_Mini/menu_back_002");
            vSoundClip[(int)SOUND.ERROR].load("Sound_Mini/select_error_003");
            vSoundClip[(int)SOUND.PAGE_UP].load("Sound_Mini/change_page_003");
            vSoundClip[(int)SOUND.PAGE_DOWN].load("Sound_Mini/change_page_004");
            vSoundClip[(int)SOUND.SET_QUICK_ITEM].load("Sound_Mini/item_install_001");
            vSoundClip[(int)SOUND.DEL_QUICK_ITEM].load("Sound_Mini/item_uninstall_001");
            vSoundClip[(int)SOUND.EQUIP_ITEM].load("Sound_Mini/weapon_install_001");
            vSoundClip[(int)SOUND.UN_EQUIP_ITEM].load("Sound_Mini/weapon_uninstall_001");
            vSoundClip[(int)SOUND.SKILL_UPGRADE_ONE].load("Sound_Mini/skill_upgrade_001");
            vSoundClip[(int)SOUND.SKILL_UPGRADE_MAX].load("Sound_Mini/skill_upgrade_max_001");            
            vSoundClip[(int)SOUND.WARE_HOUSE_GET].load("Sound_Mini/storage_withdraw_001");
            vSoundClip[(int)SOUND.WARE_HOUSE_PUT].load("Sound_Mini/storage_disposit_001");
            vSoundClip[(int)SOUND.BIND_KEY].load("Sound_Mini/select_choose_004");

            TDebug.Log("GameUI.initMini D");
            {
                //인트로 윈도우
                mainTitleWnd = new MainTitleWnd();
                // Each window is built in the same three steps: construct it, init it with this
                // manager and the stage, then register it through addWnd.
                mainTitleWnd.init(this, stage);
                this.addWnd(mainTitleWnd);
            }
            TDebug.Log("GameUI.initMini E");

            {
                //무비 윈도우
                movieWnd = new MovieWnd();
                movieWnd.init(this, stage);
                this.addWnd(movieWnd);			
            }

            {
                //로드 인포
                loadInfoWnd = new LoadInfoWnd();
                loadInfoWnd.init(this, stage);
                this.addWnd(loadInfoWnd);			
            }

           TDebug.Log("GameUI.initMini F");
            {
                //슬라이드바
                topInfoWnd = new TopInfoWnd();
                topInfoWnd.init(this, stage);
                this.addWnd(topInfoWnd);
            }
            TDebug.Log("GameUI.initMini G");

            {//UIFade
                // Unlike the other windows, the fade window takes the manager in its constructor
                // and has no init(stage) step.
                uiFadeWnd = new UIFadeWnd(this);
                this.addWnd(uiFadeWnd);
            }
            TDebug.Log("GameUI.initMini H");
        }
        /// <summary>
        /// Queues the creation of each in-game window on the current FrameWorker instead of running
        /// it now. A field is assigned only when the worker executes its delegate and stays null
        /// until then, which is why the input, pause and HUD checks test for null. The stage is
        /// read once here and captured by every delegate. The second argument is a string naming
        /// each work item.
        /// </summary>
        public void initFull()
        {
            FrameWorker frameWorker = FrameWorker.GetCurWorker();
            Stage stage = (Stage)(Game.theOne.curStage);
            frameWorker.addWork(delegate()
            {
                //사이드 메뉴
                sideMenuWnd = new SideMenuWnd();
                sideMenuWnd.init(this, stage);
                this.addWnd(sideMenuWnd);
            }, "sideMenuWnd.init");

            frameWorker.addWork(delegate()
            {            
                //아이템 설정
                itemSetupWnd = new ItemSetupWnd();
                itemSetupWnd.init(this, stage);
                this.addWnd(itemSetupWnd);			
            }, "itemSetupWnd.init");
            
            frameWorker.addWork(delegate()
            {
                //장비
                equipmentWnd = new EquipmentWnd();
                equipmentWnd.init(this, stage);
                this.addWnd(equipmentWnd);			
            }, "equipmentWnd.init");

            frameWorker.addWork(delegate()
            {
                //맵
                mapWnd = new MapWnd();
                mapWnd.init(this, stage);
                this.addWnd(mapWnd);			
            }, "mapWnd.init");

            frameWorker.addWork(delegate()
            {
                //창고
                wareHouseWnd = new WareHouseWnd();
                wareHouseWnd.init(this, stage);
                this.addWnd(wareHouseWnd);
            }, "wareHouseWnd.init");

            frameWorker.addWork(delegate()
            {
                //상점
                shopWnd = new ShopWnd();
                shopWnd.init(this, stage);
                this.addWnd(shopWnd);
            }, "shopWnd.init");

            frameWorker.addWork(delegate()
            {
                //시스템
                systemWnd = new SystemWnd();
                // Creates the system window in side-menu mode. openSystemWnd and openSystemLoadWnd
                // reuse this instance.
                systemWnd.init(this, stage, SystemWnd.MODE.SIDE_MENU);
                this.addWnd(systemWnd);	
            }, "systemWnd.init");

            frameWorker.addWork(delegate()
            {
                //강화 
                forgeWnd = new ForgeWnd();
                forgeWnd.init(this, stage);
                this.addWnd(forgeWnd);	
            }, "forgeWnd.init");

            frameWorker.addWork(delegate()
            {
                //마법 부여
                enchantWnd = new EnchantWnd();
                enchantWnd.init(this, stage);
                this.addWnd(enchantWnd);	
            }, "enchantWnd.init");            

            frameWorker.addWork(delegate()
            {
                //스킬
                skillWnd = new SkillWnd();
                skillWnd.init(this, stage);
                this.addWnd(skillWnd);	
            }, "skillWnd.init");
            
            frameWorker.addWork(delegate()
            {
                //상태
                statusWnd = new StatusWnd();
                statusWnd.init(this, stage);
                this.addWnd(statusWnd);			
            }, "statusWnd.init");

            frameWorker.addWork(delegate()
            {
                //인포  
                infoWnd = new InfoWnd();
                infoWnd.init(this, stage);
                this.addWnd(infoWnd);			
            }, "statusWnd.init");
            
            frameWorker.addWork(delegate()
            {
                //스테이지 이름
                stageNameWnd = new StageNameWnd();
                stageNameWnd.init(this, stage);
                this.addWnd(stageNameWnd);			
            }, "stageNameWnd.init");
            
            frameWorker.addWork(delegate()
            {
                //스킬 얻음
                gainSkillWnd = new GainSkillWnd();
                gainSkillWnd.init(this, stage);
                this.addWnd(gainSkillWnd);
            }, "gainSkillWnd.init");
            
            frameWorker.addWork(delegate()
            {
                //보스 태그
                bossWnd = new BossWnd();
                bossWnd.init(this, stage);
                this.addWnd(bossWnd);			
            }, "bossWnd.init");

            frameWorker.addWork(delegate()
            {
                //AP 플러스
                attribPlusWnd = new AttribPlusWnd();
                attribPlusWnd.init(this, stage);
                this.addWnd(attribPlusWnd);			
            }, "attribPlusWnd.init");			
            

            frameWorker.addWork(delegate()
            {
                //퀵 아이템
                quickItemWnd = new QuickItemWnd();
                quickItemWnd.init(this, stage);
                this.addWnd(quickItemWnd);			
            }, "quickItemWnd.init");

            frameWorker.addWork(delegate()
            {
                //아이템 리스트
                pickItemListWnd = new PickItemListWnd();
                pickItemListWnd.init(this, stage);
                this.addWnd(pickItemListWnd);			
            }, "pickItemListWnd.init");

            frameWorker.addWork(delegate()
            {
                //죽음
                deathWnd = new DeathWnd();
                deathWnd.init(this, stage);
                this.addWnd(deathWnd);			
            }, "deathWnd.init");

            frameWorker.addWork(delegate()
            {
                mainWeaponWnd = new MainWeaponWnd();
                mainWeaponWnd.init(this, stage);
                this.addWnd(mainWeaponWnd);			
            }, "mainWeaponWnd.init");
            
            frameWorker.addWork(delegate()
            {
                //대화 창
                dialogWnd = new DialogWnd();
                dialogWnd.init(this, stage);
                this.addWnd(dialogWnd);
            }, "dialogWnd.init");

            frameWorker.addWork(delegate()
            {
                //대화 창
                movieTextWnd = new MovieTextWnd();
                movieTextWnd.init(this, stage);
                this.addWnd(movieTextWnd);			
            }, "movieTextWnd.init");

            frameWorker.addWork(delegate()
            {
                //북 창
                bookWnd = new BookWnd();
                bookWnd.init(this, stage);
                this.addWnd(bookWnd);			
            }, "bookWnd.init");
            
            frameWorker.addWork(delegate()
            {
                //퀴즈 창
                quizWnd = new QuizWnd();
                quizWnd.init(this, stage);
                this.addWnd(quizWnd);			
            }, "quizWnd.init");
                    
            frameWorker.addWork(delegate()
            {
                //톡 메뉴
                talkMenuWnd = new TalkMenuWnd();
                talkMenuWnd.init(this, stage);
                this.addWnd(talkMenuWnd);			
            }, "talkMenuWnd.init");
                    

            frameWorker.addWork(delegate()
            {
                //순간 이동
                teleportWnd = new TeleportWnd();
                teleportWnd.init(this, stage);
                this.addWnd(teleportWnd);			
            }, "teleportWnd.init");

            frameWorker.addWork(delegate()
            {
                //튜터
                tutorialWnd = new TutorialWnd();
                tutorialWnd.init(this, stage);
                this.addWnd(tutorialWnd);			
            }, "tutorialWnd.init");


            frameWorker.addWork(delegate()
            {
                //아이템 세이브
                itemSaveWnd = new ItemSaveWnd();
                itemSaveWnd.init(this, stage);
                this.addWnd(itemSaveWnd);			
            }, "itemSaveWnd.init");

            frameWorker.addWork(delegate()
            {
                //노트
                noteWnd = new NoteWnd();
                noteWnd.init(this, stage);
                this.addWnd(noteWnd);			
            }, "noteWnd.init");

            frameWorker.addWork(delegate()
            {
                //셀렉트 윈도우
                selectWnd = new SelectWnd();
                selectWnd.init(this, stage);
                this.addWnd(selectWnd);
            }, "selectWnd.init");

                        
            // This item is queued after every window item. It casts the stage's main object to
            // Hero, and that cast throws if the object is some other type.
            frameWorker.addWork(delegate()
            {
                Hero hero = (Hero)stage.getMainObj();
                hero.initUI();
            }, "hero.initUI");
        }
        /// <summary>
        /// Returns true while any of the three text windows is shown. There are no null checks, so
        /// this must run only after initFull's work has created those windows.
        /// </summary>
        public bool isShowDialog()
        {
            return dialogWnd.bSelfShow|| movieTextWnd.bSelfShow || bookWnd.bSelfShow;
        }
        /// <summary>
        /// Lists every window that blocks gameplay input except the talk menu, so a caller can
        /// ignore the talk menu by calling this directly. The side menu counts only in its SUB_UI
        /// state, not merely when shown. The null checks let this run before initFull's windows
        /// exist.
        /// </summary>
        public bool isBlockInput_NotTalkMenu()
        {
            if( gainSkillWnd != null && gainSkillWnd.bSelfShow ) return true;
            if( systemWnd != null && systemWnd.bSelfShow ) return true;            
            if( sideMenuWnd != null && sideMenuWnd.state == SideMenuWnd.STATE.SUB_UI ) return true;
            if( teleportWnd != null && teleportWnd.bSelfShow ) return true;
			if( tutorialWnd != null && tutorialWnd.bSelfShow ) return true;
            if( itemSaveWnd != null && itemSaveWnd.bSelfShow ) return true;
            if( noteWnd != null && noteWnd.bSelfShow ) return true;
            if( dialogWnd != null && dialogWnd.bSelfShow ) return true;
            if( movieTextWnd != null && movieTextWnd.bSelfShow ) return true;
            if( bookWnd != null && bookWnd.bSelfShow ) return true;
            if( quizWnd != null && quizWnd.bSelfShow ) return true;
            if( attribPlusWnd != null && attribPlusWnd.bSelfShow ) return true;
            if( shopWnd != null && shopWnd.bSelfShow ) return true;
            if( wareHouseWnd != null && wareHouseWnd.bSelfShow ) return true;
            if( forgeWnd != null && forgeWnd.bSelfShow ) return true;
			if( enchantWnd != null && enchantWnd.bSelfShow ) return true;
            if( mapWnd != null && mapWnd.bSelfShow ) return true;
            return false;
        }
        /// <summary>
        /// Adds the talk menu on top of the shared list.
        /// </summary>
        public override bool isBlockInput()
        {
            if( talkMenuWnd != null && talkMenuWnd.bSelfShow ) return true;
            return isBlockInput_NotTalkMenu();
        }
        /// <summary>
        /// Covers a narrower set than the input block: shops, dialogs and similar windows block
        /// input but do not pause. The talk menu pauses only while its save/load screen is active.
        /// </summary>
        public override bool isPauseGame()
        {
            if( sideMenuWnd != null && sideMenuWnd.state == SideMenuWnd.STATE.SUB_UI ) return true;
            if( systemWnd != null && systemWnd.bSelfShow ) return true;            
            if( mapWnd != null && mapWnd.bSelfShow ) return true;
            if (talkMenuWnd != null && talkMenuWnd.bSelfShow && talkMenuWnd.isInSaveLoadUI() ) return true;
            if (itemSaveWnd != null && itemSaveWnd.bSelfShow ) return true;
            return false;
        }


        public void openLoadInfoWnd()
        {
            loadInfoWnd.open();
        }
        public void closeLoadInfoWnd()
        {
            loadInfoWnd.close();
        }
        
        /// <summary>
        /// Configures the movie window before handing its type to the base openWnd.
        /// </summary>
        public void openMovieWnd(string movieName, float canCloseTime, bool bEnding)
        {
            movieWnd.open(movieName, canCloseTime, bEnding);                        
            this.openWnd(typeof(MovieWnd));
        }

        public void openWareHouseWnd()
        {
            wareHouseWnd.open();
        }


        /// <summary>
        /// Finds a stage object by name and casts it to Shop. A missing name returns null without
        /// opening anything, and an object of another type makes the cast throw. Extra item IDs,
        /// when given, are set on the shop before the window opens. The shop is returned so the
        /// caller can keep using it.
        /// </summary>
        public Shop openShopWnd(string shopName, TalkMenuWnd.MODE mode, int[] vItemID = null)
        {
            Shop shop = (Shop)Game.theOne.curStage.getObjInName(shopName);
            if (shop == null) return null;
            if (vItemID != null) shop.setExtItem(vItemID);

            shopWnd.open(shop, mode);

            return shop;
        }

        public void openForgeWnd(TalkMenuWnd.MODE mode, NPC npc)
        {
            forgeWnd.open(mode, npc);
        }

		public void openEnchantWnd(TalkMenuWnd.MODE mode, NPC npc)
        {
            enchantWnd.open(mode, npc);
        }

        public void openDeathWnd()
        {
            deathWnd.open();
        }

        /// <summary>
        /// Sets the content first and then opens the window by type; openStageName and openInfo
        /// follow the same order.
        /// </summary>
        public void openGainSkillWnd(string info, string scriptName)
        {
            gainSkillWnd.open(info, scriptName);
            this.openWnd(typeof(GainSkillWnd));
        }
        public void openStageName(string info)
        {
            stageNameWnd.open(info);
            this.openWnd(typeof(StageNameWnd));
        }
        public void openInfo(string info)
        {
            infoWnd.open(info);
            this.openWnd(typeof(InfoWnd));
        }
        /// <summary>
        /// bInstant selects forceClose instead of the normal close.
        /// </summary>
        public void closeSideMenuWnd(bool bInstant)
        {
            if (bInstant)
                sideMenuWnd.forceClose();
            else
                sideMenuWnd.close();        
        }
        /// <summary>
        /// Does nothing before initFull has created the side menu, or while the title window is
        /// shown. From SUB_UI it reopens with open(false); from END it opens with open(true). Any
        /// other state leaves the menu untouched.
        /// </summary>
        public void openSideMenuWnd()
        {
            if (sideMenuWnd == null) return;
			if( mainTitleWnd.bSelfShow ) return;
            if (sideMenuWnd.state == SideMenuWnd.STATE.SUB_UI)
            {
                this.openWnd(typeof(SideMenuWnd));
                sideMenuWnd.open(false);
            }
            else if (sideMenuWnd.state == SideMenuWnd.STATE.END)
            {
                this.openWnd(typeof(SideMenuWnd));
                sideMenuWnd.open(true);
            }
        }
        /// <summary>
        /// Closes the side menu and hides the HUD before bringing up the title so neither remains
        /// on top of it. The demo variant below does the same but opens the demo reminder instead.
        /// </summary>
        public void openMainTitleWnd(MainTitleWnd.TO_MAIN_TITLE toMainTitle)
        {
            this.closeSideMenuWnd(false);
            this.showDefaultWnd(false);
            this.openWnd(typeof(MainTitleWnd));
            mainTitleWnd.open(toMainTitle);
        }
        public void openDemoMainTitleWnd()
        {
            this.closeSideMenuWnd(false);
            this.showDefaultWnd(false);
            this.openWnd(typeof(MainTitleWnd));
            mainTitleWnd.openDemoReiminder();
        }
         
        /// <summary>
        /// Starts fades on three of the four HUD windows; the pick-item list is not included. These
        /// methods have no null checks, so they need initFull's windows to exist.
        /// </summary>
        public void _fadeOutDefaultWnd()
        {
            statusWnd.beginFadeOut();
            quickItemWnd.beginFadeOut();
            mainWeaponWnd.beginFadeOut();
        }
        public void _fadeInDefaultWnd()
        {
            statusWnd.beginFadeIn();
            quickItemWnd.beginFadeIn();
            mainWeaponWnd.beginFadeIn();
        }
        
        /// <summary>
        /// Registers the four HUD windows with the base manager by type. After that,
        /// showDefaultWnd, driven from afterWork, sets whether they are visible.
        /// </summary>
        public void openDefaultWnd()
        {
            this.openWnd(typeof(StatusWnd));

            this.openWnd(typeof(MainWeaponWnd));

            this.openWnd(typeof(QuickItemWnd));
                        
            this.openWnd(typeof(PickItemListWnd));

        }
        public void toggleDefaultWnd()
        {
            this.bForceCloseDefaultWnd = !this.bForceCloseDefaultWnd;
        }

        /// <summary>
        /// Applies the same visibility to all four HUD windows and skips any that have not been
        /// created yet.
        /// </summary>
        public void showDefaultWnd(bool bShow)
        {
            if (bShow)
            {
                if (statusWnd != null) statusWnd.show(true);
                if (mainWeaponWnd != null) mainWeaponWnd.show(true);
                if (quickItemWnd != null) quickItemWnd.show(true);
                if (pickItemListWnd != null) pickItemListWnd.show(true);
            }
            else
            {
                if (statusWnd != null) statusWnd.show(false);
                if( mainWeaponWnd != null ) mainWeaponWnd.show(false);                
                if (quickItemWnd != null) quickItemWnd.show(false);
                if (pickItemListWnd != null) pickItemListWnd.show(false);
            }
        }

        // Auto Dialog
        public void closeAutoDialog(string npcName)
        {
        }
        public void openAutoDialog(string text, int count)
        {
        }
        /// <summary>
        /// Hides all three text windows together, whichever one is active.
        /// </summary>
        public void closeDialogSelect()
        {
            dialogWnd.show(false);
            movieTextWnd.show(false);
            bookWnd.show(false);
        }
        public void openNoteWnd()
        {
            noteWnd.open();
        }
        /// <summary>
        /// Hides the HUD first. The hero is fetched with as, so a main object that is not a Hero is
        /// passed on as null.
        /// </summary>
        public void openItemSaveWnd()
        {
            this.showDefaultWnd(false);
            Hero hero = Game.theOne.curStage.getMainObj() as Hero;
            itemSaveWnd.open(hero);
        }
        /// <summary>
        /// The config's tutorial switch applies only when bCheckSetup is true. With bCheckSetup
        /// false, the tutorial opens even if bDisableTutorial is set. With both true, nothing
        /// happens and the HUD is left as it was.
        /// </summary>
        public void openTutorialWnd(string goName, bool bCheckSetup, string runScriptName)
        {            
            bool bTutorialOpen = true;
            if (bCheckSetup && Game.theOne.gameConfig.bDisableTutorial)
                bTutorialOpen = false;
            
            if( bTutorialOpen )
            {
                this.showDefaultWnd(false);
                tutorialWnd.open(goName, runScriptName);
            }
        }
        public void openTeleportWnd(Hero hero, SavePoint savePoint)
        {
            this.showDefaultWnd(false);
            teleportWnd.open(hero, savePoint);
        }

        public void openTalkMenuBlackSmith(Hero hero, NPC npc, bool bResetCurSel)
        {            
            talkMenuWnd.openBlackSmith(hero, npc, bResetCurSel);
        }   
        public void openTalkMenuSavePoint(Hero hero, SavePoint sp, bool bResetCurSel)
        {            
            talkMenuWnd.openSavePoint(hero, sp, bResetCurSel);
        }
        public void openDialogSelect(string text)
        {
            dialogWnd.beginShowID(text);
        }
        public void openMovieText(string[] vText)
        {
            movieTextWnd.beginShowID(vText);
        }
        /// <summary>
        /// Wraps one line in a one-element array so both overloads share the array path.
        /// </summary>
        public void openMovieText(string text)
        {
            string[] vText = new string[1];
            vText[0] = text;
            this.openMovieText(vText);
        }
        public void openBookWnd(string varName)
        {            
            //여기서 varName는 정확하게는 멀티랭귀지 시스템상의 ID이다.
            //RunScript의 openBook함수가 한국어나 일본어등, 언어 코드를 제외한 ID만 넘기기에, 그런것임.
            bookWnd.beginShowID(varName);
        }
        public void openQuizWnd(string varName)
        {
            quizWnd.open(varName);
        }
        /// <summary>
        /// A null object closes the boss window instead, so callers use the same call to clear the
        /// boss display.
        /// </summary>
        public void openBossWnd(StageObj so)
        {
            if (so == null) { this.closeBossWnd(); return; }

            bossWnd.setBoss(so);
            this.openWnd(typeof(BossWnd));
        }
        /// <summary>
        /// Opens the window through the base manager before its own open, the reverse of most
        /// helpers here.
        /// </summary>
        public void openAttirbPlusWnd()
        {
            this.openWnd(typeof(AttribPlusWnd));
            attribPlusWnd.open();
        }
        /// <summary>
        /// Like the equipment, system and skill helpers below, this passes the stage's main object
        /// cast to Hero. afterWork keeps the HUD hidden while this window is shown.
        /// </summary>
        public void openItemSetupWnd()
        {
            itemSetupWnd.open((Hero)Game.theOne.curStage.getMainObj());
            this.openWnd(typeof(ItemSetupWnd));
            this.showDefaultWnd(false);
        }
        public void openEquipmentWnd( )
        {
            equipmentWnd.open((Hero)Game.theOne.curStage.getMainObj());
            this.openWnd(typeof(EquipmentWnd));
            this.showDefaultWnd(false);
        }
        /// <summary>
        /// Returns without opening unless the stage cover layer reports isFadeOff. Besides hiding
        /// the HUD, it also hides the hero's extra UI and instruction prompt.
        /// </summary>
        public void openMapWnd(bool bReturnSideMenu)
        {            
            if (!Game.theOne.stage.layerCover.isFadeOff()) return;
            mapWnd.open((Hero)Game.theOne.curStage.getMainObj(), bReturnSideMenu);
            this.openWnd(typeof(MapWnd));
            this.showDefaultWnd(false);

            Hero hero = (Hero)Game.theOne.curStage.getMainObj();
            hero.showExtUI( false);
			hero.instructionUI.hide();
        }
        /// <summary>
        /// Returns the window so the caller can keep working with it after opening.
        /// </summary>
        public SystemWnd openSystemWnd()
        {            
            systemWnd.open((Hero)Game.theOne.curStage.getMainObj());           
            this.openWnd(typeof(SystemWnd));
            this.showDefaultWnd(false);
            return systemWnd;
        }
        public void openSystemLoadWnd()
        {
            systemWnd.openLoad((Hero)Game.theOne.curStage.getMainObj());            
            this.openWnd(typeof(SystemWnd));
            this.showDefaultWnd(false);
        }

        public void openSkillWnd()
        {   
            skillWnd.open((Hero)Game.theOne.curStage.getMainObj());           
            this.openWnd(typeof(SkillWnd));
        }

        /// <summary>
        /// Null-checked because openBossWnd(null) can reach this before initFull has created the
        /// boss window.
        /// </summary>
        public void closeBossWnd()
        {
            if (bossWnd != null) bossWnd.show(false);
        }

        /// <summary>
        /// Works like isShowDialog but also counts the select window. It likewise has no null
        /// checks.
        /// </summary>
        public bool isInDialogSelect()
        {
            return dialogWnd.bSelfShow||  selectWnd.bSelfShow || movieTextWnd.bSelfShow || bookWnd.bSelfShow;
        }

        public bool isInEquipment()
        {
            return equipmentWnd.bSelfShow;
        }
        public bool isInSideMenu()
        {
            return sideMenuWnd.bSelfShow;
        }

        /// <summary>
        /// If a script is running, toggleDefaultWnd has forced the HUD off, or any listed window is
        /// shown, this hides the HUD, restarts the delay clock and returns without advancing it.
        /// Otherwise the clock advances by Time.deltaTime and the HUD shows only once the clock
        /// reports bEnd. For example, after the shop closes, the HUD stays hidden until the clock's
        /// 0.1f duration has accumulated. If another listed window opens within that span, the
        /// clock restarts and the HUD never appears in between.
        /// </summary>
        public override void afterWork()
        {

            bool bInScript = Game.theOne.curStage.isInScript();
            // Runs before the hide checks so the fade keeps advancing even on calls that return
            // early.
            uiFadeWnd.work(Time.deltaTime);
            bool bNeedHide = false;
            if (bInScript) bNeedHide = true;
            if (gainSkillWnd != null && gainSkillWnd.bSelfShow) bNeedHide = true;
            if (movieWnd != null && movieWnd.bSelfShow) bNeedHide = true;
            if (deathWnd != null && deathWnd.bSelfShow) bNeedHide = true;
            if (talkMenuWnd != null && talkMenuWnd.bSelfShow) bNeedHide = true;
            if (systemWnd != null && systemWnd.bSelfShow) bNeedHide = true;
            if (itemSetupWnd != null && itemSetupWnd.bSelfShow) bNeedHide = true;
            if (skillWnd != null && skillWnd.bSelfShow) bNeedHide = true;
            if (equipmentWnd != null && equipmentWnd.bSelfShow) bNeedHide = true;
            if (mapWnd != null && mapWnd.bSelfShow) bNeedHide = true;
            if (teleportWnd != null && teleportWnd.bSelfShow) bNeedHide = true;
            if (tutorialWnd != null && tutorialWnd.bSelfShow) bNeedHide = true;
            if (itemSaveWnd != null && itemSaveWnd.bSelfShow) bNeedHide = true;
            if (noteWnd != null && noteWnd.bSelfShow) bNeedHide = true;
            if (shopWnd != null && shopWnd.bSelfShow) bNeedHide = true;
            if (wareHouseWnd != null && wareHouseWnd.bSelfShow) bNeedHide = true;
            if (forgeWnd != null && forgeWnd.bSelfShow) bNeedHide = true;
            if (enchantWnd != null && enchantWnd.bSelfShow) bNeedHide = true;
            if (mainTitleWnd != null && mainTitleWnd.bSelfShow) bNeedHide = true;
            if (movieTextWnd != null && movieTextWnd.bSelfShow) bNeedHide = true;


            if (bNeedHide || bForceCloseDefaultWnd)
            {
                this.showDefaultWnd(false);
                this.hideDefaultWndClock.restart();
                return;
            }
            this.hideDefaultWndClock.work(Time.deltaTime);
            this.showDefaultWnd(this.hideDefaultWndClock.bEnd);


        }

    }
}
