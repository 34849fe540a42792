/*
 * Plays through the two shipped stages with simulated keys to check stage objects. toSecondStage
 * walks the hero through FT00reD's door. walkTo, attack and closeDialog are the move, hit and
 * dismiss steps the tests chain together. The tests cover door travel both ways, the lever and its
 * gate, the floor switch, breakables, the brick wall, spikes, the stage script's branch on a
 * second visit, and the monster wave. The last test checks that a layer component's state survives
 * a save and load. Many position checks allow about one unit of slack.
 */
using System;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 關卡物件 (出貨的兩關, gen_resources.py 的 STAGE_OBJS): FT00reD 的門通到 FT01reD; 那裡左邊是尖刺與火牆,
    // 右邊依序是壺, 木桶, 磚牆, 拉桿與它的閘門, 地板開關, 啟動怪物群的戰鬥區. 都只用按鍵走, 打, 按上.
    public class StageObjTests
    {
        static void press(KeyCode key) { StartTests.press(key); }

        // 按住方向鍵走到過了 x, 或被擋住 (最多 frames 個frame); 放開後停下
        static void walkTo(Hero hero, float x, int frames)
        {
            // The direction is fixed from the starting position. The loop stops once the hero
            // passes x or the frame budget runs out, so a blocked hero ends short of x, which the
            // wall checks rely on.
            bool bRight = x > hero.pos.x;
            KeyCode key = bRight ? KeyCode.RightArrow : KeyCode.LeftArrow;
            UnityLoop.KeyDown(key);
            for (int i = 0; i < frames && (bRight ? hero.pos.x < x : hero.pos.x > x); i++)
                UnityLoop.Step();
            UnityLoop.KeyUp(key);
            // Fifteen frames after release let the hero come to rest before anything is measured.
            UnityLoop.RunFrames(15);
        }

        // 打一下, 等攻擊動作做完 (做完前按的方向鍵不會走)
        static void attack()
        {
            press(KeyCode.X);
            UnityLoop.RunFrames(20);
        }

        static T find<T>(Game game, string name) where T : class
        {
            // as returns null when no object has that name or it is not a T.
            return game.stage.getObjInName(name) as T;
        }

        // 從開始走到 FT00reD 的門 門A (x=22), 按上進到 FT01reD, 站在連結的門 門B (x=8); 第一次進來的對話出現
        internal static Game toSecondStage()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            UnityLoop.KeyDown(KeyCode.RightArrow);
            // The hero stops just past x=21.5, in front of the door at x=22.
            StartTests.runUntil(() => hero.pos.x > 21.5f, 300);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            UnityLoop.RunFrames(5);
            press(KeyCode.UpArrow);
            // The wait ends only after the stage ID has changed and the enter-world transition has
            // finished.
            StartTests.runUntil(() => game.stage.baseData.stageID == "FT01reD" && !game.isInEnterWorld(), 180);
            Assert.True(game.gameUI.movieTextWnd.bSelfShow);
            Assert.True(Math.Abs(hero.pos.x - 8) < 1, "hero x " + hero.pos.x);
            return game;
        }

        // 讀完對話 (還在一字一字出現時先顯示全句, 再一次關掉); 確定鍵用 Return (Z 也是跳躍)
        static void closeDialog(Game game)
        {
            // At most two Returns are sent: the first shows the whole line if it is still typing,
            // and the second closes it. The loop stops early once the window has closed.
            for (int i = 0; i < 2 && game.gameUI.movieTextWnd.bSelfShow; i++)
                press(KeyCode.Return);
            StartTests.runUntil(() => !game.gameUI.movieTextWnd.bSelfShow && !game.stage.isInScript(), 60);
        }

        [Fact]
        public void theDoorsLeadToTheSecondStageAndBack()
        {
            Game game = toSecondStage();
            closeDialog(game);
            // The hero is still on door B after the dialog, so Up takes him back.
            press(KeyCode.UpArrow);
            StartTests.runUntil(() => game.stage.baseData.stageID == "FT00reD" && !game.isInEnterWorld(), 180);
            Assert.True(Math.Abs(game.stage.hero.pos.x - 22) < 1, "hero x " + game.stage.hero.pos.x);

            // 回來後朝左站在門前: 按一次上只進門, 不會也跟學者說話
            walkTo(game.stage.hero, 20.2f, 60);
            Night.StageObj scholar = find<Night.StageObj>(game, "學者");
            press(KeyCode.UpArrow);
            // Right after the press, the scholar's script is not running; the press only opens the
            // door.
            Assert.False(scholar.scriptVM.isInScript());
            StartTests.runUntil(() => game.stage.baseData.stageID == "FT01reD" && !game.isInEnterWorld(), 180);
        }

        // 打拉桿前閘門擋住主角; 打了拉桿閘門升起, 主角走得過去. 地板開關只在主角站在上面時打開
        [Fact]
        public void theLeverOpensItsGateAndTheFloorSwitchIsOnWhileStoodOn()
        {
            Game game = toSecondStage();
            closeDialog(game);
            Hero hero = game.stage.hero;
            // The brick wall at x=17 must be broken before the hero can reach the gate.
            walkTo(hero, 17, 200);
            attack();                           // 磚牆 (x=17)
            walkTo(hero, 26, 200);
            Talribex.SideScroller.StageObj gate = find<Talribex.SideScroller.StageObj>(game, "閘門");
            // Walking toward x=26, the closed gate stops the hero before x=24.5.
            Assert.True(hero.pos.x < 24.5f, "hero x " + hero.pos.x);

            SwitchLever lever = find<SwitchLever>(game, "拉桿");
            Assert.False(lever.bOn);
            // The hit lands on the lever from where the hero stands at the gate.
            attack();
            Assert.True(lever.bOn);
            // The gate must rise to y=4 or above within 90 frames.
            StartTests.runUntil(() => gate.pos.y >= 4, 90);

            SwitchGround sw = find<SwitchGround>(game, "地板開關");
            UnityLoop.KeyDown(KeyCode.RightArrow);
            // While right is held, the switch turns on as the hero steps on it and off again once
            // he walks past.
            StartTests.runUntil(() => sw.bOn, 60);
            StartTests.runUntil(() => !sw.bOn, 60);
            UnityLoop.KeyUp(KeyCode.RightArrow);
        }

        // 壺被打破掉出藥水, 主角走過去撿到; 磚牆擋住主角, 被他的武器打破後走得過去.
        // 門的左邊: 尖刺扣血 (沒有例外), 火牆擋住主角
        [Fact]
        public void breakablesBreakAndDropWallsStopTheHeroSpikesHurt()
        {
            Game game = toSecondStage();
            closeDialog(game);
            Hero hero = game.stage.hero;
            int potions = hero.itemBag.getItemCount(200, false);
            // The hero stops at x=9.6, in front of the pot at x=11, so the hit reaches it.
            walkTo(hero, 9.6f, 100);            // 壺 (x=11) 前
            attack();
            Assert.True(find<BreakableB>(game, "壺").bOpen);
            // Walking onto the pot's spot picks up the dropped potion, raising the count by one.
            walkTo(hero, 11.5f, 100);
            StartTests.runUntil(() => hero.itemBag.getItemCount(200, false) == potions + 1, 120);

            BrickWall wall = find<BrickWall>(game, "磚牆");
            walkTo(hero, 19, 200);
            // An unbroken wall holds the hero more than one unit short of its x.
            Assert.True(hero.pos.x < wall.pos.x - 1, "hero x " + hero.pos.x);
            attack();
            Assert.True(wall.bBreak);
            walkTo(hero, 19, 200);
            Assert.True(hero.pos.x > wall.pos.x + 1, "hero x " + hero.pos.x);

            // Full HP makes any spike damage show as a drop.
            hero.unitAttr.HP.cur = hero.unitAttr.HP.max;
            int hp = hero.unitAttr.HP.cur;
            // The hero walks left toward x=0 for up to 400 frames. Spikes lower his HP, and the
            // fire wall stops him beyond x=3.
            walkTo(hero, 0, 400);
            Assert.Empty(UnityLoop.Errors);
            Assert.True(hero.unitAttr.HP.cur < hp, "hero HP " + hero.unitAttr.HP.cur);
            Assert.True(hero.pos.x > 3, "hero x " + hero.pos.x);
        }

        // 關卡腳本的 進入場景: 第一次進 FT01reD 說 "FT01reD第一次" 並設 第一次 = no; 再進來條件走另一支, 說 "FT01reD又來了".
        // 戰鬥區的 進入 啟動怪物群 (怪物配置.tsv 第 2 列): 兩隻老鼠出現, 追來與主角對打
        [Fact]
        public void theStageScriptPicksItsBranchAndTheAreaStartsAMonsterWave()
        {
            Game game = toSecondStage();
            Hero hero = game.stage.hero;
            MovieTextWnd movieText = game.gameUI.movieTextWnd;
            // The first visit's line shows the first branch of the stage's enter-stage event ran.
            StartTests.runUntil(() => movieText.curStepText == DialogWnd.dialogTable.find("FT01reD第一次").vCell[0].infoText, 120);
            closeDialog(game);
            // Up on door B returns to FT00reD. Up again on door A comes back, and the second visit
            // takes the other branch.
            press(KeyCode.UpArrow);
            StartTests.runUntil(() => game.stage.baseData.stageID == "FT00reD" && !game.isInEnterWorld(), 180);
            press(KeyCode.UpArrow);
            StartTests.runUntil(() => game.stage.baseData.stageID == "FT01reD" && !game.isInEnterWorld(), 180);
            StartTests.runUntil(() => movieText.curStepText == DialogWnd.dialogTable.find("FT01reD又來了").vCell[0].infoText, 120);
            closeDialog(game);

            walkTo(hero, 17, 200);
            attack();                           // 磚牆
            walkTo(hero, 26, 200);
            attack();                           // 拉桿
            // Forty frames give the gate time to rise after the lever is hit.
            UnityLoop.RunFrames(40);
            walkTo(hero, 40, 200);              // 走進戰鬥區 (x=38~42)
            // Entering the battle area must bring exactly two rats.
            StartTests.runUntil(() => game.stage.getObjList(SID.BIG_RAT).Count == 2, 300);
            BigRat rat = (BigRat)game.stage.getObjList(SID.BIG_RAT)[0];
            // The wait lasts until the first rat is within 0.9 of the hero. Up to 10 attacks are
            // tried until its HP drops.
            StartTests.runUntil(() => Math.Abs(rat.pos.x - hero.pos.x) < 0.9f, 300);
            int ratHP = rat.unitAttr.HP.cur;
            for (int i = 0; i < 10 && rat.unitAttr.HP.cur == ratHP; i++)
                attack();
            Assert.True(rat.unitAttr.HP.cur < ratHP, "rat HP " + rat.unitAttr.HP.cur);
        }

        // 關卡層的元件 (由 prefab 來, 這裡由測試放) 的狀態與存檔一起寫讀: 用鑰匙 (藥水) 打開的拉桿,
        // 換成新的一個 (如重新進關) 後讀檔, 不用再給鑰匙
        [Fact]
        public void layerComponentsAreSavedAndLoadedWithTheSlot()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            // The lever is a plain GameObject component, not a stage object. Its state is found
            // again through uniqueName.
            AniLever lever = new GameObject("lever").AddComponent<AniLever>();
            lever.uniqueName = "FT00reD.拉桿";
            lever.keyItemID = 200;
            // One frame lets the new component run its startup, where it takes one potion (item
            // 200) as its key.
            UnityLoop.RunFrames(1);
            int potions = hero.itemBag.getItemCount(200, false);
            Assert.True(lever.isKeyReady());
            Assert.Equal(potions - 1, hero.itemBag.getItemCount(200, false));
            game.writeSlotGame("stage_obj_test.sav");

            // The first lever is destroyed, and a new one with the same uniqueName stands in for
            // re-entering the stage.
            UnityEngine.Object.Destroy(lever.gameObject);
            AniLever again = new GameObject("lever").AddComponent<AniLever>();
            again.uniqueName = lever.uniqueName;
            again.keyItemID = 200;
            UnityLoop.RunFrames(1);
            Assert.True(game.loadSlotGame("stage_obj_test.sav"));
            // The slot file is written under persistentDataPath, so it is deleted from there.
            System.IO.File.Delete(System.IO.Path.Combine(Application.persistentDataPath, "stage_obj_test.sav"));
            // The reloaded lever is ready, and the potion count is still one below the start, so
            // no second key was taken.
            Assert.True(again.isKeyReady());
            Assert.Equal(potions - 1, hero.itemBag.getItemCount(200, false));
        }
    }
}
