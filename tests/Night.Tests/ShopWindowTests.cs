/*
 * Drives the shop, the forge and the blacksmith's talk menu with key presses in a started game,
 * and checks money, item counts and equipment levels. The first two tests make AssetPrefabMan load
 * prefabs from the Resources directory and patch shared data: one item's price, and the weapon
 * upgrade cost table. Both are put back in finally blocks. The third walks the hero to the
 * blacksmith and goes through trade, enchant and leave in that order.
 */
using System;
using Talribex.Item;
using UnityEngine;
using Xunit;
using static Night.Tests.StartTests;

namespace Night.Tests
{
    // 商店: 確定後再確定, 付掉售價, 物品進背包; 錢不夠時買不了, 錢與背包都不動; 取消關掉商店.
    // 鐵匠的強化: 付強化表的費用, 裝備升一級; 錢不夠時不升. 鐵匠的選單: 交易賣法術與寶石, 鑲嵌用掉寶石, 離開時說一句.
    public class ShopWindowTests
    {
        /// <summary>
        /// This is the base item sold in the first test, whose price is set to 30 there.
        /// </summary>
        const int ITEM_ID = 112;




        [Fact]
        public void buyingPaysThePriceAndWithoutMoneyNothingIsBought()
        {
            AssetPrefabMan.RESOURCE_TYPE oldType = AssetPrefabMan.ResourceType;
            AssetPrefabMan.ResourceType = AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR;   // 介面的 prefab 從 Resources 讀 (替身給空白的)
            // These are declared outside try so finally can restore the price. The null check
            // there covers a failure before the item was fetched.
            int oldPrice = 0;
            ItemNight item = null;
            try
            {
                Game game = startGame();
                Hero hero = game.stage.hero;
                item = (ItemNight)ItemTable.theOne.getBaseItem(ITEM_ID);
                oldPrice = item.oriPrice;
                // With a price of 30 and 100 money, one purchase leaves 70. Later, 10 money is not
                // enough, so money and the item count stay unchanged.
                item.oriPrice = 30;
                Shop shop = new Shop();
                shop.setExtItem(new int[] { ITEM_ID });
                hero.unitAttr.money = 100;
                // The bag may already hold this item, so counts are compared with the starting
                // count.
                int count = hero.itemBag.getItemCount(ITEM_ID, false);

                ShopWnd shopWnd = game.gameUI.shopWnd;
                shopWnd.open(shop, TalkMenuWnd.MODE.NULL);
                Assert.True(shopWnd.bSelfShow);

                press(KeyCode.Z);   // 要買嗎
                press(KeyCode.Z);   // 是
                Assert.Equal(70, hero.unitAttr.money);
                Assert.Equal(count + 1, hero.itemBag.getItemCount(ITEM_ID, false));

                hero.unitAttr.money = 10;
                press(KeyCode.Z);
                press(KeyCode.Z);
                Assert.Equal(10, hero.unitAttr.money);
                Assert.Equal(count + 1, hero.itemBag.getItemCount(ITEM_ID, false));

                // The shop closes on key release, so a few frames run before the check.
                press(KeyCode.X);   // 取消: 放開按鍵後關掉
                UnityLoop.RunFrames(5);
                Assert.False(shopWnd.bSelfShow);
                Assert.Empty(UnityLoop.Errors);
            }
            finally
            {
                if (item != null)
                    item.oriPrice = oldPrice;
                AssetPrefabMan.ResourceType = oldType;
            }
        }

