/*
 * Builds a vertically stacked form inside a framed window. Each add method creates a child widget
 * at the layout cursor `offset`, attaches it, then moves the cursor down by the widget's height
 * plus GAP.y, so widgets appear in call order. The setAlign methods move the cursor beside or
 * below an existing child to start a new column or row. Input fields can be bound to object fields
 * through WndObjLink entries: editing any bound input copies every link back to its object, then
 * runs the update callback. The caption bar is created by resizeToChild, once the children are
 * placed and the final width is known.
 */
namespace Talribex.GUI
{
	using UnityEngine;
	using System.Collections.Generic;
	using Talribex.Geometry;
	
	public class LayoutWnd : Wnd
	{
		public delegate void FN_UPDATE_OBJ();
		public enum POS{
			DOWN,
			RIGHT,
		}
		/// <summary>
		/// Spacing in window units: y is the vertical gap between stacked widgets, x the extra left
		/// indent applied when a caption is reserved or added.
		/// </summary>
		private Point GAP = new Point(0.2f, 0.1f);

		private string caption;
		private CaptionWnd captionWnd;
		/// <summary>
		/// Layout cursor giving where the next added widget is placed; every add method and
		/// addSpace lower it, and the setAlign methods jump it elsewhere.
		/// </summary>
		private Point offset;		
		
		/// <summary>
		/// Runs after fnChange has pushed all input text into the linked fields; each call of the
		/// binding addInput overload replaces it, so only the last callback passed is kept.
		/// </summary>
		private FN_UPDATE_OBJ fnUpdateObj;

		private List<WndObjLink> vWndObjLink = new List<WndObjLink>();

		public void init(WndMan wman, string _caption, float x, float y, float w, float h)
		{
			string name;
			// Null or empty caption both give the default window name, but only a null caption
			// skips the caption row; an empty string still reserves space and later gets a caption
			// bar.
			if(_caption == null){
				name = "LayoutWnd";
			}else if(_caption == ""){
				name = "LayoutWnd";
			}else{
				name = _caption;
			}

			init(wman, name, x, y, w, h, FrameMesh.STYLE.FRAME);
			caption = _caption;
			// Reserves room for the 0.5-high caption bar that resizeToChild adds later, so the
			// first widget lands below it: the cursor moves right by 0.2 and down by 0.6.
			if(caption != null){
				offset.x += GAP.x;
				offset.y -= (0.5f + GAP.y);
			}
		}

		/// <summary>
		/// The field is looked up by name through reflection in WndObjLink; fnChange and objToWnd
		/// walk the links in the order they were added.
		/// </summary>
		public void objLinkWnd(object obj, string propertyName, Wnd wnd)
		{
			WndObjLink wndObjLink = new WndObjLink(wnd, obj, propertyName);
			vWndObjLink.Add(wndObjLink);
		}

		public void setCaption(string text)
		{
			if(captionWnd != null){
				captionWnd.text = text;
			}
		}

		/// <summary>
		/// Call after all children are added: the window is fitted around them with GAP padding,
		/// then the caption bar is created once at the final width; later calls fit again but add
		/// no second caption.
		/// </summary>
		public void resizeToChild()
		{
			resizeToChild(new Point(GAP.x, GAP.y));
			if(caption != null && captionWnd == null){
				captionWnd = addCaption(caption, size.x, onClose);
			}
		}

		public void resizeToChildY()
		{
			resizeToChildY(GAP.y);
			if(caption != null && captionWnd == null){
				captionWnd = addCaption(caption, size.x, onClose);
			}
		}

		public void setAlignToR(Wnd wnd)
		{
			// Starts a new column to the right of wnd, top-aligned with it; e.g. wnd at x 0.2 with
			// width 3 puts the cursor at x 3.4.
			offset.x = wnd.pos.x + GAP.x + wnd.size.x;
			offset.y = wnd.pos.y;
		}
		public void setAlignToR(Wnd wnd, float dx)
		{
			offset.x = wnd.pos.x + GAP.x + wnd.size.x + dx;
			offset.y = wnd.pos.y;
		}
		public void setAlignToB(Wnd wnd)
		{
			// Cursor goes under wnd, left-aligned with it, one GAP.y below its bottom edge.
			offset.x = wnd.pos.x;
			offset.y = wnd.pos.y - wnd.size.y - GAP.y;
		}

		public void addCustom(Wnd wnd)
		{
			addChild(wnd);
			offset.y -= (wnd.size.y + GAP.y);
		}

		/// <summary>
		/// A width of 0 means the full window width; the bar sits at the window origin rather than
		/// at the cursor, yet the cursor is still shifted right and down by its size.
		/// </summary>
		private CaptionWnd addCaption(string caption, float w, CaptionWnd.FN_CLOSE fnclose)
		{
			if(w == 0){
				w = this.size.x;
			}
			captionWnd = new CaptionWnd();
			captionWnd.init(getWndMan(), caption, 0, 0, w, 0.5f, fnclose);
			captionWnd.bBack = false;
			captionWnd.bSelfShow = true;
			captionWnd.bFrame = true;
			addChild(captionWnd);
			
			offset.x += GAP.x;
			this.offset.y -= (captionWnd.size.y + GAP.y);
			return captionWnd;
		}

