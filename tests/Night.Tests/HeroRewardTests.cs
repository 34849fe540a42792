using System;
using Talribex.UnitAttrib;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 主角的防禦與獎勵: 防具的防禦值 (依裝備位置的比例) 是減傷的百分比;
    // 倒下的怪物放出靈魂, 飛到主角身上時加上牠的經驗值; 召喚出來的 (bNoExp) 不給.
    [Collection("Start")]
    public class HeroRewardTests
    {
        static void press(KeyCode key)
        {
            UnityLoop.KeyDown(key);
            UnityLoop.Step();
            UnityLoop.KeyUp(key);
            UnityLoop.Step();
        }

        static void runUntil(Func<bool> fn, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !fn(); i++)
                UnityLoop.Step();
            Assert.Empty(UnityLoop.Errors);
            Assert.True(fn());
        }

        static Game startGame()
        {
            UnityLoop.Reset();
            AssetPrefabMan.ResourceType = AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR;
            GameObject go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            go.AddComponent<Camera>();
            GameObject goFade = new GameObject("FADE_SPRITE");
            goFade.transform.SetParent(go.transform, false);
            goFade.AddComponent<SpriteRenderer>();
            go.AddComponent<MainCom2>();
            go.AddComponent<MainCom>();
            UnityLoop.Step();
            Game game = Game.theOne;
            runUntil(() => game.gameUI.mainTitleWnd.bSelfShow && game.stage.hero.itemBag != null, 300);
            press(KeyCode.Z);
            press(KeyCode.Z);
            runUntil(() => game.isModePlay(), 300);
            UnityLoop.RunFrames(10);
            return game;
        }

        static BigRat theRat(Game game)
        {
            foreach (StageObj so in game.stage.getObjList(SID.BIG_RAT))
                return (BigRat)so;
            return null;
        }

        // 新遊戲給的防具 (Resources 的道具表): 衣服 162 防禦 5, 手套 112 防禦 2 (手套位置算一半)
        [Fact]
        public void armorDefenceIsThePercentOfDamageTakenAway()
        {
            Game game = startGame();
            Hero hero = game.stage.hero;
            for (EQUIP_POS pos = EQUIP_POS.HELMET; pos < EQUIP_POS.COUNT; pos++)
                hero.equipments.unEquip(pos);
            Assert.Equal(0f, hero.getTotalDEFRate(false));

            Assert.NotNull(hero.equipments.equipID(EQUIP_POS.CLOTH, 162));
            Assert.Equal(0.05f, hero.getTotalDEFRate(false), 3);
            Assert.NotNull(hero.equipments.equipID(EQUIP_POS.GLOVES, 112));
            Assert.Equal(0.06f, hero.getTotalDEFRate(false), 3);
            Assert.Equal(hero.getTotalDEFRate(true), hero.getTotalDEFRate(), 3);
        }

        [Fact]
        public void aFallenMonsterSendsItsSoulToTheHero()
        {
            Game game = startGame();
            Hero hero = game.stage.hero;
            BigRat rat = theRat(game);
            Assert.NotNull(rat);
            Assert.True(rat.unitAttr.EXP > 0);

            LevelExp expected = new LevelExp();
            hero.levelExp.copyTo(expected);
            expected.addExp(rat.unitAttr.EXP);

            rat.unitAttr.HP.cur = 0;
            runUntil(() => hero.levelExp.curExp == expected.curExp && hero.levelExp.curLevel == expected.curLevel, 300);
        }

        [Fact]
        public void aSummonedMonsterGivesNoSoul()
        {
            Game game = startGame();
            Hero hero = game.stage.hero;
            BigRat rat = theRat(game);
            rat.bNoExp = true;
            long exp = hero.levelExp.curExp;
            int level = hero.levelExp.curLevel;

            rat.unitAttr.HP.cur = 0;
            UnityLoop.RunFrames(120);
            Assert.Empty(UnityLoop.Errors);
            Assert.True(rat.isDead());
            Assert.Equal(exp, hero.levelExp.curExp);
            Assert.Equal(level, hero.levelExp.curLevel);
        }
    }
}
