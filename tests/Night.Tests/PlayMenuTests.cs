/*
 * Runs whole-game scenarios: each test starts a game, feeds key presses through StartTests, and
 * runs frames until a window or state condition holds within a frame limit. setUpScene resets
 * static hero fields and adds children and components to loaded resources, so prefabs with none of
 * their editor-set fields still work. The scenarios cover the side menu and its sub-windows,
 * saving at a save point and loading from the title, and the teacher's attribute points. They also
 * cover skill points, buying from the shop, the scholar's script, an empty book, and the warehouse
 * at the save point.
 */
using System;
using System.Reflection;
using Talribex.GUI;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 遊戲中的選單: 選單鍵打開側邊選單, 從它打開物品, 裝備, 技能, 地圖, 系統介面, 取消鍵關掉回到側邊選單;
    // 存檔點: 站在存檔點按上存檔, 寫進存檔欄; 從標題讀檔回到存的地方. 商人: 按上說話打開商店, 用錢買他的物品.
    public class PlayMenuTests
    {
        /// <summary>
        /// Both helpers only forward to StartTests, so key handling and the frame limits behave the
        /// same as in the start tests.
        /// </summary>
        static void press(KeyCode key) { StartTests.press(key); }

        static void runUntil(Func<bool> fn, int maxFrames) { StartTests.runUntil(fn, maxFrames); }

        // 每個測試像新開的程式: 主角共用的提示 (static) 重新建立, 新主角的 tmAniDialog 等才會接上
        // 空白的 prefab 沒有編輯器裡設好的欄位: 存檔點選單 (儲存, 讀取, 傳送, 倉庫, 關閉) 的 MenuCom 給五個選項
        internal static void setUpScene()
        {
            foreach (string name in new[] { "goUIGroup", "aniGotoStage", "aniDialog", "aniSave", "aniInspect" })
                typeof(Hero).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

            // 物品資訊 (倉庫) 的 INFO: findComponentR 只在已有的子物件裡找
            GameObject goInfo = new GameObject("INFO", typeof(TMPro.TextMeshPro));
            // Passing false to SetParent keeps the child's local transform instead of its world
            // one.
            goInfo.transform.SetParent(((GameObject)Resources.Load("UI/UI_FULL/ITEM_INFO")).transform, false);

            // 劍 (物品 50 的 meshA): WeaponGroup.getXWeaponTrail 找的刀光, 帶刀身的兩點
            GameObject goSword = Resources.Load<GameObject>("Character/Hero/Weapon/Sword");
            XftWeapon.XWeaponTrail trail = new GameObject("Trail").AddComponent<XftWeapon.XWeaponTrail>();
            trail.transform.SetParent(goSword.transform, false);
            trail.PointStart = new GameObject("PointStart").transform;
            trail.PointStart.SetParent(trail.transform, false);
            trail.PointEnd = new GameObject("PointEnd").transform;
            trail.PointEnd.SetParent(trail.transform, false);
            // PointStart stays at the trail's origin and PointEnd sits 1.5 along x, giving a blade
            // 1.5 long.
            trail.PointEnd.localPosition = new Vector3(1.5f, 0, 0);

            // 磚牆 (與壺同一個 prefab): 碰撞框比主角軟阻擋不看的腳下 2 高, 受傷框寬到主角停下時打得到
            GameObject goWall = (GameObject)Resources.Load("GameScene/Cellar/BreakableItems/Pots/BrickWall");
            // The wall's own collider is 1 wide and 4 high, and its hurt box is 3 wide so it
            // reaches further out than the collider.
            goWall.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
            GameObject goHurt = new GameObject("HurtBox");
            goHurt.transform.SetParent(goWall.transform, false);
            goHurt.AddComponent<BoxCollider2D>().size = new Vector2(3, 4);

            // 主角的弓弦骨頭 (EquipMesh): 箭從他面前手的高度射出
            GameObject goString = new GameObject("string");
            goString.transform.SetParent(((GameObject)Resources.Load("Character/hero")).transform, false);
            // The string bone sits 0.5 in front of the hero and 1.6 up, so arrows leave at hand
            // height.
            goString.transform.localPosition = new Vector3(0.5f, 1.6f, 0);
            // 老鼠的受傷框: 從腳下到 2 高, 箭打得到
            GameObject goRatHurt = new GameObject("HurtBox");
            goRatHurt.transform.SetParent(((GameObject)Resources.Load("Character/BigRat")).transform, false);
            // Centred at y 1 with height 2, the rat's hurt box spans y 0 to 2.
            goRatHurt.transform.localPosition = new Vector3(0, 1, 0);
            goRatHurt.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);

            GameObject goTalkMenu = (GameObject)Resources.Load("UI/UI_FULL/UI_TALK_MENU");
            GameObject goMenu = new GameObject("MENU");
            goMenu.transform.SetParent(goTalkMenu.transform, false);
            MenuCom menuCom = goMenu.AddComponent<MenuCom>();
            // Five item objects, one for each save-point option, each with a text component so the
            // menu has something to write labels into.
            menuCom.vItem = new GameObject[5];
            for (int i = 0; i < menuCom.vItem.Length; i++)
            {
                menuCom.vItem[i] = new GameObject("ITEM" + i, typeof(TMPro.TextMeshPro));
                menuCom.vItem[i].transform.SetParent(goMenu.transform, false);
            }
        }

        [Fact]
        public void menuKeyOpensTheSideMenuAndItsWindows()
        {
            Game game = StartTests.startGame();
            GameUI gameUI = game.gameUI;
            SideMenuWnd sideMenu = gameUI.sideMenuWnd;
            // The side menu starts closed (END) until the menu key is pressed.
            Assert.Equal(SideMenuWnd.STATE.END, sideMenu.state);

            press(KeyCode.Escape);
            Assert.Equal(SideMenuWnd.STATE.NORMAL, sideMenu.state);
            Assert.True(gameUI.isInSideMenu());

            // The array order must match MENU values 0 to 3, because the loop checks curMenu
            // against each index.
            Wnd[] vSub = new Wnd[] { gameUI.itemSetupWnd, gameUI.equipmentWnd, gameUI.skillWnd, gameUI.mapWnd };
            for (int i = 0; i < vSub.Length; i++)
            {
                Assert.Equal((SideMenuWnd.MENU)i, sideMenu.curMenu);
                Wnd sub = vSub[i];
                press(KeyCode.Z);
                runUntil(() => sub.bSelfShow, 60);
                Assert.Equal(SideMenuWnd.STATE.SUB_UI, sideMenu.state);
                press(KeyCode.X);
                // X backs out of a sub-window; the loop waits until the side menu is NORMAL again
                // before moving down.
                runUntil(() => sideMenu.state == SideMenuWnd.STATE.NORMAL, 60);
                Assert.False(sub.bSelfShow);
                press(KeyCode.DownArrow);
            }

            // After the loop the cursor is on index 4, the notes entry, so one more Down reaches
            // SYSTEM.
            press(KeyCode.DownArrow);   // 跳過筆記, 到系統
            Assert.Equal(SideMenuWnd.MENU.SYSTEM, sideMenu.curMenu);
            press(KeyCode.Z);
            runUntil(() => gameUI.systemWnd.bSelfShow, 60);
            // Opening the system window pauses the game, unlike the other sub-windows.
            Assert.True(gameUI.isPauseGame());
            press(KeyCode.Escape);
            runUntil(() => sideMenu.state == SideMenuWnd.STATE.NORMAL, 60);

            press(KeyCode.Escape);      // 選單鍵再關掉
            runUntil(() => sideMenu.state == SideMenuWnd.STATE.END, 60);
            Assert.False(gameUI.isInSideMenu());
        }

        [Fact]
        public void savePointSavesTheSlotAndTheTitleLoadsIt()
        {
            string file = System.IO.Path.Combine(Application.persistentDataPath, SaveWnd.SlotFileName(0));
            // The slot file is deleted first, so its existence later proves this save wrote it.
            System.IO.File.Delete(file);
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            GameUI gameUI = game.gameUI;

            // 走到存檔點 (x=8), 按上
            UnityLoop.KeyDown(KeyCode.RightArrow);
            runUntil(() => hero.pos.x > 7.5f, 120);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            // Keys are released and 5 frames run so the hero has stopped before pressing Up at the
            // save point.
            UnityLoop.RunFrames(5);
            hero.levelExp.curLevel = 2;
            hero.skillTree.getSkill(SkillTree.GROUP.SWORD, 0).upgrade();
            hero.addItem(500);
            // Level, skill, item and record are changed before saving so that each one can be
            // checked after loading.
            game.stage.objRecordMan.addRecord("開關").bOn = true;   // 記錄 (如 CmdToggleSwtch)
            press(KeyCode.UpArrow);
            runUntil(() => gameUI.talkMenuWnd.bSelfShow, 120);
            UnityLoop.RunFrames(10);
            press(KeyCode.Z);           // 儲存
            Assert.True(gameUI.talkMenuWnd.isInSaveLoadUI());
            press(KeyCode.Z);           // 第一欄
            // Waiting until the save/load UI closes marks that the save finished; the file must
            // then exist.
            runUntil(() => !gameUI.talkMenuWnd.isInSaveLoadUI(), 60);
            Assert.True(System.IO.File.Exists(file));
            float savedX = hero.pos.x;
            int savedMoney = hero.unitAttr.money;

            press(KeyCode.X);           // 關掉存檔點選單
            runUntil(() => !gameUI.talkMenuWnd.bSelfShow, 60);

            // 走開, 錢, 等級, 技能, 背包與記錄也變了; 從系統回到標題
            hero.unitAttr.money = savedMoney + 50;
            hero.levelExp.curLevel = 0;
            hero.skillTree.reset();
            hero.itemBag.clear();
            game.stage.objRecordMan.reset();
            UnityLoop.KeyDown(KeyCode.LeftArrow);
            runUntil(() => hero.pos.x < savedX - 2, 120);
            UnityLoop.KeyUp(KeyCode.LeftArrow);
            press(KeyCode.Escape);
            press(KeyCode.UpArrow);     // 系統
            press(KeyCode.Z);
            runUntil(() => gameUI.systemWnd.bSelfShow, 60);
            press(KeyCode.UpArrow);     // 回主選單
            press(KeyCode.Z);
            press(KeyCode.RightArrow);  // 是
            press(KeyCode.Z);
            // Going back to the title must leave play mode before the load starts.
            runUntil(() => gameUI.mainTitleWnd.bSelfShow && !game.isModePlay(), 60);

            // 標題讀第一欄
            MainTitleWnd title = gameUI.mainTitleWnd;
            press(KeyCode.DownArrow);
            Assert.Equal(MainTitleWnd.MENU.LOAD_GAME, title.curMenu);
            press(KeyCode.Z);
            press(KeyCode.Z);
            press(KeyCode.RightArrow);
            press(KeyCode.Z);
            // Loading enters the world, so up to 300 frames are allowed, and the condition waits
            // for that entry to end.
            runUntil(() => !title.bSelfShow && game.isModePlay() && !game.isInEnterWorld(), 300);
            Hero heroLoaded = game.stage.hero;
            // The loaded position only has to be within 0.5 of the saved x.
            Assert.True(Math.Abs(heroLoaded.pos.x - savedX) < 0.5f, "hero x " + heroLoaded.pos.x + " saved " + savedX);
            Assert.Equal(savedMoney, heroLoaded.unitAttr.money);
            Assert.Equal(2, heroLoaded.levelExp.curLevel);
            // One upgrade was done before saving, so one point is used.
            Assert.Equal(1, heroLoaded.skillTree.usedPoint);
            Assert.Equal(1, heroLoaded.itemBag.getItemCount(500, false));
            Assert.True(game.stage.objRecordMan.getRecord("開關").bOn);
        }

        // 導師 (x=14) 的互動腳本打開加點視窗: 每升一級一點, 新遊戲從 0 級開始; 視窗開著時主角不走不跳.
        // 點在 MAX_HP (第一項): 玩家提升表格 一點 1%, 重算 (換武器) 後生命上限 100 → 101
        [Fact]
        public void theTeacherSpendsOnePointPerLevel()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            // At level 1 the hero has exactly one attribute point.
            hero.levelExp.curLevel = 1;
            UnityLoop.KeyDown(KeyCode.RightArrow);
            runUntil(() => hero.pos.x > 12.3f, 200);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            UnityLoop.RunFrames(5);
            press(KeyCode.UpArrow);
            runUntil(() => game.gameUI.attribPlusWnd.bSelfShow, 60);
            // The position is taken while the window is open, so any later walk or jump would
            // change it.
            Talribex.Geometry.Point at = hero.pos;

            press(KeyCode.RightArrow);  // 加一點
            // The second Right changes nothing because only one point exists.
            press(KeyCode.RightArrow);  // 沒有第二點
            press(KeyCode.Z);
            // Pressing Z while the window is open must not move the hero.
            Assert.Equal(at.x, hero.pos.x);
            Assert.Equal(at.y, hero.pos.y);
            press(KeyCode.RightArrow);  // 是
            press(KeyCode.Z);
            runUntil(() => !game.gameUI.attribPlusWnd.bSelfShow, 60);
            Assert.Equal(1, hero.unitAttr.totalAttribPlus);
            // The point is on MAX_HP, the first entry; per the comment above, one point is 1%, so
            // max HP goes from 100 to 101.
            Assert.Equal(1, hero.unitAttr.vAttribPlus[(int)AttribPlus.MAX_HP]);

            // After 60 frames, E triggers the recalculation that the 101 check depends on.
            UnityLoop.RunFrames(60);
            press(KeyCode.E);
            Assert.Equal(101, hero.unitAttr.HP.max);
        }

        // 技能視窗: 技能點每兩級一點 (Hero.canUpgradeSkill); 技能名字從道具說明表來
        [Fact]
        public void aSkillTakesThePointOfTwoLevels()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            Skill skill = hero.skillTree.getSkill(SkillTree.GROUP.SWORD, 0);
            // The name must come from the item text table, not stay as the raw key.
            Assert.NotEqual("SW0_NAME", skill.getName(SkillTree.GROUP.SWORD));
            hero.levelExp.curLevel = 1;
            game.gameUI.openSkillWnd();
            press(KeyCode.Z);
            // At level 1 the skill cannot be upgraded.
            Assert.Equal(0, skill.curLevel);
            hero.levelExp.curLevel = 2;
            // Spending attribute points here must not block the separate skill point.
            hero.unitAttr.vAttribPlus[(int)AttribPlus.ATTACK] = 2;  // 屬性點花完了, 技能點另算
            press(KeyCode.Z);
            Assert.Equal(1, skill.curLevel);
            press(KeyCode.Z);
            // Level 2 gives only one skill point, so a second Z leaves the skill at level 1.
            Assert.Equal(1, skill.curLevel);
        }

        [Fact]
        public void theShopNPCSellsItsItemsForMoney()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            GameUI gameUI = game.gameUI;
            // With 10 money and one arrow costing 1 per the asserts, one purchase leaves 9.
            hero.unitAttr.money = 10;
            int count = hero.itemBag.getItemCount(20, false);

            // 面向左邊的商人 (x=2), 按上和他說話
            UnityLoop.KeyDown(KeyCode.LeftArrow);
            // A 3-frame tap turns the hero left toward the merchant at x 2 without walking far.
            UnityLoop.RunFrames(3);
            UnityLoop.KeyUp(KeyCode.LeftArrow);
            UnityLoop.RunFrames(10);
            Assert.False(hero.bFaceRight);
            press(KeyCode.UpArrow);
            runUntil(() => gameUI.shopWnd.bSelfShow, 60);

            press(KeyCode.Z);           // 第一個: 箭, 要買嗎
            press(KeyCode.Z);           // 是
            Assert.Equal(10 - 1, hero.unitAttr.money);
            Assert.Equal(count + 1, hero.itemBag.getItemCount(20, false));

            press(KeyCode.X);
            // The test waits until both the shop and the NPC script have finished.
            runUntil(() => !gameUI.shopWnd.bSelfShow && !game.stage.isInScript(), 60);
        }

        // 學者 (x=16) 的互動腳本: 說話 (MovieTextWnd), 寫下筆記, 看書, 回答問題 (選的第幾項寫進同名變數)
        [Fact]
        public void theScholarTalksWritesANoteShowsABookAndAsks()
        {
            Game game = StartTests.startGame();
            GameUI gameUI = game.gameUI;
            Hero hero = game.stage.hero;
            // Starting at 18.5 and walking left until below 18 puts the hero by the scholar at x
            // 16 while facing him.
            hero.setPos(new Talribex.Geometry.Point(18.5f, 0));
            UnityLoop.KeyDown(KeyCode.LeftArrow);
            runUntil(() => hero.pos.x < 18f, 60);
            UnityLoop.KeyUp(KeyCode.LeftArrow);
            UnityLoop.RunFrames(5);
            press(KeyCode.UpArrow);
            runUntil(() => gameUI.movieTextWnd.bSelfShow, 60);
            // Z is pressed up to 5 times to advance the dialogue until the book window opens.
            for (int i = 0; i < 5 && !gameUI.bookWnd.bSelfShow; i++)
                press(KeyCode.Z);
            runUntil(() => gameUI.bookWnd.bSelfShow, 60);
            // The note tree is private, so reflection reads it; exactly one tagged mission must
            // exist after the scholar's note.
            object notes = typeof(NoteWnd).GetField("noteTree", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gameUI.noteWnd);
            Assert.Single(((NoteTree)notes).vTagMission);

            for (int i = 0; i < 5 && !gameUI.quizWnd.bSelfShow; i++)
            {
                press(KeyCode.Z);
                // 10 frames after each Z let the dialogue move on before the next press.
                UnityLoop.RunFrames(10);
            }
            runUntil(() => gameUI.quizWnd.bSelfShow, 60);
            press(KeyCode.DownArrow);
            press(KeyCode.Z);           // 右邊
            runUntil(() => !gameUI.quizWnd.bSelfShow, 60);
            // After one Down and Z, the answer stored in the variable named after the question is
            // 2.
            Assert.Equal(2, Talribex.Script.ScriptVM.shareVT.getVarInt("學者的問題"));
        }

        // 沒有句子的書 (對話表裡空的一段): 顯示「空白對話」, 按確定關掉
        [Fact]
        public void anEmptyBookShowsItsBlankTextAndClosesOnConfirm()
        {
            Game game = StartTests.startGame();
            BookWnd bookWnd = game.gameUI.bookWnd;
            TMPro.TextMeshProUGUI tmText = bookWnd.getChild("TMPro_Text").GetComponent<TMPro.TextMeshProUGUI>();
            // An empty DialogInfo is registered under this key so the book has no sentences to
            // show.
            DialogWnd.dialogTable.vDialogInfo["空的書"] = new Talribex.Text.DialogInfo();
            game.gameUI.openBookWnd("空的書");
            // 60 frames let the typing effect finish before the text is compared.
            UnityLoop.RunFrames(60);    // 一字一字打完
            Assert.Equal("空白對話 : 空的書", tmText.text);
            press(KeyCode.Return);
            runUntil(() => !bookWnd.bSelfShow, 60);
        }

        // 存檔點選單的倉庫: 背包裡的藥水 (第五格, 前四件穿在身上) 存進倉庫一個, 再從倉庫拿回來
        [Fact]
        public void theSavePointWarehouseKeepsAnItemAndGivesItBack()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            int count = hero.itemBag.getItemCount(200, false);
            UnityLoop.KeyDown(KeyCode.RightArrow);
            runUntil(() => hero.pos.x > 7.5f, 120);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            UnityLoop.RunFrames(5);
            press(KeyCode.UpArrow);
            runUntil(() => game.gameUI.talkMenuWnd.bSelfShow, 120);
            UnityLoop.RunFrames(10);
            // Three Downs move from Save to the fourth option, the warehouse.
            for (int i = 0; i < 3; i++)
                press(KeyCode.DownArrow);
            press(KeyCode.Z);           // 倉庫
            runUntil(() => game.gameUI.wareHouseWnd.bSelfShow, 60);

            // Four Rights move to the fifth bag slot, because the first four are the equipped
            // items.
            for (int i = 0; i < 4; i++)
                press(KeyCode.RightArrow);
            press(KeyCode.Z);           // 存一個
            // The second Z confirms storing one potion.
            press(KeyCode.Z);
            Assert.Equal(count - 1, hero.itemBag.getItemCount(200, false));
            Assert.Equal(1, hero.wareHouse.getItemCount(200, false));
            // Right moves to the warehouse side, and two Zs take the potion back, restoring the
            // original count.
            press(KeyCode.RightArrow);  // 到倉庫那邊, 拿回來
            press(KeyCode.Z);
            press(KeyCode.Z);
            Assert.Equal(count, hero.itemBag.getItemCount(200, false));
            Assert.Equal(0, hero.wareHouse.getItemCount(200, false));
        }
    }
}
