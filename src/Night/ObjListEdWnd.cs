/*
 * Lets an editor place, pick and edit the objects of a Stage. A group list chooses which of three
 * type lists is shown, and the chosen type fills listObj from stage.getObjList. Selecting an entry
 * copies that object into the name, prefab, size and record-mode controls and into objInfoEdWnd,
 * and edits made there are written back to the object. Each frame, work reads keys and the mouse
 * (snapped to the grid) to create, pick or move objects. onPostRender draws the grid, the cursor,
 * the stage and a highlight on curEditObj. init must run first, because every handler uses the
 * lists it builds.
 */
using System;
using System.Collections.Generic;

using Talribex.Geometry;
using Talribex.Input;
using Talribex.Render;
using Talribex.GUI;
using Talribex.SideScroller;
using UnityEngine;
using TMPro;
using Rect = Talribex.Geometry.Rect;

namespace Night {
//---------------
public class ObjListEdWnd : LayoutWnd {
	/// <summary>
	/// Width passed to addList for each of the five lists.
	/// </summary>
	private const float ACTION_LIST_W = 4.1f;
	/// <summary>
	/// Tag stored with each listObjGroup entry and read back by casting getCurObj; it decides which
	/// type list is visible and read.
	/// </summary>
	enum ObjGroup {
		ENEMY,
		ITEM,
		NPC
	}
	ListWnd			listObjGroup;
	ListWnd			listEnemyType;
	ListWnd			listItemType;
	ListWnd			listNPCType;
	ListWnd			listObj;

	InputWnd		edName;
	InputWnd		edWidth;
	InputWnd		edHeight;
	InputWnd		edPrefabName;

	ButtonWnd		btnRecordMode;
	ObjInfoEdWnd	objInfoEdWnd;


	Point			mousePos;
	const float		GRID_SIZE = 1f;
	Stage			stage;
	/// <summary>
	/// Last object created, picked or selected; onPostRender outlines it in yellow.
	/// </summary>
	StageObj		curEditObj;

