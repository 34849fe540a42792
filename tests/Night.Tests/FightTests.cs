using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 戰鬥: 新遊戲後主角走到 BigRat 前面連續攻擊; 每一擊依公式 (攻擊力 * 動作傷害%, 至少 1) 扣老鼠的血,
    // 打夠了老鼠死掉 (做死亡動作, 做完離開關卡), 主角得到它的經驗值而升級; 老鼠的 AI 看到主角後反擊, 主角的血也被扣.
    public class FightTests
    {
        [Fact]
        public void heroKillsBigRatAndRatHurtsHero()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            BigRat rat = null;
            foreach (StageObj so in game.stage.getObjList())
            {
                if (so is BigRat)
                    rat = (BigRat)so;
            }
            Assert.NotNull(rat);

            // 走到老鼠前面 (攻擊框碰得到它的受傷框)
            UnityLoop.KeyDown(KeyCode.RightArrow);
            StartTests.runUntil(() => hero.pos.x >= rat.pos.x - 0.9f, 300);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            UnityLoop.RunFrames(5);

            int ratMaxHP = rat.unitAttr.HP.max;
            int heroMaxHP = hero.unitAttr.HP.max;
            int level = hero.levelExp.curLevel;
            int dmg = Mathf.Max(1, (int)hero.getCurTotalATK());

            Assert.True(dmg > 1, "hero ATK " + dmg);   // 武器的攻擊力, 不是最低的 1
            StartTests.press(KeyCode.X);
            StartTests.runUntil(() => rat.unitAttr.HP.cur < ratMaxHP, 60);
            Assert.Equal(ratMaxHP - dmg, rat.unitAttr.HP.cur);

            for (int i = 0; i < 200 && !rat.unitAttr.bDead; i++)
            {
                UnityLoop.RunFrames(30);
                StartTests.press(KeyCode.X);
            }
            UnityLoop.RunFrames(10);

            Assert.Empty(UnityLoop.Errors);
            Assert.True(rat.unitAttr.bDead, "rat HP " + rat.unitAttr.HP.cur);
            Assert.Equal("死亡", rat.actSys.curAct.name);
            Assert.True(hero.levelExp.curLevel > level, "level " + hero.levelExp.curLevel);   // 老鼠的經驗值夠升級
            Assert.True(hero.unitAttr.HP.cur < heroMaxHP, "hero HP " + hero.unitAttr.HP.cur);
            // 死亡動作做完, 老鼠離開關卡
            StartTests.runUntil(() => !game.stage.getObjList().Contains(rat), 120);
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
            StartTests.runUntil(() => Mathf.Abs(rat.pos.x - x) > 1, 200);

            UnityLoop.KeyDown(KeyCode.RightArrow);
            StartTests.runUntil(() => rat.aiGraph.getCurAIWork().name == "地面追擊", 600);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            x = rat.pos.x;
            UnityLoop.KeyDown(KeyCode.LeftArrow);
            UnityLoop.RunFrames(40);
            UnityLoop.KeyUp(KeyCode.LeftArrow);
            StartTests.runUntil(() => rat.pos.x < hero.pos.x + 1.5f, 120);
            Assert.True(rat.pos.x < x - 2, "rat " + x + " -> " + rat.pos.x);
        }
    }
}
