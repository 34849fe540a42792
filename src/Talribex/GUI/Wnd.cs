/*
 * Defines the base window type for the GUI tree, plus WndInfo, which carries the time and key
 * manager handed to work. Each Wnd keeps a position relative to its parent and a size, with
 * content extending right and downward. Visibility has two levels: show sets the window's own
 * flag, and updateShowState combines it with the parent's to set the final flag across the
 * subtree. init must run first because it creates the frame mesh. addChild links both the windows
 * and their frame meshes, and dialog calls go to the WndMan.
 */
using UnityEngine;

using Talribex;
using System.Collections.Generic;
using Talribex.Geometry;
using Talribex.Render;
using Talribex.GUI;

namespace Talribex.GUI
{
	public class WndInfo
	{
		public float timePass;
		public Talribex.Input.KeyMan keyMan;
		public bool bFocus;

		public void init(float _timePass, Talribex.Input.KeyMan _keyMan)
		{
			timePass = _timePass;
			keyMan = _keyMan;
		}
	}

	//===================================================================================================
	// 경기창 기초 클라스
	//===================================================================================================
	public abstract class Wnd
	{
		public static Color DEF_BUTTON_COLOR = new Color(0.7421875f, 0.7421875f, 0.7421875f);
		public static Color DEF_FRAME_COLOR = Color.black;
		public static Color DEF_CLICK_COLOR = new Color(102.0f/255.0f, 102.0f/255.0f, 204.0f/255.0f);
		public static Color DEF_BACK_COLOR = new Color(0.8828125f, 0.8828125f, 0.8828125f);
		private const float GRID_SIZE = 0.5f;
		public const float DEF_ITEM_H = (GRID_SIZE * 1);
		private const float DEF_CHILD_Z = -0.01f;
		public const float DEF_BUTTON_SIZE_S = (GRID_SIZE * 3.6f);
		public const float DEF_BUTTON_SIZE_M = (GRID_SIZE * 5.4f);

		public Color backColor {
			set {
				frameMesh.backColor = value;
			}
		}

		protected WndMan wndMan;
		Point mPos;
		Point mSize;
		Wnd parentWnd;
		public FrameMesh frameMesh;

		const int BIT_FINAL_SHOW = 1;
		const int BIT_INPUT = 2;
		const int BIT_FRAME = 4;
		const int BIT_BACK = 8;
		const int BIT_NO_CLICK = 0x10;
		const int BIT_SELF_SHOW = 0x20;
		const int BIT_BLOCK_INPUT = 0x40;
		const int BIT_PAUSE_GAME = 0x80;

		/// <summary>
		/// Packs the eight flag properties below, one bit per BIT_ constant.
		/// </summary>
		BIT bit;

		public bool bFrame {
			get {
				return bit.check (BIT_FRAME); 
			}
			set {
				bit.copy (BIT_FRAME, value); 
			}
		}
		
		public bool bBack {
			get {
				return bit.check (BIT_BACK);
			}
			set {
				bit.copy (BIT_BACK, value);
			} 
		}
		
		public bool bInput {
			get {
				return bit.check (BIT_INPUT);
			}
			set {
				bit.copy (BIT_INPUT, value);
			}
		}
		
		public bool bNoClick {
			get {
				return bit.check (BIT_NO_CLICK);
			}
			set {
				bit.copy (BIT_NO_CLICK, value);
			}
		}
		
		public bool bBlockInput {
			get {
				return bit.check (BIT_BLOCK_INPUT);
			}
			set {
				bit.copy (BIT_BLOCK_INPUT, value);
			}
		}
		
		public bool bPauseGame {
			get {
				return bit.check (BIT_PAUSE_GAME);
			}
			set {
				bit.copy (BIT_PAUSE_GAME, value);
			}
		}
		
		public bool bSelfShow {
			get {
				return bit.check (BIT_SELF_SHOW); 
			}
			set {
				bit.copy (BIT_SELF_SHOW, value); 
			} 
		}
		
		public bool bFinalShow {
			get {
				return bit.check (BIT_FINAL_SHOW); 
			}
			set {
				bit.copy (BIT_FINAL_SHOW, value); 
			} 
		}
		