	public void init(WndMan wndMan, Stage stg) {
		stage = stg;
		// Starting size only; resizeToChild near the end fits the window to its children.
		init(wndMan, "Obj list", 0f, 0f, 4f, 8f);

		listObjGroup	= addList(null, ACTION_LIST_W, 1, 10, onSelectGroup);
		setAlignToR(listObjGroup);		
		listObjGroup.add("怪物/敵方", ObjGroup.ENEMY);
		listObjGroup.add("開關/物件", ObjGroup.ITEM);
		listObjGroup.add("NPC/商人/事件區", ObjGroup.NPC);
		listObjGroup.setCurSel(0);


		//EnemyType
		listEnemyType	= addList(null, ACTION_LIST_W, 1, 10, onSelectType);
		setAlignToR(listObjGroup);
		listEnemyType.add("minionA", SID.MINION_A);
		listEnemyType.add("Villager03", SID.VILLAGER_03);
		listEnemyType.add("minionB", SID.MINION_B);
		listEnemyType.add("Skull", SID.SKULL);
		listEnemyType.add("BigRat", SID.BIG_RAT);
		listEnemyType.add("Pikemen", SID.PIKEMEN);
		listEnemyType.add("Crossbowman", SID.CROSSBOW_MAN);
		listEnemyType.add("HeavyKnight", SID.HEAVY_KNIGHT);
		listEnemyType.add("BossA", SID.BOSS_A);
		listEnemyType.setCurSel(0);	// default


		//ItemType
		listItemType	= addList(null, ACTION_LIST_W, 1, 10, onSelectType);
		setAlignToR(listObjGroup);
		listItemType.add("CrateBox", SID.CRATE_BOX);
		listItemType.setCurSel(0);	// default

		//NPCType
		listNPCType	= addList(null, ACTION_LIST_W, 1, 10, onSelectType);
		setAlignToR(listObjGroup);
		listNPCType.add("NPC", SID.NPC);
		listNPCType.add("事件區", SID.EVENT_AREA);
		listNPCType.add("存檔點", SID.SAVE_POINT);
		listNPCType.setCurSel(0);	// default

		setAlignToR(listEnemyType);
		listObj			= addList(null, ACTION_LIST_W, 1, 10, onSelectObj);
			setAlignToR(listObj);
		ButtonWnd	btnReset;
		btnReset = addButton("Reset", 0,	onReset);
		setAlignToR(btnReset);
		addButton("Save", 0,	onSave);
		setAlignToB(btnReset);

		edName = addInput("名稱", 5.3999996f, onChangeObjName);
		edPrefabName = addInput("prefab", 5.3999996f, onChangePrefabName);
		edWidth = addInput("寬", 5.3999996f, onChangeObjWidth);
		edHeight = addInput("高", 5.3999996f, onChangeObjHeight);

		btnRecordMode = addButton("時間", 0, onPickRecordMode);

		objInfoEdWnd = new ObjInfoEdWnd();
		// Placed at the current align position so it sits after the input fields.
		objInfoEdWnd.init(wndMan, getCurAlignPos(), 5.3999996f, 3f, null);
		addCustom(objInfoEdWnd);

		objToWnd();


		addSpace();

		setAlignToB(listObj);
		ButtonWnd	btnDelObj;
		btnDelObj = addButton("Del",	0,		onDelObj);
		setAlignToR(btnDelObj);
		addButton("Test",	0,		onTestObj);
		addButton("Script",	0,		onObjScript);

		// Clears every type selection set above and shows only the enemy type list; no type is
		// selected until the user picks one.
		onSelectGroup(0);
		resizeToChild();
		bBack		= true;
		bFrame		= true;
		// The window starts hidden.
		bSelfShow	= false;

	}
	/// <summary>
	/// Every type list and listObj are deselected first, so switching groups leaves no object
	/// selected and the input fields untouched.
	/// </summary>
	public void onSelectGroup(int i) {
		listItemType.setCurSel(-1);
		listNPCType.setCurSel(-1);
		listEnemyType.setCurSel(-1);
		listObj.setCurSel(-1);

		ObjGroup curGroup = (ObjGroup)listObjGroup.getCurObj();
		if (curGroup == ObjGroup.ENEMY) {
			listEnemyType.bSelfShow = true;
			listItemType.bSelfShow = false;
			listNPCType.bSelfShow = false;
		} else if (curGroup == ObjGroup.ITEM) {
			listEnemyType.bSelfShow = false;
			listItemType.bSelfShow = true;
			listNPCType.bSelfShow = false;
		} else if (curGroup == ObjGroup.NPC) {
			listEnemyType.bSelfShow = false;
			listItemType.bSelfShow = false;
			listNPCType.bSelfShow = true;
		}
	}
	public void onSelectType(int offset) {
		listObj.setCurSel(-1);
		updateObjListUI();
	}
	/// <summary>
	/// Width and height fields are shown only for EventArea objects.
	/// </summary>
	public void onSelectObj(int offset) {
		curEditObj = getCurObj();
		if (curEditObj is EventArea) {
			edWidth.bSelfShow = true;
			edHeight.bSelfShow = true;
		} else {
			edWidth.bSelfShow = false;
			edHeight.bSelfShow = false;
		}
		updateObjUI();
	}
	/// <summary>
	/// Serves all three groups by reading whichever type list matches the group, then rebuilding
	/// listObj with entries labelled "index : name". It returns early when no type is selected. The
	/// old selection index is restored, so after a delete the same position holds the next object.
	/// </summary>
	public void updateEnemyListUI() {
		ObjGroup curGroup = (ObjGroup)listObjGroup.getCurObj();
		int objType;
		object typeObj;
		if (curGroup == ObjGroup.ENEMY) {
			typeObj = listEnemyType.getCurObj();
		} else if (curGroup == ObjGroup.ITEM) {
			typeObj = listItemType.getCurObj();
		} else {
			typeObj = listNPCType.getCurObj();
		}
		if (typeObj == null)
			return;
		objType = (int)typeObj;

		int	oldSel = listObj.getCurSel();

		List<StageObj> vObj = stage.getObjList(objType);
		listObj.clear();
		for (int i = 0; i < vObj.Count; ++i) {
			StageObj enemy = (StageObj)vObj[i];
			listObj.add(i.ToString()+" : "+enemy.name, enemy);			
		}
		listObj.setCurSel(oldSel);
		updateObjUI();
	}
	public void updateItemListUI() {
		updateEnemyListUI();
	}
	public void updateNPCListUI() {
		updateEnemyListUI();	
	}

