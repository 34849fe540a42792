/*
 * Represents a pickable item on the stage in one of three forms chosen by sub: a monster drop, a
 * treasure chest or an event pickup. sub selects the animation file and decides how bePickHero and
 * the per-frame code react. write/read store the form, the ItemSlot contents and whether a spell
 * is needed to reveal the box. writeSave/readSave store only the opened and spell-revealed flags,
 * and readSave relies on sub already being set. Picking hands the slot's stack to the hero as
 * money or items and plays a shared preloaded effect, after which afterWork animates a chest open
 * over TOTAL_OPEN_TIME.
 */
using Talribex.Item;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.IO;
using Talribex.Effect;
using Talribex.AI;
using Talribex.ActSystem;
using Talribex.Editor;

namespace Night
{
// 道具盒
public class ItemBox : StageObj {
	/// <summary>
	/// Order matters: the editor popup maps vSubName indices onto these values, and write/read
	/// store the value as a single byte.
	/// </summary>
	public enum SUB {
		DROP_ITEM,	// 怪物掉落的
		TREASURE_BOX,	// 寶箱
		EVENT_ITEM	// 事件得道具
	}

	/// <summary>
	/// Starting value for pickTime, which afterWork lowers while a non-chest box is unopened and
	/// reset restores.
	/// </summary>
	const float MAX_PICK_TIME = 0.5f;
	const float TOTAL_OPEN_TIME = 1;

	/// <summary>
	/// bNeedSpell marks a box that stays hidden until a spell reveals it; bShowBySpell tracks
	/// whether that reveal is currently active.
	/// </summary>
	bool bNeedSpell;
	bool bShowBySpell;
	
	/// <summary>
	/// Set by bePickHero, cleared by reset and kept across saves through writeSave.
	/// </summary>
	bool bOpen;
	float pickTime = MAX_PICK_TIME;

	public SUB sub = SUB.TREASURE_BOX;
	public ItemSlot itemSlot = new ItemSlot();

	/// <summary>
	/// Editor labels for SUB, indexed by the enum's integer value.
	/// </summary>
	static private string[] vSubName = {"掉落(不要使用)","寶箱","光球"};

	/// <summary>
	/// Shared by every ItemBox and built once by the first constructor; bePickHero only repositions
	/// and emits them.
	/// </summary>
	static private EffectInfo preloadItemDisppearInfo = null;
	static private EffectInfo preloadDocumentTakenInfo = null;
	static private EffectInfo preloadChestLightInfo = null;
	
	public ItemBox()
	{
		bNoWriteEditor = false;

		// Boxes start without physics; setDropItem turns it on for drops.
		bNoPhysic = true;
		
		defZ = 3;
		mRecordMode = RecordMode.BLUE;
		targetCollideBit = 5;

		bFaceRight = true;
		aniObj.show(true);
		
		// Default contents until setDropItem, setTreasureBox, read or the editor replace them.
		itemSlot.createID(50);
		loadAniFile("Obj/3D_obj/Chest_A01");

		scriptVM.addScript("開啟");

		if (preloadItemDisppearInfo == null) {
			preloadItemDisppearInfo = new EffectInfo();
			preloadItemDisppearInfo.effectPathName = "Effect/Map/Item_Disappear";
			preloadItemDisppearInfo.maxEmitTime = 1;
			preloadItemDisppearInfo.maxLeftTime = 3;
			preloadItemDisppearInfo.flip = EffectInfo.FLIP.NULL;
			preloadItemDisppearInfo.preCreateFreeGameObject();
		}
		if (preloadDocumentTakenInfo == null) {
			preloadDocumentTakenInfo = new EffectInfo();
			preloadDocumentTakenInfo.effectPathName = "Effect/Map/DocumentTaken";
			preloadDocumentTakenInfo.maxEmitTime = 2;
			preloadDocumentTakenInfo.maxLeftTime = 1;
			preloadDocumentTakenInfo.preCreateFreeGameObject();
		}
		if (preloadChestLightInfo == null) {
			preloadChestLightInfo = new EffectInfo();
			preloadChestLightInfo.effectPathName = "Obj/3D_obj/chest_light";
			preloadChestLightInfo.maxEmitTime = 2;
			preloadChestLightInfo.maxLeftTime = 1;
			preloadChestLightInfo.preCreateFreeGameObject();
		}

		// aniOpenClock's initializer runs before this body even though it is declared further
		// down; the clock starts ended and bePickHero restarts it when a chest opens.
		aniOpenClock.setEnd();
	}

	public bool isOpened()
	{
		return bOpen;
	}
	//---------------------------------------------------------------

	public void checkSpellRect(Rect viewRect, bool bSpellOn)
	{
		// Boxes that need no spell are never toggled here.
		if (!bNeedSpell) {
			return;
		}

		// Once revealed, a box stays visible while the spell is on, even after it leaves viewRect;
		// switching the spell off hides it. A hidden box is revealed only when it overlaps
		// viewRect with the spell on.
		if (bShowBySpell) {
			if (!bSpellOn) {
				bShowBySpell = false;
				aniObj.show(false);
				return;
			}
		}
		else {
			if (rect.isOverlap(viewRect) && bSpellOn) {
				bShowBySpell = true;
				aniObj.show(true);
				return;
			}
		}
	}
	//--------------------------------------------------------------

