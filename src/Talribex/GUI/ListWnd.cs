/*
 * A framed list window that lays out a fixed grid of text cells, hCount rows by wCount columns,
 * optionally under a caption row, and numbers them column by column, so offset equals column times
 * hCount plus row. Items are appended with add until the grid is full, and validItemCount marks
 * how many cells are live. The selection is the single offset in curFocusOffset; setCurSel,
 * shiftCurSel and clicks unfocus the old cell before focusing the new one, and only onClick calls
 * the selection callback. init builds the grid, so it must run before any other method.
 */
namespace Talribex.GUI {
	using UnityEngine;
	using Talribex.Geometry;
	
	public class ListWnd : Wnd {
		public delegate void FN_SEL_FUNC(int offset);

		private TextWnd captionWnd;
		private int curFocusOffset = -1;
		
		private Item[,] vvItem;			
		private float listOffsetY;
		private Point itemSize;
		private int wCount;
		private int hCount;
		private int validItemCount;
		private FN_SEL_FUNC fnSel;

		public int count{
			get{
				return validItemCount;
			}
		}

		public void init(WndMan _wndMan, string caption, float x, float y,
			float w, float itemH, int _wCount, int _hCount, FN_SEL_FUNC _func)
		{
			fnSel = _func;
			hCount = _hCount;
			wCount = _wCount;
			// The caption takes one extra row, so hCount 5 and itemH 20 give a height of 100, or
			// 120 with a caption.
			float h = hCount * itemH;
			if(caption != null){
				h += itemH;
			}
			init(_wndMan, "ListWnd", x, y, w, h, FrameMesh.STYLE.FRAME);
			bBack = false;
			bFrame = true;
			vvItem = new Item[hCount, wCount];

			// Columns split the width evenly: w 300 with wCount 3 gives cells 100 wide.
			itemSize.x = w/wCount;
			itemSize.y = itemH;
			listOffsetY = 0;

			if(caption != null){
				captionWnd = new TextWnd();
				captionWnd.init(_wndMan, "ListWnd.Caption", 0, 0, w, itemH, null);
				captionWnd.bFrame = true;
				captionWnd.bBack = false;
				captionWnd.text = caption;
				addChild(captionWnd);
				// Rows grow downward as negative y, so with a caption the first item row starts
				// one row lower, at -itemH.
				listOffsetY = -itemH;
			}

			for( int y1 = 0; y1 < vvItem.GetLength(0); y1++){
				for( int x1 = 0; x1 < vvItem.GetLength(1); x1++){
					vvItem[y1, x1] = new Item();
					TextWnd wnd = new TextWnd();
					wnd.init(_wndMan, "", 0 + x1 * itemSize.x, listOffsetY - y1 * itemH, itemSize.x, itemH, null);
					wnd.bFrame = false;
					wnd.bBack = false;
					// Cells are marked bNoClick; onClick on the list maps the point to a cell
					// itself.
					wnd.bNoClick = true;
					this.addChild(wnd);
					vvItem[y1, x1].wnd = wnd;
				}
			}

		}

		public void set(string[] vName)
		{
			this.clear();
			for(int i = 0; i<vName.Length; ++i){
				add(vName[i],null);
			}
		}
		public int getCurSel()
		{
			return curFocusOffset;
		}

		public int setSelectObj(object obj)
		{
			int offset = getObjOffset(obj);
			setCurSel(offset);
			return curFocusOffset;
		}
		public int getObjOffset(object obj)
		{
			for( int y1 = 0; y1 < vvItem.GetLength(0); y1++){
				for( int x1 = 0; x1 < vvItem.GetLength(1); x1++){
					if(Equals(vvItem[y1, x1].obj, obj)){
						// Column-major offset: with hCount 5, row 2 of column 1 gives 7, the same
						// mapping that getOffset undoes with % and /.
						return x1 * hCount + y1;
					}
				}
			}
			return -1;
		}

		public void setCurSel(int offset)
		{
			if(curFocusOffset == offset){ 
				return;
			}
			Item item = getCurItem();
			if(item != null){
				item.focus(false);				
			}
			curFocusOffset = offset;
			item = getCurItem();
			if(item != null){
				item.focus(true);
			}
		}

