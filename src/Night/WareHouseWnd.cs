/*
 * Drives the warehouse screen where the hero moves items between the backpack and the warehouse. A
 * MODE value picks which handler work calls each frame. In BACKPACK and WAREHOUSE the player moves
 * a cursor through one of two ItemListUI grids, while in PUT and GET input goes to ItemPutGetUI
 * until it reports bEnd. update rebuilds vBackpackSlot from the hero's bag by the chosen category
 * and vShopSlot from the whole warehouse, then pushes both into the grids and the info panel.
 * Crossing the right edge of the backpack grid or the left edge of the warehouse grid switches
 * mode and carries the row across.
 */
using UnityEngine;
using TMPro;
using Talribex.SideScroller;

namespace Night
{
	public class WareHouseWnd : Talribex.GUI.PrefabWnd 
	{
		/// <summary>
		/// Chooses the per-frame handler in work; PUT and GET are entered on confirm and left when
		/// ItemPutGetUI finishes.
		/// </summary>
		public enum MODE 
		{
			BACKPACK = 0,
			WAREHOUSE,
			PUT,
			GET,
		};

		/// <summary>
		/// Rebuilt on every update and handed to the backpack grid; vShopSlot feeds the warehouse
		/// grid.
		/// </summary>
		private System.Collections.Generic.List<Talribex.Item.ItemSlot> vBackpackSlot = new System.Collections.Generic.List<Talribex.Item.ItemSlot>();
		private System.Collections.Generic.List<Talribex.Item.ItemSlot> vShopSlot = new System.Collections.Generic.List<Talribex.Item.ItemSlot>();

		private Hero hero;
		private ShopCategoryUI shopCategoryUI;
		private ItemInfoUI iteminfoUI;
		private ItemListUI heroItemListUI;
		private ItemListUI wareHouseItemListUI;
		private SliderH sliderHeroItem;
		private SliderH sliderShopItem;
		private ItemPutGetUI itemPutGetUI;
		private TextMeshPro tmMoney;
		private MODE mode;

		/// <summary>
		/// Columns per grid; workWareHouseItemList lands on column 4, the last one, when crossing
		/// back to the backpack.
		/// </summary>
		private const int W_COUNT = 5;
		private const int H_COUNT = 6;

		/// <summary>
		/// Must run before open: it builds every child UI from the prefab, takes the hero from
		/// stg.getMainObj, and leaves the window hidden. The main object must be a Hero or the cast
		/// throws.
		/// </summary>
		public void init( Talribex.GUI.WndMan wndMan, Stage stg )
		{
			init( wndMan, "WareHouse", "UI/UI_FULL/UI_WAREHOUSE", 6, 0, 4, 8 );
			shopCategoryUI = new ShopCategoryUI(getChild("Item_Category"));
			shopCategoryUI.vName[0] = "全部";

			heroItemListUI = new ItemListUI( goUI, "ITEM_LIST", "BASE_ICON", 1.61f, 0, W_COUNT, 5, true );
			wareHouseItemListUI = new ItemListUI( goUI, "SHOP_LIST", "BASE_ICON", 1.61f, 0, W_COUNT, 6, true );
			sliderHeroItem = new SliderH( getChild("Slider_HERO") );
			sliderShopItem = new SliderH( getChild("Slider_SHOP") );
			tmMoney = UnityUtility.findComponentR<TextMeshPro>( goUI, "HERO_MONEY" );

			TextMeshPro itemName = UnityUtility.findComponentR<TextMeshPro>( goUI, "ITEM_NAME" );
			itemPutGetUI = new ItemPutGetUI( goUI, itemName, false );
			if ( itemName != null )
			{
				itemName.text = "";
			}

			iteminfoUI = new ItemInfoUI(goUI, false, 0, -4f);
			hero = (Hero)stg.getMainObj();

			show(false);
		}

		/// <summary>
		/// Shows the window, hides the default window, and resets both grids to the first entry and
		/// the top of the view. update runs before the reset so the grids hold fresh slot lists,
		/// and runs again afterwards so the info panel and sliders match the new selection.
		/// </summary>
		public void open()
		{
			show(true);
			GameUI.theOne.showDefaultWnd(false);
			update();

			heroItemListUI.setCurSelect(0);
			heroItemListUI.update(false);
			heroItemListUI.setView(0, 0, 0);

			wareHouseItemListUI.setCurSelect(0);
			wareHouseItemListUI.update(true);
			wareHouseItemListUI.setView(0, 0, 0);

			update();
		}

		Talribex.Item.ItemSlot getCurBackpackSlot()
		{
			return heroItemListUI.getCurSlot();
		}
		Talribex.Item.ItemSlot getCurShopSlot()
		{
			return wareHouseItemListUI.getCurSlot();
		}
		void setWareHouseInfo( Talribex.Item.ItemSlot slot )
		{
		}

