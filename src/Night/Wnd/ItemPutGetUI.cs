/*
 * Drives the amount box for moving one item between the hero's bag and warehouse; mode decides the
 * direction. open sets the range and starting amount, and work changes the amount until confirm or
 * cancel. On confirm, doMove repeats MoveOne amount times and then the box closes. When a move
 * removes a slot from the hero's bag, the slot's offset is passed to hero.equipments.
 */
using UnityEngine;
using TMPro;
using Talribex.Item;

namespace Night
{
    // 存入/取出倉庫的數量框: 左右 +-1, 上下 +-10, 確定後把物品在背包與倉庫之間搬動
    public class ItemPutGetUI
    {
        GameObject goGroup;
        TextMeshPro tmItemName;
        TextMesh tmAmount;
        TextMesh tmPrice;
        bool bShowPrice;
        WareHouseWnd.MODE mode;
        ItemSlot slot;
        int amount;
        int maxAmount;
        public bool bEnd = true;

        public ItemPutGetUI(GameObject goParent, TextMeshPro _tmItemName, bool _bShowPrice)
        {
            goGroup = SubUI.FindChild(goParent, "PUT_GET");
            tmItemName = _tmItemName;
            bShowPrice = _bShowPrice;
            tmAmount = SubUI.FindChild(goGroup, "AMOUNT").GetComponent<TextMesh>();
            tmPrice = SubUI.FindChild(goGroup, "MONEY").GetComponent<TextMesh>();
            goGroup.SetActive(false);
        }

        // bAll: 數量一開始就是全部
        public void open(WareHouseWnd.MODE _mode, ItemSlot _slot, bool bAll)
        {
            mode = _mode;
            slot = _slot;
            // Non-stackable items have a maximum of 1; stackable ones can move their whole current
            // stack.
            maxAmount = slot.baseItem.baseMaxStack > 1 ? slot.curStack : 1;
            amount = bAll ? maxAmount : 1;
            bEnd = false;
            goGroup.SetActive(true);
            GameUI.PlaySound(GameUI.SOUND.ENTER);
            update();
        }

        void update()
        {
            tmAmount.text = amount + "/" + maxAmount;
            if (tmItemName != null)
                tmItemName.text = ItemInfoUI.TransItemName(slot.baseItem);
            ItemNight item = slot.baseItem as ItemNight;
            // For example, an oriPrice of 30 and an amount of 4 show 120. The price is empty when
            // it is disabled or the item is not an ItemNight.
            tmPrice.text = bShowPrice && item != null ? (item.oriPrice * amount).ToString() : "";
        }

        void close()
        {
            bEnd = true;
            goGroup.SetActive(false);
        }

        // 搬一個: 裝備整格搬 (保留強化與附魔), 可堆疊的搬一層
        static bool MoveOne(Talribex.Item.ItemBag src, Talribex.Item.ItemBag dst, ItemSlot slot, Hero hero, bool bFromHero)
        {
            int offset = 0;
            // Non-stackable: the whole slot object is removed from src and the same object is
            // added to dst, so its extra data goes with it.
            if (slot.baseItem.baseMaxStack <= 1)
            {
                offset = src.delSlotForHero(slot);
                if (offset < 0)
                    return false;
                dst.addItem(slot);
            }
            else
            {
                // Stackable: one unit is added to dst first, and if that fails nothing is removed
                // from src.
                if (dst.addItem(slot.baseItem.ID, null) == Talribex.Item.ItemBag.ADD_RESULT.FAIL)
                    return false;
                // While the src slot still has units left no slot was removed, so the offset is
                // not reported.
                if (src.decItemForHero(slot.baseItem.ID, ref offset) != Talribex.Item.ItemBag.DEL_RESULT.SUCCESS_REMOVE_SLOT)
                    return true;
            }
            // Only a slot removed from the hero's bag is reported, with its offset, to
            // hero.equipments.
            if (bFromHero)
                hero.equipments.onItemSlotForward(offset);
            return true;
        }

        void doMove()
        {
            Hero hero = (Hero)Game.theOne.curStage.getMainObj();
            bool bPut = mode == WareHouseWnd.MODE.PUT;
            Talribex.Item.ItemBag src = bPut ? hero.itemBag : hero.wareHouse;
            Talribex.Item.ItemBag dst = bPut ? hero.wareHouse : hero.itemBag;
            // Stops at the first failed move, and the sound plays however many units moved.
            for (int i = 0; i < amount; i++)
            {
                if (!MoveOne(src, dst, slot, hero, bPut))
                    break;
            }
            GameUI.PlaySound(bPut ? GameUI.SOUND.WARE_HOUSE_PUT : GameUI.SOUND.WARE_HOUSE_GET);
        }

        public bool work(KeyMan keyMan, float timePass)
        {
            if (bEnd)
                return false;
            int old = amount;
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                close();
                return false;
            }
            if (keyMan.isPressConfirm())
            {
                doMove();
                close();
                // Returns true when the amount changed or a move was confirmed, and false on
                // cancel or no change.
                return true;
            }
            if (keyMan.isBufferMenuLeft()) amount--;
            else if (keyMan.isBufferMenuRight()) amount++;
            else if (keyMan.isBufferMenuDown()) amount -= 10;
            else if (keyMan.isBufferMenuUp()) amount += 10;
            // For example, with max 7 and amount 3, up gives 13, clamped to 7; down from 3 gives
            // -7, clamped to 1.
            amount = Mathf.Clamp(amount, 1, maxAmount);
            if (amount == old)
                return false;
            update();
            return true;
        }
    }
}