	public void updateObjListUI() {
		ObjGroup curGroup = (ObjGroup)listObjGroup.getCurObj();
		if (curGroup == ObjGroup.ENEMY) {
			updateEnemyListUI();
		} else if (curGroup == ObjGroup.ITEM) {
			updateItemListUI();
		} else if (curGroup == ObjGroup.NPC) {
			updateNPCListUI();
		}
	}
	public void updateObjUI() {
		StageObj enemy = getCurObj();
		if (enemy == null)
			return;
		edName.text = enemy.name;
		edWidth.text = enemy.size.x.ToString();
		edHeight.text = enemy.size.y.ToString();
		edPrefabName.text = enemy.filePathName;

		objInfoEdWnd.setStageObj(enemy);
		// The record mode enum value indexes the name table directly.
		btnRecordMode.text = StageObj.vRocordModeName[(int)enemy.mRecordMode];

	}
	/// <summary>
	/// Widens the rect outward to grid lines. With GRID_SIZE 1, left 2.7 gives 2 and right 3.2
	/// gives 4. The int cast truncates toward zero, so a left of -2.7 gives -2.
	/// </summary>
	Rect makeGrid(Rect rect) {
		Rect result = new Rect();
		result.left = ((int)(rect.left / GRID_SIZE)) * GRID_SIZE;
		result.right = ((int)(rect.right / GRID_SIZE)+1) * GRID_SIZE;
		result.top = ((int)(rect.top / GRID_SIZE)+1) * GRID_SIZE;
		result.bottom = ((int)(rect.bottom / GRID_SIZE)) * GRID_SIZE;
		return result;
	}
	Point makeGrid(Point pnt) {
		Point	result = new Point();
		// Adding half a cell before truncating rounds to the nearest cell: 2.6 becomes 3.1 and
		// gives 3, while 2.4 becomes 2.9 and gives 2.
		result.x = ((int)((pnt.x + GRID_SIZE*0.5f) / GRID_SIZE)) * GRID_SIZE;	// 計算停留在正中央
		result.y = ((int)((pnt.y + GRID_SIZE*0.5f) / GRID_SIZE)) * GRID_SIZE;
		return result;
	}



	private StageObj createObj(int typeID) {
		return (StageObj)stage.createObj(typeID);
	}
	/// <summary>
	/// objType stays -1 when the group's type list has no selection, and the method then does
	/// nothing.
	/// </summary>
	private void addNewObj() {
		ObjGroup curGroup = (ObjGroup)listObjGroup.getCurObj();
		int objType = -1;
		if (curGroup == ObjGroup.ENEMY) {
			object obj = listEnemyType.getCurObj();
			if (obj != null) {
				objType = (int)obj;
			}
		} else if (curGroup == ObjGroup.ITEM) {
			object obj = listItemType.getCurObj();
			if (obj != null) {
				objType = (int)obj;
			}
		} else if (curGroup == ObjGroup.NPC) {
			object obj = listNPCType.getCurObj();
			if (obj != null) {
				objType = (int)obj;
			}
		}


		if (objType == -1)
			return;
		curEditObj = (StageObj)stage.createObj(objType);
		if (curEditObj != null) {
			updateObjListUI();
			// The rebuilt list is assumed to end with the new object, so the last entry is
			// selected.
			listObj.setCurSel(listObj.count - 1);
			updateObjUI();
			// The new object starts at the grid-snapped mouse position; reset and resetToDefPos
			// run before onEnterStage sets it up in the stage.
			curEditObj.defPos = mousePos;
			curEditObj.reset();
			curEditObj.resetToDefPos();

			curEditObj.onEnterStage(stage);//init obj

		}


	}
	/// <summary>
	/// Only these types can be picked by clicking in the stage.
	/// </summary>
	int[]	vObjType = new[]{
		SID.BLOCK_GATE, SID.SWTICH_GROUND, SID.SWTICH_LEVER, SID.HOOK
	};
	private void pickMouseObj(Point pos) {
		// Uses the raw mouse position, not the snapped one.
		StageObj enemy = (StageObj)stage.getObjInPoint(vObjType, pos);
		if (enemy != null) {
			curEditObj = enemy;
			Int32 typeID = Stage.typeMan.findTypeID(curEditObj);



			// A picked type that is in vObjType is also selected in listEnemyType, so the rebuilt
			// listObj holds objects of that type.
			for (int i = 0; i < vObjType.Length; ++i) {
				if (typeID == vObjType[i]) {
					listEnemyType.setSelectObj(typeID);
				}
			}
			updateObjListUI();

			listObj.setSelectObj(curEditObj);
			updateObjUI();

		}
	}

