/*
 * Extends the shared item bag with game-specific slot queries, a quick-item bar and extra save
 * data. Query methods walk bag offsets or the inherited vItemSlot list and copy matching slots
 * into a list the caller supplies. The static filter methods and getItemAll drop WOOD_ARROW_ID.
 * The quick bar stores item IDs rather than slots in vQuickItemID, with -1 marking an empty entry.
 * curFocusQuickItemOffset indexes into that array and is moved by preQuickItem and nextQuickItem,
 * while lookups turn IDs back into bag slots through getItemSlotID. write and read append the
 * quick bar after the base bag data, so both must keep the same field order.
 */
namespace Night
{
	public class ItemBag : Talribex.Item.ItemBag
	{
		/// <summary>
		/// Excluded by every filter method and by getItemAll; RemoveUnlimitArrowBullet removes it
		/// together with ID 25.
		/// </summary>
		const int WOOD_ARROW_ID = 20;	// tempolar code, because of client need to filter it


		/// <summary>
		/// Fixed length of the quick bar; write stores it as a single byte and read compares the
		/// stored count against it.
		/// </summary>
		public const int MAX_QUICK_ITEM_COUNT = 8;
		/// <summary>
		/// Item ID per quick-bar entry, -1 meaning empty; the constructor and both clear paths
		/// reset entries to -1, and hasQuickItem, getQuickItem and getQuickItemCount treat -1 as no
		/// item.
		/// </summary>
		private int[] vQuickItemID = new int[MAX_QUICK_ITEM_COUNT]; 
		/// <summary>
		/// Index into vQuickItemID of the focused entry; it is saved by write, and preQuickItem and
		/// nextQuickItem set it to 0 when every entry is empty.
		/// </summary>
		public int curFocusQuickItemOffset;
		/// <summary>
		/// Set true by WareHouseWnd after a put or get finishes; nothing in this class reads or
		/// clears it.
		/// </summary>
		public bool bUpdateUI;

		//////////////////////////////////////////////////////////////////////////
		public ItemBag(bool bNoLimit) : base(bNoLimit)
		{
			// Empties the base bag and resets every quick entry to -1, so a new bag starts with an
			// empty quick bar.
			clearAndSetDefaultQuickitem();
		}


		/// <summary>
		/// Deletes every quest item whose ID is not in vExclusiveItemID; non-quest items are
		/// untouched. Removal goes through hero.forceDelItemSlot when a hero is given, otherwise
		/// through _delSlotOffset. Example: with quest items 7 and 9 and vExclusiveItemID {9}, only
		/// 7 is removed.
		/// </summary>
		public void clearQuestItemExclusive( int[] vExclusiveItemID, Hero hero )
		{
			for ( int i = 0; i < getItemSlotCount(); i++ )
			{
				Talribex.Item.ItemSlot slot = getItemSlotByOffset(i);
				if ( slot != null && slot.baseItem != null )
				{				
					ItemNight item = (ItemNight)slot.baseItem;
					bool bInVector = false;

					if (item.sub == ItemNight.SUB.QUEST )
					{
						bInVector = true;
						for ( int j = 0; j < vExclusiveItemID.Length; j++ )
						{
							if ( item.ID == vExclusiveItemID[j] )
							{
								bInVector = false;
								break;
							}
						}
					}

					if ( bInVector ) 
					{	
						if ( hero != null )
						{
							hero.forceDelItemSlot( slot );
						}
						else
						{
							_delSlotOffset(i);
						}
						// Steps the index back so the same offset is examined again after the
						// removal; the loop bound calls getItemSlotCount on every pass, so it
						// tracks the changed count.
						i--;
					}
				}
			}
		}

		/// <summary>
		/// Removes, in place, slots whose item ID is WOOD_ARROW_ID or 25. The index is stepped back
		/// after each RemoveAt so the element shifted into that position is not skipped. Every slot
		/// in the list must have a non-null baseItem.
		/// </summary>
		public static void RemoveUnlimitArrowBullet( System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot )
		{
			for ( int i = 0; i < vSlot.Count; i++ )
			{
				if ( vSlot[i].baseItem.ID == WOOD_ARROW_ID || vSlot[i].baseItem.ID == 25 )
				{
					vSlot.RemoveAt(i);
					i--;
				}
			}
		}

