/*
 * Runs the sheet download against local folders instead of the network. The whole Resources tree
 * is copied into a temporary directory, and TSV files are written for the forge, string and dialog
 * sheets. NIGHT_RESOURCES, NIGHT_SHEETS, HOME and the current directory are pointed there, then
 * the three MainCom download methods are called and the test waits for their counters. Console
 * output is captured to find the error for the missing sheet. The test then checks the imported
 * tables, the title's difficulty text and the forge cost in a new game. The finally block restores
 * the environment and deletes the temporary tree.
 */
using System;
using System.IO;
using System.Text;
using Talribex.Text;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 下載表格 (編輯器的按鈕): 本機的表格資料夾 (NIGHT_SHEETS) 有改過的強化表, 由出貨的表做成的字串表 (一格改過) 與對話表,
    // 其他的表不在; 下載後強化介面顯示新的費用, 標題顯示字串表的新文字, 出貨的字串與對話都匯入回來 (字串表以第 0 欄為鍵,
    // 對話只留有名字的列); 不在的表記下錯誤, 其他的照樣讀進來.
    // 複製到 Config 與匯入會寫進 Resources: 用暫存的一份 (NIGHT_RESOURCES), 下載資料夾在暫存的 HOME 下.
    public class SheetDownloadTests
    {
        [Fact]
        public void downloadedSheetsReachTheForgeAndTheTitle()
        {
            // A GUID keeps each run's temporary tree separate.
            string dir = Path.Combine(Path.GetTempPath(), "night-sheets-" + Guid.NewGuid().ToString("N"));
            string res = Path.Combine(dir, "Assets", "Resources");
            // Each file keeps its path relative to Resources. The directory is created first
            // because File.Copy does not create it.
            foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "Resources"), "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(res, Path.GetRelativePath(Path.Combine(Application.dataPath, "Resources"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            Directory.CreateDirectory(Path.Combine(dir, "home", "Downloads"));
            string forge = Path.Combine(dir, "sheets", "YOUR_SPREADSHEET_ID_FORGE");
            string text = Path.Combine(dir, "sheets", "YOUR_SPREADSHEET_ID_STRING_TABLE");
            string dialog = Path.Combine(dir, "sheets", "YOUR_SPREADSHEET_ID_DIALOG");
            Directory.CreateDirectory(forge);
            Directory.CreateDirectory(text);
            Directory.CreateDirectory(dialog);
            // The forge sheet has a header row, then a row with 150 in column B and 100 in column
            // E. The forge later shows 150 as the cost.
            File.WriteAllText(Path.Combine(forge, "0.tsv"), "項目\tB\tC\tD\tE\n\t150\t\t\t100\n");
            // 字串表: 8 種語言一列; 對話表: 鍵 (同一段的下一句空著), 名字, 8 種語言
            TextTable strings = new TextTable();
            strings.read("Config/text_table");
            TextTable items = new TextTable();
            items.read("Config/item_text");
            StringBuilder sheet = new StringBuilder();
            foreach (TextInfo ti in strings.vTextInfo.Values)
                sheet.Append(string.Join("\t", ti.vText)).Append('\n');
            // Each shipped string entry becomes one row of its texts joined by tabs. Replace edits
            // every row that has "Normal" right after "普通", which gives the edited title text.
            File.WriteAllText(Path.Combine(text, "0.tsv"), sheet.ToString().Replace("普通\tNormal\t", "普通\tNormal from the sheet\t"));
            DialogTable[] vDialog = new DialogTable[(int)Language.COUNT];
            for (int i = 0; i < vDialog.Length; i++)
            {
                vDialog[i] = new DialogTable();
                // One dialog table is read per language, named dialog.tbl0 up to COUNT-1.
                vDialog[i].read("Config/dialog.tbl" + i);
            }
            sheet.Clear();
            foreach (string key in vDialog[0].getAllKey())
                for (int c = 0; c < vDialog[0].find(key).vCell.Count; c++)
                {
                    // The key is written only on a cell's first row. The rest of each row is the
                    // cell's name, then that cell's text from every language table. Every language
                    // table must therefore have the same keys and cell counts as table 0, or find
                    // or the cell index fails.
                    sheet.Append(c == 0 ? key : "").Append('\t').Append(vDialog[0].find(key).vCell[c].name);
                    foreach (DialogTable t in vDialog)
                        sheet.Append('\t').Append(t.find(key).vCell[c].infoText);
                    sheet.Append('\n');
                }
            File.WriteAllText(Path.Combine(dialog, "2070115598.tsv"), sheet.ToString());

            // The directory, HOME and Console output are saved so finally can put them back.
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
                // Output is captured only after startTitle, so the log holds just the download
                // messages.
                Console.SetOut(log);
                MainCom.theOne.readFromulaGooleSheet();
                MainCom.theOne.readTextGoogleSheet();
                MainCom.theOne.readSerialNumberGooleSheet();
                // The test waits for the text counter to reach 3 and the formula counter to reach
                // 13, at most 10 frames.
                StartTests.runUntil(() => MainCom.theOne.curReadTextCount == 3 && MainCom.theOne.curReadFormulaCount == 13, 10);
                // Console is restored before the assertions so that later output is not swallowed.
                Console.SetOut(oldOut);
                // No folder exists for the skill sheet, so its download logs a 404 error while the
                // others are still read.
                Assert.Contains("Error downloading: 404 Not Found: https://docs.google.com/spreadsheets/d/YOUR_SPREADSHEET_ID_SKILL/", log.ToString());

                // 出貨的對話 (FT01reD 的招呼等) 與字串都在; 下次開始時 (initMini) 讀的字串表是匯入寫下的那份
                foreach (string key in vDialog[0].getAllKey())
                    Assert.NotNull(DialogWnd.dialogTable.find(key));
                // Reading again from Config picks up the copy the import wrote into the temporary
                // Resources.
                Talribex.Text.TextTrans.ReadTable("Config/text_table");
                foreach (string key in strings.vTextInfo.Keys)
                    Assert.True(TextTrans.table.vTextInfo.ContainsKey(key), key);
                // 下載失敗的物品文字表: 出貨的那份留著
                Game.itemInfoTable.read("Config/item_text");
                foreach (string key in items.vTextInfo.Keys)
                    Assert.True(Game.itemInfoTable.vTextInfo.ContainsKey(key), key);
                MainTitleWnd title = game.gameUI.mainTitleWnd;
                // After Down then Up the cursor is back on its first item, and the DIFFICULT text
                // shows the edited cell.
                StartTests.press(KeyCode.DownArrow);
                StartTests.press(KeyCode.UpArrow);
                Assert.Equal("Normal from the sheet", title.getTextMeshPro("DIFFICULT", "TEXT").text);

                StartTests.press(KeyCode.Z);   // 新遊戲
                StartTests.press(KeyCode.Z);   // 難度
                // The wait ends once the game is in play mode and the forge window exists.
                StartTests.runUntil(() => game.isModePlay() && game.gameUI.forgeWnd != null, 300);
                game.gameUI.openForgeWnd(TalkMenuWnd.MODE.NULL, null);
                // The cost shown is the 150 taken from the downloaded forge sheet.
                Assert.Equal("150", game.gameUI.forgeWnd.getTextMeshPro("COST").text);
            }
            finally
            {
                Console.SetOut(oldOut);
                Environment.CurrentDirectory = oldDir;
                // The two NIGHT_ variables are cleared and HOME gets its old value back, so later
                // tests use the real folders.
                Environment.SetEnvironmentVariable("NIGHT_RESOURCES", null);
                Environment.SetEnvironmentVariable("NIGHT_SHEETS", null);
                Environment.SetEnvironmentVariable("HOME", oldHome);
                Directory.Delete(dir, true);
            }
        }
    }
}
