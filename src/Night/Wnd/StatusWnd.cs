/*
 * Heads-up status panel for the main character. Each work call reads the hero from the stage and
 * drives the HP, MP and SP bars from the attribute rates. It also runs a fade clock that sets
 * alpha, and ends the potion flash that usePotion starts. When SP runs out, spNormalToSlow swaps
 * to a second bar that refills from 0 over SLOW_FILL_TIME seconds. Callers poll isSPSlowFull and
 * call spExhaustedToNormal to swap back.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
    // 主角的狀態: HP, MP, SP 條與藥水數; SP 用完時換成慢慢補滿的條
    public class StatusWnd : PrefabWnd
    {
        public enum SP_STATE
        {
            NORMAL,
            SLOW,       // 用完後慢慢補的條
        }

        const float SLOW_FILL_TIME = 2.0f;
        const float FADE_TIME = 0.3f;
        const float POTION_FLASH_TIME = 0.5f;

        public static Night.StageObj curEditObj;   // 編輯器剛匯入的物件

        public TMPro.TextMeshPro tmSpawnTime;       // 怪物波的倒數
        public SP_STATE spState = SP_STATE.NORMAL;
        /// <summary>
        /// Fill of the slow bar, kept in 0..1; it only advances while spState is SLOW.
        /// </summary>
        public float spSlowRate;
        public float alpha = 1;

        Stage stage;
        SliderH sliderHP;
        SliderH sliderMP;
        SliderH sliderSP;
        SliderH sliderSPSlow;
        TMPro.TextMeshPro tmPotion;
        GameObject goPotionFlash;
        Clock potionFlashClock = new Clock(POTION_FLASH_TIME);
        Clock fadeClock = new Clock(FADE_TIME);
        bool bFadeOut;

        public void init(WndMan wndMan, Stage stg)
        {
            stage = stg;
            init(wndMan, "Status", "UI/UI_FULL/UI_STATUS", 0, 0, 4, 8);
            sliderHP = new SliderH(SubUI.FindChild(goUI, "HP_BAR"));
            sliderMP = new SliderH(SubUI.FindChild(goUI, "MP_BAR"));
            sliderSP = new SliderH(SubUI.FindChild(goUI, "SP_BAR"));
            sliderSPSlow = new SliderH(SubUI.FindChild(goUI, "SP_SLOW_BAR"));
            tmPotion = SubUI.FindChild(goUI, "POTION_COUNT").GetComponent<TMPro.TextMeshPro>();
            goPotionFlash = SubUI.FindChild(goUI, "POTION_FLASH");
            tmSpawnTime = SubUI.FindChild(goUI, "SPAWN_TIME").GetComponent<TMPro.TextMeshPro>();
            tmSpawnTime.text = "";
            // Both clocks start already ended, so neither the flash nor a fade runs until
            // usePotion, beginFadeOut or beginFadeIn restarts them.
            potionFlashClock.setEnd();
            fadeClock.setEnd();
            bBlockInput = false;
            show(false);
        }

        public void usePotion()
        {
            potionFlashClock.restart();
            goPotionFlash.SetActive(true);
            updatePotion();
        }

        void updatePotion()
        {
            Hero hero = stage.getMainObj() as Hero;
            if (hero != null)
                tmPotion.text = hero.itemBag.getItemCount(Hero.ITEM_ID_HEAL_POTION, false).ToString();
        }

        public void spNormalToSlow()
        {
            spState = SP_STATE.SLOW;
            spSlowRate = 0;
        }

        public void spExhaustedToNormal()
        {
            // Setting the rate to 1 leaves isSPSlowFull true until the next spNormalToSlow resets
            // it to 0.
            spState = SP_STATE.NORMAL;
            spSlowRate = 1;
        }

        public bool isSPSlowFull()
        {
            return spSlowRate >= 1;
        }

        public void beginFadeOut()
        {
            bFadeOut = true;
            fadeClock.restart();
        }

        public void beginFadeIn()
        {
            bFadeOut = false;
            fadeClock.restart();
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            Hero hero = stage.getMainObj() as Hero;
            if (hero == null)
                return;
            // alpha is only rewritten while the fade clock runs; once the clock ends, alpha keeps
            // its last value.
            if (!fadeClock.bEnd)
            {
                fadeClock.work(info.timePass);
                alpha = bFadeOut ? fadeClock.rateR : fadeClock.rate;
            }
            if (spState == SP_STATE.SLOW && spSlowRate < 1)
                spSlowRate = Mathf.Min(1, spSlowRate + info.timePass / SLOW_FILL_TIME);
            sliderHP.update(hero.unitAttr.HP.rate);
            sliderMP.update(hero.unitAttr.MP.rate);
            // Only one SP bar shows a fill at a time: the normal bar drops to 0 in SLOW, and the
            // slow bar drops to 0 in NORMAL.
            sliderSP.update(spState == SP_STATE.NORMAL ? hero.unitAttr.SP.rate : 0);
            sliderSPSlow.update(spState == SP_STATE.SLOW ? spSlowRate : 0);
            if (!potionFlashClock.bEnd)
            {
                potionFlashClock.work(info.timePass);
                if (potionFlashClock.bEnd)
                    goPotionFlash.SetActive(false);
            }
            // The potion count text is re-read only when the item bag raises bUpdateUI; this
            // method does not reset that flag.
            if (hero.itemBag.bUpdateUI)
                updatePotion();
        }
    }
}
