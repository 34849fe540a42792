using Talribex.Item;
using Talribex.Text;
using UnityEngine;
using Xunit;
using static Night.Tests.StartTests;

namespace Night.Tests
{
    // 語言: 系統的遊戲設定裡換語言, 對話表跟著重讀, 撿到物品的提示與裝備的屬性用新語言的文字
    public class LanguageTests
    {
        [Fact]
        public void languageSwitchInTheGameSetupTurnsDialogsItemNamesAndAttributes()
        {
            Game game = startGame();
            GameUI gameUI = game.gameUI;
            ItemSlot arrow = game.stage.hero.itemBag.getItemSlotID(20);
            ItemNight gloves = (ItemNight)ItemTable.theOne.getBaseItem(112);
            gameUI.openSideMenuWnd();
            press(KeyCode.UpArrow);     // 系統
            press(KeyCode.Z);
            runUntil(() => gameUI.systemWnd.bSelfShow, 60);
            press(KeyCode.Z);           // 遊戲設定, 焦點在語言
            for (int i = 0; i < 8 && game.gameConfig.language != Language.TRAD_CHINESE; i++)
                press(KeyCode.LeftArrow);
            Assert.Equal(Language.TRAD_CHINESE, game.gameConfig.language);
            gameUI.pickItemListWnd.addPickItemInfo(arrow);
            Assert.StartsWith("箭 x", gameUI.pickItemListWnd.vInfo[gameUI.pickItemListWnd.vInfo.Count - 1].text);
            Assert.StartsWith("防禦 +", gloves.getAllAttrInfo(0));
            Assert.Equal("光芒守護著這裡。", DialogWnd.dialogTable.find("存檔點").vCell[0].infoText);

            press(KeyCode.RightArrow);  // 英文
            Assert.Equal(Language.ENGLISH, game.gameConfig.language);
            gameUI.pickItemListWnd.addPickItemInfo(arrow);
            Assert.StartsWith("Arrow x", gameUI.pickItemListWnd.vInfo[gameUI.pickItemListWnd.vInfo.Count - 1].text);
            Assert.StartsWith("Defense +", gloves.getAllAttrInfo(0));
            Assert.Equal("The light guards this place.", DialogWnd.dialogTable.find("存檔點").vCell[0].infoText);
            Assert.Empty(UnityLoop.Errors);
        }
    }
}