		//ItemBag save,load时用.
		public void remapItemExtEnchant()
		{
			// Walks offsets 0 to size-1 and re-applies each occupied slot's enchant; every such
			// slot's itemExt must be an ItemExt and its baseItem an ItemNight, or the casts throw.
			for ( int i = 0; i < size; i++ )
			{
				Talribex.Item.ItemSlot slot = getItemSlotByOffset(i);
				if ( slot != null && slot.baseItem != null )
				{
					//QA的建议,服务器读取ItemBag时,不计算防具的属性,因此需要在加载完成后手动重新计算.
					((ItemExt)slot.itemExt).reApplyEnchant((ItemNight)slot.baseItem); 
				}
			}
		}
		/// <summary>
		/// Clears both the inherited bag contents and the quick bar, unlike clearQuickItem, which
		/// leaves the bag alone.
		/// </summary>
		public void clearAndSetDefaultQuickitem()
		{
			clear();

			for ( int i = 0; i <  vQuickItemID.Length; i++ )
			{
				vQuickItemID[i] = -1;
			}
		}

		/// <summary>
		/// Fills vList with equipment slots whose position equals any of the three given; passing
		/// the same position twice is harmless because each slot is tested once.
		/// </summary>
		public void getEquipPos( 
			System.Collections.Generic.List<Talribex.Item.ItemSlot> vList, 
			Talribex.UnitAttrib.EQUIP_POS equipPos1, 
			Talribex.UnitAttrib.EQUIP_POS equipPos2, 
			Talribex.UnitAttrib.EQUIP_POS equipPos3 )
		{
			vList.Clear();

			for ( int i = 0; i < size; i++ )
			{
				Talribex.Item.ItemSlot slot = getItemSlotByOffset(i);
				if ( slot != null && slot.baseItem != null )
				{
					ItemNight item = (ItemNight)slot.baseItem;
					if (item.sub == ItemNight.SUB.EQUIPMENT )
					{
						if ( item.equipPos == equipPos1 ||
							item.equipPos == equipPos2 ||
							item.equipPos == equipPos3 )
						{
							vList.Add(slot);
						}
					}
				}
			}
		}

		/// <summary>
		/// The outer loop runs over vSub, so vList is grouped in vSub order and, within a group, by
		/// bag offset. Example: vSub {GEM, KEY} with a key at offset 0 and a gem at offset 3 yields
		/// [gem, key]. A SUB listed twice adds its slots twice.
		/// </summary>
		public void getItemSub(System.Collections.Generic.List<Talribex.Item.ItemSlot> vList, ItemNight.SUB[] vSub)
		{
			vList.Clear();

			for ( int j = 0; j < vSub.Length; j++ )
			{
				ItemNight.SUB sub = vSub[j];

				for ( int i = 0; i < size; i++ )
				{
					Talribex.Item.ItemSlot slot = getItemSlotByOffset(i);
					if ( slot != null )
					{
						ItemNight item = (ItemNight)slot.baseItem;
						if ( item != null && item.sub == sub )
						{
							vList.Add(slot);
						}
					}
				}
			}
		}

		/// <summary>
		/// Category set that ITEM_SETUP_ALL expands to in getItemSub; it does not include
		/// EQUIPMENT.
		/// </summary>
		private ItemNight.SUB[] vSubSpell = 
		{
			ItemNight.SUB.COMSUME, 
			ItemNight.SUB.GEM,
			ItemNight.SUB.MATERIAL,
			ItemNight.SUB.KEY,
			ItemNight.SUB.QUEST,
			ItemNight.SUB.SPELL,
			ItemNight.SUB.ARROW,
		};

		public void getItemSub(System.Collections.Generic.List<Talribex.Item.ItemSlot> vList, ItemNight.SUB sub)
		{
			vList.Clear();
			// ITEM_SETUP_ALL is never compared with item.sub directly; it is expanded into the
			// vSubSpell categories instead.
			if ( sub == ItemNight.SUB.ITEM_SETUP_ALL )
			{
				getItemSub( vList, vSubSpell );
				return;
			}

			for ( int i = 0; i < size; i++ )
			{
				Talribex.Item.ItemSlot slot = getItemSlotByOffset(i);
				if ( slot != null && slot.baseItem != null && ((ItemNight)slot.baseItem).sub == sub )
				{
					vList.Add(slot);
				}
			}
		}

