/*
 * Runs whole games frame by frame through UnityLoop with simulated keys and checks combat results
 * on the single BigRat of the start stage. Each test starts a fresh game with
 * StartTests.startGame, finds the rat by scanning the stage objects, and usually walks the hero
 * right until it stands close to the rat. It then checks damage formulas, burn and poison ticks,
 * crits, knock-back, the rat's AI state, death, experience gain and removal from the stage. Each
 * wait goes through runUntil with a frame limit, so a result that never happens ends the wait
 * instead of looping forever.
 */
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 戰鬥: 新遊戲後主角走到 BigRat 前面連續攻擊; 每一擊依公式 (攻擊力 * 動作傷害% * 抗性, 至少 1) 扣老鼠的血,
    // 打夠了老鼠死掉 (做死亡動作, 做完離開關卡), 主角得到它的經驗值而升級; 老鼠的 AI 看到主角後反擊, 主角的血也被扣.
    public class FightTests
    {
        [Fact]
        public void heroKillsBigRatAndRatHurtsHero()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            BigRat rat = null;
            // The scan keeps the last BigRat it meets; if there is none, rat stays null and the
            // assert below reports it.
            foreach (StageObj so in game.stage.getObjList())
            {
                if (so is BigRat)
                    rat = (BigRat)so;
            }
            Assert.NotNull(rat);

            // 走到老鼠前面 (攻擊框碰得到它的受傷框)
            UnityLoop.KeyDown(KeyCode.RightArrow);
            // The hero walks right until it is 0.9 short of the rat's x, which assumes the hero
            // starts to the rat's left. The walk is capped at 300 frames.
            StartTests.runUntil(() => hero.pos.x >= rat.pos.x - 0.9f, 300);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            // These few frames let the walk come to rest before HP and stats are read.
            UnityLoop.RunFrames(5);

            int ratMaxHP = rat.unitAttr.HP.max;
            int heroMaxHP = hero.unitAttr.HP.max;
            int level = hero.levelExp.curLevel;
            // 武器的攻擊力, 不是最低的 1; 老鼠對武器的屬性 (火) 有抗性
            int dmg = (int)(hero.getCurTotalATK() * rat.getResistDmgRate(hero.getCurWeaponElement()));

            // Requiring more than 1 makes sure the exact-HP check below is not met just by the
            // minimum damage of 1.
            Assert.True(dmg > 1, "hero dmg " + dmg);
            StartTests.press(KeyCode.X);
            StartTests.runUntil(() => rat.unitAttr.HP.cur < ratMaxHP, 60);
            // Only this first hit is compared exactly, because it is measured right after the
            // drop, before any burn tick.
            Assert.Equal(ratMaxHP - dmg, rat.unitAttr.HP.cur);

            // Each round waits 30 frames and presses X again, for at most 200 rounds. The loop
            // stops as soon as the rat is dead.
            for (int i = 0; i < 200 && !rat.unitAttr.bDead; i++)
            {
                UnityLoop.RunFrames(30);
                StartTests.press(KeyCode.X);
            }
            UnityLoop.RunFrames(10);

            Assert.Empty(UnityLoop.Errors);
            Assert.True(rat.unitAttr.bDead, "rat HP " + rat.unitAttr.HP.cur);
            // The dying rat plays the act named "死亡".
            Assert.Equal("死亡", rat.actSys.curAct.name);
            Assert.True(hero.levelExp.curLevel > level, "level " + hero.levelExp.curLevel);   // 老鼠的經驗值夠升級
            Assert.True(hero.unitAttr.HP.cur < heroMaxHP, "hero HP " + hero.unitAttr.HP.cur);
            // 死亡動作做完, 老鼠離開關卡
            StartTests.runUntil(() => !game.stage.getObjList().Contains(rat), 120);
        }

        /// <summary>
        /// Does the same scan and walk as the first test, but returns right after releasing the
        /// key, without settle frames.
        /// </summary>
        static BigRat walkToRat(Game game)
        {
            Hero hero = game.stage.hero;
            BigRat rat = null;
            foreach (StageObj so in game.stage.getObjList())
            {
                if (so is BigRat)
                    rat = (BigRat)so;
            }
            UnityLoop.KeyDown(KeyCode.RightArrow);
            StartTests.runUntil(() => hero.pos.x >= rat.pos.x - 0.9f, 300);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            return rat;
        }

        // 傷害規則: 武器 (天網) 的屬性火在老鼠身上燒 (燃燒每跳扣血), 老鼠的火抗性減半傷害,
        // 主角的爆擊率 50% (規則表) 每兩擊一次爆擊, 爆擊傷害% (規則表) 乘上去
        [Fact]
        public void weaponElementCriticalAndResistFollowTheFormula()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            BigRat rat = walkToRat(game);
            // The resist is read for fire because the next assert proves the equipped weapon is
            // fire.
            float resist = rat.getResistDmgRate(ItemNight.ELEMENT.FIRE);
            int atk = (int)hero.getCurTotalATK();
            Assert.Equal(ItemNight.ELEMENT.FIRE, hero.getCurWeaponElement());
            Assert.True(resist < 1, "resist " + resist);

            int hp = rat.unitAttr.HP.cur;
            StartTests.press(KeyCode.X);
            StartTests.runUntil(() => rat.unitAttr.HP.cur < hp, 60);
            // Unlike the first test, atk is truncated before it is multiplied: for example, atk 20
            // and resist 0.5 take 10 off.
            Assert.Equal(hp - (int)(atk * resist), rat.unitAttr.HP.cur);
            Assert.True(rat.buffEffectman.hasBuff(BuffEffectMan.BUFF.BURN));

            // 燃燒: 沒有再打, 每跳扣血
            hp = rat.unitAttr.HP.cur;
            StartTests.runUntil(() => rat.unitAttr.HP.cur < hp, 30);
            // The second wait needs a further drop with no new attack, so burn must tick at least
            // twice.
            StartTests.runUntil(() => rat.unitAttr.HP.cur < hp - 1, 30);

            // 第二擊 (燃燒每跳只扣 1)
            int drop = 0;
            // X goes down every 30 frames, and the HP drop is measured over a single frame. A burn
            // tick removes only 1, so the loop ends on the first frame that removes more, which is
            // the next hit. The loop is capped at 300 frames.
            for (int i = 0; i < 300 && drop <= 1; i++)
            {
                if (i % 30 == 0)
                    UnityLoop.KeyDown(KeyCode.X);
                hp = rat.unitAttr.HP.cur;
                UnityLoop.Step();
                UnityLoop.KeyUp(KeyCode.X);
                drop = hp - rat.unitAttr.HP.cur;
            }
            // The second hit is expected to crit: atk times the crit damage percent divided by
            // 100, times resist. For example, 20 * 150 / 100 * 0.5 = 15.
            Assert.Equal((int)(atk * hero.getCriticalDmgRate() / 100 * resist), drop);
            Assert.Empty(UnityLoop.Errors);
        }

        // 老鼠打中主角: 主角做受傷動作, 被推離老鼠
        [Fact]
        public void ratsHitPlaysTheHurtActAndPushesTheHeroBack()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            BigRat rat = walkToRat(game);
            int hp = hero.unitAttr.HP.cur;
            // No key is pressed here; the hero just waits, up to 600 frames, for the rat's AI to
            // land a hit.
            StartTests.runUntil(() => hero.unitAttr.HP.cur < hp, 600);
            Assert.StartsWith("受傷/", hero.actSys.curAct.name);
            float dist = Mathf.Abs(hero.pos.x - rat.pos.x);
            UnityLoop.RunFrames(20);
            // Knock-back must widen the gap by more than 0.2 within 20 frames.
            Assert.True(Mathf.Abs(hero.pos.x - rat.pos.x) > dist + 0.2f, "hero " + hero.pos.x + " rat " + rat.pos.x);
        }

        // 中毒: 法術毒傷與累積毒傷一樣大時, 每跳仍扣血
        [Fact]
        public void poisonHurtsWhenSpellAndAccumulatedDamageAreEqual()
        {
            Game game = StartTests.startGame();
            BigRat rat = null;
            foreach (StageObj so in game.stage.getObjList())
            {
                if (so is BigRat)
                    rat = (BigRat)so;
            }
            // The spell poison damage is worked out for strength 4. Feeding that same number as
            // accumulated poison creates the equal case this test is about.
            int spellDmg = (int)ItemSpell.calcElementResistFloat(rat, 4, ItemNight.ELEMENT.POISON);
            Assert.True(spellDmg > 0, "spell dmg " + spellDmg);
            rat.buffEffectman.addSpellPoison(rat, 4);
            rat.buffEffectman.addAccuPoison(rat, spellDmg, 0);
            int hp = rat.unitAttr.HP.cur;
            // This wait is the test's only check: HP must fall within 60 frames.
            StartTests.runUntil(() => rat.unitAttr.HP.cur < hp, 60);
        }

        // 特效的受傷框: 只有方框、沒有多邊形的子物件, 在它的時間內每個 frame 都不出錯
        [Fact]
        public void aHurtBoxWithoutAPolygonKeepsTheFramesRunning()
        {
            StartTests.startGame();
            GameObject go = new GameObject("effect");
            // The hierarchy is effect → "HurtBox" → a child named "0-600" that holds only a
            // BoxCollider2D.
            GameObject goHurt = new GameObject("HurtBox");
            goHurt.transform.parent = go.transform;
            GameObject goBox = new GameObject("0-600");
            goBox.transform.parent = goHurt.transform;
            goBox.AddComponent<BoxCollider2D>();
            // HurtPolygonTimeCom is added last, after the child objects exist.
            go.AddComponent<HurtPolygonTimeCom>();
            UnityLoop.RunFrames(5);
            // The pass condition is simply that no errors were logged while those frames ran.
            Assert.Empty(UnityLoop.Errors);
        }

        // 老鼠沒看到主角時來回巡邏; 看到後追向主角
        [Fact]
        public void ratPatrolsAndChasesTheHero()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            BigRat rat = null;
            foreach (StageObj so in game.stage.getObjList())
            {
                if (so is BigRat)
                    rat = (BigRat)so;
            }
            float x = rat.pos.x;
            // With no input, patrolling must carry the rat more than 1 unit from its start within
            // 200 frames.
            StartTests.runUntil(() => Mathf.Abs(rat.pos.x - x) > 1, 200);

            UnityLoop.KeyDown(KeyCode.RightArrow);
            // Walking toward the rat continues until its current AI work is named "地面追擊".
            StartTests.runUntil(() => rat.aiGraph.getCurAIWork().name == "地面追擊", 600);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            x = rat.pos.x;
            UnityLoop.KeyDown(KeyCode.LeftArrow);
            UnityLoop.RunFrames(40);
            UnityLoop.KeyUp(KeyCode.LeftArrow);
            StartTests.runUntil(() => rat.pos.x < hero.pos.x + 1.5f, 120);
            // After the hero retreats left for 40 frames, the chasing rat must come within 1.5 of
            // it and must have moved more than 2 units left.
            Assert.True(rat.pos.x < x - 2, "rat " + x + " -> " + rat.pos.x);
        }
    }
}