	Clock aniOpenClock = new Clock(TOTAL_OPEN_TIME);

	
	public bool isSpellHide()
	{
		return bNeedSpell && !bShowBySpell;
	}
	//--------------------------------------------------------------

	public override void checkFarCamera(Rect cameraFarRect) {
		base.checkFarCamera(cameraFarRect);
		// Opened drops and event items stay hidden on far-camera checks, while an opened chest
		// keeps showing its open pose.
		if (sub == SUB.DROP_ITEM) {
			if (bOpen) {
				aniObj.show(false);
				bFarCamera = true;
			}
		}
		else if (sub == SUB.EVENT_ITEM) {
			if (bOpen) {
				aniObj.show(false);
				bFarCamera = true;
			}
		}
	}
	//---------------------------------------------------------------
	// 掉寶的時候用

	public void setDropItem(int itemID, int count)
	{
		// Drops are runtime-only: they are left out of editor data and given physics, unlike boxes
		// placed in the editor.
		itemSlot.createID(itemID, count);
		sub = SUB.DROP_ITEM;
		
		bNoWriteEditor = true;
		bNoPhysic= false;
			
		loadAniFile("Effect/Map/Item");
	}
	//---------------------------------------------------------------

	public void setTreasureBox(int itemID)
	{
		itemSlot.createID(itemID);
		sub = SUB.TREASURE_BOX;

		bNoWriteEditor = false;

		loadAniFile("Obj/3D_obj/Chest_A01");
	}
	//--------------------------------------------------------------
	
	public override void reset() {
		base.reset();
		
		bOpen = false;

		// bShowBySpell was just cleared, so isSpellHide reduces to bNeedSpell and spell-gated
		// boxes restart hidden.
		bShowBySpell = false;
		aniObj.show(true);
		if (isSpellHide()) {
			aniObj.show(false);
		}
		
		aniObj.restartParticle();
		
		pickTime = MAX_PICK_TIME;

		if (sub == SUB.DROP_ITEM) {
			loadAniFile("Effect/Map/Item");
		}
		else if (sub == SUB.TREASURE_BOX) {
			loadAniFile("Obj/3D_obj/Chest_A01");
			// Holds the chest on the first frame of Open_Chest, its closed pose.
			aniObj.setPauseAtTime("Open_Chest", 0);
		}
		else if (sub == SUB.EVENT_ITEM) {
			loadAniFile("Effect/Map/Document");
		}
	}
	//---------------------------------------------------------------

	public override void write(BinWriter io) {
		base.write(io);

		// Layout: base data, version byte, sub as a byte, item slot, then bNeedSpell; read must
		// consume the fields in this order.
		byte ver = 1;
		io.write(ver);

		io.write((byte)sub);

		itemSlot.write(io);
		io.write(bNeedSpell);
	}

	public override void read(BinReader io) {
		base.read(io);

		byte ver = io.readByte();
		
		sub = (SUB)io.readByte();
		
		itemSlot.read(io);
		// Version 0 data has no bNeedSpell byte, so the field keeps its current value.
		if (ver>=1) {
			io.read(out bNeedSpell);
		}

		// 依道具型態載入動畫檔
		if (sub == SUB.DROP_ITEM) {
			loadAniFile("Effect/Map/Item");
		}
		else if (sub == SUB.TREASURE_BOX) {
			loadAniFile("Obj/3D_obj/Chest_A01");
		}
		else if (sub == SUB.EVENT_ITEM) {
			loadAniFile("Effect/Map/Document");
		}

		// Makes sure the 開啟 event that bePickHero starts exists on loaded boxes, without adding it
		// twice.
		if (!scriptVM.hasEvent("開啟")) {
			scriptVM.addScript("開啟");
		}
		
		// Every loaded box ends with physics off, drops included.
		bNoPhysic = true;
		enable(true);
	}
	//--------------------------------------------------------------
	
	public override void writeSave(BinWriter io) {
		base.write(io);

		// Save layout: base data, version byte, bOpen, then bShowBySpell.
		byte ver = 1;
		io.write(ver);
		
		io.write(bOpen);
		io.write(bShowBySpell);
	}
	//---------------------------------------------------------------
	
	public override void readSave(BinReader io) {
		base.read(io);

		byte ver = io.readByte();
		
		io.read(out bOpen);

		// Restores visuals from bOpen: a taken drop is hidden, an opened chest is held fully open
		// with its clock ended so afterWork keeps that pose, and an untaken event item reloads its
		// animation.
		if (sub == SUB.DROP_ITEM) {
			aniObj.show(!bOpen);
		}
		else if (sub == SUB.TREASURE_BOX) {
			aniOpenClock.setEnd();
			if (bOpen) {
				aniObj.setPauseAtTime("Open_Chest", TOTAL_OPEN_TIME);
			}
		}
		else if (sub == SUB.EVENT_ITEM) {
			if (!bOpen) {
				loadAniFile("Effect/Map/Document");
			}
		}
		
		// Read after the visuals are applied, matching the write order; version 0 saves lack it.
		if (ver>=1) {
			io.read(out bShowBySpell);
		}
	}
	//--------------------------------------------------------------
	
