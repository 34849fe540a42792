/*
 * A shop NPC whose stock is the union of two ID lists. vItemID belongs to the stage data and is
 * edited in makeGUI and stored by write and read. vExtItemID is filled at runtime and stored by
 * writeSave and readSave. getItemAll turns both lists into fresh ItemSlots, and the category
 * getters filter that result into a caller-supplied list.
 */
using Talribex.ActSystem;
using Talribex.Editor;
using Talribex.IO;
using Talribex.Item;
using Talribex.SideScroller;
using System;
using System.Collections.Generic;

namespace Night
{
	public class Shop : NPC
	{
		/// <summary>
		/// vItemID may hold duplicates and -1 entries from the editor. vExtItemID is kept unique by
		/// addExtItem, but setExtItem copies its array as given.
		/// </summary>
		List<int> vItemID = new List<int>();
		List<int> vExtItemID = new List<int>();

		public Shop():base()
		{
        }

        public override void reset()
        {
            base.reset();
        }

        public void setExtItem(int[] vID)
		{
			vExtItemID.Clear();
			for (int i = 0; i < vID.Length; i++)
			{
				vExtItemID.Add(vID[i]);
			}
		}

		public void addExtItem(int itemID)
		{
			for (int i = 0; i < vExtItemID.Count; i++)
			{
				if (vExtItemID[i] == itemID)
				{
					return;
				}
			}
			vExtItemID.Add(itemID);
		}

		public override void onPassiveOverlap(AE_Overlap attackAeop, object activeObj, object passiveObj)
		{

		}

		public override void preWork(StageInfo info)
		{
			base.preWork(info);
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);
		}

		/// <summary>
		/// Each category getter clears the caller's list first, so it holds only this shop's
		/// matching items afterwards.
		/// </summary>
		public void getItemConsume(List<ItemSlot> vSlot)
		{
			vSlot.Clear();
			ItemBag.filterConsume(this.getItemAll(), vSlot);
		}

		public void getItemGem(List<ItemSlot> vSlot)
		{
			vSlot.Clear();
			ItemBag.filterGem(this.getItemAll(), vSlot);
		}

		public void getItemCraft(List<ItemSlot> vSlot)
		{
			vSlot.Clear();
			ItemBag.filterCraft(this.getItemAll(), vSlot);
		}

		public void getItemEquipment(List<ItemSlot> vSlot)
		{
			vSlot.Clear();
			ItemBag.filterEquipment(this.getItemAll(), vSlot);
		}

		/// <summary>
		/// Builds new slots on every call, base stock first and then extra items. Any item whose
		/// base name contains "?" is left out.
		/// </summary>
		public List<ItemSlot> getItemAll()
		{
			List<ItemSlot> vSlot = new List<ItemSlot>();

			for (int i = 0; i < vItemID.Count; i++)
			{
				ItemSlot itemSlot = new ItemSlot();
				itemSlot.createID(vItemID[i]);
				if (itemSlot.baseItem.name.IndexOf("?") < 0)
				{
					vSlot.Add(itemSlot);
				}
			}

			for (int i = 0; i < vExtItemID.Count; i++)
			{
				ItemSlot itemSlot = new ItemSlot();
				itemSlot.createID(vExtItemID[i]);
				if (itemSlot.baseItem.name.IndexOf("?") < 0)
				{
					vSlot.Add(itemSlot);
				}
			}

			return vSlot;
		}

		/// <summary>
		/// The i-- keeps adjacent invalid entries from being skipped, so [5, -1, -1, 7] becomes [5,
		/// 7].
		/// </summary>
		private void cleanEmptyItemSlot()
		{
			for (int i = 0; i < vItemID.Count; i++)
			{
				//無效ID
				if (vItemID[i] < 0)
				{
					vItemID.RemoveAt(i);
					i--;
				}
			}
		}

		public override void write(BinWriter io)
		{
			base.write(io);
			this.cleanEmptyItemSlot();

			// Stage format: a version byte 0, an int count, then that many int IDs. -1 entries are
			// removed before the count is taken.
			byte ver = 0;
			io.write(ver);

			int itemCount = vItemID.Count;
			io.write(itemCount);
			for (int i = 0; i < vItemID.Count; i++)
			{
				io.write(vItemID[i]);
			}
			
		}

		public override void read(BinReader io)
		{
			base.read(io);
			byte ver = io.readByte();

			int itemCount;
			io.read(out itemCount);
			vItemID.Clear();
			for (;itemCount > 0; itemCount--)
			{
				vItemID.Add(io.readInt());
			}
		}

		public override void writeSave(BinWriter io)
		{
			base.writeSave(io);

			byte ver = 1;
			io.write(ver);

			// Save format: a version byte 1, a short count, then the IDs.
			short itemCount = (short)vExtItemID.Count;
			io.write(itemCount);
			for (int i = 0; i < vExtItemID.Count; i++)
			{
				io.write(vExtItemID[i]);
			}
		}
		public override void readSave(BinReader io)
		{
			base.readSave(io);
			byte ver = io.readByte();
			// Version 0 saves carry no extra list, so vExtItemID keeps whatever it held before.
			if (ver >= 1)
			{
				short itemCount = io.readShort();
				vExtItemID.Clear();
				for (int i = 0; i < itemCount; i++)
				{
					vExtItemID.Add(io.readInt());
				}
			}
		}

		public void makeQuickGUI()
		{
			ED_GUI.BeginHorizontal();
			ED_GUI.LabelField(this.name + ", " + this.dialogName, 200);
			if (ED_GUI.Button("goto", 100))
			{		
				(Game.theOne.curStage.getMainObj() as Hero).setPos(this.pos);
			}
			ED_GUI.EndHorizontal();
		}

		public override void makeGUI()
		{
			base.makeGUI();

			ED_GUI.BeginHorizontal();
			if (ED_GUI.Button("新增一個物品",140))
			{
				vItemID.Add(50);
			}
			if (ED_GUI.Button("新增全部裝備",140))
			{
				List<int> vAll = ItemTable.GetAllEquipment();
				for (int i = 0; i < vAll.Count; i++)
				{
					vItemID.Add(vAll[i]);
				}
			}
			if (ED_GUI.Button("新增全部補給",140))
			{
				List<int> vAll = ItemTable.GetAllConsume();
				for (int i = 0; i < vAll.Count; i++)
				{
					vItemID.Add(vAll[i]);
				}
			}
			if (ED_GUI.Button("清空物品", 140))
			{
				vItemID.Clear();
			}
			ED_GUI.EndHorizontal();


			string[] allItemName= ItemTable.theOne.getNameID(true);

			for (int i = 0; i < vItemID.Count; i++)
			{
				// Starts a new horizontal row every four popups.
				if (i % 4 == 0)
				{
					if (i != 0)
						ED_GUI.EndHorizontal();
					ED_GUI.BeginHorizontal();
				}
				// Popup entries are offset by one. Table offset 3 shows as entry 4, and choosing
				// entry 0 stores -1, which cleanEmptyItemSlot drops on the next write.
				int curIdx = ItemTable.theOne.getItemOffsetID(vItemID[i]);
				curIdx++;
				curIdx = ED_GUI.Popup(curIdx, allItemName,120);
				curIdx--;
				if (curIdx >= 0)
				{
					vItemID[i] = ItemTable.theOne.getItemOffset(curIdx).ID;
				}
				else
				{
					vItemID[i] = -1;
				}
			}
		}
	}
}
