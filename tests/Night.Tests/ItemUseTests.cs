/*
 * xUnit tests drive a full game through UnityLoop and the StartTests helpers (startGame, runUntil,
 * press). They press V to use the focused quick item and check HP, MP, money and bag counts.
 * FormulaTable.theOne and Hero.vMonsterID are shared static state, so each test that edits them
 * restores them in finally.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Night.Tests.StartTests;

namespace Night.Tests
{
    // 使用道具: 快捷物品的藥水回復 HP 並用掉一瓶 (心法等級決定回復多少); 法術道具施法時付 MP 並有效果;
    // 主角撿起碰到的道具盒. 藥水 200, 法術 402, 金錢 9999 與主角的 "物品/使用" 動作都來自資料 (Assets/Resources).
    public class ItemUseTests
    {
        /// <summary>
        /// Holds V for two frames; the MP check below allows for regeneration over those frames.
        /// </summary>
        static void pressUseItem()
        {
            UnityLoop.KeyDown(KeyCode.V);
            UnityLoop.RunFrames(2);
            UnityLoop.KeyUp(KeyCode.V);
        }

        // 新遊戲給的 7 瓶藥水放在快捷物品; 受傷後按使用鍵, 主角做使用的動作, 回復 HP, 少一瓶;
        // 學了心法 14 的等級後, 一瓶回復得更多
        [Fact]
        public void aPotionFromTheQuickItemRestoresHPAndIsUsedUp()
        {
            // The table is shared across tests, so it is restored in finally.
            float[] oldMisc14 = FormulaTable.theOne.vMisc14;
            try
            {
                Game game = startGame();
                Hero hero = game.stage.hero;
                Assert.Equal(7, hero.itemBag.getItemCount(Hero.ITEM_ID_HEAL_POTION, false));
                hero.itemBag.setQuickItem(0, Hero.ITEM_ID_HEAL_POTION);
                hero.itemBag.curFocusQuickItemOffset = 0;

                hero.unitAttr.HP.cur = 10;
                // Expected heal uses the same rate the hero applies, truncated to int.
                int heal = (int)(hero.unitAttr.HP.max * hero.getTotalPotionHealRate(hero.curWeaponOffset, hero.equipments));
                Assert.True(heal > 0);
                pressUseItem();
                runUntil(() => hero.itemBag.getItemCount(Hero.ITEM_ID_HEAL_POTION, false) == 6, 60);
                Assert.Equal(10 + heal, hero.unitAttr.HP.cur);
                // Waits for 站立 so the second press starts a fresh use.
                runUntil(() => hero.actSys.curAct.name == "站立", 60);

                // 心法 14 升一級: 表格的第 1 格
                FormulaTable.theOne.vMisc14 = new float[] { 0.2f, 0.5f, 0.6f, 0.7f };
                hero.unitAttr.HP.cur = 10;
                hero.skillTree.getSkill(SkillTree.GROUP.MISC, 14).upgrade();
                pressUseItem();
                runUntil(() => hero.itemBag.getItemCount(Hero.ITEM_ID_HEAL_POTION, false) == 5, 60);
                Assert.Equal(10 + hero.unitAttr.HP.max / 2, hero.unitAttr.HP.cur);
            }
            finally
            {
                FormulaTable.theOne.vMisc14 = oldMisc14;
            }
        }

        // 法術記著第一個主角 (ItemSpell.hero, 遊戲裡只有一個); 每個測試開新遊戲有新的主角, 開始前先忘掉舊的
        abstract class ForgetSpellHero : ItemSpell
        {
            /// <summary>
            /// Never instantiated; the subclass only reaches ItemSpell's static hero so it can be
            /// reset.
            /// </summary>
            ForgetSpellHero() : base(0) { }

            public static void forget()
            {
                hero = null;
            }
        }

        // 法術 402 (魅惑) 放在快捷物品; 走到大老鼠前按使用鍵: 立刻施法, 付奧術表的 MP, 前方的老鼠被魅惑;
        // MP 不夠時再按不施法
        [Fact]
        public void aSpellCastCostsItsMPAndCharmsTheMonsterInFront()
        {
            int[] vOldMonsterID = Hero.vMonsterID;
            try
            {
                // 關卡裡唯一的怪物大老鼠不在主角的怪物表 (法術的目標) 裡: 測試時把它加進去
                Hero.vMonsterID = new List<int>(vOldMonsterID) { SID.BIG_RAT }.ToArray();
                ForgetSpellHero.forget();
                Game game = startGame();
                Hero hero = game.stage.hero;
                BigRat rat = (BigRat)game.stage.getObjList().Find(so => so is BigRat);
                hero.addItem(402);
                hero.itemBag.setQuickItem(0, 402);
                hero.itemBag.curFocusQuickItemOffset = 0;

                UnityLoop.KeyDown(KeyCode.RightArrow);
                // Walks right for up to 200 frames, until within 4 units of the rat.
                runUntil(() => rat.pos.x - hero.pos.x < 4, 200);
                UnityLoop.KeyUp(KeyCode.RightArrow);
                runUntil(() => hero.actSys.curAct.name == "站立", 30);
                Assert.True(hero.bFaceRight);
                Assert.False(rat.aiGraph.isInCharm());

                int cost = FormulaTable.theOne.spell402_CostMP;
                Assert.True(cost > 0);
                int mp = hero.unitAttr.MP.cur;
                pressUseItem();
                // The range allows up to 2 MP of regeneration during the two pressed frames.
                Assert.InRange(hero.unitAttr.MP.cur, mp - cost, mp - cost + 2);    // 這兩幀的 MP 回復
                Assert.True(rat.aiGraph.isInCharm());

                // MP 不夠時不施法
                hero.unitAttr.MP.cur = cost - 1;
                pressUseItem();
                Assert.True(hero.unitAttr.MP.cur >= cost - 1);
                Assert.Empty(UnityLoop.Errors);
            }
            finally
            {
                Hero.vMonsterID = vOldMonsterID;
            }
        }

        // 法術 405, 407, 420 施法時也付各自的 MP (405 的表格是 0, 測試時給它 10); 420 的冷卻是它自己的表格值
        [Fact]
        public void everySpellPaysItsMPAndTakesItsOwnCooldown()
        {
            int[] vOld405CostMP = FormulaTable.theOne.vSpell405_CostMP;
            try
            {
                ForgetSpellHero.forget();
                Hero hero = startGame().stage.hero;
                // 405's table is 0; a cost of 10 makes the payment visible.
                FormulaTable.theOne.vSpell405_CostMP = new[] { 10, 10, 10 };
                foreach (int id in new[] { 405, 407, 420 })
                {
                    ItemSpell spell = ItemSpellMan.theOne.getSpell(id);
                    Assert.True(spell.getCostMP() > 0);
                    hero.unitAttr.MP.cur = hero.unitAttr.MP.max;
                    int mp = hero.unitAttr.MP.cur;
                    // Ends the cooldown so restart is not refused because of an earlier cast.
                    spell.cooldown.setEnd();
                    Assert.True(spell.restart(new Talribex.Item.ItemSlot()), id.ToString());
                    Assert.Equal(mp - spell.getCostMP(), hero.unitAttr.MP.cur);
                }
                UnityLoop.Step();
                // After one step, 420's max cooldown equals its table value divided by the hero's
                // cooldown regen rate.
                Assert.Equal(FormulaTable.theOne.spell420_CoolDown / hero._getTotalSpellCooldownRegenRate(), ItemSpellMan.theOne.getSpell(420).cooldown.max);
            }
            finally
            {
                FormulaTable.theOne.vSpell405_CostMP = vOld405CostMP;
            }
        }

        // 大老鼠倒下, 掉出金錢的道具盒; 主角走過去碰到就撿起, 錢加上掉的數目, 盒子消失.
        // 關卡裡的寶箱 (放著道具 112) 要站在上面按上才打開, 道具進背包
        [Fact]
        public void theHeroPicksUpTheItemBoxesItTouches()
        {
            Game game = startGame();
            Hero hero = game.stage.hero;
            BigRat rat = (BigRat)game.stage.getObjList().Find(so => so is BigRat);
            int money = hero.unitAttr.money;
            // Expected drop is the rat's money times the hero's drop rate, truncated to int.
            int drop = (int)(rat.unitAttr.money * hero.getTotalDropMoneyRate());
            Assert.True(drop > 0);

            // HP 0 kills the rat; up to 120 frames are allowed for the money box to appear.
            rat.unitAttr.HP.cur = 0;
            runUntil(() => findBox(game, StageActObj.MONEY_ITEM_ID) != null, 120);
            ItemBox moneyBox = findBox(game, StageActObj.MONEY_ITEM_ID);
            Assert.Equal(ItemBox.SUB.DROP_ITEM, moneyBox.sub);

            UnityLoop.KeyDown(KeyCode.RightArrow);
            runUntil(() => hero.unitAttr.money != money, 300);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            Assert.Equal(money + drop, hero.unitAttr.money);
            Assert.True(moneyBox.isOpened());
            UnityLoop.RunFrames(3);
            // An opened box must leave the stage within 3 frames.
            Assert.DoesNotContain(moneyBox, game.stage.getObjList());

            ItemBox chest = (ItemBox)game.stage.createObj(SID.ITEM_BOX);
            // A chest placed 3 units left must not open on touch, only when UP is pressed.
            chest.setTreasureBox(112);
            chest.setPos(new Talribex.Geometry.Point(hero.pos.x - 3, hero.pos.y));
            int count = hero.itemBag.getItemCount(112, false);
            UnityLoop.KeyDown(KeyCode.LeftArrow);
            runUntil(() => chest.rect.isOverlap(hero.rect), 100);
            UnityLoop.KeyUp(KeyCode.LeftArrow);
            UnityLoop.RunFrames(10);
            Assert.False(chest.isOpened());
            press(KeyCode.UpArrow);
            Assert.True(chest.isOpened());
            Assert.Equal(count + 1, hero.itemBag.getItemCount(112, false));
            Assert.Empty(UnityLoop.Errors);
        }

        static ItemBox findBox(Game game, int itemID)
        {
            // Returns the first ItemBox whose slot holds the given item ID, or null when there is
            // none.
            return (ItemBox)game.stage.getObjList().Find(so => so is ItemBox && ((ItemBox)so).itemSlot.baseItem != null && ((ItemBox)so).itemSlot.baseItem.ID == itemID);
        }
    }
}
