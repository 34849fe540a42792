/*
 * A component that sets its SpriteRenderer to the icon for its command slot under the current
 * controller setup; it does nothing when the game, key manager or renderer is missing.
 */
using UnityEngine;

namespace Night
{
    // 掛在提示圖示上: 依目前輸入裝置換成該指令的按鍵圖
    public class GameKeyMap : MonoBehaviour
    {
        public KeyMan.CMD_SLOT slot;

        public void remapAuto()
        {
            if (Game.theOne == null || Game.theOne.keyMan == null)
                return;
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr == null)
                return;
            string iconName = Game.theOne.keyMan.getCurJoystickSetupIconName(slot);
            Sprite sprite = AssetPrefabMan.loadSprite(AssetPrefabMan.BANK.UI_MINI, iconName);
            // If the icon cannot be loaded, the current sprite is kept.
            if (sprite != null)
                sr.sprite = sprite;
        }
    }
}
