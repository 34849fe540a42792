/*
 * Lists a shop's items with prices in a grid filtered by category, and buys the focused item with
 * the hero's money after a yes/no prompt. open loads every shop slot, hides the default windows
 * and shows the list. Each update re-filters those slots, feeds items and prices to ItemListUI and
 * refreshes money, item details and the prompt highlight. work runs in LIST or CONFIRM mode;
 * closing goes through beginWaitKeyNotPress to doClose, which returns either to the blacksmith
 * menu or to the default windows.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Talribex.GUI;
using Talribex.Item;
using Talribex.SideScroller;

namespace Night
{
    // 商店: 列出商店的物品與售價, 確定後用主角的錢買進背包
    public class ShopWnd : PrefabWnd
    {
        enum MODE
        {
            LIST,
            CONFIRM,
        };

        const int W_COUNT = 5;
        /// <summary>
        /// Grid size handed to ItemListUI together with the icon spacing.
        /// </summary>
        const int H_COUNT = 6;

        Hero hero;
        Shop shop;
        TalkMenuWnd.MODE talkMode;
        MODE mode;
        ShopCategoryUI shopCategoryUI;
        ItemListUI shopItemListUI;
        SliderH sliderShopItem;
        TextMeshPro tmMoney;
        TextMeshPro tmItemName;
        TextMeshPro tmItemInfo;
        TextMeshPro tmItemPrice;
        GameObject goConfirm;
        GameObject goYes;
        GameObject goNo;
        bool bYes;
        /// <summary>
        /// Rebuilt from vAllSlot on every update for the current category.
        /// </summary>
        List<ItemSlot> vShopSlot = new List<ItemSlot>();
        List<ItemSlot> vAllSlot;

        GameObject child(string name)
        {
            return SubUI.FindChild(goUI, name);
        }

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Shop", "UI/UI_FULL/UI_SHOP", 6, 0, 4, 8);
            shopCategoryUI = new ShopCategoryUI(child("Item_Category"));
            shopItemListUI = new ItemListUI(goUI, "SHOP_LIST", "BASE_ICON", 1.61f, 0, W_COUNT, H_COUNT, true);
            sliderShopItem = new SliderH(child("Slider_SHOP"));
            tmMoney = child("HERO_MONEY").GetComponent<TextMeshPro>();
            tmItemName = child("ITEM_NAME").GetComponent<TextMeshPro>();
            tmItemInfo = child("ITEM_INFO").GetComponent<TextMeshPro>();
            tmItemPrice = child("ITEM_PRICE").GetComponent<TextMeshPro>();
            goConfirm = child("CONFIRM");
            goYes = SubUI.FindChild(goConfirm, "FRAME_CONFIRM");
            goNo = SubUI.FindChild(goConfirm, "FRAME_CANCEL");
            goConfirm.SetActive(false);
            hero = (Hero)stg.getMainObj();
            show(false);
        }

        public void open(Shop _shop, TalkMenuWnd.MODE _talkMode)
        {
            shop = _shop;
            talkMode = _talkMode;
            // hero is read again from the current stage here, so a stage change after init is
            // picked up.
            hero = (Hero)Game.theOne.curStage.getMainObj();
            vAllSlot = shop.getItemAll();
            mode = MODE.LIST;
            goConfirm.SetActive(false);
            show(true);
            GameUI.theOne.showDefaultWnd(false);
            // Each open puts the list view back at its start.
            shopItemListUI.setView(0, 0, 0);
            update();
        }

        static int GetPrice(ItemSlot slot)
        {
            // The cast requires each shop item to be an ItemNight; its oriPrice is both the price
            // shown and the price charged.
            return ((ItemNight)slot.baseItem).oriPrice;
        }

        // 這一類的商品
        void filter()
        {
            vShopSlot.Clear();
            switch (shopCategoryUI.category)
            {
                case ShopCategoryUI.CATEGORY.ALL: vShopSlot.AddRange(vAllSlot); break;
                case ShopCategoryUI.CATEGORY.CONSUME: ItemBag.filterConsume(vAllSlot, vShopSlot); break;
                case ShopCategoryUI.CATEGORY.SPELL: ItemBag.filterSpell(vAllSlot, vShopSlot); break;
                case ShopCategoryUI.CATEGORY.CRAFT: ItemBag.filterCraft(vAllSlot, vShopSlot); break;
                case ShopCategoryUI.CATEGORY.WEAPON: ItemBag.filterWeapon(vAllSlot, vShopSlot); break;
                case ShopCategoryUI.CATEGORY.ARMOR: ItemBag.filterArmor(vAllSlot, vShopSlot); break;
                case ShopCategoryUI.CATEGORY.RING: ItemBag.filterRing(vAllSlot, vShopSlot); break;
            }
        }

        void update()
        {
            filter();
            // vPrice runs parallel to vShopSlot, index for index.
            int[] vPrice = new int[vShopSlot.Count];
            for (int i = 0; i < vShopSlot.Count; i++)
                vPrice[i] = GetPrice(vShopSlot[i]);
            shopItemListUI.set(vShopSlot, vPrice);
            shopItemListUI.update(true);
            sliderShopItem.update(shopItemListUI.getScrollYRate());
            tmMoney.text = hero.unitAttr.money.ToString();

            ItemSlot slot = shopItemListUI.getCurSlot();
            // An empty category has no current slot, so the detail texts are cleared.
            tmItemName.text = slot != null ? ItemInfoUI.TransItemName(slot.baseItem) : "";
            tmItemInfo.text = slot != null ? ItemInfoUI.TransItemInfo(slot.baseItem) : "";
            tmItemPrice.text = slot != null ? GetPrice(slot).ToString() : "";
            goYes.SetActive(bYes);
            goNo.SetActive(!bYes);
        }

        // 買一個: 錢不夠或背包與倉庫都放不下時失敗, 錢不動
        bool buy(ItemSlot slot)
        {
            int price = GetPrice(slot);
            if (hero.unitAttr.money < price)
                return false;
            // The warehouse is passed along with the bag, and only a FAIL result stops the
            // purchase.
            if (hero.itemBag.addItem(slot.baseItem.ID, hero.wareHouse) == ItemBag.ADD_RESULT.FAIL)
                return false;
            // Money is taken only after the item was added, so a failed add costs nothing.
            hero.unitAttr.money -= price;
            hero.itemBag.bUpdateUI = true;
            return true;
        }

        // 鐵匠的商店關掉後回到鐵匠的選單
        void doClose()
        {
            show(false);
            if (talkMode == TalkMenuWnd.MODE.BLACK_SMITH)
                GameUI.theOne.openTalkMenuBlackSmith(hero, shop, false);
            else
                GameUI.theOne.showDefaultWnd(true);
        }

        void workList(KeyMan keyMan)
        {
            if (keyMan.isPress(KeyMan.CMD.MENU_START) || keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                hero.noJumpClock.restart();
                beginWaitKeyNotPress(this.doClose);
                return;
            }
            if (keyMan.isPressConfirm())
            {
                ItemSlot slot = shopItemListUI.getCurSlot();
                if (slot == null)
                    return;
                // Too little money is refused with an error before the prompt opens; buy checks
                // again when yes is chosen.
                if (hero.unitAttr.money < GetPrice(slot))
                {
                    GameUI.PlaySound(GameUI.SOUND.ERROR);
                    return;
                }
                GameUI.PlaySound(GameUI.SOUND.ENTER);
                mode = MODE.CONFIRM;
                // The prompt always opens with yes highlighted.
                bYes = true;
                goConfirm.SetActive(true);
                update();
                return;
            }
            shopCategoryUI.work(keyMan, 0);
            // A category change moves the view back to its start before refreshing.
            if (shopCategoryUI.bChangeCategory)
            {
                shopCategoryUI.bChangeCategory = false;
                shopItemListUI.setView(0, 0, 0);
                update();
            }
            // ItemListUI.work returning true means the focus or view moved, so details and the
            // slider are refreshed.
            if (shopItemListUI.work(keyMan))
                update();
        }

        void workConfirm(KeyMan keyMan)
        {
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
            }
            else if (keyMan.isPressConfirm())
            {
                // buy's result only picks the sound; the prompt closes either way.
                if (bYes)
                    GameUI.PlaySound(buy(shopItemListUI.getCurSlot()) ? GameUI.SOUND.CONFIRM : GameUI.SOUND.ERROR);
                else
                    GameUI.PlaySound(GameUI.SOUND.CANCEL);
            }
            else
            {
                // Any direction key flips between the two buttons.
                if (keyMan.isBufferMenuUp() || keyMan.isBufferMenuDown() || keyMan.isBufferMenuLeft() || keyMan.isBufferMenuRight())
                {
                    GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                    bYes = !bYes;
                    update();
                }
                return;
            }
            // Cancel and confirm, with yes or no, all end here and return to the list; only
            // direction keys stay in the prompt.
            mode = MODE.LIST;
            goConfirm.SetActive(false);
            update();
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            if (keyMan == null || bInWaitKeyNotePress)
                return;
            if (mode == MODE.LIST)
                workList(keyMan);
            else
                workConfirm(keyMan);
        }
    }
}