	public override void preWork(StageInfo info)
	{
		base.preWork(info);

		if (isSpellHide()) {
			aniObj.show(false);
		}
	}
	//---------------------------------------------------------------

	public void bePickHero(Hero hero)
	{
		// If the bank check fails nothing changes and bOpen stays false, so the box can be picked
		// later.
		if (!checkBank(Game.theOne.getBank())) {
			return;
		}
			
		bOpen = true;

		// Drops are removed and play the disappear effect. Chests unpause Open_Chest, flash the
		// chest light, run 開啟 and restart aniOpenClock for afterWork. Event items hide, play the
		// document-taken effect and run the same script.
		if (sub == SUB.DROP_ITEM) {
			bNeedDelete = true;
			
			preloadItemDisppearInfo.setPosition(pos);
			EffectMan.AddEffectInternal(preloadItemDisppearInfo);
		}
		else if (sub == SUB.TREASURE_BOX) {
			aniObj.noPause("Open_Chest");
			
			preloadChestLightInfo.setPosition(pos);
			EffectMan.AddEffectInternal(preloadChestLightInfo);

			scriptVM.beginScript("開啟");

			aniOpenClock.restart();
		}
		else if (sub == SUB.EVENT_ITEM) {
			aniObj.show(false);
			preloadDocumentTakenInfo.setPosition(pos);
			EffectMan.AddEffectInternal(preloadDocumentTakenInfo);
			scriptVM.beginScript("開啟");
		}

		// Item ID 9999 sends curStack to hero.addMoney instead of the bag and is listed as money;
		// for example a stack of 30 adds 30 money.
		if (((ItemNight)itemSlot.baseItem).ID == 9999) {
			hero.addMoney(itemSlot.curStack);
			GameUI.theOne.pickItemListWnd.addPickMoneyInfo(itemSlot.curStack);
		}
		else {
			hero.addItem(itemSlot.baseItem.ID, itemSlot.curStack);
			GameUI.theOne.pickItemListWnd.addPickItemInfo(itemSlot);
		}

		// Flags the bag UI for refresh after either branch.
		hero.itemBag.bUpdateUI = true;
	}

	public override void afterWork(StageInfo info)
	{
		base.afterWork(info);

		// Chests are posed by hand. While open, Open_Chest is paused at aniOpenClock.cur each
		// frame and held at TOTAL_OPEN_TIME once the clock ends. While closed, it stays at time 0.
		if (sub == SUB.TREASURE_BOX) {
			if (bOpen) {
				aniOpenClock.work(info.timeInfo.timePass);
				if (aniOpenClock.bEnd) {
					aniObj.setPauseAtTime("Open_Chest", TOTAL_OPEN_TIME);
				}
				else {
					aniObj.setPauseAtTime("Open_Chest", aniOpenClock.cur);
				}
			}
			else {
				aniObj.setPauseAtTime("Open_Chest", 0);
			}
		}
		else {
			// Other forms only count pickTime down while unopened.
			if (!bOpen) {
				pickTime -= info.timeInfo.timePass;
			}
		}
	}
	//---------------------------------------------------------------
	
	public void makeQuickGUI() {
		bool bDelete;
		// When the slot editor returns true, the main hero is moved onto this box; a delete
		// request from it marks the box for removal.
		if (itemSlot.makeGUI(false, true, true, out bDelete)) {
			(Game.theOne.curStage.getMainObj() as Hero).setPos(pos);
		}
		if (bDelete) {
			bNeedDelete = true;
		}
	}

	public override void makeGUI() {
		base.makeGUI();
		if (itemSlot==null)
			return;

		ED_GUI.BeginHorizontal();
		
		ED_GUI.LabelField(itemSlot.baseItem.name, 140);
		int itemID = ED_GUI.IntField(itemSlot.baseItem.ID, 80);
		// An edited ID is accepted only if ItemTable knows it, and the current stack count carries
		// over.
		if (itemID!=itemSlot.baseItem.ID) {
			// 检查 ID 是否存在
			if (ItemTable.theOne.getBaseItem(itemID) != null) {
				itemSlot.createID(itemID, itemSlot.curStack);
			}
		}
		if (itemSlot.baseItem!=null) {
			itemSlot.curStack = ED_GUI.IntField(itemSlot.curStack, 80);
		}

		ED_GUI.EndHorizontal();

		ED_GUI.Button("script", 80);
		
		// The popup index is cast straight back to SUB, so vSubName must stay in enum order.
		sub = (SUB)ED_GUI.Popup((int)sub, vSubName, 140);

		bNeedSpell = ED_GUI.Toggle("需要法術", bNeedSpell);
	}
}


} // namespace Night