		/// <summary>
		/// Single-position form; only EQUIPMENT items count, so a non-equipment item with the same
		/// equipPos is skipped.
		/// </summary>
		public void getEquipPos( System.Collections.Generic.List<Talribex.Item.ItemSlot> vList, Talribex.UnitAttrib.EQUIP_POS equipPos )
		{
			vList.Clear();

			for ( int i = 0; i < size; i++ )
			{
				Talribex.Item.ItemSlot slot = getItemSlotByOffset(i);
				if ( slot != null && slot.baseItem != null )
				{
					ItemNight item = (ItemNight)slot.baseItem;
					if ( item.equipPos == equipPos && item.sub == ItemNight.SUB.EQUIPMENT )
					{
						vList.Add(slot);
					}
				}
			}
		}
		//////////////////////////////////////////////////////////////////////////
		public bool preQuickItem()
		{
			// Moves focus to the nearest filled entry before the current one. If there is none, it
			// wraps to the last filled entry and returns true. If the bar is empty, focus becomes
			// 0 and it returns false. Example: entries 1 and 5 filled, focus 1: nothing is filled
			// below 1, so focus wraps to 5 and the result is true.
			bool bNoCircle = false;
			int findOffset = -1;
			bool bCirCle = true;
			for ( int i = curFocusQuickItemOffset-1; i >= 0; i-- )
			{
				if ( vQuickItemID[i] != -1 )
				{
					findOffset = i;
					bCirCle = false;
					break;
				}
			}

			if ( bCirCle  )
			{
				//取最后一项
				for ( int i = MAX_QUICK_ITEM_COUNT-1; i >= 0; i-- )
				{
					if ( vQuickItemID[i] != -1 )
					{
						bNoCircle = true;
						findOffset = i;
						bCirCle = false;
						break;
					}
				}
				if ( bCirCle )
				{
					findOffset = 0;
				}
			}
			curFocusQuickItemOffset = findOffset;

			return bNoCircle;
		}

		/// <summary>
		/// Mirror of preQuickItem going forward: it searches from focus+1 to the end, then wraps to
		/// the first filled entry and returns true. Example: entries 2 and 6 filled, focus 6:
		/// offset 7 is empty, so focus wraps to 2 and the result is true; from focus 2 it moves to
		/// 6 and returns false. An empty bar leaves focus at 0 and returns false.
		/// </summary>
		public bool nextQuickItem()
		{
			bool bNoCircle = false;
			bool bCirCle = true;
			int findOffset = curFocusQuickItemOffset+1;
			for ( int i = findOffset; i < MAX_QUICK_ITEM_COUNT; i++ )
			{
				if ( vQuickItemID[i] != -1 )
				{
					findOffset = i;
					bCirCle = false;
					break;
				}
			}

			if ( bCirCle )
			{
				findOffset = 0;
				for ( int i = 0; i < MAX_QUICK_ITEM_COUNT; i++ )
				{
					if ( vQuickItemID[i] != -1 )
					{
						findOffset = i;
						bNoCircle = true;
						break;
					}
				}
			}
			curFocusQuickItemOffset = findOffset;
			return bNoCircle;
		}

		/// <summary>
		/// Peeks at the entry offset steps ahead by calling nextQuickItem repeatedly, then restores
		/// the saved focus, so the focus is unchanged afterwards. offset 0 gives the focused entry,
		/// and wrapping follows nextQuickItem.
		/// </summary>
		public Talribex.Item.ItemSlot getCurQuickItem(int offset)
		{
			int curID = curFocusQuickItemOffset;
			for ( int i = 0; i < offset; i++ )
			{
				nextQuickItem();
			}
			int itemID = vQuickItemID[curFocusQuickItemOffset];
			curFocusQuickItemOffset = curID;
			return getItemSlotID(itemID);
		}