		public Item getCurItem()
		{
			if(curFocusOffset < 0){
				return null;
			}
			if(curFocusOffset >= validItemCount){
				return null;
			}
			// Offsets outside the filled range give null, so callers can unfocus and refocus
			// without their own checks.
			return vvItem[curFocusOffset % hCount, curFocusOffset / hCount];
		}

		public object getCurObj()
		{
			if(curFocusOffset < 0){
				return null;
			}
			if(curFocusOffset >= validItemCount){
				return null;
			}
			return vvItem[curFocusOffset % hCount, curFocusOffset / hCount].obj;
		}

		public int getItemCount()
		{
			return validItemCount;
		}

		public Item getOffset(int offset, bool bCheckRange)
		{
			if(offset < 0){
				return null;
			}
			if(bCheckRange && offset >= validItemCount){
				return null;
			}
			// Without the range check, a cell past the filled count can still be reached, which
			// clear(int) uses to unfocus a stale selection.
			return vvItem[offset % hCount, offset / hCount];
		}

		public override void onClick(Point cp)
		{
			int x = (int)(cp.x/itemSize.x);
			// Dividing by the negative item height turns downward y into a row index: with itemH
			// 20 and a caption, a click at y -50 gives (-50 + 20) / -20 = 1.5, so row 1.
			int y = (int)((cp.y - listOffsetY)/(-itemSize.y));
			int offset;
			Item item;
			offset = x*hCount + y;
			// Clicks on empty cells past the last item are ignored and fire no callback.
			if(offset >= validItemCount) return;
			
			item = getOffset(curFocusOffset, true);
			if(item != null){
				item.focus(false);				
			}
			curFocusOffset = offset;
			item = getOffset(offset, true);
			item.focus(true);
			
			if( fnSel != null){
				fnSel(curFocusOffset);
			}
		}

		public void clear()
		{
			for( int  y1 = 0; y1 < vvItem.GetLength(0); y1++){
				for( int x1 = 0; x1 < vvItem.GetLength(1); x1++){
					vvItem[y1, x1].wnd.text = "";
				}		
			}
			Item item = getCurItem();
			if(item != null){
				item.wnd.text = "";
				// Drops the highlight left on the focused cell before the selection is reset.
				item.wnd.bBack = false;
				curFocusOffset = -1;
			}
			validItemCount = 0;
			curFocusOffset = -1;
		}

		public void clear(int newSize)
		{
			validItemCount = 0;
			for( int  y1 = 0; y1 < vvItem.GetLength(0); y1++){
				for( int x1 = 0; x1 < vvItem.GetLength(1); x1++){
					vvItem[y1, x1].wnd.text = "";
				}		
			}
			// Unlike clear(), this keeps curFocusOffset and only removes the highlight when the
			// selection lies at or past newSize.
			if(curFocusOffset >= newSize){
				Item item = getOffset(curFocusOffset, false);
				if(item != null){
					item.focus(false);
				}
			}
		}

		public void shiftCurSel(int dd)
		{
			if(dd == 0){
				return;
			}
			Item item = getCurItem();
			if(item != null){
				item.focus(false);				
			}
			// Not clamped: moving out of the filled range leaves no cell highlighted until the
			// offset comes back into range.
			curFocusOffset += dd;
			item = getCurItem();
			if(item != null){
				item.focus(true);
			}
		}
		
		public void add(string itemInfo, object obj)
		{

			// Capacity is hCount times wCount; items beyond it are logged and dropped.
			if(validItemCount >= vvItem.Length){
				Debug.Log("ListWnd item full : " + itemInfo);
				return;
			}
			++validItemCount;
			Item item = getOffset(validItemCount - 1, true);
			if(item != null){
				item.wnd.text = itemInfo;
				item.obj = obj;
			}

		}

		public class Item
		{
			public TextWnd wnd;
			public object obj;
			
			/// <summary>
			/// Focus is shown only through the cell's background colour and visibility.
			/// </summary>
			public void focus(bool b)
			{
				if(b){
					wnd.backColor = Wnd.DEF_CLICK_COLOR;
					wnd.bBack = true;
				}else{
					wnd.backColor = Wnd.DEF_BACK_COLOR;
					wnd.bBack = false;
				}
			}
		}
	}
}
