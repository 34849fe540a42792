/*
 * Lets the player choose an equipment position and then an item from the bag to wear there. In POS
 * mode, up and down move a focus frame over the position labels. Confirm switches to LIST mode,
 * where an ItemListUI shows the bag items that fit curPos. Confirming there equips the highlighted
 * item, or unequips it if it is the one already worn at curPos. work sends each frame's input to
 * workPos or workList, and every handled key ends in update, which rebuilds the labels, the
 * candidate list and the info text from the hero's current state.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Talribex.GUI;
using Talribex.Item;
using Talribex.UnitAttrib;
using Talribex.SideScroller;

namespace Night
{
    // 裝備: 上下選部位, 確定後從背包裡合這個部位的裝備選一件穿上; 選到正穿著的那件就卸下
    public class EquipmentWnd : PrefabWnd
    {
        /// <summary>
        /// Only one mode takes keys at a time: POS drives the position list and LIST drives the
        /// candidate grid.
        /// </summary>
        enum MODE
        {
            POS,
            LIST,
        };

        const int W_COUNT = 5;
        const int H_COUNT = 4;
        const float SELECT_DY = 0.6f;

        Hero hero;
        MODE mode;
        EQUIP_POS curPos;
        ItemListUI itemListUI;
        /// <summary>
        /// vSlot holds the candidates for curPos. vAll is a scratch buffer that is refilled from
        /// the bag on every getCandidates call.
        /// </summary>
        List<ItemSlot> vSlot = new List<ItemSlot>();
        List<ItemSlot> vAll = new List<ItemSlot>();
        GameObject goSelect;
        float oriSelectY;
        /// <summary>
        /// There is one label per EQUIP_POS. Each is found by a child whose name equals the enum
        /// name, so the prefab needs a child named after every position.
        /// </summary>
        TextMeshPro[] vtmPos = new TextMeshPro[(int)EQUIP_POS.COUNT];
        TextMeshPro tmInfo;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Equipment", "UI/UI_FULL/UI_EQUIPMENT", 6, 0, 4, 8);
            itemListUI = new ItemListUI(goUI, "ITEM_LIST", "BASE_ICON", 1.61f, 0, W_COUNT, H_COUNT, true);
            goSelect = SubUI.FindChild(goUI, "FOCUS_FRAME");
            oriSelectY = goSelect.transform.localPosition.y;
            for (int i = 0; i < vtmPos.Length; i++)
                vtmPos[i] = SubUI.FindChild(goUI, ((EQUIP_POS)i).ToString()).GetComponent<TextMeshPro>();
            tmInfo = SubUI.FindChild(goUI, "ITEM_INFO").GetComponent<TextMeshPro>();
            show(false);
        }

        public void open(Hero _hero)
        {
            hero = _hero;
            mode = MODE.POS;
            curPos = EQUIP_POS.WEAPON_1;
            show(true);
            update();
        }

        static bool IsWeaponPos(EQUIP_POS pos)
        {
            // Relies on enum order: every position up to and including _WEAPON_3 counts as a
            // weapon slot.
            return pos <= EQUIP_POS._WEAPON_3;
        }

        static bool IsRingPos(EQUIP_POS pos)
        {
            // Relies on RING_0 through _RING_3 being a contiguous run of the enum.
            return pos >= EQUIP_POS.RING_0 && pos <= EQUIP_POS._RING_3;
        }

        // 這個部位能穿的裝備: 武器位放武器, 戒指位放戒指, 其他放同部位的防具
        void getCandidates()
        {
            hero.itemBag.getItemAll(vAll);
            vSlot.Clear();
            for (int i = 0; i < vAll.Count; i++)
            {
                // The cast requires every bag item to be an ItemNight; any other type throws
                // InvalidCastException.
                ItemNight item = (ItemNight)vAll[i].baseItem;
                if (item.sub != ItemNight.SUB.EQUIPMENT)
                    continue;
                bool bFit;
                // A weapon position accepts any weapon, and a ring position accepts any ring
                // whatever its own ring position. Every other position needs an exact equipPos
                // match.
                if (IsWeaponPos(curPos))
                    bFit = item.isWeapon();
                else if (IsRingPos(curPos))
                    bFit = IsRingPos(item.equipPos);
                else
                    bFit = item.equipPos == curPos;
                if (bFit)
                    vSlot.Add(vAll[i]);
            }
        }

        void update()
        {
            for (int i = 0; i < vtmPos.Length; i++)
            {
                ItemSlot slot = hero.equipments.get((EQUIP_POS)i, true);
                vtmPos[i].text = slot != null ? slot.getPreName() + ItemInfoUI.TransItemName(slot.baseItem) : "";
            }
            // Each position index moves the frame down by SELECT_DY; for example, index 3 puts it
            // at oriSelectY - 1.8.
            goSelect.transform.localPosition = new Vector3(goSelect.transform.localPosition.x,
                oriSelectY - (int)curPos * SELECT_DY, goSelect.transform.localPosition.z);
            getCandidates();
            itemListUI.set(vSlot, null);
            // The grid highlight shows only in LIST mode. showEquipMark must follow update,
            // because update clears every mark.
            itemListUI.update(mode == MODE.LIST);
            itemListUI.showEquipMark(hero.equipments);
            // In LIST mode the info text describes the highlighted candidate. In POS mode it
            // describes the item worn at curPos, or is empty if nothing is worn there.
            ItemSlot cur = mode == MODE.LIST ? itemListUI.getCurSlot() : hero.equipments.get(curPos, true);
            tmInfo.text = cur != null ? cur.getAllLevelAttribInfo(true) : "";
        }

        void equip(ItemSlot slot)
        {
            // This is a reference comparison: picking the very slot worn at curPos unequips it,
            // and any other slot is equipped in its place.
            if (hero.equipments.get(curPos, true) == slot)
            {
                hero.equipments.unEquip(curPos);
                GameUI.PlaySound(GameUI.SOUND.UN_EQUIP_ITEM);
            }
            else
            {
                hero.equipments.equip(curPos, slot, true);
                GameUI.PlaySound(GameUI.SOUND.EQUIP_ITEM);
            }
            // Max HP/SP/MP are rebuilt after either change, since worn items affect them.
            hero.buildMaxHP_SP_MP();
            if (IsWeaponPos(curPos))
                GameUI.theOne.mainWeaponWnd.updateIcon();
        }

        void doClose()
        {
            show(false);
            // The side menu is reopened only when it was in its SUB_UI state.
            if (GameUI.theOne.sideMenuWnd.state == SideMenuWnd.STATE.SUB_UI)
                GameUI.theOne.openSideMenuWnd();
            GameUI.theOne.showDefaultWnd(true);
        }

        void workPos(KeyMan keyMan)
        {
            if (keyMan.isPressCancel() || keyMan.isPress(KeyMan.CMD.MENU_START))
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                hero.noJumpClock.restart();
                beginWaitKeyNotPress(this.doClose);
                return;
            }
            if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.ENTER);
                mode = MODE.LIST;
                itemListUI.setView(0, 0, 0);
            }
            else if (keyMan.isBufferMenuUp())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                // Wraps around: up from WEAPON_1 goes to _RING_3, and down from _RING_3 returns to
                // WEAPON_1.
                curPos = curPos == EQUIP_POS.WEAPON_1 ? EQUIP_POS._RING_3 : curPos - 1;
            }
            else if (keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                curPos = curPos == EQUIP_POS._RING_3 ? EQUIP_POS.WEAPON_1 : curPos + 1;
            }
            else
            {
                // Unhandled input leaves without calling update.
                return;
            }
            update();
        }

        void workList(KeyMan keyMan)
        {
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                mode = MODE.POS;
            }
            else if (keyMan.isPressConfirm())
            {
                ItemSlot slot = itemListUI.getCurSlot();
                // Confirming an empty cell keeps LIST mode and skips the redraw.
                if (slot == null)
                {
                    GameUI.PlaySound(GameUI.SOUND.ERROR);
                    return;
                }
                equip(slot);
                // After equipping, control returns to the position list.
                mode = MODE.POS;
            }
            else if (!itemListUI.work(keyMan))
            {
                return;
            }
            update();
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            // Input is ignored until open has set hero, and while bInWaitKeyNotePress is set.
            if (keyMan == null || hero == null || bInWaitKeyNotePress)
                return;
            if (mode == MODE.POS)
                workPos(keyMan);
            else
                workList(keyMan);
        }
    }
}
