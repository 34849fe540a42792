/*
 * Builds a bottom instruction bar from a prefab and switches between its one-key and two-key
 * layouts. updateGameKeyMap refreshes the key glyphs of every GameKeyMap under the bar, so it
 * belongs after bindings or controllers change. show and hide toggle the whole bar.
 */
using Talribex.GUI;
using Talribex.SideScroller;
using UnityEngine;

namespace Night
{
    public class InstructionUI
    {
        GameObject goGroup = null;
        GameObject goOneKey = null;
        GameObject goTwoKey = null;
        public InstructionUI(GameObject goParent, float XOffset)
        {
            Object prefab = null;
            prefab = AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.UI_MINI, "UI/UI_MINI/UI_INSTRUCTION");
            goGroup = (GameObject)MonoBehaviour.Instantiate(prefab);
            // Position is set while the object has no parent, so these values are world
            // coordinates. Assigning transform.parent afterwards keeps that world position.
            goGroup.transform.localPosition = new Vector3(goGroup.transform.localPosition.x
                + XOffset, goGroup.transform.localPosition.y, 0.6f);
            goGroup.transform.parent = goParent.transform;
            goOneKey = UnityUtility.findChildR(goGroup, "Bottom_1Key");
            goTwoKey = UnityUtility.findChildR(goGroup, "Bottom_2Key");
        }

        GameKeyMap[] vgkm = null;
        public void updateGameKeyMap()
        {
            // Components are collected once and cached, so GameKeyMap components added under the
            // bar later are not remapped.
            if (vgkm == null)
            {
                vgkm = goGroup.GetComponentsInChildren<GameKeyMap>();
            }
            for (int i = 0; i < vgkm.Length; ++i)
            {
                vgkm[i].remapAuto();
            }
        }
        public void show()
        {
            goGroup.SetActive(true);
        }
        public void hide()
        {
            goGroup.SetActive(false);
        }
        private void setXBoxIcon(KeyMan.CMD_SLOT slotA, GameObject go)
        {
            // Gets the icon name for the slot from the current joystick setup and loads that
            // sprite from the UI_MINI bank.
            string strIconNameA = Game.theOne.keyMan.getCurJoystickSetupIconName(slotA);
            go.GetComponent<SpriteRenderer>().sprite = AssetPrefabMan.loadSprite(AssetPrefabMan.BANK.UI_MINI, strIconNameA);
        }
        private void setPSIcon(KeyMan.CMD_SLOT slotA, GameObject go)
        {
            string strIconNameA = Game.theOne.keyMan.getCurJoystickSetupIconName(slotA);
            go.GetComponent<SpriteRenderer>().sprite = AssetPrefabMan.loadSprite(AssetPrefabMan.BANK.UI_MINI, strIconNameA);
        }
        public void set1(KeyMan.CMD_SLOT slotA, string cmdInfoA)
        {
            // Only switches which layout is visible.
            goOneKey.SetActive(true);
            goTwoKey.SetActive(false);
        }

        public void set2(KeyMan.CMD_SLOT slotA, string cmdInfoA,
                                            KeyMan.CMD_SLOT slotB, string cmdInfoB)
        {
            goOneKey.SetActive(false);
            goTwoKey.SetActive(true);
        }
        public void work(KeyMan keyMan)
        {
        }
    }
}
