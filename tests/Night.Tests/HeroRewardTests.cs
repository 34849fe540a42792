/*
 * Checks three rewards of a game. Armor defence turns into a damage-reduction rate, a dead
 * monster's experience reaches the hero, and a monster flagged bNoExp gives none. Each test starts
 * a fresh game and kills the rat by setting its HP to 0 directly, then runs frames until the
 * reward arrives or should have arrived.
 */
using System;
using Talribex.UnitAttrib;
using UnityEngine;
using Xunit;
using static Night.Tests.StartTests;

namespace Night.Tests
{
    // 主角的防禦與獎勵: 防具的防禦值 (依裝備位置的比例) 是減傷的百分比;
    // 倒下的怪物放出靈魂, 飛到主角身上時加上牠的經驗值; 召喚出來的 (bNoExp) 不給.
    [Collection("Start")]
    public class HeroRewardTests
    {



        /// <summary>
        /// Returns the first object in the BIG_RAT list, or null when there is none.
        /// </summary>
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
            // Unequipping every position from HELMET up to COUNT makes the rate start at 0.
            for (EQUIP_POS pos = EQUIP_POS.HELMET; pos < EQUIP_POS.COUNT; pos++)
                hero.equipments.unEquip(pos);
            Assert.Equal(0f, hero.getTotalDEFRate(false));

            Assert.NotNull(hero.equipments.equipID(EQUIP_POS.CLOTH, 162));
            Assert.Equal(0.05f, hero.getTotalDEFRate(false), 3);
            Assert.NotNull(hero.equipments.equipID(EQUIP_POS.GLOVES, 112));
            // 0.05 from the cloth plus 0.02 at half weight for the gloves gives 0.06.
            Assert.Equal(0.06f, hero.getTotalDEFRate(false), 3);
            // The no-argument call matches the true variant.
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
            // The expected level and experience are worked out on a copy, so the hero's own
            // LevelExp is not changed.
            hero.levelExp.copyTo(expected);
            expected.addExp(rat.unitAttr.EXP);

            // Setting HP to 0 kills the rat without a fight. The soul then has up to 300 frames to
            // reach the hero.
            rat.unitAttr.HP.cur = 0;
            runUntil(() => hero.levelExp.curExp == expected.curExp && hero.levelExp.curLevel == expected.curLevel, 300);
        }

        // 經驗值表到 10 級 (共 15500): 一次拿到 20000 也只升到最後一級
        [Fact]
        public void experiencePastTheTableStopsAtItsLastLevel()
        {
            Game game = startGame();
            Hero hero = game.stage.hero;
            hero.addExp(20000);
            // 20000 is more than the table holds, so the level stops at maxLevel.
            Assert.Equal(LevelExp.expTable.maxLevel, hero.levelExp.curLevel);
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
            // 120 frames give a soul time to arrive if one were sent; none does, so experience and
            // level stay the same.
            UnityLoop.RunFrames(120);
            Assert.Empty(UnityLoop.Errors);
            Assert.True(rat.isDead());
            Assert.Equal(exp, hero.levelExp.curExp);
            Assert.Equal(level, hero.levelExp.curLevel);
        }
    }
}
