/*
 * Drives a started game frame by frame through UnityLoop and checks how monsters behave in battle.
 * The sweep test reads every SID constant by reflection and resolves it to a Night type. Each
 * standalone StageActObj kind is spawned beside one shared hero, must act, is beaten with X until
 * it dies, and everything it added is then deleted. The other tests check a boss quake, the second
 * stage's boss bar and the ice storm's timing, and each starts its own game.
 */
using System.Collections.Generic;
using System.Reflection;
using Talribex.Geometry;
using UnityEngine;
using Xunit;
using Stage = Talribex.SideScroller.Stage;

namespace Night.Tests
{
    // 每一種登錄的怪物與頭目 (登錄表裡的 StageActObj, 主角與 NPC 以外) 一個接一個放到主角前面, 如關卡腳本開戰:
    // 牠移動或出手 (做站立以外的動作, 或射出東西), 主角貼著牠攻擊, 牠的血被扣, 打到死, 沒有例外
    public class MonsterTests
    {
        // 不自己作戰的: 別的頭目的一部分 (觸手, 蟾蜍卵, 烏鴉瓶, ToadInside 的砲台與身體), 風景的烏鴉, 每個frame補滿血的練習假人,
        // 場地在 x 150~235 的最終頭目 (FinalBoss.afterWork)
        static readonly string[] vNotAlone = { "GroundTentacle", "ToadEggs", "CrowBottle", "ToadCannon", "ToadBody", "Crow", "Dummy", "FinalBoss" };

        [Fact]
        public void everyMonsterActsIsHurtAndDies()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            int count = 0;
            // Every public field of SID is read as a static int ID, and Stage.typeMan maps it to a
            // type name in the Night namespace.
            foreach (FieldInfo fi in typeof(SID).GetFields())
            {
                int sid = (int)fi.GetValue(null);
                System.Type type = typeof(Game).Assembly.GetType("Night." + Stage.typeMan.findTypeName(sid));
                if (type == null || !typeof(StageActObj).IsAssignableFrom(type) || typeof(Hero).IsAssignableFrom(type) || typeof(Player).IsAssignableFrom(type) || typeof(NPC).IsAssignableFrom(type) || System.Array.IndexOf(vNotAlone, type.Name) >= 0)
                    continue;

                // The hero is put back at x 6 with full HP before each kind, so damage and
                // position from the last fight don't carry over.
                hero.setPos(new Point(6, 0));
                hero.unitAttr.full();
                UnityLoop.RunFrames(5);
                // This snapshot includes the hero and scenery. acts compares against its count
                // plus one for the monster, and cleanup keeps exactly these objects.
                List<StageObj> vBefore = new List<StageObj>(game.stage.getObjList());
                Point at = new Point(hero.pos.x - 3, hero.pos.y);
                StageActObj mon = (StageActObj)game.stage.createObjNextFrame(sid, at);
                count++;
                UnityLoop.RunFrames(2);
                mon.beginBattle();
                int maxHP = mon.unitAttr.HP.max;
                Assert.True(maxHP > 0 && !mon.unitAttr.bDead, type.Name + " HP " + maxHP);
                // The monster acts if it has moved more than 0.5 units as |dx|+|dy|. For example,
                // dx 0.3 and dy 0.3 give 0.6. It also acts if its act is no longer "站立", or if any
                // object beyond itself was added.
                System.Func<bool> acts = () => Mathf.Abs(mon.pos.x - at.x) + Mathf.Abs(mon.pos.y - at.y) > 0.5f || mon.actSys.curAct.name != "站立" || game.stage.getObjList().Count > vBefore.Count + 1;
                // At most 600 steps, which is ten seconds at 60 frames a second.
                for (int i = 0; i < 600 && !acts(); i++)
                    UnityLoop.Step();
                Assert.True(acts(), type.Name + " stays at " + mon.pos.x + ", " + mon.pos.y);

                // At most 100 swings of 20 frames each, so 2000 frames, before the death assert
                // fails.
                for (int i = 0; i < 100 && !mon.unitAttr.bDead; i++)
                {
                    UnityLoop.KeyDown(KeyCode.X);
                    for (int f = 0; f < 20; f++)
                    {
                        // The hero is pinned 0.5 to the monster's right and facing left on every
                        // frame, so knockback or the monster's own movement can't take it out of
                        // reach.
                        hero.setPos(new Point(mon.pos.x + 0.5f, mon.pos.y));
                        hero.bFaceRight = false;
                        UnityLoop.Step();
                        // X is released after the first frame of each swing, so every swing is a
                        // fresh key press.
                        UnityLoop.KeyUp(KeyCode.X);
                    }
                }
                Assert.True(mon.unitAttr.bDead, type.Name + " HP " + mon.unitAttr.HP.cur + "/" + maxHP);
                // Two seconds let death effects and drops run before errors collected by UnityLoop
                // are checked.
                UnityLoop.RunFrames(120);
                Assert.Empty(UnityLoop.Errors);

                // 清掉牠與牠留下的
                foreach (StageObj so in game.stage.getObjList().ToArray())
                {
                    if (!vBefore.Contains(so))
                        game.stage.delObj(so);
                }
            }
            Assert.True(count > 80, count + " kinds");
        }

