using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 下載表格 (編輯器的按鈕): 本機的表格資料夾 (NIGHT_SHEETS) 有改過的強化表與字串表, 其他的表不在;
    // 下載後強化介面顯示新的費用, 標題顯示字串表的新文字; 不在的表記下錯誤, 其他的照樣讀進來.
    // 複製到 Config 與匯入會寫進 Resources: 用暫存的一份 (NIGHT_RESOURCES), 下載資料夾在暫存的 HOME 下.
    public class SheetDownloadTests
    {
        [Fact]
        public void downloadedSheetsReachTheForgeAndTheTitle()
        {
            string dir = Path.Combine(Path.GetTempPath(), "night-sheets-" + Guid.NewGuid().ToString("N"));
            string res = Path.Combine(dir, "Assets", "Resources");
            foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "Resources"), "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(res, Path.GetRelativePath(Path.Combine(Application.dataPath, "Resources"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            Directory.CreateDirectory(Path.Combine(dir, "home", "Downloads"));
            string forge = Path.Combine(dir, "sheets", "YOUR_SPREADSHEET_ID_FORGE");
            string text = Path.Combine(dir, "sheets", "YOUR_SPREADSHEET_ID_STRING_TABLE");
            Directory.CreateDirectory(forge);
            Directory.CreateDirectory(text);
            File.WriteAllText(Path.Combine(forge, "0.tsv"), "項目\tB\tC\tD\tE\n\t150\t\t\t100\n");
            File.WriteAllText(Path.Combine(text, "0.tsv"), "NORMAL\tNormal from the sheet\n");

            string oldDir = Environment.CurrentDirectory;
            string oldHome = Environment.GetEnvironmentVariable("HOME");
            TextWriter oldOut = Console.Out;
            StringWriter log = new StringWriter();
            try
            {
                Environment.CurrentDirectory = dir;
                Environment.SetEnvironmentVariable("NIGHT_RESOURCES", res);
                Environment.SetEnvironmentVariable("NIGHT_SHEETS", Path.Combine(dir, "sheets"));
                Environment.SetEnvironmentVariable("HOME", Path.Combine(dir, "home"));
                Game game = StartTests.startTitle();
                Console.SetOut(log);
                MainCom.theOne.readFromulaGooleSheet();
                MainCom.theOne.readTextGoogleSheet();
                MainCom.theOne.readSerialNumberGooleSheet();
                StartTests.runUntil(() => MainCom.theOne.curReadTextCount == 3 && MainCom.theOne.curReadFormulaCount == 13, 10);
                Console.SetOut(oldOut);
                Assert.Contains("Error downloading: 404 Not Found: https://docs.google.com/spreadsheets/d/YOUR_SPREADSHEET_ID_SKILL/", log.ToString());

                // 下次開始時 (initMini) 讀的字串表是匯入寫下的那份
                Talribex.Text.TextTrans.ReadTable("Config/text_table");
                MainTitleWnd title = game.gameUI.mainTitleWnd;
                StartTests.press(KeyCode.DownArrow);
                StartTests.press(KeyCode.UpArrow);
                Assert.Equal("Normal from the sheet", title.getTextMeshPro("DIFFICULT", "TEXT").text);

                StartTests.press(KeyCode.Z);   // 新遊戲
                StartTests.press(KeyCode.Z);   // 難度
                StartTests.runUntil(() => game.isModePlay() && game.gameUI.forgeWnd != null, 300);
                game.gameUI.openForgeWnd(TalkMenuWnd.MODE.NULL, null);
                Assert.Equal("150", game.gameUI.forgeWnd.getTextMeshPro("COST").text);
            }
            finally
            {
                Console.SetOut(oldOut);
                Environment.CurrentDirectory = oldDir;
                Environment.SetEnvironmentVariable("NIGHT_RESOURCES", null);
                Environment.SetEnvironmentVariable("NIGHT_SHEETS", null);
                Environment.SetEnvironmentVariable("HOME", oldHome);
                Directory.Delete(dir, true);
            }
        }
    }
}
