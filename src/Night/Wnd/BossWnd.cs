/*
 * Shows the boss's name and HP bar. setBoss takes a stage object, shows its translated name and
 * scales the bar to its HP rate. work keeps the bar in step until the boss is gone, has no
 * unitAttr or is dead, then drops it and hides the window.
 */
using UnityEngine;
using TMPro;
using Talribex.GUI;
using Talribex.Text;
using Talribex.SideScroller;

namespace Night
{
    // 魔王的名字與血條; 魔王死了或不在了就收起來
    public class BossWnd : PrefabWnd
    {
        StageObj boss;
        TextMeshPro tmName;
        Transform tfHPBar;
        float hpRate;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Boss", "UI/UI_MINI/UI_BOSS", 0, 0, 4, 8);
            tmName = SubUI.FindChild(goUI, "NAME").GetComponent<TextMeshPro>();
            tfHPBar = SubUI.FindChild(goUI, "HP_BAR").transform;
            bBlockInput = false;
            show(false);
        }

        public void setBoss(StageObj so)
        {
            boss = so;
            // Passing null only clears the boss; work hides the window on its next call.
            if (boss == null)
                return;
            tmName.text = TextTrans.Find(boss.name);
            update();
        }

        void update()
        {
            hpRate = boss.unitAttr != null ? boss.unitAttr.HP.rate : 0f;
            Vector3 s = tfHPBar.localScale;
            // Only the x scale changes, clamped to 0..1: a rate of 1.2 draws a full bar, and no
            // unitAttr draws an empty one.
            tfHPBar.localScale = new Vector3(Mathf.Clamp01(hpRate), s.y, s.z);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            if (boss == null || boss.unitAttr == null || boss.unitAttr.bDead)
            {
                boss = null;
                show(false);
                return;
            }
            update();
        }
    }
}
