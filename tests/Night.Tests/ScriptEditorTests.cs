/*
 * Builds event scripts in memory in the byte layout that ScriptVM.read consumes. makeScript lays
 * out the commands through writeCmd, adds a local variable table and returns a reader the caller
 * must release. The tests load these scripts into an event area or the stage's VM and drive the
 * game until a variable flips or a dialog opens. Dialog-window tests open table entries and check
 * the typed text and closing. The editor test runs the map editor through mouse clicks from click
 * and key presses. It saves to a fresh stage folder, reloads it and checks the placed objects and
 * scripts.
 */
using System;
using System.IO;
using Talribex.Geometry;
using Talribex.GUI;
using Talribex.IO;
using Talribex.Script;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 事件腳本與地圖編輯: 腳本以 ScriptVM.read 讀的格式在記憶體裡寫成, 由開始好的遊戲跑
    public class ScriptEditorTests
    {
        // ScriptCmd.write 的格式: 型別編號, ver 2, topCenter, 下一個指令的 offset, 參數; CmdSetVar 與 CmdDialog 各自再一個 ver byte
        static void writeCmd(BinWriter io, ScriptCmd type, short nextOffset, params string[] vParam)
        {
            // The command is written as its registered type ID, found from the instance's type.
            io.write(ScriptCmd.typeMan.findTypeID(type));
            io.write((byte)2);
            new Point(100, 100).write(io);
            // makeScript passes the index of the following command here and -1 on the last one.
            // For example, Dialog 1, If 2, SetVar -1.
            io.write(nextOffset);
            // The parameter count is one byte, so at most 255 strings follow, each written by
            // writeBasicType.
            io.write((byte)vParam.Length);
            foreach (string param in vParam)
                io.writeBasicType(param);
            // A trailing zero byte is written for every command type, including CmdIf.
            io.write((byte)0);
        }

        // 一個事件: 設變數 -> 對話; 局部變數表帶著那個變數. 有 answer 時: 對話 -> 選的是 answer (CmdIf) -> 設變數
        static BinReader makeScript(string eventName, string varName, string dialogID, string answer = null)
        {
            MemoryStream ms = new MemoryStream();
            BinWriter io = new BinWriter(ms, new BinaryWriter(ms), true);
            io.write((byte)1);
            io.write((short)1);
            io.write((byte)2);
            if (answer == null)
            {
                // The command count, 2 or 3, must match the number of writeCmd calls that follow.
                io.write((short)2);
                // Without an answer, the variable is set before the dialog, so tests can see the
                // script started before any text appears.
                writeCmd(io, new CmdSetVar(), 1, varName, "yes");
                writeCmd(io, new CmdDialog(), -1, dialogID);
            }
            else
            {
                io.write((short)3);
                writeCmd(io, new CmdDialog(), 1, dialogID);
                writeCmd(io, new CmdIf(), 2, SelectWnd.VAR_NAME, "=", answer);
                writeCmd(io, new CmdSetVar(), -1, varName, "yes");
            }
            // The event name and the table that follow come after the command list.
            io.write(eventName);
            io.write((short)0);
            VarTable vt = new VarTable();
            // The variable starts as "no"; every test waits for the script's SetVar to make it
            // "yes".
            vt.addVar(varName, "no", "no");
            vt.write(io);
            io.release();
            // The written bytes are copied into a read-only stream, so the returned reader starts
            // at offset 0.
            MemoryStream msIn = new MemoryStream(ms.ToArray(), false);
            return new BinReader(msIn, new BinaryReader(msIn), false);
        }

        static string dialogLine(string id)
        {
            // Expected text is the first cell of the table entry, as shown once the window has
            // typed it out.
            return DialogWnd.dialogTable.find(id).vCell[0].infoText;
        }

        [Fact]
        public void heroWalkingIntoAnEventAreaRunsItsScript()
        {
            Game game = StartTests.startGame();
            EventArea area = (EventArea)game.stage.createObjNextFrame(SID.EVENT_AREA, new Point(11, 1), true, true);
            // The script is bound to EventArea.EVENT_ENTER, so it runs only when the hero enters
            // the area.
            BinReader io = makeScript(EventArea.EVENT_ENTER, "門", "存檔點");
            area.scriptVM.read(io);
            io.release();
            UnityLoop.RunFrames(2);
            Assert.Contains(area, game.stage.getObjList());
            // Before the hero walks in, the variable still holds the table's initial "no".
            Assert.Equal("no", area.scriptVM.getVarTable().getVarString("門"));
            Assert.False(game.gameUI.movieTextWnd.bSelfShow);

            UnityLoop.KeyDown(KeyCode.RightArrow);
            // The hero walks right from the start position into the area at x 11, for at most 300
            // frames.
            StartTests.runUntil(() => area.scriptVM.getVarTable().getVarString("門") == "yes", 300);
            UnityLoop.KeyUp(KeyCode.RightArrow);

            // CmdDialog 打開劇情字幕, 一字一字出現對話表的那一句
            string line = dialogLine("存檔點");
            // Waiting for the whole line checks the dialog the script opened, not just that a
            // window appeared.
            StartTests.runUntil(() => game.gameUI.movieTextWnd.curStepText == line, 300);
            Assert.True(game.gameUI.movieTextWnd.bSelfShow);
            Assert.True(game.stage.isInScript());
        }

        [Fact]
        public void theStageScriptRunsADelayedEvent()
        {
            Game game = StartTests.startGame();
            BinReader io = makeScript("BOSS死掉", "寶箱", "存檔點");
            game.stage.scriptVM.read(io);
            io.release();

            // The event is queued as a delayed BOSS_DEATH script instead of being started.
            game.stage.runDelayScript(Talribex.SideScroller.Stage.DELAY_SCRIPT.BOSS_DEATH, "BOSS死掉");
            UnityLoop.RunFrames(10);
            // After 10 frames the variable is still "no", which shows the event hasn't run
            // immediately.
            Assert.Equal("no", game.stage.scriptVM.getVarTable().getVarString("寶箱"));
            StartTests.runUntil(() => game.stage.scriptVM.getVarTable().getVarString("寶箱") == "yes", 300);
            // The script's dialog command must open the subtitle window within 10 frames of the
            // SetVar.
            StartTests.runUntil(() => game.gameUI.movieTextWnd.bSelfShow, 10);
        }

        // 對話的最後是選項: 關掉最後一句的那一下確定不算選項框的; 下, 確定選第二個, 劇本的 CmdIf 看到它
        [Fact]
        public void aDialogsChoiceBoxTakesOnlyThePressesAfterItOpens()
        {
            Game game = StartTests.startGame();
            Talribex.Text.DialogInfo choice = new Talribex.Text.DialogInfo();
            choice.vCell.Add(new Talribex.Text.DialogInfo.Cell { name = "學者", infoText = "要錢嗎?" });
            // The "選項" cell lists the choices split by '|'; Down then Return selects the second,
            // "要".
            choice.vCell.Add(new Talribex.Text.DialogInfo.Cell { name = "選項", infoText = "不要|要" });
            DialogWnd.dialogTable.vDialogInfo["ScriptEditorTests選擇"] = choice;
            BinReader io = makeScript("問", "拿錢", "ScriptEditorTests選擇", "要");
            game.stage.scriptVM.read(io);
            io.release();
            // The event is started directly, with no area or delay.
            game.stage.scriptVM.beginScript("問");

            StartTests.runUntil(() => game.gameUI.movieTextWnd.curStepText == "要錢嗎?", 300);
            // This press closes the last line. The asserts then show the choice box opened and
            // didn't take the press as a choice.
            StartTests.press(KeyCode.Return);
            Assert.False(game.gameUI.movieTextWnd.bSelfShow);
            Assert.True(game.gameUI.selectWnd.bSelfShow);
            StartTests.press(KeyCode.DownArrow);
            StartTests.press(KeyCode.Return);
            Assert.False(game.gameUI.selectWnd.bSelfShow);
            StartTests.runUntil(() => !game.stage.isInScript(), 60);
            // "yes" means CmdIf matched SelectWnd.VAR_NAME against "要" and let the final SetVar
            // run.
            Assert.Equal("yes", game.stage.scriptVM.getVarTable().getVarString("拿錢"));
        }

        // 對話窗: 依對話表的編號打開, 等一下後一字一字出現那一句; 讀完按確定關掉
        [Fact]
        public void dialogWndShowsALineOfTheDialogTable()
        {
            Game game = StartTests.startGame();
            DialogWnd dialogWnd = game.gameUI.dialogWnd;
            TMPro.TextMeshPro tmText = dialogWnd.getChild("Text").GetComponent<TMPro.TextMeshPro>();
            game.gameUI.openDialogSelect("存檔點");
            Assert.True(dialogWnd.bSelfShow);

            string line = dialogLine("存檔點");
            StartTests.runUntil(() => tmText.text == line, 300);
            // Game input stays blocked while the dialog window is open.
            Assert.True(game.gameUI.isBlockInput());
            StartTests.press(KeyCode.Return);
            StartTests.runUntil(() => !dialogWnd.bSelfShow, 60);
        }

        // 對話表裡沒有句子的編號: 對話窗顯示 "空白對話", 按確定關掉
        [Fact]
        public void dialogWndShowsABlankEntryThenCloses()
        {
            Game game = StartTests.startGame();
            DialogWnd dialogWnd = game.gameUI.dialogWnd;
            TMPro.TextMeshPro tmText = dialogWnd.getChild("Text").GetComponent<TMPro.TextMeshPro>();
            // The entry has no cells at all, so the window has no line of its own to show.
            DialogWnd.dialogTable.vDialogInfo["ScriptEditorTests空白"] = new Talribex.Text.DialogInfo();
            game.gameUI.openDialogSelect("ScriptEditorTests空白");
            Assert.True(dialogWnd.bSelfShow);

            GameObject goNotify = dialogWnd.getChild("OwlIcon");
            // Both the "OwlIcon" child and the placeholder text, which carries the entry ID, must
            // appear.
            StartTests.runUntil(() => goNotify.activeSelf && tmText.text == "空白對話 : ScriptEditorTests空白", 300);
            StartTests.press(KeyCode.Return);
            StartTests.runUntil(() => !dialogWnd.bSelfShow, 60);
        }

        // 句子後面是筆記: 讀完按確定, 對話窗關掉, 不把筆記當選項打開選項框
        [Fact]
        public void dialogWndClosesAtANoteWithoutAChoiceBox()
        {
            Game game = StartTests.startGame();
            DialogWnd dialogWnd = game.gameUI.dialogWnd;
            TMPro.TextMeshPro tmText = dialogWnd.getChild("Text").GetComponent<TMPro.TextMeshPro>();
            Talribex.Text.DialogInfo info = new Talribex.Text.DialogInfo();
            info.vCell.Add(new Talribex.Text.DialogInfo.Cell { name = "學者", infoText = "記下來吧。" });
            // The second cell's name starts with "筆記:", and the test expects it not to be shown as
            // a line or a choice.
            info.vCell.Add(new Talribex.Text.DialogInfo.Cell { name = "筆記:(1)學者/(1)鐵匠與導師", infoText = "鐵匠強化與鑲嵌" });
            DialogWnd.dialogTable.vDialogInfo["ScriptEditorTests筆記"] = info;
            game.gameUI.openDialogSelect("ScriptEditorTests筆記");

            StartTests.runUntil(() => tmText.text == "記下來吧。", 300);
            StartTests.press(KeyCode.Return);
            StartTests.runUntil(() => !dialogWnd.bSelfShow, 60);
            // Two more frames make sure the choice box doesn't open after the window closes.
            UnityLoop.RunFrames(2);
            Assert.False(game.gameUI.selectWnd.bSelfShow);
        }

        // 滑鼠移到介面 (視窗座標) 或關卡 (世界座標) 的一點, 按一下左鍵
        static void click(Vector3 pos, bool bUI)
        {
            Vector3 o = WndMan.ScreenToWorldPoint(Vector3.zero);
            // o is the world point of screen origin, and one is the world size of one screen pixel
            // on each axis. A UI position maps to pixels as (pos - o) / one. For example, o.x -10
            // and one.x 0.01 send x 6 to pixel 1600.
            Vector3 one = WndMan.ScreenToWorldPoint(Vector3.one) - o;
            // World positions are instead projected through Camera.main.
            UnityLoop.SetMousePosition(bUI ? new Vector3((pos.x - o.x) / one.x, (pos.y - o.y) / one.y, 0) : Camera.main.WorldToScreenPoint(pos));
            StartTests.press(KeyCode.Mouse0);
        }

        // 地圖編輯: debug_options.txt 有 "MAP EDITOR" 時, 開始就建立 EditorMan 與它的視窗. 沒選型別時 Insert 不加物件;
        // 用滑鼠在清單選 BigRat, Insert 放在滑鼠處, Ctrl+左鍵移走, 時間鈕選 "藍色", 點名稱欄打字按 Enter 改名; 手放一個帶腳本的
        // 事件區. 按 Save 寫出關卡, 寫出的 base 讀得回來; 換進寫出的關卡後 BigRat (新名字) 與事件區在新位置, 主角走進事件區腳本就跑
        [Fact]
        public void editorPlacesObjectsAndSavesTheStage()
        {
            System.IO.File.WriteAllText("debug_options.txt", "MAP EDITOR");
            Game game;
            // The file and Game.bMapEditor are reset in finally, so later tests start without the
            // editor even if startup throws.
            try
            {
                game = StartTests.startGame();
            }
            finally
            {
                System.IO.File.Delete("debug_options.txt");
                Game.bMapEditor = false;
            }
            int ratCount = game.stage.getObjList(SID.BIG_RAT).Count;
            StartTests.press(KeyCode.Insert);
            // With no type chosen from the list, Insert adds nothing.
            Assert.Equal(ratCount, game.stage.getObjList(SID.BIG_RAT).Count);
            // 點到地上的開關: 怪物清單沒有它的型別, 不選到別的怪物型別 (如 Villager03), Insert 仍不加物件
            StageObj groundSwitch = game.stage.createObj(SID.SWTICH_GROUND);
            groundSwitch.setPos(new Point(14, 0));
            // The click lands 0.5 above the switch's position at x 14.
            click(new Vector3(14, 0.5f, 0), false);
            int objCount = game.stage.getObjList().Count;
            StartTests.press(KeyCode.Insert);
            Assert.Equal(objCount, game.stage.getObjList().Count);
            game.stage.delObj(groundSwitch);

            click(new Vector3(6, -2.8f, 0), true);      // 清單的 BigRat
            // A world click sets where Insert places the chosen type.
            click(new Vector3(10, 1, 0), false);
            StartTests.press(KeyCode.Insert);
            Assert.Equal(ratCount + 1, game.stage.getObjList(SID.BIG_RAT).Count);
            // The new rat is read at index ratCount, after the rats that were already there.
            Night.StageObj rat = (Night.StageObj)game.stage.getObjList(SID.BIG_RAT)[ratCount];
            Assert.Equal(10f, rat.defPos.x);
            UnityLoop.KeyDown(KeyCode.LeftControl);
            // Ctrl+click moves the selected rat's default position to the clicked x, 6.
            click(new Vector3(6, 1, 0), false);
            UnityLoop.KeyUp(KeyCode.LeftControl);
            Assert.Equal(6f, rat.defPos.x);
            click(new Vector3(14, -3.8f, 0), true);     // 時間
            click(new Vector3(1.7f, -1.3f, 0), true);   // 對話框的第二行 "藍色"
            Assert.Equal(StageObj.RecordMode.BLUE, rat.mRecordMode);
            string ratName = rat.name + "gnu";
            click(new Vector3(17, -1.4f, 0), true);     // 名稱的輸入欄
            // The letters are appended to the current name, and Return commits it.
            foreach (KeyCode key in new[] { KeyCode.G, KeyCode.N, KeyCode.U, KeyCode.Return })
                StartTests.press(key);
            Assert.Equal(ratName, rat.name);

            EventArea area = (EventArea)game.stage.createObj(SID.EVENT_AREA);
            area.name = "門口";
            area.defPos = new Point(12, 1);
            area.reset();
            area.resetToDefPos();
            area.onEnterStage(game.stage);
            BinReader io = makeScript(EventArea.EVENT_ENTER, "門", "存檔點");
            area.scriptVM.read(io);
            io.release();

            // 寫到自己的關卡資料夾, 不動 FT00reD 的檔
            string stageID = "ScriptEditorTests_" + Guid.NewGuid().ToString("N");
            // A GUID in the folder name keeps each run's files apart, and finally deletes them.
            string folder = Application.dataPath + "/Resources/Stage/" + stageID;
            try
            {
                // The stage ID is changed before Save, so the files go to the new folder.
                game.stage.baseData.stageID = stageID;
                // A stage-level event is loaded too, so the saved script.bytes can be checked
                // after the reload.
                BinReader ioStage = makeScript("BOSS死掉", "寶箱", "存檔點");
                game.stage.scriptVM.read(ioStage);
                ioStage.release();
                click(new Vector3(16, -0.8f, 0), true);   // Save
                Assert.True(System.IO.File.Exists(folder + "/stage.bytes"));
                Assert.True(System.IO.File.Exists(folder + "/script.bytes"));
                // readStageBaseData must read the saved base data back with the same initial
                // position.
                Assert.Equal(game.stage.baseData.initPos, game.readStageBaseData(stageID).initPos);

                // The hero enters the saved stage at (4,1), left of the area at x 12.
                game.beginJumpStage(new Point(4, 1), stageID, false);
                UnityLoop.RunFrames(2);
                Assert.Empty(UnityLoop.Errors);
                Assert.Equal(stageID, game.stage.baseData.stageID);
                // The hand-made area object isn't carried over; the one found next was loaded from
                // the file.
                Assert.DoesNotContain(area, game.stage.getObjList());
                EventArea loaded = (EventArea)game.stage.getObjInName(SID.EVENT_AREA, "門口");
                Assert.NotNull(loaded);
                Assert.Equal(12f, loaded.pos.x);
                Assert.Single(game.stage.getObjList(SID.SAVE_POINT));
                // After reloading, the rat keeps the index, its moved position with y 1 from the
                // click, its blue mode and its new name.
                Night.StageObj loadedRat = (Night.StageObj)game.stage.getObjList(SID.BIG_RAT)[ratCount];
                Assert.Equal(new Point(6, 1), loadedRat.defPos);
                Assert.Equal(StageObj.RecordMode.BLUE, loadedRat.mRecordMode);
                Assert.Equal(ratName, loadedRat.name);
                Assert.Equal("no", loaded.scriptVM.getVarTable().getVarString("門"));
                Assert.True(game.stage.scriptVM.hasEvent("BOSS死掉"));

                UnityLoop.KeyDown(KeyCode.RightArrow);
                // Walking right from x 4 into the reloaded area must run its script, which the
                // file preserved.
                StartTests.runUntil(() => loaded.scriptVM.getVarTable().getVarString("門") == "yes", 300);
                UnityLoop.KeyUp(KeyCode.RightArrow);
                StartTests.runUntil(() => game.gameUI.movieTextWnd.bSelfShow, 10);
            }
            finally
            {
                // The folder is deleted recursively whether or not the asserts passed.
                if (System.IO.Directory.Exists(folder))
                    System.IO.Directory.Delete(folder, true);
            }
        }
    }
}
