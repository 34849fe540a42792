/*
 * Loading indicator: a prefab window whose ICON child spins while it works. `init` builds it
 * hidden, and `open` and `close` only toggle visibility.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.SideScroller;

namespace Night
{
    // 讀取中的提示: 開著時轉動圖示
    public class LoadInfoWnd : PrefabWnd
    {
        const float ROTATE_SPEED = 360;
        GameObject goIcon;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "LoadInfo", "UI/UI_MINI/UI_LOAD_INFO", 0, 0, 4, 8);
            goIcon = SubUI.FindChild(goUI, "ICON");
            show(false);
        }

        public void open()
        {
            show(true);
        }

        public void close()
        {
            show(false);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            Vector3 angle = goIcon.transform.localEulerAngles;
            // Rotates with z decreasing, one full turn per second of timePass at ROTATE_SPEED 360.
            goIcon.transform.localEulerAngles = new Vector3(angle.x, angle.y, angle.z - ROTATE_SPEED * info.timePass);
        }
    }
}
