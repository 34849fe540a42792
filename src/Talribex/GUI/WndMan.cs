/*
 * Routes mouse and keyboard input to a set of UI windows and a stack of modal dialogs, all
 * parented under one group object. Subclasses call init, add windows and dialogs, then call work
 * each frame. work updates the shared UIRender, reads the mouse, refreshes show state and fades
 * clicked buttons. It then gives input to the text window holding input, else to the top dialog,
 * else to the windows front first, before running each shown window and afterWork. vWnd is kept
 * front first, so index 0 has click priority and is the first focus candidate.
 */
using System;
using System.Collections.Generic;
using Talribex.Geometry;
using Talribex.Input;
using Talribex.Sound;
using Talribex.IO;
using UnityEngine;
using Talribex.Render;

namespace Talribex.GUI {
	public abstract class WndMan {
		public class DlgInfo {
			public Wnd wnd;
			public bool bCanCancel;
			public DlgInfo(Wnd _wnd, bool _bCanCancel) {
				wnd = _wnd;
				bCanCancel = _bCanCancel;
			}
		}
		/// <summary>
		/// Front-first order: clicks test index 0 first, and the first shown window gets focus.
		/// </summary>
		private List<Wnd> vWnd = new List<Wnd>();

		/// <summary>
		/// Dialog stack. Only the last entry takes input, and a left press outside it pops it,
		/// because pushDialog marks every entry cancellable.
		/// </summary>
		private List<DlgInfo> vDialogInfo = new List<DlgInfo>();
		private Dictionary<string, Wnd> dDialogWnd = new Dictionary<string, Wnd>();

		/// <summary>
		/// Static, so every WndMan shares the one UIRender created by the first init;
		/// ScreenToWorldPoint needs some init to have run.
		/// </summary>
		private static UIRender uiRender;
		public const int UI_LAYER_ID = 5;
		private bool bEnable = true;

		private GameObject goGroup;
		//主camera
		private GameObject goCameraStage;
	
		private Point mousePos;
		private Wnd inputWnd;		
	
		//按下的按鍵
		private ButtonWnd clilckButton;
		/// <summary>
		/// Seconds a clicked button keeps the click color.
		/// </summary>
		private const float MAX_BUTTON_CLICK_TIME = 0.2f;
		private float buttonClickTime;	
	
		private Wnd dragWnd;	
		private Point beginDragPos;
	
		private Point mMouseWorlldPos;
		private float baseZ;		

		public static Vector3 ScreenToWorldPoint(Vector3 pos) {
			return uiRender.ScreenToWorldPoint(pos);
		}

		public Point mouseWorlldPos {
			get { return mMouseWorlldPos; }
		}

		//讓Wnd自己去更新一些按鍵或其他不是gui的東西(否則他的按鍵會被這個漏掉
		public abstract void afterWork ();

		public void show (bool b) {
			goGroup.SetActive (b);	
		}

		//一般預設, 不攔截對遊戲物件的 input (keydown, mouse...等等)
		public virtual bool isBlockInput () {
			return false;
		}

		public virtual bool isPauseGame () {
			return false;
		}

		/// <summary>
		/// Must run before show, setEnable, addWnd or registerDialog, which all use goGroup. The
		/// camera is looked up by the name Main Camera for convertGUIPos.
		/// </summary>
		public void init (string groupName, float _baseZ = 0f) {
			if (uiRender == null) {
				uiRender = new UIRender ();
				uiRender.init ();
			}

			baseZ = _baseZ;		
			goCameraStage = GameObject.Find ("Main Camera");						
			goGroup = new GameObject (groupName);
			goGroup.transform.position = new Vector3 (0, 0, baseZ);
			//有些sortingLayers是有放在特定的層數底下, 一定要放在該層number
			goGroup.layer = UI_LAYER_ID;	
		}
	

		/// <summary>
		/// 增加一個不是視窗元件(而是對話框)
		/// </summary>
		public void registerDialog (Wnd dlgWnd, string name) {
			// Dictionary.Add throws on a duplicate name, and pushDialog(string) throws
			// KeyNotFoundException for a name that was never registered.
			dlgWnd.setParentGO (goGroup);
			dDialogWnd.Add (name, dlgWnd);
		}		
	