		/// <summary>
		/// Clears newList, then copies the WEAPON_1 equipment slots from oriList; null slots and
		/// slots flagged bEmpty are skipped before baseItem is cast.
		/// </summary>
		public static void filterWeapon( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			newList.Clear();
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID && item.sub == ItemNight.SUB.EQUIPMENT &&
						item.equipPos == Talribex.UnitAttrib.EQUIP_POS.WEAPON_1 )
					{
						newList.Add(oriList[i]);
					}
				}
			}
		}
		/// <summary>
		/// Armor here means the helmet, gloves, mask, cloth and boots positions; rings and weapons
		/// are left out.
		/// </summary>
		public static void filterArmor( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			newList.Clear();
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID && item.sub == ItemNight.SUB.EQUIPMENT &&
						(	item.equipPos == Talribex.UnitAttrib.EQUIP_POS.HELMET ||
						item.equipPos ==  Talribex.UnitAttrib.EQUIP_POS.GLOVES ||
						item.equipPos ==  Talribex.UnitAttrib.EQUIP_POS.MASK ||
						item.equipPos ==  Talribex.UnitAttrib.EQUIP_POS.CLOTH ||
						item.equipPos ==  Talribex.UnitAttrib.EQUIP_POS.BOOTS) )
					{
						newList.Add(oriList[i]);
					}
				}
			}
		}
		/// <summary>
		/// Accepts the four ring positions, RING_0 through _RING_3.
		/// </summary>
		public static void filterRing( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			newList.Clear();
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID && item.sub == ItemNight.SUB.EQUIPMENT &&
						(	item.equipPos == Talribex.UnitAttrib.EQUIP_POS.RING_0 ||
						item.equipPos ==  Talribex.UnitAttrib.EQUIP_POS._RING_1 ||
						item.equipPos ==  Talribex.UnitAttrib.EQUIP_POS._RING_2 ||
						item.equipPos ==  Talribex.UnitAttrib.EQUIP_POS._RING_3 ) )
					{
						newList.Add(oriList[i]);
					}
				}
			}
		}

		/// <summary>
		/// Appends without clearing newList, so the caller clears it first, as
		/// getItemEquipNonWeapon does.
		/// </summary>
		public static void filterEquipNonWeapon( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID && item.sub == ItemNight.SUB.EQUIPMENT &&
						item.equipPos != Talribex.UnitAttrib.EQUIP_POS.WEAPON_1 )
					{
						newList.Add(oriList[i]);
					}
				}
			}
		}

		/// <summary>
		/// Keeps equipment whose position is neither WEAPON_1 nor RING_0; no other position is
		/// tested.
		/// </summary>
		public static void filterEquipNonWeaponNonRing( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			newList.Clear();
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID && item.sub == ItemNight.SUB.EQUIPMENT &&
						item.equipPos != Talribex.UnitAttrib.EQUIP_POS.WEAPON_1 &&
						item.equipPos != Talribex.UnitAttrib.EQUIP_POS.RING_0 )
					{
						newList.Add(oriList[i]);
					}
				}
			}
		}

		public static void filterConsume( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			newList.Clear();
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID && item.sub == ItemNight.SUB.COMSUME )
					{
						newList.Add(oriList[i]);
					}
				}
			}
		}
		public static void filterSpell( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			newList.Clear();
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID && item.sub == ItemNight.SUB.SPELL )
					{
						newList.Add(oriList[i]);
					}
				}
			}
		}
		public static void filterGem( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			newList.Clear();
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID && item.sub == ItemNight.SUB.GEM )
					{
						newList.Add(oriList[i]);
					}
				}
			}
		}
		/// <summary>
		/// Accepts both GEM and MATERIAL items, so the result matches filterGem and filterCraft
		/// combined, kept in oriList order.
		/// </summary>
		public static void filterGemCraft( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			newList.Clear();
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID )
					{
						if ( item.sub == ItemNight.SUB.GEM )
						{
							newList.Add(oriList[i]);
						}
						else if ( item.sub == ItemNight.SUB.MATERIAL )
						{
							newList.Add(oriList[i]);
						}
					}
				}
			}
		}

		public static void filterCraft( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			newList.Clear();
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID && item.sub == ItemNight.SUB.MATERIAL )
					{
						newList.Add(oriList[i]);
					}
				}
			}
		}

		/// <summary>
		/// Appends without clearing newList, so callers must clear it.
		/// </summary>
		public static void filterEquipment( System.Collections.Generic.List<Talribex.Item.ItemSlot> oriList, System.Collections.Generic.List<Talribex.Item.ItemSlot> newList )
		{
			for ( int i =0; i < oriList.Count; i++ )
			{
				if ( oriList[i] != null && !oriList[i].bEmpty )
				{
					ItemNight item = (ItemNight)(oriList[i].baseItem);
					if ( item.ID != WOOD_ARROW_ID && item.sub == ItemNight.SUB.EQUIPMENT )
					{
						newList.Add(oriList[i]);
					}
				}
			}
		}

		/// <summary>
		/// Each getItem* wrapper clears vSlot and runs the matching static filter over the
		/// inherited vItemSlot list.
		/// </summary>
		public void getItemWeapon(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			filterWeapon( vItemSlot, vSlot );
		}
		public void getItemArmor(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			filterArmor( vItemSlot, vSlot );
		}
		public void getItemRing(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			filterRing( vItemSlot, vSlot );
		}
		public void getItemEquipNonWeapon(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			filterEquipNonWeapon( vItemSlot, vSlot );
		}
		public void getItemEquipNonWeaponNonRing(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			filterEquipNonWeaponNonRing( vItemSlot, vSlot );
		}
		/// <summary>
		/// Walks bag offsets instead of vItemSlot and excludes only WOOD_ARROW_ID, so ID 25 stays;
		/// WareHouseWnd removes it afterwards with RemoveUnlimitArrowBullet.
		/// </summary>
		public void getItemAll(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			for ( int i = 0; i < size; i++ )
			{
				Talribex.Item.ItemSlot slot = getItemSlotByOffset(i);
				if (slot != null && slot.baseItem != null && slot.baseItem.ID != WOOD_ARROW_ID )
				{
					vSlot.Add(slot);
				}
			}
		}
		public void getItemConsume(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			filterConsume( vItemSlot, vSlot );
		}
		public void getItemSpell(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			filterSpell( vItemSlot, vSlot );
		}
		public void getItemGem(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			filterGem( vItemSlot, vSlot );
		}
		public void getItemGemCraft(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			filterGemCraft( vItemSlot, vSlot );
		}
		public void getItemCraft(System.Collections.Generic.List<Talribex.Item.ItemSlot> vSlot)
		{
			vSlot.Clear();
			filterCraft( vItemSlot, vSlot );
		}

		//////////////////////////////////////////////////////////////////////////
		private System.Collections.Generic.List<Talribex.Item.ItemSlot> vQuickItemList;
		/// <summary>
		/// Returns the same list instance on every call and refreshes it in place, building one
		/// slot per quick entry on first use. An entry is re-created through createID only when its
		/// ID differs from vQuickItemID, with an empty slot counting as -1. Its curStack is reset
		/// to the current bag count each time. Example: entry 3 changes from item 12 to -1, so
		/// createID(-1) runs and curStack becomes 0.
		/// </summary>
		public System.Collections.Generic.List<Talribex.Item.ItemSlot> getQuickItemList()
		{
			if ( vQuickItemList == null )
			{
				vQuickItemList = new System.Collections.Generic.List<Talribex.Item.ItemSlot>();
				for ( int i = 0; i < vQuickItemID.Length; i++ )
				{
					vQuickItemList.Add( new Talribex.Item.ItemSlot() );
				}
			}

			for ( int i = 0; i < vQuickItemID.Length; i++ )
			{
				Talribex.Item.ItemSlot slot = vQuickItemList[i];
				int baseItemID;
				if ( slot.baseItem != null )
				{
					baseItemID = slot.baseItem.ID;
				}
				else
				{
					baseItemID = -1;
				}

				if ( baseItemID != vQuickItemID[i] )
				{
					slot.createID( vQuickItemID[i] );
				}
				slot.curStack = getQuickItemCount(i);
			}

			return vQuickItemList;
		}
		/// <summary>
		/// Unlike getQuickItem, this passes the focused ID to getItemSlotID even when it is -1.
		/// </summary>
		public Talribex.Item.ItemSlot getCurQuickItem()
		{
			int curID = vQuickItemID[curFocusQuickItemOffset];
			return getItemSlotID(curID);
		}

		public void clearQuickItem()
		{
			for ( int i = 0; i < vQuickItemID.Length; i++ )
			{
				vQuickItemID[i] = -1;
			}
		}
		/// <summary>
		/// Empties every entry holding itemID, so duplicates are all cleared.
		/// </summary>
		public void clearQuickItem( int itemID )
		{
			for ( int i = 0; i < vQuickItemID.Length; i++ )
			{
				if ( vQuickItemID[i] == itemID )
				{
					vQuickItemID[i] = -1;
				}
			}
		}
		/// <summary>
		/// There is no range check: a quickID outside 0 to 7 throws IndexOutOfRangeException, and
		/// itemID is not checked against the bag.
		/// </summary>
		public void setQuickItem( int quickID, int itemID )
		{
			vQuickItemID[quickID] = itemID;
		}
		public int getQuickItemID( int quickID )
		{
			return vQuickItemID[quickID];
		}
		/// <summary>
		/// -1 is rejected first because empty entries store -1 and would otherwise match.
		/// </summary>
		public bool hasQuickItem(int itemID)
		{
			if ( itemID == -1 ) return false;
			for ( int i = 0; i < vQuickItemID.Length; i++ )
			{
				if ( vQuickItemID[i] == itemID )
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns null for an empty entry; otherwise returns whatever getItemSlotID finds in this
		/// bag for the stored ID.
		/// </summary>
		public Talribex.Item.ItemSlot getQuickItem( int quickID )
		{
			int itemDataPtr = vQuickItemID[quickID];
			if ( itemDataPtr == -1 ) 
			{
				return null;
			}

			return getItemSlotID(itemDataPtr);
		}
		/// <summary>
		/// Looks the ID up in the global ItemTable rather than this bag, so it answers even when
		/// the bag no longer holds the item.
		/// </summary>
		public Talribex.Item.BaseItem getQuickBaseItem( int quickID )
		{
			return Talribex.Item.ItemTable.theOne.getBaseItem(vQuickItemID[quickID]);
		}
		/// <summary>
		/// Swaps only the IDs; focus stays on the same offset, so it now points at the other item.
		/// </summary>
		public void switchQuickItemOffset( int offsetA, int offsetB )
		{
			int temp = vQuickItemID[offsetA];
			vQuickItemID[offsetA] = vQuickItemID[offsetB];
			vQuickItemID[offsetB] = temp;
		}
		/// <summary>
		/// Returns the first entry holding itemID, or -1.
		/// </summary>
		public int getQuickItemOffset( int itemID )
		{
			for ( int i = 0; i < vQuickItemID.Length; i++ )
			{
				if ( vQuickItemID[i] == itemID ) 
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Returns 0 both for an empty entry and for an ID the bag no longer contains.
		/// </summary>
		public int getQuickItemCount( int quickID )
		{
			int itemID = vQuickItemID[quickID];
			if ( itemID == -1 ) return 0;
			Talribex.Item.ItemSlot slot = getItemSlotID(itemID);
			if ( slot == null ) return 0;
			return slot.curStack;
		}


		//////////////////////////////////////////////////////////////////////////
		public void write( Talribex.IO.BinWriter io )
		{
			base.write(io);

			// The layout after the base data is a version byte, an entry count byte, one int per
			// entry, then the focus offset; read must consume them in this order.
			byte ioVersion = 1;
			io.write( ioVersion );
			io.write( (byte)vQuickItemID.Length );
			for ( int i = 0; i < vQuickItemID.Length; i++ )
			{
				io.write( vQuickItemID[i] );
			}

			io.write( curFocusQuickItemOffset );
		}
		public void read( Talribex.IO.BinReader io )
		{			
			base.read(io);

			byte version = io.readByte();
			// len is the entry count the writer stored; entries below it are loaded from the
			// stream.
			byte len = io.readByte();
			for ( int i = 0; i < vQuickItemID.Length; i++ )
			{
				if ( i < len )
				{
					vQuickItemID[i] = io.readInt();
				}
				else
				{
					io.readInt();
				}
			}

			// The focus offset is read only from version 1 on; older data leaves
			// curFocusQuickItemOffset as it was.
			if ( version >= 1 )
			{
				io.read( out curFocusQuickItemOffset );
			}
			version ++;
		}
		//////////////////////////////////////////////////////////////////////////
		public void makeGUI()
		{
			// Adds a labelled button after the base editor GUI; its return value is ignored here.
			base.makeGUI();
			Talribex.Editor.ED_GUI.Button("切換武器", 80);
		}
	}
}
