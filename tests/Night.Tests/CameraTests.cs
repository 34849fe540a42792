/*
 * Starts a game through StartTests' helpers, then moves the camera and presses keys frame by
 * frame. Checks a LayerScroller's position, and the camera effects toggled from the system menu.
 */
using Talribex.Geometry;
using Talribex.SideScroller;
using UnityEngine;
using Xunit;
using static Night.Tests.StartTests;

namespace Night.Tests
{
    // 攝影機: 背景層 (LayerScroller, 關卡 layer prefab 上的元件, 由測試放上) 依攝影機的左下角捲動, 主角攻擊時鏡頭震動, 背景層跟著震;
    // 系統的畫面設定: 光暈與色彩開關套到 Main Camera 上的 Bloom 與 AmplifyColorEffect.
    public class CameraTests
    {
        [Fact]
        public void layersScrollWithTheCameraAndShakeWithTheAttack()
        {
            Game game = startGame();
            // The layer moves at half the camera's rate on both axes.
            LayerScroller layer = new GameObject("LAYER").AddComponent<LayerScroller>();
            layer.xRate = 0.5f;
            layer.yRate = 0.5f;
            SideCamera camera = game.stage.camera;
            camera.bFreeMove = true;
            camera.setPosWithShake(new Point(40, 20));   // 如 CmdCameraMove
            // One frame lets the layer follow the camera's new position.
            UnityLoop.Step();
            // 左下角 (40 - 12, 20 - 6.75) 的一半
            Assert.Equal(14f, layer.transform.localPosition.x, 3);
            Assert.Equal(6.625f, layer.transform.localPosition.y, 3);

            press(KeyCode.X);
            // Up to 30 frames are run until the attack shakes the camera; the shake offset is then
            // added to the layer unscaled, not at the 0.5 rate.
            runUntil(() => camera.getShakeOffset().x != 0 || camera.getShakeOffset().y != 0, 30);
            Assert.Equal(14f + camera.getShakeOffset().x, layer.transform.localPosition.x, 3);
            Assert.Equal(6.625f + camera.getShakeOffset().y, layer.transform.localPosition.y, 3);
        }

        [Fact]
        public void videoSetupTogglesTheCameraBloomAndColor()
        {
            Game game = startGame();
            GameUI gameUI = game.gameUI;
            UnityStandardAssets.ImageEffects.Bloom bloom = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Bloom>();
            AmplifyColorEffect color = Camera.main.GetComponent<AmplifyColorEffect>();
            gameUI.openSideMenuWnd();
            press(KeyCode.UpArrow);     // 系統
            press(KeyCode.Z);
            runUntil(() => gameUI.systemWnd.bSelfShow, 60);
            for (int i = 0; i < 3; i++)
                press(KeyCode.DownArrow);
            press(KeyCode.Z);           // 畫面設定, 焦點在解析度
            for (int i = 0; i < 3; i++)
                press(KeyCode.DownArrow);
            // Each Z on the bloom entry flips it, so two presses check the Bloom component against
            // gameConfig.bloom both turned on and turned off.
            for (int i = 0; i < 2; i++)
            {
                press(KeyCode.Z);       // 光暈: 開與關輪流
                Assert.Equal(game.gameConfig.bloom != GameConfig.BLOOM.NULL, bloom.enabled);
            }
            press(KeyCode.DownArrow);
            press(KeyCode.DownArrow);
            // The expected value is taken before the press, as the opposite of the current
            // setting.
            bool bColor = !game.gameConfig.bColorAmply;
            press(KeyCode.Z);           // 色彩
            Assert.Equal(bColor, game.gameConfig.bColorAmply);
            Assert.Equal(bColor, color.enabled);
            // UnityLoop.Errors stays empty through the whole menu walk.
            Assert.Empty(UnityLoop.Errors);
        }
    }
}
