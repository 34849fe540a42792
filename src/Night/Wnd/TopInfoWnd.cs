/*
 * Top-of-screen panel. Each work call refreshes it from the stage's main object when that object
 * is a Hero, updating the money text and an HP bar.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.SideScroller;

namespace Night
{
    // 畫面上方的資訊: 主角的錢與經驗值條
    public class TopInfoWnd : PrefabWnd
    {
        Stage stage;
        TMPro.TextMeshPro tmMoney;
        SliderH sliderHP;
        /// <summary>
        /// Starting at -1 makes the first comparison in work differ for any non-negative money, so
        /// the text gets written on the first call.
        /// </summary>
        int curMoney = -1;

        public void init(WndMan wndMan, Stage stg)
        {
            stage = stg;
            init(wndMan, "TopInfo", "UI/UI_MINI/UI_TOP_INFO", 0, 0, 4, 8);
            tmMoney = SubUI.FindChild(goUI, "MONEY").GetComponent<TMPro.TextMeshPro>();
            sliderHP = new SliderH(SubUI.FindChild(goUI, "HP_BAR"));
            bBlockInput = false;
            show(false);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            Hero hero = stage.getMainObj() as Hero;
            if (hero == null)
                return;
            if (curMoney != hero.unitAttr.money)
            {
                curMoney = hero.unitAttr.money;
                tmMoney.text = curMoney.ToString();
            }
            sliderHP.update(hero.unitAttr.HP.rate);
        }
    }
}