		public Point getCurAlignPos()
		{
			return offset;
		}

		/// <summary>
		/// Change handler given to every input created by the binding addInput overload; it copies
		/// all links, not only the edited one, before calling fnUpdateObj.
		/// </summary>
		void fnChange()
		{
			foreach( WndObjLink wndObjLink in vWndObjLink){
				wndObjLink.wndToObj();
			}
			if(fnUpdateObj != null){
				fnUpdateObj();
			}
		}

		/// <summary>
		/// Reverse direction of fnChange: refreshes each linked input's text from its object's
		/// current field value.
		/// </summary>
		public void objToWnd()
		{
			foreach( WndObjLink wndObjLink in vWndObjLink){
				wndObjLink.objToWnd();
			}
		}

		public InputWnd addInput(string label, float w, object obj, string propertyName, FN_UPDATE_OBJ fnUpdate)
		{
			InputWnd inputWnd = addInput(label, w, fnChange);
			objLinkWnd(obj, propertyName, inputWnd);
			fnUpdateObj = fnUpdate;
			return inputWnd;
		}

		/// <summary>
		/// A width of 0 uses the full window width; each input row is 0.5 high.
		/// </summary>
		public InputWnd addInput(string label, float w, TextWnd.FN_CHANGE fnChange)
		{

			if(w == 0){
				w = this.size.x;
			}
			InputWnd inputWnd = new InputWnd();
			inputWnd.init(getWndMan(), label, offset.x, offset.y, w, 0.5f, 0.5f, fnChange);
			inputWnd.bBack = false;
			inputWnd.bInput = true;
			inputWnd.bSelfShow = true;
			addChild(inputWnd);
			offset.y -= (inputWnd.size.y + GAP.y);
			return inputWnd;
		}

		public void addSpace()
		{
			// Empty row of fixed height: 0.25 plus GAP.y moves the cursor down by 0.35.
			offset.y -= (0.25f + GAP.y);
		}

		public ButtonWnd addButton(string lable, float w, ButtonWnd.FN_CLICK fnclick)
		{
			if(w == 0){
				// Buttons default to the small button width rather than the window width.
				w = DEF_BUTTON_SIZE_S;
			}
			ButtonWnd btn = new ButtonWnd();
			btn.init(getWndMan(), lable, offset.x, offset.y, w, 0.5f, fnclick);
			btn.bSelfShow = true;
			addChild(btn);
			offset.y -= (btn.size.y + GAP.y);
			return btn;
		}
		
		public LabelButton addLabelButton(string lable, float w, ButtonWnd.FN_CLICK fnclick)
		{
			if(w == 0){
				w = DEF_BUTTON_SIZE_M;
			}
			LabelButton btn = new LabelButton();
			btn.init(getWndMan(), lable, offset.x, offset.y, w, 0.5f, fnclick);
			btn.bSelfShow = true;
			addChild(btn);
			offset.y -= (btn.size.y + GAP.y);
			return btn;
		}

		/// <summary>
		/// The list computes its own height from hCount rows (plus a caption row when lable is
		/// non-null), and the cursor drops by that full height.
		/// </summary>
		public ListWnd addList(string lable, float w, int wCount, int hCount, ListWnd.FN_SEL_FUNC func)
		{
			if(w == 0){
				w = this.size.x;
			}
			ListWnd listWnd = new ListWnd();
			listWnd.init(getWndMan(), lable, offset.x, offset.y, w, 0.5f, wCount, hCount, func);
			listWnd.bSelfShow = true;
			addChild(listWnd);
			offset.y -= (listWnd.size.y + GAP.y);
			return listWnd;
		}

		public FlipWnd addFlip(float w, float h)
		{
			if(w == 0){
				w = this.size.x;
			}
			FlipWnd wnd = new FlipWnd();
			wnd.init(getWndMan(), offset.x, offset.y, w, h);
			wnd.bSelfShow = true;
			addChild(wnd);
			offset.y -= (wnd.size.y + GAP.y);
			return wnd;
		}

		/// <summary>
		/// Only the caption bar acts as a drag handle, so a window created with a null caption
		/// cannot be dragged.
		/// </summary>
		public override bool isDragPos(Point cursorPos)
		{
			if(captionWnd != null && captionWnd.isDragPos(cursorPos)){
				return true;
			}else{
				return false;
			}
		}

		/// <summary>
		/// Only hides this window; ListDialog overrides it to remove the dialog instead.
		/// </summary>
		public virtual void onClose()
		{
			bSelfShow = false;
		}

	}
}
