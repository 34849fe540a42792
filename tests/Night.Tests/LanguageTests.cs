/*
 * Switches the language through the real menus: side menu, system window, game setup. After each
 * switch it checks texts built later, such as pickup info, item attributes, dialog cells, window
 * labels and note names. Each language change must be visible right away in tables that are read
 * after it.
 */
using Talribex.Item;
using Talribex.Text;
using UnityEngine;
using Xunit;
using static Night.Tests.StartTests;

namespace Night.Tests
{
    // 語言: 系統的遊戲設定裡換語言, 對話表跟著重讀, 撿到物品的提示與裝備的屬性用新語言的文字;
    // 視窗的固定字 (語言名, 頁籤, 技能組) 與對話和筆記的名字也查字串表
    public class LanguageTests
    {
        [Fact]
        public void languageSwitchInTheGameSetupTurnsDialogsItemNamesAndAttributes()
        {
            Game game = startGame();
            GameUI gameUI = game.gameUI;
            // Slot 20 holds the arrows whose pickup text is checked in each language.
            ItemSlot arrow = game.stage.hero.itemBag.getItemSlotID(20);
            ItemNight gloves = (ItemNight)ItemTable.theOne.getBaseItem(112);
            gameUI.openSideMenuWnd();
            press(KeyCode.UpArrow);     // 系統
            press(KeyCode.Z);
            runUntil(() => gameUI.systemWnd.bSelfShow, 60);
            // The language row takes the focus when the game setup opens, so the arrow keys below
            // cycle the language.
            press(KeyCode.Z);           // 遊戲設定, 焦點在語言
            // Up to 8 left presses reach traditional Chinese from any starting language, so the
            // test does not rely on the saved setting.
            for (int i = 0; i < 8 && game.gameConfig.language != Language.TRAD_CHINESE; i++)
                press(KeyCode.LeftArrow);
            Assert.Equal(Language.TRAD_CHINESE, game.gameConfig.language);
            gameUI.pickItemListWnd.addPickItemInfo(arrow);
            // The newest info entry is the one added just above.
            Assert.StartsWith("箭 x", gameUI.pickItemListWnd.vInfo[gameUI.pickItemListWnd.vInfo.Count - 1].text);
            Assert.StartsWith("防禦 +", gloves.getAllAttrInfo(0));
            Assert.Equal("光芒守護著這裡。", DialogWnd.dialogTable.find("存檔點").vCell[0].infoText);

            press(KeyCode.RightArrow);  // 英文
            Assert.Equal(Language.ENGLISH, game.gameConfig.language);
            gameUI.pickItemListWnd.addPickItemInfo(arrow);
            Assert.StartsWith("Arrow x", gameUI.pickItemListWnd.vInfo[gameUI.pickItemListWnd.vInfo.Count - 1].text);
            Assert.StartsWith("Defense +", gloves.getAllAttrInfo(0));
            Assert.Equal("The light guards this place.", DialogWnd.dialogTable.find("存檔點").vCell[0].infoText);

            // 簡體中文 (開始時是英文): 語言名, 頁籤, 技能組, 對話與筆記的名字查字串表, 對話表 7 是簡體字
            press(KeyCode.LeftArrow);
            // Two left presses go from English to simplified Chinese.
            press(KeyCode.LeftArrow);
            Assert.Equal(Language.SIMP_CHINESE, game.gameConfig.language);
            Assert.Equal("简体中文", gameUI.systemWnd.getTextMeshPro("GAME_SETUP_UI", "LANGUAGE").text);
            Assert.Equal("再来啊。", DialogWnd.dialogTable.find("武器店對話_離開2").vCell[0].infoText);
            gameUI.openWareHouseWnd();
            // Two frames let the warehouse window fill in its labels before they are read.
            UnityLoop.RunFrames(2);
            Assert.Equal("全部", gameUI.wareHouseWnd.getTextMeshPro("Item_Category", "NAME").text);
            gameUI.openSkillWnd();
            Assert.Equal("剑", gameUI.skillWnd.getTextMeshPro("GROUP").text);
            // The note is added first, so the note window has a name to show.
            gameUI.noteWnd.addNote("學者筆記", true);
            gameUI.openNoteWnd();
            UnityLoop.RunFrames(2);
            Assert.Equal("铁匠与导师", gameUI.noteWnd.getTextMeshPro("NAME_0").text);
            gameUI.openMovieText("武器店對話_離開2");
            Assert.Equal("铁匠", gameUI.movieTextWnd.getTextMeshPro("Name").text);
            Assert.Empty(UnityLoop.Errors);
        }
    }
}
