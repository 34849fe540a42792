/*
 * A pick-list dialog: a LayoutWnd holding one ListWnd with no caption row, sized to itemW × wCount
 * wide. Clicking an item sends its offset to the pick callback and then calls popDialog; closing
 * through the caption bar or a button calls popDialog without the callback. The initDialog
 * overloads reset the selection and callback, and optionally the items, before the dialog is shown
 * again.
 */
namespace Talribex.GUI
{
	using UnityEngine;
	using Talribex.Geometry;

	public class ListDialog : LayoutWnd
	{
		public delegate void FN_PICK(int offset);

		private ListWnd listKey;
		private FN_PICK fnPickCmd = null;

		public void init(WndMan wndMan, string caption, float itemW, int wCount, int hCount, FN_PICK fn = null)
		{

			fnPickCmd = fn;

			// E.g. itemW 2 with wCount 3 gives width 6; height starts at 0 and is fitted by
			// resizeToChild.
			float w = itemW * wCount;
			init(wndMan, caption, 0, 0, w, 0);
			bFrame = true;
			bBack = true;

			// Width 0 makes the list as wide as the window, so each column is exactly itemW.
			listKey = addList(null, 0, wCount, hCount, onSelect);
			bSelfShow = false;
			resizeToChild();

		}

		public void setList(string[] vStr)
		{
			 listKey.clear();
			 foreach( string str in vStr){
				listKey.add(str, null);
			}
		}

		public void setCur(int offset)
		{
			listKey.setCurSel(offset);
		}

		public void initDialog(int offset, FN_PICK fn)
		{
			listKey.setCurSel(offset);
			fnPickCmd = fn;
		}

		public void initDialog(string[] vItem, int offset, FN_PICK fn)
		{
			listKey.set(vItem);
			listKey.setCurSel(offset);
			fnPickCmd = fn;
		}


		public void onSelect(int offset)
		{
			// The callback runs before popDialog removes the dialog.
			if(fnPickCmd != null){
				fnPickCmd(offset);
			}
			popDialog();

		}

		public override void onClose()
		{
			popDialog();
		}

		public void onClose(ButtonWnd btn)
		{
			popDialog();
		}

	}
	
}
