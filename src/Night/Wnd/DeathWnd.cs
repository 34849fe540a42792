/*
 * Death screen. open restarts a 3-second clock, closes the side menu and shows the window. work
 * fades the text in over the first second, then closes when the clock ends or on confirm after
 * that first second. Closing starts the return to the save point.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
    // 死亡: 顯示字樣, 時間到或按確定後回到存檔點
    public class DeathWnd : PrefabWnd
    {
        const float SHOW_TIME = 3;
        const float CAN_SKIP_TIME = 1;
        Clock clock = new Clock(SHOW_TIME);
        SpriteRenderer srText;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Death", "UI/UI_FULL/UI_DEATH", 0, 0, 4, 8);
            srText = SubUI.FindChild(goUI, "TEXT").GetComponent<SpriteRenderer>();
            bBlockInput = true;
            show(false);
        }

        public void open()
        {
            clock.restart();
            GameUI.theOne.closeSideMenuWnd(true);
            show(true);
        }

        void close()
        {
            show(false);
            Game.theOne.beginReturnSavePoint(Game.RETURN_SAVE_POINT.DEATH);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            clock.work(info.timePass);
            // Alpha is the elapsed time over one second, clamped: 0.5 seconds in gives half alpha,
            // and from 1 second on it is opaque.
            srText.color = new Color(1, 1, 1, Mathf.Clamp01(clock.cur / CAN_SKIP_TIME));
            KeyMan keyMan = info.keyMan as KeyMan;
            // Confirm presses in the first second are ignored.
            bool bSkip = clock.cur >= CAN_SKIP_TIME && keyMan != null && keyMan.isPressConfirm();
            if (clock.bEnd || bSkip)
                close();
        }
    }
}
