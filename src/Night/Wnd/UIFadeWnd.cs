/*
 * Full-screen black cover advanced by work(timePass). During a fade-out, the BLACK sprite's alpha
 * follows clock.rate; when the clock ends, the state becomes BLACK and the stored callback runs
 * once. The cover stays in BLACK until beginFadeIn. During the fade-in, alpha follows clock.rateR,
 * and the state returns to OFF when the clock ends.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.Time;

namespace Night
{
    // 蓋住整個介面的黑幕: 淡出到黑, 結束時呼叫; 再淡入
    public class UIFadeWnd : PrefabWnd
    {
        enum FADE
        {
            OFF,
            OUT,
            BLACK,
            IN,
        }
        FADE fade = FADE.OFF;
        Clock clock = new Clock(1);
        SpriteRenderer srBlack;
        FN_DO_CLOSE fnFadeOutEnd;

        public float alpha { get { return srBlack.color.a; } }

        public UIFadeWnd(WndMan wndMan)
        {
            init(wndMan, "UIFade", "UI/UI_MINI/UI_FADE", 0, 0, 4, 8);
            srBlack = SubUI.FindChild(goUI, "BLACK").GetComponent<SpriteRenderer>();
            setAlpha(0);
            bSelfShow = false;
        }

        public bool isFadeOff() { return fade == FADE.OFF; }

        void setAlpha(float a)
        {
            srBlack.color = new Color(0, 0, 0, a);
            // The sprite is deactivated at alpha 0, so a cleared cover is not drawn at all.
            srBlack.gameObject.SetActive(a > 0);
        }

        public void beginFadeOut(float time, FN_DO_CLOSE fn)
        {
            fade = FADE.OUT;
            fnFadeOutEnd = fn;
            clock.set(time);
            clock.restart();
        }

        public void beginFadeIn(float time)
        {
            fade = FADE.IN;
            clock.set(time);
            clock.restart();
        }

        public void work(float timePass)
        {
            if (fade == FADE.OUT)
            {
                clock.work(timePass);
                setAlpha(clock.rate);
                if (clock.bEnd)
                {
                    fade = FADE.BLACK;
                    if (fnFadeOutEnd != null)
                    {
                        // The callback is cleared before it runs, so a callback that starts a new
                        // fade-out keeps the new callback it passes in.
                        FN_DO_CLOSE fn = fnFadeOutEnd;
                        fnFadeOutEnd = null;
                        fn();
                    }
                }
            }
            else if (fade == FADE.IN)
            {
                clock.work(timePass);
                setAlpha(clock.rateR);
                if (clock.bEnd)
                    fade = FADE.OFF;
            }
        }
    }
}
