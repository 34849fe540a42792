/*
 * Ladder tests. The first builds a ladder GameObject directly and queries LadderMan with
 * hero-sized Rects given as left, top, right, bottom. The second places a ladder beside a started
 * game's hero and climbs it with the arrow keys. In both, one UnityLoop.Step runs Ladder.Start,
 * which registers the ladder before any query.
 */
using UnityEngine;
using Xunit;
using Rect = Talribex.Geometry.Rect;

namespace Night.Tests
{
    // 梯子: Ladder 在 Start 時以自己的 BoxCollider2D 登記到 LadderMan, 銷毀時退出; 主角依位置、面向、是否在空中找梯子.
    [Collection("UnityLoop")]
    public class LadderTests
    {
        [Fact]
        public void heroFindsLadderByPlaceFacingAndAir()
        {
            // Clears the shared singleton so ladders left by other tests cannot match.
            LadderMan.theOne.clear();
            GameObject go = new GameObject("ladder");
            go.transform.position = new Vector3(10, 5, 0);
            go.AddComponent<BoxCollider2D>().size = new Vector2(2, 6); // x 9~11, y 2~8
            Ladder ladder = go.AddComponent<Ladder>();
            UnityLoop.Step();
            LadderMan lm = LadderMan.theOne;

            Assert.Same(ladder, lm.getTouchLadder(new Rect(9.5f, 4, 10.5f, 2)));
            // This rect spans x 12~13, past the ladder's right edge at 11.
            Assert.Null(lm.getTouchLadder(new Rect(12, 4, 13, 2)));

            // 梯子旁邊: 站在地上可差 1.5, 在空中要碰到
            Rect beside = new Rect(11.5f, 4, 12.5f, 2);
            Assert.Same(ladder, lm.getTouchLadderMidBottom(beside, false));
            Assert.Null(lm.getTouchLadderMidBottom(beside, true));
            // 頭已到梯子頂端附近就不算從中下段上梯
            Assert.Null(lm.getTouchLadderMidBottom(new Rect(9.5f, 7.6f, 10.5f, 5.6f), false));

            // 站在梯子頂上, 要面向梯子那一邊
            Rect onTopLeft = new Rect(7, 10, 8, 8.2f);
            Assert.Same(ladder, lm.getTouchLadderTop(onTopLeft, true));
            Assert.Null(lm.getTouchLadderTop(onTopLeft, false));

            Object.Destroy(go);
            // The step lets the destroy take effect, unregistering the ladder so the same query
            // now misses.
            UnityLoop.Step();
            Assert.Null(lm.getTouchLadder(new Rect(9.5f, 4, 10.5f, 2)));
        }

        // 關卡的圖層 prefab 放的梯子 (Ladder 與它的 BoxCollider2D) 在主角右邊: 按住上, 主角走到梯子前, 上梯, 往上爬
        [Fact]
        public void heroClimbsALadderOfTheStage()
        {
            Game game = StartTests.startGame();
            Hero hero = game.stage.hero;
            GameObject go = new GameObject("ladder");
            // The ladder's center is 2 units right of the hero.
            go.transform.position = new Vector3(hero.pos.x + 2, 5, 0);
            go.AddComponent<BoxCollider2D>().size = new Vector2(2, 10); // y 0~10
            go.AddComponent<Ladder>();
            UnityLoop.Step();
            float y = hero.pos.y;

            UnityLoop.KeyDown(KeyCode.RightArrow);  // 面向梯子 (背對左邊的商人)
            UnityLoop.RunFrames(2);
            UnityLoop.KeyUp(KeyCode.RightArrow);
            UnityLoop.KeyDown(KeyCode.UpArrow);
            // Holding up walks the hero to the ladder and mounts it within 120 frames.
            StartTests.runUntil(() => hero.actSys.curAct.name == "爬梯/向上", 120);
            StartTests.runUntil(() => hero.pos.y > y + 2, 120);
            UnityLoop.KeyUp(KeyCode.UpArrow);
            UnityLoop.RunFrames(5);
            // After up is released the hero stays on the ladder in the hold action.
            Assert.Equal("爬梯/停留", hero.actSys.curAct.name);
            Object.Destroy(go);
        }
    }
}
