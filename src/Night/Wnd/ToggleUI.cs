/*
 * Drives one on/off option: the SELECT frame marks focus, and exactly one of the ON and OFF
 * objects is active for the current value.
 */
using UnityEngine;

namespace Night
{
    // 設定頁的開關: 選到時亮框, ON/OFF 顯示目前的值
    public class ToggleUI
    {
        GameObject goSelect;
        GameObject goOn;
        GameObject goOff;

        public ToggleUI(GameObject goToggle)
        {
            goSelect = SubUI.FindChild(goToggle, "SELECT");
            goOn = SubUI.FindChild(goToggle, "ON");
            goOff = SubUI.FindChild(goToggle, "OFF");
        }

        public void update(bool bSelect, bool bOn)
        {
            goSelect.SetActive(bSelect);
            goOn.SetActive(bOn);
            goOff.SetActive(!bOn);
        }
    }
}
