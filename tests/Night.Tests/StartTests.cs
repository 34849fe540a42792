/*
 * Drives the whole game through the UnityLoop frame stepper, from an empty scene to the title and
 * on into play. press and runUntil are the input and waiting helpers. startTitle builds the camera
 * scene and waits for the title, and startGame adds the new-game key presses on top. WindowTests
 * reuses all four helpers through a static import. startTitle begins with UnityLoop.Reset, and the
 * round-bonus test points NIGHT_RESOURCES at an edited copy of the resources for one startTitle.
 */
using System;
using UnityEngine;
using Xunit;

namespace Night.Tests
{
    // 開始: 場景 (Main Camera 上的 Camera, MainCom2, Bloom, AmplifyColorEffect, MainCom, 如 host/Program.cs) 一frame一frame跑, MainCom.Start 建立遊戲,
    // 標題出現; 選新遊戲與難度後標題關掉, 進入關卡; 按住右鍵後, 關卡裡的主角走到了右邊的新位置.
    public class StartTests
    {
        /// <summary>
        /// Holds the key for exactly one stepped frame, then steps once more with it released, so
        /// the next press counts as a fresh key-down.
        /// </summary>
        internal static void press(KeyCode key)
        {
            UnityLoop.KeyDown(key);
            UnityLoop.Step();
            UnityLoop.KeyUp(key);
            UnityLoop.Step();
        }

        /// <summary>
        /// fn is checked before every step, so no frame runs if it already holds. After maxFrames
        /// the loop stops, and the final assert fails the test; any error logged by a frame fails
        /// it too.
        /// </summary>
        internal static void runUntil(Func<bool> fn, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !fn(); i++)
                UnityLoop.Step();
            Assert.Empty(UnityLoop.Errors);
            Assert.True(fn());
        }

        // 從 MainCom 開始, 跑到標題出現
        internal static Game startTitle()
        {
            UnityLoop.Reset();
            // Selects the RESOURCE_DIR resource type before any asset is requested.
            AssetPrefabMan.ResourceType = AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR;
            PlayMenuTests.setUpScene();
            GameObject go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            go.AddComponent<Camera>();
            GameObject goFade = new GameObject("FADE_SPRITE");
            goFade.transform.SetParent(go.transform, false);
            goFade.AddComponent<SpriteRenderer>();
            go.AddComponent<MainCom2>();
            go.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
            go.AddComponent<AmplifyColorEffect>();
            go.AddComponent<MainCom>();

            // The first frame runs MainCom.Start, after which Game.theOne must be set.
            UnityLoop.Step();
            Game game = Game.theOne;
            Assert.NotNull(game);
            // Waits, for at most 300 frames, until the title window shows and the hero already has
            // an item bag.
            runUntil(() => game.gameUI.mainTitleWnd.bSelfShow && game.stage.hero.itemBag != null, 300);
            return game;
        }

        // 從 MainCom 開始, 在標題選新遊戲與難度, 進到關卡裡, 跑到完整介面建好
        internal static Game startGame()
        {
            Game game = startTitle();
            press(KeyCode.Z);   // 新遊戲
            press(KeyCode.Z);   // 難度
            // Play mode alone is not enough here: the select, system and shop windows must also
            // exist. Then 30 more frames run before the game is returned.
            runUntil(() => game.isModePlay() && game.gameUI.selectWnd != null && game.gameUI.systemWnd != null && game.gameUI.shopWnd != null, 300);
            UnityLoop.RunFrames(30);
            return game;
        }

        [Fact]
        public void newGameThenHeroWalksRight()
        {
            Game game = startGame();
            Hero hero = game.stage.hero;
            Assert.Contains(hero, game.stage.getObjList());
            float x = hero.pos.x;

            // Right stays held for 40 frames, then 5 frames run with it released. The hero must
            // have gained more than 1 unit of x.
            UnityLoop.KeyDown(KeyCode.RightArrow);
            UnityLoop.RunFrames(40);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            UnityLoop.RunFrames(5);

            Assert.Empty(UnityLoop.Errors);
            Assert.Same(hero, game.stage.getMainObj());
            Assert.True(hero.pos.x > x + 1, "hero x " + x + " -> " + hero.pos.x);
        }

        // 周目加成: 怪物提升表格的第 0 周目 HP 加 500 時, 開始就在關卡裡的老鼠 (表裡 HP 30) 有 530
        [Fact]
        public void stageMonstersTakeTheRoundBonusOfTheTable()
        {
            // Works on a copy of Assets/Resources in a fresh temp directory, found relative to the
            // test's working directory, so the edited table never touches the real one.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "night-res-" + Guid.NewGuid().ToString("N"));
            string src = System.IO.Path.GetFullPath("../../../../../Assets/Resources");
            foreach (string f in System.IO.Directory.GetFiles(src, "*", System.IO.SearchOption.AllDirectories))
            {
                string to = System.IO.Path.Combine(dir, System.IO.Path.GetRelativePath(src, f));
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(to));
                System.IO.File.Copy(f, to);
            }
            string table = System.IO.Path.Combine(dir, "Config", "怪物提升表格.tsv");
            string[] vLine = System.IO.File.ReadAllText(table).Split('\n');
            string[] vCell = vLine[1].Split('\t');
            vCell[2] = "500";
            vLine[1] = string.Join("\t", vCell);
            System.IO.File.WriteAllText(table, string.Join("\n", vLine));
            // Set before startTitle, so the game started next can use the edited copy.
            Environment.SetEnvironmentVariable("NIGHT_RESOURCES", dir);
            try
            {
                Game game = startTitle();
                BigRat rat = null;
                foreach (Talribex.SideScroller.StageObj so in game.stage.getObjList())
                    if (so is BigRat)
                        rat = (BigRat)so;
                // Current HP is checked along with max, so the rat must start at the raised value,
                // not merely be allowed to reach it.
                Assert.Equal(530, rat.unitAttr.HP.max);
                Assert.Equal(530, rat.unitAttr.HP.cur);
            }
            finally
            {
                // Clearing the variable and resetting the loop in finally keeps later tests on the
                // normal resources, even when an assert fails.
                Environment.SetEnvironmentVariable("NIGHT_RESOURCES", null);
                UnityLoop.Reset();
            }
        }
    }
}
