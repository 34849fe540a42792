/*
 * Attaches equipment models to the hero's animation object: body meshes named by the equipment, an
 * effect for each equipped ring, and weapons through a WeaponGroup. Body and ring objects are
 * created as children of aniObj's GameObject and destroyed before each reload. Weapons are shown
 * by index, and work shows them again only when the selected index changes. lateWork samples the
 * position of the bow-string bone for getStringBonePos.
 */
using UnityEngine;
using Talribex.Ani;
using Talribex.Item;
using Talribex.Geometry;
using Talribex.UnitAttrib;
using Talribex.ActSystem;

namespace Night
{
    // 主角的裝備外觀: 身上防具, 三把武器, 戒指特效的模型, 掛在 aniObj 下, 依裝備換
    public class EquipMesh
    {
        const string BODY_PATH = "Character/Hero/Equip/";
        const string RING_EFFECT_PATH = "Effect/Hero/Ring/";
        const string STRING_BONE = "string";

        static readonly EQUIP_POS[] vRingPos = { EQUIP_POS.RING_0, EQUIP_POS._RING_1, EQUIP_POS._RING_2, EQUIP_POS._RING_3 };

        public WeaponGroup weaponGroup = new WeaponGroup();

        AniObj aniObj;
        GameObject[] vBodyGO = new GameObject[5];
        /// <summary>
        /// Slot i holds the effect for vRingPos[i], while vBodyGO allows at most five body meshes.
        /// </summary>
        GameObject[] vRingGO = new GameObject[vRingPos.Length];
        int curWeaponOffset = -1;
        Point stringBonePos = new Point();

        static GameObject attach(string pathName, AniObj aniObj)
        {
            GameObject prefab = Resources.Load<GameObject>(pathName);
            // Attaches nothing and returns null when the prefab is missing or there is no
            // animation GameObject to parent it to.
            if (prefab == null || aniObj == null || aniObj.getUnityGO() == null)
                return null;
            return Object.Instantiate(prefab, aniObj.getUnityGO().transform);
        }

        static void remove(GameObject[] vGO)
        {
            for (int i = 0; i < vGO.Length; i++)
            {
                if (vGO[i] != null)
                    Object.Destroy(vGO[i]);
                vGO[i] = null;
            }
        }

        public void reloadBody(ActionSys actSys, AniObj _aniObj, Equipments equipments, int weaponOffset, Hero hero)
        {
            aniObj = _aniObj;
            remove(vBodyGO);
            string[] vMeshName = equipments.getMeshNames();
            // Mesh names beyond the fifth are ignored, and a null name leaves its slot empty.
            for (int i = 0; i < vMeshName.Length && i < vBodyGO.Length; i++)
            {
                if (vMeshName[i] != null)
                    vBodyGO[i] = attach(BODY_PATH + vMeshName[i], aniObj);
            }
            reloadRingEffect(equipments);
            restartWeaponEffect(equipments, weaponOffset);
        }

        public void reloadWeapon(ActionSys actSys, AniObj _aniObj, Equipments equipments)
        {
            aniObj = _aniObj;
            weaponGroup.reload(aniObj, equipments);
            // Reset to -1 so the next work call, given any index other than -1, shows the selected
            // weapon again.
            curWeaponOffset = -1;
        }

        public void reloadRingEffect(Equipments equipments)
        {
            remove(vRingGO);
            for (int i = 0; i < vRingPos.Length; i++)
            {
                BaseItem item = equipments.getBaseItem(vRingPos[i]);
                if (item != null)
                    vRingGO[i] = attach(RING_EFFECT_PATH + "ITEM_" + item.ID, aniObj);
            }
        }

        // 只顯示目前的武器
        public void restartWeaponEffect(Equipments equipments, int weaponOffset)
        {
            curWeaponOffset = weaponOffset;
            weaponGroup.show(weaponOffset);
        }

        public void work(Point pos, AniObj _aniObj, ActionSys actSys, Equipments equipments, int weaponOffset)
        {
            aniObj = _aniObj;
            if (weaponOffset != curWeaponOffset)
                restartWeaponEffect(equipments, weaponOffset);
        }

        // 骨架動完後, 記下弓弦的位置
        public void lateWork()
        {
            if (aniObj != null)
                aniObj.getLinkPos(STRING_BONE, ref stringBonePos);
        }

        public Point getStringBonePos()
        {
            return stringBonePos;
        }

        public GameObject getNoCloneGO(int weaponOffset)
        {
            return weaponGroup.getWeaponGO(weaponOffset);
        }

        public void getWeaponLine(out GameObject goHead, out GameObject goTail, int weaponOffset)
        {
            weaponGroup.getWeaponLine(out goHead, out goTail, weaponOffset);
        }
    }
}
