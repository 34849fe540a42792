/*
 * Cutscene overlay. `open` stops the music, shows the movie name and starts a clock. Once the
 * clock ends, the skip prompt appears and confirm or menu closes the window. Closing an ending
 * movie sends the game back to the title screen.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
    // 過場影片: 放完或過了可跳過的時間後按確定關掉; 結局影片關掉後回標題
    public class MovieWnd : PrefabWnd
    {
        public string movieName = "";
        public bool bEnding;
        /// <summary>
        /// Its length is set anew by each open call from canCloseTime.
        /// </summary>
        Clock canCloseClock = new Clock(0);
        GameObject goSkip;
        TMPro.TextMeshPro tmName;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Movie", "UI/UI_MINI/UI_MOVIE", 0, 0, 4, 8);
            goSkip = SubUI.FindChild(goUI, "SKIP");
            tmName = SubUI.FindChild(goUI, "NAME").GetComponent<TMPro.TextMeshPro>();
            bBlockInput = true;
            show(false);
        }

        public void open(string _movieName, float canCloseTime, bool _bEnding)
        {
            movieName = _movieName;
            bEnding = _bEnding;
            tmName.text = movieName;
            canCloseClock.set(canCloseTime);
            canCloseClock.restart();
            goSkip.SetActive(false);
            Talribex.Sound.MusicMan.StopMusic();
            show(true);
        }

        public void close()
        {
            show(false);
            // Non-ending movies just hide; endings return to the title in NORMAL mode.
            if (bEnding)
                Game.theOne.toMainTitle(MainTitleWnd.TO_MAIN_TITLE.NORMAL);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            canCloseClock.work(info.timePass);
            // The skip prompt follows the clock every frame.
            goSkip.SetActive(canCloseClock.bEnd);
            KeyMan keyMan = info.keyMan as KeyMan;
            if (canCloseClock.bEnd && keyMan != null && (keyMan.isPressConfirm() || keyMan.isPressMenu()))
                close();
        }
    }
}