		/// <summary>
		/// Checks windows only, not dialogs.
		/// </summary>
		public bool hasWndOn () {
			foreach (Wnd wnd in vWnd) {
				if (wnd.bFinalShow)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Requires an exact type match, so a subclass of type does not count; only the first match
		/// is shown.
		/// </summary>
		public void openWnd (Type type) {
			foreach (Wnd wnd in vWnd) {
				if (wnd.GetType () == type) {
					wnd.show (true);
					return;
				}
			}
		}
	
		public bool isEnable () {
			return bEnable;
		}
		
		public void setEnable (bool b) {
			bEnable = b;
			goGroup.SetActive (b);
		}
	
		/// <summary>
		/// Swaps the window with index 0 instead of shifting: [A, B, C] with C gives [C, B, A]. A
		/// click in doClickWnd instead moves the window to the front and keeps the rest in order.
		/// </summary>
		public void moveWndTop (Wnd wnd) {
			for (int i=0; i<vWnd.Count; i++) {
				if (vWnd [i] == wnd) {
					Wnd temp = vWnd[0];
					vWnd [0] = vWnd [i];
					vWnd [i] = temp;
					updateZOrder ();
					return;
				}
			}
		}
		
		public void pushDialog (Wnd dlgWnd) {
			dlgWnd.bSelfShow = true;
			vDialogInfo.Add (new DlgInfo (dlgWnd, true));
			updateZOrder ();
		}	
	
		public Wnd pushDialog (string name) {
			Wnd wnd = dDialogWnd [name];
			pushDialog (wnd);
			return wnd;
		}
	
		/// <summary>
		/// Hides the top dialog and removes it; an empty stack makes the index -1 and throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void popDialog () {
			Wnd wnd = vDialogInfo [vDialogInfo.Count - 1].wnd;
			wnd.bSelfShow =false;
			vDialogInfo.RemoveAt (vDialogInfo.Count - 1);
			wnd.updateShowState (false);
			updateZOrder ();
		}
	
		//讓視窗及子視窗全部更新到正確的顯示物件的層數
		public void updateLayerID () {
			// init sets layer 5 on the group only; this pushes it to every descendant added since.
			foreach (Transform child in goGroup.GetComponentsInChildren<Transform>()) {
				child.gameObject.layer = UI_LAYER_ID;
			}
		}

	
		public void addWnd (Wnd wnd) {
			wnd.setParentGO (goGroup);
			vWnd.Add (wnd);
			updateZOrder ();
		}
	
		public void onGUI () {
			if (inputWnd != null)
				inputWnd.onInputGUI ();
		}
	
		void updateZOrder () {
		}		
	
		/// <summary>
		/// Skipped when there is no KeyMan. On a left press it tests windows front first in each
		/// window's local coordinates, and the first one hit moves to index 0 and takes the click.
		/// Every branch of workClickWnd reports the press as consumed, so the search ends there.
		/// During a drag, each frame shifts the window by a Point built from the last and current
		/// mouse positions until the left button is released.
		/// </summary>
		void doClickWnd (WndInfo info) {
			KeyMan keyMan = info.keyMan;
			if (keyMan == null)
				return;
			if (dragWnd == null) {
				if (keyMan.isPress (KEY.LBUTTON))  {
					for (int v=0; v<vWnd.Count; v++) {
						Wnd child = vWnd [v];					
						Point local = child.toLocalPos (mousePos);						
						Wnd newClickWnd = null;
						if (child.isInRange (local)) {
							newClickWnd = child;	
							vWnd.RemoveAt (v);
							vWnd.Insert (0, newClickWnd);
							updateZOrder ();
						} 
						if (newClickWnd != null) {
							if (workClickWnd (newClickWnd, keyMan, local))
								return;
						}
					}
				}
			} else {
				//拖曳中
				if (keyMan.isUp (KEY.LBUTTON)) {
					dragWnd = null;
				} else {
					Point shift = new Point (beginDragPos, mousePos);
					dragWnd.shift (shift);
					beginDragPos = mousePos;
				}
			}
		}
	
		/// <summary>
		/// A press in the drag area starts a drag. Otherwise the child under the point decides,
		/// using its own local position. A button gets the click color for MAX_BUTTON_CLICK_TIME
		/// and is then clicked. An input-enabled TextWnd takes keyboard input from the previous one
		/// without onClick. Other children get onClick, and with no child the window itself gets
		/// onClick.
		/// </summary>
		bool workClickWnd (Wnd newClickWnd,  KeyMan keyMan, Point localPos) {
			bool isConsumeKeyDown = false;
			if (newClickWnd.isDragPos (localPos)) {
				//在拖曳的區域內 (自己本身)
				dragWnd = newClickWnd;
				beginDragPos = mousePos;
				isConsumeKeyDown = true;
			} else {				
				Point localMousePos = new Point ();
				Wnd childWnd = newClickWnd.getChildWnd (localPos, true, ref localMousePos);
				if (childWnd != null) {
					Wnd newInputWnd = null;
				
					//做當前子視窗更新的動作
					if (childWnd is ButtonWnd) {
						clilckButton = (ButtonWnd)childWnd;
						clilckButton.backColor = Wnd.DEF_CLICK_COLOR;
						buttonClickTime = MAX_BUTTON_CLICK_TIME;					
					} else if (childWnd is TextWnd) {
						if (childWnd.bInput) {
							newInputWnd = childWnd;							
						}
					}

					if (newInputWnd != null) {
						if (newInputWnd != inputWnd) {
							if (inputWnd != null) {
								if (inputWnd is TextWnd) {
									((TextWnd)inputWnd).setInput (false);
								}
							}
							inputWnd = newInputWnd;						
							if (inputWnd != null) {
								if (inputWnd is TextWnd) {
									((TextWnd)inputWnd).setInput (true);
								}
							}
						}
						isConsumeKeyDown = true;
					} else {
						childWnd.onClick (localMousePos);
						isConsumeKeyDown = true;
					}
					
				} else {
					newClickWnd.onClick (localPos);
					isConsumeKeyDown = true;
				}
			}
			
			return isConsumeKeyDown;
		}
		
		/// <summary>
		/// Same press and drag handling as doClickWnd, applied to the top dialog only; a press
		/// outside the dialog pops it when it is cancellable.
		/// </summary>
		public void doPopDlg (DlgInfo dlgInfo, WndInfo info) {
			KeyMan keyMan = info.keyMan;
			if (keyMan == null)
				return;
			if (dragWnd == null) {
				if (keyMan.isPress (KEY.LBUTTON))  {
					Point local = dlgInfo.wnd.toLocalPos (mousePos);												
					Wnd newClickWnd = null;
					if (dlgInfo.wnd.isInRange (local)) {
						newClickWnd = dlgInfo.wnd;
						updateZOrder ();
					} else if (dlgInfo.bCanCancel) {
						popDialog ();
					}
					if (newClickWnd != null) {
						workClickWnd (newClickWnd, keyMan, local);
					}
				}
			} else {
				//拖曳中
				if (keyMan.isUp (KEY.LBUTTON)) {
					dragWnd = null;
				} else {
					Point shift = new Point (beginDragPos, mousePos);
					dragWnd.shift (shift);
					beginDragPos = mousePos;
				}
			}
		}
		
		/// <summary>
		/// Restores the button color only once the timer goes below zero. From 0.2 with ticks of
		/// 0.1 the timer reads 0.1, then 0.0, then -0.1, so the color returns on the third frame.
		/// </summary>
		void doButtonColor (float timePass) {
			if (clilckButton == null)
				return;
		
			if (buttonClickTime > 0) {
				buttonClickTime -= timePass;
				if (buttonClickTime < 0) {
					clilckButton.backColor = Wnd.DEF_BUTTON_COLOR;
					clilckButton = null;
				}
			}
		}
	
		void makeShowState () {
			foreach (Wnd wnd in vWnd) {
				wnd.updateShowState (true);
			}
			foreach (DlgInfo info in vDialogInfo) {
				info.wnd.updateShowState (true);			
			}
		}
	
		public void updateCamera () {
		}
	
		/// <summary>
		/// Adds the main camera's x and y to pos and returns it.
		/// </summary>
		public Point convertGUIPos (Point pos) {
			//camera pos
			pos.x += goCameraStage.transform.position.x;
			pos.y += goCameraStage.transform.position.y;
			return pos;
		}
	
		/// <summary>
		/// While a text window holds input, nothing else gets clicks or work; it keeps input until
		/// its onInput returns false. afterWork runs only on frames with no text input window and
		/// no dialog.
		/// </summary>
		public void work (WndInfo info) {
			//子視窗取得當前mouse

			uiRender.work ();
		
			if (info.keyMan != null) {
				mMouseWorlldPos = info.keyMan.mouseWorldPos;
				mousePos = mMouseWorlldPos;
				mousePos = info.keyMan.mouseUIPos;
			}
			makeShowState ();
			doButtonColor (info.timePass);

			if (inputWnd != null) {
				if (inputWnd.onInput (UnityEngine.Input.inputString) == false) {
					inputWnd = null;
				}
			} else {
				if (vDialogInfo.Count > 0) {
					doPopDlg (vDialogInfo [vDialogInfo.Count - 1], info);
				} else {
					doClickWnd (info);
					Wnd wndFocus = null;
					for (int i = 0; i < vWnd.Count ; i++) {
						Wnd wnd = vWnd [i];
						if (wnd.bFinalShow) {
							wndFocus = wnd;
							break;
						}
					}
			
					// Only the first shown window gets bFocus true. A window's work may set
					// bSkipWndWork to stop the windows after it for this frame, and the flag is
					// cleared when it is acted on.
					for (int i = 0; i < vWnd.Count; i++) {
						Wnd wnd = vWnd [i];
						info.bFocus = wndFocus == wnd;
						if (wnd.bSelfShow) {
							wnd.work (info);
							if (bSkipWndWork) {
								bSkipWndWork = false;
								break;
							}
						}
					}

					afterWork ();
				}
			}
		}

		public bool bSkipWndWork;

		public void onPostRender (Talribex.Render.DrawTool drawTool) {
		}
	
		/// <summary>
		/// Releases and drops the windows only; the dialog stack and the dialog registry are kept.
		/// </summary>
		public void release () {
			foreach (Wnd wnd in vWnd)
				wnd.release ();	
			vWnd.Clear ();
		}
	}
}