	/// <summary>
	/// Input is handled only while the window has focus and a key manager exists.
	/// </summary>
	public override void work(WndInfo info) {
		if (!info.bFocus)
			return;

		if (info.keyMan == null)
			return;
		KeyMan km = (KeyMan)info.keyMan;

		// Stored for addNewObj and Ctrl+click moves.
		mousePos = makeGrid(km.mouseWorldPos);


		StageObj obj = getCurObj();
		if (obj == null) {
			// create new one
			if (km.isPress(KEY.INSERT))
				addNewObj();
			if (km.isPress(KEY.LBUTTON)) {
				// pick
				pickMouseObj(km.mouseWorldPos);					
			}

		} else {

			if (km.isPress(KEY.INSERT)) {
				addNewObj();
				// Returning here skips click handling for this frame.
				return;
			}

			if (km.isPress(KEY.LBUTTON) && km.isDown(KEY.CONTROL)) {
				// move cur select enemy to new pos
				obj.defPos = mousePos;
				obj.resetToDefPos();
			} else if (km.isPress(KEY.LBUTTON)) {
				// pick
				pickMouseObj(km.mouseWorldPos);					
			}

		}

	}
	public override void onPostRender(DrawTool drawTool) {
		Rect	rect = stage.getCameraRect();
		rect = makeGrid(rect);

		Point gridPnt;
		// from left bottom to right top
		for (float y = rect.bottom; y < rect.top; y += GRID_SIZE) {
			for (float x = rect.left; x < rect.right; x += GRID_SIZE) {
				gridPnt = new Point(x, y);
				drawTool.drawCross2D(gridPnt.x, gridPnt.y, 0.1f, Color.gray);
			}
		}

		// 繪製滑鼠游標
		Point mousePos = makeGrid(getWndMan().mouseWorlldPos);
		drawTool.drawBox2D(mousePos.x, mousePos.y, 0.2f, Color.gray);


		stage.physicMan.drawStaticLG(drawTool);

		stage.draw(drawTool, Game.theOne.getBank());

		// 繪製選中的敵人
		if (curEditObj != null) {
			drawTool.drawRect2D(curEditObj.rect, Color.yellow);
		}

	}

	public void onChangeObjName() {
		StageObj enemy = getCurObj();
		if (enemy != null) {
			enemy.name = edName.text;
			updateObjListUI();
		}
	}
	public void onChangeObjWidth() {
		StageObj			enemy = getCurObj();
		if (enemy != null) {
			// toInt keeps the size whole; defSize is copied to size so the change shows at once.
			enemy.defSize.x = edWidth.toInt();
			enemy.size = enemy.defSize;
			updateObjListUI();
		}
	}
	public void onChangeObjHeight() {
		StageObj			enemy = getCurObj();
		if (enemy != null) {
			enemy.defSize.y = edHeight.toInt();
			enemy.size = enemy.defSize;
			updateObjListUI();
		}
	}
	public void onPickRecordMode(ButtonWnd wnd) {
		StageObj			enemy = getCurObj();
		if (enemy == null)
			return;
		// The dialog opens on the current mode and reports the choice to the int overload below.
		ListDialog dlg = (ListDialog)pushDialog("DLG_TIME_MODE");
		dlg.initDialog((int)enemy.mRecordMode, onPickRecordMode);
	}
	public void onPickRecordMode(int offset) {
		StageObj enemy = getCurObj();
		if (enemy == null)
			return;
		// The dialog offset is cast straight to the enum.
		enemy.mRecordMode = (StageObj.RecordMode)offset;
		updateObjUI();
	}
	public void onChangePrefabName() {
		StageObj enemy = getCurObj();
		if (enemy != null) {
			enemy.filePathName = edPrefabName.text;
		}
	}
	public void onDelObj(ButtonWnd btn) {
		StageObj enemy = getCurObj();
		if (enemy == null)
			return;
		// The list is rebuilt afterwards so the deleted object drops out of it.
		stage.delObj(enemy);
		updateObjListUI();
	}
	public void onTestObj(ButtonWnd btn) {
		StageObj enemy = getCurObj();
		if (enemy == null)
			return;
		stage.setTmpControlObj(enemy);
	}
	public void onObjScript(ButtonWnd btn) {
		StageObj enemy = getCurObj();
		if (enemy == null)
			return;
	}
	/// <summary>
	/// Returns null when listObj has no selection, which every handler checks first.
	/// </summary>
	StageObj getCurObj() {
		object curObj = listObj.getCurObj();
		if (curObj != null) {
			return (StageObj)curObj;
		}
		return null;
	}
	public void onReset(ButtonWnd btn) {
		StageObj enemy = getCurObj();
		if (enemy == null)
			return;
		enemy.reset();
	}
	public void onSave(ButtonWnd btn) {
		Game.theOne.writeEditor();
	}


}
}