        // 裂嘴獸與黑溝的地震: 頭目面向左 (出場的頭兩秒), 主角在牠左邊的地上面向牠: 主角正面受傷, 被推離頭目, 如面向右時
        [Fact]
        public void aBossQuakeHurtsTheHeroFacingItFromTheFront()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            foreach (int sid in new[] { SID.GAPING_MOUTH, SID.BLACK_DITCH })
            {
                StageActObj boss = (StageActObj)game.stage.createObjNextFrame(sid, new Point(hero.pos.x + 10, hero.pos.y));
                UnityLoop.RunFrames(2);
                // The hero stands on the boss's left, 2 units from its rect's left edge, and faces
                // right toward it.
                hero.setPos(new Point(boss.rect.left - 2, hero.pos.y));
                hero.bFaceRight = true;
                UnityLoop.Step();
                Assert.False(boss.bFaceRight);
                float x = hero.pos.x;
                // The quake is triggered directly through a "地震" notify instead of waiting for the
                // boss to choose it.
                boss.actSys.pushNotify(new AE_Notify { info = "地震" });
                UnityLoop.RunFrames(5);
                Assert.Equal("受傷/正面", hero.actSys.curAct.name);
                // A smaller x means the hero was pushed left, away from the boss.
                Assert.True(hero.pos.x < x, boss.GetType().Name + " pushed the hero to " + hero.pos.x);
                game.stage.delObj(boss);
                // The boss is removed and 60 frames pass, so the first boss's quake can't affect
                // the second.
                UnityLoop.RunFrames(60);
            }
        }

        // 第二關: 主角走進頭目前的區域, 頭目 (MineTumor) 開戰, 血條出現; 主角打到牠, 血條的血減少
        [Fact]
        public void theSecondStageBossShowsItsBarAndLosesHP()
        {
            Game game = StageObjTests.toSecondStage();
            Hero hero = game.stage.hero;
            // Two Return presses advance the stage's opening text, then the test waits up to 60
            // frames for the subtitle window and the script to end.
            StartTests.press(KeyCode.Return);
            StartTests.press(KeyCode.Return);
            StartTests.runUntil(() => !game.gameUI.movieTextWnd.bSelfShow && !game.stage.isInScript(), 60);
            MineTumor boss = (MineTumor)game.stage.getObjInName("MineTumor");
            hero.setPos(new Point(70, 0));      // 過了拉桿的閘門與怪物群之後

            UnityLoop.KeyDown(KeyCode.RightArrow);
            // The hero holds right until the boss window shows, for at most 300 frames.
            StartTests.runUntil(() => game.gameUI.bossWnd.bSelfShow, 300);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            Assert.True(boss.bBeginBattle);
            StartTests.runUntil(() => Mathf.Abs(boss.pos.x - hero.pos.x) < 1, 300);
            // Up to 20 attacks of 20 frames each, stopping as soon as the boss's HP falls below
            // max.
            for (int i = 0; i < 20 && boss.unitAttr.HP.cur == boss.unitAttr.HP.max; i++)
            {
                StartTests.press(KeyCode.X);
                UnityLoop.RunFrames(20);
            }
            Assert.True(boss.unitAttr.HP.cur < boss.unitAttr.HP.max, "boss HP " + boss.unitAttr.HP.cur);
            Assert.True(game.gameUI.bossWnd.bSelfShow);
        }

        // 冰風暴 (公主的招): 主角站在風暴裡, 風暴 1.2 秒到 4.2 秒間每 0.2 秒打他 (往上推, 冰緩); 風暴的時間每個frame都算 (冷卻中也算),
        // 所以他被打過, 而 5.3 秒後 (一frame 1/60 秒) 不再被打: 之後一秒都站在地上, 沒有冰緩
        [Fact]
        public void theIceStormStopsHittingAfterItsTime()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            // 空白的特效 prefab 加上高的傷害框, 主角被推起時仍在裡面 (遊戲以 Resources.Load(路徑) 載入)
            GameObject prefab = (GameObject)Resources.Load("Effect/Enemies/Princess/Princess_FrostTornado");
            prefab.AddComponent<BoxCollider2D>().size = new Vector2(4, 60);
            // The storm is created at the hero's feet and isn't kept; the test only watches the
            // hero's buff.
            new IceStorm(hero.pos);
            bool bHit = false;
            // 320 frames at 1/60 s is about 5.33 s, just past the 5.3 s after which hits must
            // stop.
            for (int i = 0; i < 320; i++)
            {
                UnityLoop.Step();
                bHit |= hero.buffEffectman.hasBuff(BuffEffectMan.BUFF.ICE_SLOW);
            }
            Assert.True(bHit);
            // Frames 320 to 379 are each checked, so one late hit or any frame in the air fails.
            for (int i = 0; i < 60; i++)
            {
                UnityLoop.Step();
                Assert.True(hero.bOnGroundOrObj && !hero.buffEffectman.hasBuff(BuffEffectMan.BUFF.ICE_SLOW), "frame " + (320 + i) + ", hero y " + hero.pos.y);
            }
            Assert.Empty(UnityLoop.Errors);
        }
    }
}