        [Fact]
        public void forgingPaysTheCostOfTheNextLevel()
        {
            AssetPrefabMan.RESOURCE_TYPE oldType = AssetPrefabMan.ResourceType;
            AssetPrefabMan.ResourceType = AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR;
            // vCost is the live table. The clone keeps the shipped values, and Array.Copy in
            // finally writes them back into the same array.
            int[] vCost = FormulaTable.theOne.vWeaponUpgradeCost;
            int[] vOldCost = (int[])vCost.Clone();
            try
            {
                Game game = startGame();
                Hero hero = game.stage.hero;
                // Only indices 1 and up are set to 40. Going from level 0 to 1 costs 40, so 50
                // money becomes 10.
                for (int i = 1; i < vCost.Length; i++)
                    vCost[i] = 40;
                hero.unitAttr.money = 50;
                ItemSlot sword = hero.itemBag.getItemSlotID(50);    // 背包裡的第一件裝備
                Assert.Equal(0, ((ItemExt)sword.itemExt).level);

                game.gameUI.openForgeWnd(TalkMenuWnd.MODE.NULL, null);
                press(KeyCode.Z);
                Assert.Equal(1, ((ItemExt)sword.itemExt).level);
                Assert.Equal(10, hero.unitAttr.money);

                // A second forge with 10 money against a cost of 40 changes neither the level nor
                // the money.
                press(KeyCode.Z);
                Assert.Equal(1, ((ItemExt)sword.itemExt).level);
                Assert.Equal(10, hero.unitAttr.money);

                press(KeyCode.X);
                UnityLoop.RunFrames(5);
                Assert.False(game.gameUI.forgeWnd.bSelfShow);
                Assert.Empty(UnityLoop.Errors);
            }
            finally
            {
                Array.Copy(vOldCost, vCost, vCost.Length);
                AssetPrefabMan.ResourceType = oldType;
            }
        }

        [Fact]
        public void theBlacksmithSellsTheSpellAndTheGemForEnchanting()
        {
            Game game = startGame();
            Hero hero = game.stage.hero;
            GameUI gameUI = game.gameUI;
            game.gameConfig.bTutorialEnchant = false;   // 鑲嵌教學已看過
            hero.unitAttr.money = 10;

            // 走到鐵匠 (x=11) 前面, 按上: 交易, 強化, 鑲嵌, 關閉
            UnityLoop.KeyDown(KeyCode.RightArrow);
            // The hero stops past x=9, in front of the blacksmith at x=11.
            runUntil(() => hero.pos.x > 9f, 120);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            UnityLoop.RunFrames(5);
            press(KeyCode.UpArrow);
            runUntil(() => gameUI.talkMenuWnd.bSelfShow, 60);
            // A few frames pass after each menu opens before keys are sent to it.
            UnityLoop.RunFrames(10);
            press(KeyCode.Z);
            runUntil(() => gameUI.shopWnd.bSelfShow, 60);
            // Each purchase is two Z presses, the question and then yes, as in the shop test.
            press(KeyCode.Z);           // 法術 402
            press(KeyCode.Z);
            press(KeyCode.RightArrow);  // 寶石 500
            press(KeyCode.Z);
            press(KeyCode.Z);
            Assert.Equal(1, hero.itemBag.getItemCount(402, false));
            Assert.Equal(1, hero.itemBag.getItemCount(500, false));

            press(KeyCode.X);
            runUntil(() => gameUI.talkMenuWnd.bSelfShow && !gameUI.shopWnd.bSelfShow, 60);
            UnityLoop.RunFrames(10);
            // Two Downs from trade skip forge and land on enchant, following the menu order.
            press(KeyCode.DownArrow);
            press(KeyCode.DownArrow);
            press(KeyCode.Z);           // 鑲嵌
            runUntil(() => gameUI.enchantWnd.bSelfShow, 60);
            press(KeyCode.Z);           // 第一件裝備 (劍)
            press(KeyCode.Z);           // 寶石
            press(KeyCode.Z);           // 第一種附魔
            // The gem is used up, and the sword has gained a prefix name.
            Assert.Equal(0, hero.itemBag.getItemCount(500, false));
            Assert.NotEqual("", hero.itemBag.getItemSlotID(50).getPreName());

            press(KeyCode.X);           // 回到選單
            runUntil(() => gameUI.talkMenuWnd.bSelfShow && !gameUI.enchantWnd.bSelfShow, 60);
            UnityLoop.RunFrames(10);
            // Leaving the menu closes it and opens the blacksmith's line in the subtitle window.
            press(KeyCode.X);           // 離開: 鐵匠說一句 (讀任務表的 第三章, BOSS)
            runUntil(() => gameUI.movieTextWnd.bSelfShow && !gameUI.talkMenuWnd.bSelfShow, 60);
        }
    }
}
