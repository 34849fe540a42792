using UnityEngine;

namespace Night
{
    // 設定頁的開關: 選到時亮框, ON/OFF 顯示目前的值
    public class ToggleUI
    {
        GameObject goSelect;
        GameObject goOn;
        GameObject goOff;
        public bool bSelect;
        public bool bOn;

        public ToggleUI(GameObject goToggle)
        {
            goSelect = SubUI.FindChild(goToggle, "SELECT");
            goOn = SubUI.FindChild(goToggle, "ON");
            goOff = SubUI.FindChild(goToggle, "OFF");
        }

        public void update(bool _bSelect, bool _bOn)
        {
            bSelect = _bSelect;
            bOn = _bOn;
            if (goSelect != null) goSelect.SetActive(bSelect);
            if (goOn != null) goOn.SetActive(bOn);
            if (goOff != null) goOff.SetActive(!bOn);
        }
    }
}