		public Point pos {
			get {
				return mPos;
			}
		}
		
		public Point size {
			get {
				return mSize;
			}
		}

		protected List<Wnd> vChild = new List<Wnd>();
		//===================================================================================================
		// 생성
		//===================================================================================================
		protected Wnd ()
		{
		}
		
		//===================================================================================================
		// 초기화
		//===================================================================================================
		public void init (WndMan _wndMan,  string name, float x, float y, float w, float h, FrameMesh.STYLE style)
		{
			// A new window is self-visible but not final-visible until updateShowState runs, and
			// its frame and back start hidden.
			bSelfShow = true;
			mPos = new Point (x, y);
			mSize = new Point (w, h);
			frameMesh = new FrameMesh ();
			frameMesh.style = style;
			frameMesh.init (name, w, h, style);
			frameMesh.showFrame (false);
			frameMesh.showBack (false);

			wndMan = _wndMan;
		}

		public virtual void show (bool b)
		{
			bSelfShow = b;
		}

		public void updateShowState (bool bParentShow)
		{
			// A window is final-visible only if it and every ancestor are self-visible. Children
			// are updated before onShow, so an override already sees its children's state.
			if (bParentShow && bSelfShow) {
				bFinalShow = true;
			} else {
				bFinalShow = false;
			}
			foreach (Wnd wnd in vChild) {
				wnd.updateShowState(bFinalShow);
			}
			onShow (bFinalShow);

			// Frame and back follow bFrame and bBack only while visible, so changing those flags
			// takes effect on the next updateShowState.
			if (bFinalShow) {
				frameMesh.showBack(bBack);
				frameMesh.showFrame(bFrame);
			} else {
				frameMesh.showBack (false);
				frameMesh.showFrame(false);
			}
		}

		//===================================================================================================
		// 위치와 크기 설정
		//===================================================================================================
		public void setPos (Point pnt)
		{
			mPos = pnt;
			frameMesh.setPos  (mPos);
		}
		
		public void setSize (Point pnt)
		{
			mSize = pnt;
			frameMesh.setSize (pnt);
		}
		
		public void resizeToChild (Point gap)
		{
			// Starting both at 0 means the size never drops below gap. A child at (1, -0.5) with
			// size (2, 1) gives xMax 3 and yMin -1.5, so gap (0.5, 0.5) yields a size of 3.5 by
			// 2.0; with no children the size is just the gap.
			float xMax = 0;
			float yMin = 0;
			foreach (Wnd chc in vChild) {
				if (xMax < chc.pos.x + chc.size.x) {
					xMax = chc.pos.x + chc.size.x;
				}
				if (yMin > chc.pos.y - chc.size.y) {
					yMin = chc.pos.y - chc.size.y;
				}
			}
			mSize.x = xMax + gap.x;
			mSize.y = -yMin + gap.y;
			setSize (mSize);
		}
		
		public void resizeToChildY (float gap_y)
		{
			float yMin = 0;
			foreach (Wnd chc in vChild) {
				if (yMin > chc.pos.y - chc.size.y) {
					yMin = chc.pos.y - chc.size.y;
				}
			}
			mSize.y = -yMin + gap_y;
			setSize (mSize);
		}

		public Wnd getParentWnd()
		{
			return parentWnd;
		}

		public WndMan getWndMan()
		{
			return wndMan;
		}

		public void pushDialog(Wnd dlgWnd)
		{
			wndMan.pushDialog (dlgWnd);
		}

		public Wnd pushDialog(string name)
		{
			return wndMan.pushDialog (name);
		}

		public void popDialog()
		{
			wndMan.popDialog ();
		}

		public virtual void onShow(bool b)
		{
		}

		public virtual void onClick(Point cp)
		{
		}

		public void setZ (float z)
		{
			frameMesh.setZ (z);
		}

		public Point toLocalPos(Point cp)
		{
			// cp must be in the parent's coordinates, the same space as mPos.
			return new Point(cp.x - mPos.x, cp.y - mPos.y);
		}