		/// <summary>
		/// Refreshes the money text, both scroll sliders and the two slot lists; in PUT and GET
		/// modes the lists are rebuilt but not pushed into the grids.
		/// </summary>
		void update()
		{ 
			if ( tmMoney != null )
			{
				tmMoney.text = hero.unitAttr.money.ToString();
			}

			float rate = heroItemListUI.getScrollYRate();
			sliderHeroItem.update(rate);
			rate = wareHouseItemListUI.getScrollYRate();
			sliderShopItem.update(rate);

			//////////////////////////////////////////////////////////////////////////
			if ( shopCategoryUI.category == ShopCategoryUI.CATEGORY.ALL )
			{
				// ALL and CONSUME also strip WOOD_ARROW_ID and ID 25 through
				// RemoveUnlimitArrowBullet; the other categories rely on filters that already drop
				// WOOD_ARROW_ID. A category not handled here leaves vBackpackSlot as it was.
				hero.itemBag.getItemAll(vBackpackSlot);
				Night.ItemBag.RemoveUnlimitArrowBullet( vBackpackSlot );
			}
			else if ( shopCategoryUI.category == ShopCategoryUI.CATEGORY.CONSUME )
			{
				hero.itemBag.getItemConsume(vBackpackSlot);
				Night.ItemBag.RemoveUnlimitArrowBullet( vBackpackSlot );
			}
			else if ( shopCategoryUI.category == ShopCategoryUI.CATEGORY.SPELL )
			{
				hero.itemBag.getItemSpell(vBackpackSlot);
			}
			else if ( shopCategoryUI.category == ShopCategoryUI.CATEGORY.CRAFT )
			{
				hero.itemBag.getItemCraft(vBackpackSlot);
			}
			else if ( shopCategoryUI.category == ShopCategoryUI.CATEGORY.WEAPON )
			{
				hero.itemBag.getItemWeapon(vBackpackSlot);
			}
			else if ( shopCategoryUI.category == ShopCategoryUI.CATEGORY.ARMOR )
			{
				hero.itemBag.getItemArmor(vBackpackSlot);
			}
			else if ( shopCategoryUI.category == ShopCategoryUI.CATEGORY.RING )
			{
				hero.itemBag.getItemRing(vBackpackSlot);
			}

			// The warehouse grid always lists every warehouse item, whatever category is selected.
			hero.wareHouse.getItemAll(vShopSlot);

			//////////////////////////////////////////////////////////////////////////
			if ( mode == MODE.BACKPACK )
			{
				// The grid holding the cursor in this mode is the one whose current slot feeds the
				// info panel.
				heroItemListUI.set(vBackpackSlot, null);
				heroItemListUI.update(true);
				heroItemListUI.showEquipMark(hero.equipments);
				iteminfoUI.update( getCurBackpackSlot() );

				wareHouseItemListUI.set(vShopSlot, null);
				wareHouseItemListUI.update(false);

				Talribex.Item.ItemSlot curSlot = heroItemListUI.getCurSlot();
				setWareHouseInfo( curSlot );
			}
			else if ( mode == MODE.WAREHOUSE )
			{
				wareHouseItemListUI.set( vShopSlot, null);
				wareHouseItemListUI.update(true);
				iteminfoUI.update( getCurShopSlot() );

				heroItemListUI.set(vBackpackSlot, null);
				heroItemListUI.update(false);
				heroItemListUI.showEquipMark(hero.equipments);

				Talribex.Item.ItemSlot curSlot = wareHouseItemListUI.getCurSlot();
				setWareHouseInfo( curSlot ); 
			}
			else if ( mode == MODE.GET )
			{
				Talribex.Item.ItemSlot curSlot = wareHouseItemListUI.getCurSlot();
				setWareHouseInfo( curSlot ); 
			}
			else if ( mode == MODE.PUT )
			{
				Talribex.Item.ItemSlot curSlot = heroItemListUI.getCurSlot();
				setWareHouseInfo( curSlot ); 
			}
		}

		private void doClose()
		{
			show(false);
			GameUI.theOne.showDefaultWnd(true);
		}

