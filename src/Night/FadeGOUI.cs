/*
 * Fades every SpriteRenderer and TextMesh under one GameObject in or out by rewriting only the
 * alpha of their colors and keeping RGB. beginFadeIn and beginFadeOut pick the state and restart
 * one shared clock. After that, work must be called repeatedly with elapsed time to advance the
 * clock and copy its rate into every alpha. show skips the fade and jumps straight to full or zero
 * alpha. The renderer lists are collected again at each fade start, so children added since
 * construction are included.
 */
using Talribex.Time;

using UnityEngine;

namespace Night
{
    class FadeGOUI
    {
        public enum DISP
        {
            FADE_IN,
            NORMAL,
            FADE_OUT,
            HIDE,
        };

        /// <summary>
        /// Starting in NORMAL makes work a no-op until a fade or show(false) changes the state.
        /// </summary>
        DISP disp = DISP.NORMAL;
        Clock fadeClock = new Clock(0.2f);

        GameObject goGroup;
        /// <summary>
        /// These arrays are cached. Only the fade starters refresh them, so show(true) works on
        /// whatever the last collection found.
        /// </summary>
        SpriteRenderer[] vAllSprite;
        TextMesh[] vAllText;

        //----------------------------------------------------------
        public FadeGOUI(GameObject _goGroup)
        {
            goGroup = _goGroup;
            vAllSprite = goGroup.GetComponentsInChildren<SpriteRenderer>();
            vAllText = goGroup.GetComponentsInChildren<TextMesh>();
        }
        //----------------------------------------------------------
        public void beginFadeOut()
        {
            disp = DISP.FADE_OUT;
            fadeClock.restart();
            vAllSprite = goGroup.GetComponentsInChildren<SpriteRenderer>();
            vAllText = goGroup.GetComponentsInChildren<TextMesh>();
        }
        //----------------------------------------------------------
        public void beginFadeIn()
        {
            disp = DISP.FADE_IN;
            fadeClock.restart();
            // The group is activated before children are collected because GetComponentsInChildren
            // skips inactive objects by default. Collected while hidden, the arrays would come
            // back empty and nothing would fade.
            goGroup.SetActive(true);
            vAllSprite = goGroup.GetComponentsInChildren<SpriteRenderer>();
            vAllText = goGroup.GetComponentsInChildren<TextMesh>();
        }
        //----------------------------------------------------------
        public void show(bool bShow)
        {
            if(bShow)
            {
                disp = DISP.NORMAL;
                foreach (SpriteRenderer sr in vAllSprite)
                {
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
                }
                foreach (TextMesh gt in vAllText)
                {
                    gt.color = new Color(gt.color.r, gt.color.g, gt.color.b, 1);
                }
            }
            else
            {
                disp = DISP.HIDE;
                foreach (SpriteRenderer sr in vAllSprite)
                {
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
                }
                foreach (TextMesh gt in vAllText)
                {
                    gt.color = new Color(gt.color.r, gt.color.g, gt.color.b, 0);
                }
            }

            // Activation is switched after the alpha writes, so a hidden group ends up both
            // transparent and inactive.
            goGroup.SetActive(bShow);
        }
        //----------------------------------------------------------
        public void work(float timePass)
        {
            // HIDE also does nothing here, because it matches neither branch below.
            if (disp == DISP.NORMAL)
                return;

            if(disp == DISP.FADE_IN)
            {
                fadeClock.work(timePass);

                foreach (SpriteRenderer sr in vAllSprite)
                {
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, fadeClock.rate);
                }
                foreach (TextMesh gt in vAllText)
                {
                    gt.color = new Color(gt.color.r, gt.color.g, gt.color.b, fadeClock.rate);
                }

                // Once the clock reports its end, the state becomes NORMAL, so later work calls
                // return at once.
                if (fadeClock.bEnd)
                {
                    disp = DISP.NORMAL;
                    goGroup.SetActive(true);
                }

            }
            else if(disp == DISP.FADE_OUT)
            {
                fadeClock.work(timePass);

                foreach (SpriteRenderer sr in vAllSprite)
                {
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, fadeClock.rateR);
                }
                foreach (TextMesh gt in vAllText)
                {
                    gt.color = new Color(gt.color.r, gt.color.g, gt.color.b, fadeClock.rateR);
                }

                if (fadeClock.bEnd)
                {
                    // The group is deactivated only after the final alpha write of the fade-out.
                    // The clock is also restarted, so the next fade begins from a fresh clock.
                    disp = DISP.HIDE;
                    fadeClock.restart();
                    goGroup.SetActive(false);
                }
            }
        }
    }
}
