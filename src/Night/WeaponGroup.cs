/*
 * Keeps one weapon model per weapon slot, parented under the hero's animation object. reload
 * rebuilds the models from the equipped items, and show makes only the chosen slot visible. The
 * getters find a model's head and tail points and its trail component. Slot indices 0 to 2 map to
 * WEAPON_1, _WEAPON_2 and _WEAPON_3.
 */
using UnityEngine;
using Talribex.Ani;
using Talribex.Item;
using Talribex.UnitAttrib;

namespace Night
{
    // 主角三個武器欄的武器模型, 各帶刀頭/刀尾的點與刀光
    public class WeaponGroup
    {
        const string WEAPON_PATH = "Character/Hero/Weapon/";
        static readonly EQUIP_POS[] vWeaponPos = { EQUIP_POS.WEAPON_1, EQUIP_POS._WEAPON_2, EQUIP_POS._WEAPON_3 };

        /// <summary>
        /// Sized from vWeaponPos, so there is one entry per equip slot, indexed by weaponOffset in
        /// every method.
        /// </summary>
        GameObject[] vWeaponGO = new GameObject[vWeaponPos.Length];

        public void reload(AniObj aniObj, Equipments equipments)
        {
            for (int i = 0; i < vWeaponGO.Length; i++)
            {
                // The old model is destroyed first, so a slot whose item was removed or has no
                // mesh ends up null.
                if (vWeaponGO[i] != null)
                    Object.Destroy(vWeaponGO[i]);
                vWeaponGO[i] = null;
                ItemNight item = equipments.getBaseItem(vWeaponPos[i]) as ItemNight;
                if (item == null || item.meshA.Length == 0 || aniObj == null || aniObj.getUnityGO() == null)
                    continue;
                // The prefab path is the weapon folder plus item.meshA; a missing prefab leaves
                // the slot empty.
                GameObject prefab = Resources.Load<GameObject>(WEAPON_PATH + item.meshA);
                if (prefab != null)
                    vWeaponGO[i] = Object.Instantiate(prefab, aniObj.getUnityGO().transform);
            }
        }

        public void show(int weaponOffset)
        {
            for (int i = 0; i < vWeaponGO.Length; i++)
            {
                if (vWeaponGO[i] != null)
                    vWeaponGO[i].SetActive(i == weaponOffset);
            }
        }

        public GameObject getWeaponGO(int weaponOffset)
        {
            if (weaponOffset < 0 || weaponOffset >= vWeaponGO.Length)
                return null;
            return vWeaponGO[weaponOffset];
        }

        public void getWeaponLine(out GameObject goHead, out GameObject goTail, int weaponOffset)
        {
            GameObject go = getWeaponGO(weaponOffset);
            // Head and tail are searched recursively by child name; a missing child gives null.
            goHead = go == null ? null : UnityUtility.findChildR(go, "head");
            goTail = go == null ? null : UnityUtility.findChildR(go, "tail");
        }

        public XftWeapon.XWeaponTrail getXWeaponTrail(int weaponOffset)
        {
            GameObject go = getWeaponGO(weaponOffset);
            // Passing true includes inactive children, so the trail is found even on a hidden
            // model.
            return go == null ? null : go.GetComponentInChildren<XftWeapon.XWeaponTrail>(true);
        }
    }
}