		public Point getWorldPos()
		{
			// Adds up positions along the parent chain, so a root window returns its own position.
			Point parentPos = new Point();
			if (parentWnd != null) {
				parentPos = parentWnd.getWorldPos ();
			}
			return new Point (pos.x + parentPos.x, pos.y + parentPos.y);
		}

		public virtual void onInputGUI()
		{
		}

		public void setParentGO(GameObject go)
		{
			frameMesh.setParentGO (go);
		}

		public void setParent (Wnd parent)
		{
			parentWnd = parent;
			// Links the frame meshes first, then reapplies mPos so the frame is placed relative to
			// its new parent.
			frameMesh.setParent (parentWnd.frameMesh);
			frameMesh.setPos (mPos);
			onSetParent(parent);
		}

		public virtual void onSetParent(Wnd parent)
		{
		}
		
		public void addChild (Wnd wnd)
		{
			// Parenting happens before the add, and every child gets the same local z offset.
			wnd.setParent (this);
			wnd.setZ (DEF_CHILD_Z);
			vChild.Add (wnd);
		}

		public Wnd getInputWnd (Point cp)
		{
			// Checks only direct children, in insertion order, and returns the first match.
			// isInRange rejects bNoClick windows, so they are never returned here.
			foreach (Wnd wnd in vChild) {
				if (wnd.bFinalShow) {
					Point lp = wnd.toLocalPos(cp);
					if ((wnd.bInput) && (wnd.isInRange (lp))) {
						return wnd;
					}
				}
			}
			return null;
		}

		public Wnd getChildWnd (Point cp, bool bRecursive, ref Point clickChildPos)
		{
			Wnd retWnd = null;
			Point localPos = new Point();
			foreach (Wnd wnd in vChild) {
				// Takes the first visible, clickable direct child that contains cp, and records cp
				// in that child's coordinates.
				if ((wnd.bFinalShow) && (wnd.bNoClick == false)) {
					localPos = wnd.toLocalPos (cp);
					if (wnd.isInRange (localPos)) {
						retWnd = wnd;
						clickChildPos = localPos;
						break;
					}
					
				}
			}

			if (retWnd != null) {
				if (bRecursive) {
					// Each step searches one level below the last hit, so clickChildPos ends
					// relative to the deepest window found; when nothing is hit at all it is left
					// unchanged.
					while (true) {
						Wnd findWnd = retWnd.getChildWnd (localPos, false, ref clickChildPos);
						if (findWnd == null) {
							break;
						}
						retWnd = findWnd;
						localPos = clickChildPos;
					}
				}
			}
			return retWnd;
		}

		public virtual bool onInput(string text)
		{
			return false;
		}

		//---------------------------------------------------------------------------------------------------
		// 범위 검사
		//---------------------------------------------------------------------------------------------------
		public virtual bool isInRange (Point cp)
		{
			if (bFinalShow == false) {
				return false;
			}

			if (bNoClick == true) {
				return false;
			}

			// Local y grows downward into negative values, so the window covers x from 0 to
			// mSize.x and y from -mSize.y to 0, edges included.
			if (cp.x < 0) {
				return false;
			}
			if (cp.y > 0) {
				return false;
			}
			if (cp.x > mSize.x) {
				return false;
			}
			if (cp.y < -mSize.y) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Uses the same bounds test as isInRange but skips the bNoClick check, so non-clickable
		/// windows still report a drag position.
		/// </summary>
		public virtual bool isDragPos (Point cp)
		{
			if (bFinalShow == false) {
				return false;
			}
			
			if (cp.x < 0) {
				return false;
			}
			if (cp.y > 0) {
				return false;
			}
			if (cp.x > mSize.x) {
				return false;
			}
			if (cp.y < -mSize.y) {
				return false;
			}
			
			return true;
		}
		
		public void shift (Point dd)
		{
			shift (dd.x, dd.y);
		}

		public void shift (float dx, float dy)
		{
			// Moves the stored position and the frame mesh together.
			mPos.shift (dx, dy);
			frameMesh.setPos (mPos);
		}

		public virtual void work(WndInfo info)
		{
		}
		
		public virtual void onPostRender(DrawTool drawTool)
		{
		}

		public void release()
		{
			frameMesh.release ();
		}
	}
}