		/// <summary>
		/// Input handler for BACKPACK mode. Confirm opens the put dialog only for an occupied,
		/// non-quest slot that the hero does not have equipped, so quest and equipped items cannot
		/// be stored.
		/// </summary>
		void workHeroItemList(Night.KeyMan keyMan, float timePass)
		{
			if ( keyMan.isPress(KeyMan.CMD.MENU_START) || keyMan.isPressCancel() )
			{
				// Closing restarts the hero's noJumpClock and hands doClose to
				// beginWaitKeyNotPress instead of calling it directly.
				hero.noJumpClock.restart();
				beginWaitKeyNotPress( this.doClose );
			} 
			else if ( keyMan.isPress(KeyMan.CMD.SPECIAL_ATTACK) )
			{
				iteminfoUI.toggleAttribInfo();
			}
			else if ( keyMan.isPressConfirm() )
			{
				Talribex.Item.ItemSlot slot = getCurBackpackSlot();
				if ( slot != null && !slot.bEmpty )
				{
					ItemNight item = ((ItemNight)slot.baseItem);
					if ( item.sub != ItemNight.SUB.QUEST )
					{
						if ( !hero.equipments.isItemInEquip( slot, hero.itemBag ) )
						{
							mode = MODE.PUT;
							itemPutGetUI.open( MODE.PUT, slot, false );
						}
					}
				}
			}

			bool bChange = heroItemListUI.work(keyMan);
			// Pushing past the right edge moves the cursor into the warehouse grid at column 0,
			// one row lower in view. Example: row 2 in view lands on row 3.
			if ( heroItemListUI.bTriggerXMax )
			{
				mode = MODE.WAREHOUSE;
				int offY =  heroItemListUI.getSelectYInView();
				wareHouseItemListUI.setCurSelectInView(0, offY+1 );
			}

			// The idle grid gets null instead of keyMan, so only the focused grid receives keys.
			wareHouseItemListUI.work(null);

			if ( bChange )
			{
				update();
			}
		}

		/// <summary>
		/// Input handler for WAREHOUSE mode; confirm on any occupied slot opens the get dialog,
		/// with no quest or equip check.
		/// </summary>
		void workWareHouseItemList(Night.KeyMan keyMan, float timePass)
		{
			if ( keyMan.isPress(KeyMan.CMD.MENU_START) || keyMan.isPressCancel() )
			{
				hero.noJumpClock.restart();
				beginWaitKeyNotPress( this.doClose );
			} 
			else if ( keyMan.isPress(KeyMan.CMD.SPECIAL_ATTACK) )
			{
				iteminfoUI.toggleAttribInfo();
			}
			else if ( keyMan.isPressConfirm() )
			{
				Talribex.Item.ItemSlot slot = getCurShopSlot();
				if ( slot != null && !slot.bEmpty )
				{
					mode = MODE.GET;
					itemPutGetUI.open( MODE.GET, slot, false );
				}
			}

			heroItemListUI.work(null);

			bool bChange = wareHouseItemListUI.work(keyMan);
			if ( wareHouseItemListUI.bTriggerXMin )
			{
				mode = MODE.BACKPACK;

				// Mirror of the right-edge jump: the row moves up by one, clamped at 0, and the
				// cursor lands on column 4 of the backpack grid. Example: row 0 becomes -1 and is
				// clamped to 0.
				int offY =  wareHouseItemListUI.getSelectYInView()-1;

				if ( offY < 0 )
				{
					offY = 0;
				}
				heroItemListUI.setCurSelectInView(4, offY);
			}

			if ( bChange )
			{
				update();
			}
		}

		/// <summary>
		/// GET mode: both grids idle while ItemPutGetUI handles input. When it ends, bUpdateUI is
		/// set on the hero's bag and focus returns to the warehouse grid.
		/// </summary>
		void workGet(Night.KeyMan keyMan, float timePass)
		{
			heroItemListUI.work(null);
			wareHouseItemListUI.work(null);

			if ( itemPutGetUI.work( keyMan, timePass ) )
			{
				update();
			}
			if ( itemPutGetUI.bEnd )
			{
				hero.itemBag.bUpdateUI = true;
				mode = MODE.WAREHOUSE;
				update();
			}
		}

		/// <summary>
		/// PUT mode, handled like workGet but returning focus to the backpack grid.
		/// </summary>
		void workPut(Night.KeyMan keyMan, float timePass)
		{
			heroItemListUI.work(null);
			wareHouseItemListUI.work(null);

			if ( itemPutGetUI.work( keyMan, timePass ) )
			{
				update();
			}
			if ( itemPutGetUI.bEnd )
			{
				hero.itemBag.bUpdateUI = true;
				mode = MODE.BACKPACK;
				update();
			}
		}

		public override void work(Talribex.GUI.WndInfo info)
		{
			base.work(info);

			// info.keyMan must be a Night.KeyMan or null, since any other type makes the cast
			// throw. Without a KeyMan nothing past base.work runs. A category change resets both
			// grid views and rebuilds the lists before the mode handler runs.
			Night.KeyMan keyMan = (KeyMan) info.keyMan;
			if ( keyMan == null ) return ;
			float timePass = info.timePass;

			shopCategoryUI.work( keyMan, info.timePass );
			if ( shopCategoryUI.bChangeCategory )
			{
				shopCategoryUI.bChangeCategory = false;
				heroItemListUI.setView(0, 0, 0);
				wareHouseItemListUI.setView(0, 0, 0);

				update();
			}

			if ( mode == MODE.BACKPACK )
			{
				workHeroItemList( keyMan, timePass );
			}
			else if ( mode == MODE.WAREHOUSE )
			{
				workWareHouseItemList( keyMan, timePass ); 
			}
			else if ( mode == MODE.GET )
			{
				workGet( keyMan, timePass ); 
			}
			else if ( mode == MODE.PUT )
			{
				workPut( keyMan, timePass ); 
			}
		}
	}
}
