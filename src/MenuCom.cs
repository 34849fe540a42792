/*
 * Keyboard-driven menu whose selection frame and optional confirm animation sit a fixed step per
 * item from their initial positions. init must run first, since it builds the item wrappers from
 * vItem; the owner then calls work with its KeyMan each frame to move, confirm or cancel. With a
 * select animation, confirm callbacks wait until its clock ends in Update and input is ignored
 * meanwhile; without one they run at once.
 */
using System;
using Talribex.Geometry;
using Talribex.Text;
using Talribex.Time;
using UnityEngine;

public class MenuCom : MonoBehaviour {
    public enum DIR {
        VERTICAL = 0,
        HORIZON,
    }

    public delegate void FN_CHANGE_SELECT(int oriOffset, int newOffset);

    public delegate void FN_CONFIRM(int offset);

    public delegate void FN_CANCEL(int offset);

    public delegate void FN_MENU_ITEM();

    public GameObject[] vItem;
    public GameObject goSelectFrame;
    public GameObject goSelectAni;
    public Color textColorNormal;
    public Color textColorGray;
    public DIR dir;
    public float itemDistance;

    public bool bOverflow = true;
    public float aniTime = 1.0f;
    /// <summary>
    /// Index of the highlighted item, kept by work within 0 to validMenuItemCount - 1.
    /// </summary>
    private int curSel;


    private FN_CHANGE_SELECT fnChangeSelect;
    private FN_CONFIRM       fnConfirm;
    private FN_CANCEL        fnCancel;

    private MenuComItem[] vMenuItem;
    private int            validMenuItemCount;

    private Vector3     initFramePos;
    private Vector3     initAniPos;
    private Talribex.Time.Clock clockAni;

    private enum RESULT {
        NULL = 0,
        CONFIRM,
        CANCEL,
    }

    private RESULT result;

    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// Expects no more strings than items; items past the given strings are blanked and drop out of
    /// navigation, because validMenuItemCount becomes the string count.
    /// </summary>
    public void setAllItemText(params string[] vStr) {
        Int32 i = 0;
        for (i = 0; i < vStr.Length; i++) {
            vMenuItem[i].setText(Talribex.Text.TextTrans.Find(vStr[i]));
        }

        validMenuItemCount = vStr.Length;
        for (; i < vMenuItem.Length; i++) {
            vMenuItem[i].setText("");
        }
    }

    public void init(FN_CHANGE_SELECT _fnChangeSelect, FN_CONFIRM _fnConfirm, FN_CANCEL _fnCancel) {
        if (vItem != null) {
            vMenuItem = new MenuComItem[vItem.Length];
            for (int i = 0; i < vMenuItem.Length; i++) {
                vMenuItem[i] = new MenuComItem(vItem[i]);
            }
        }

        if (goSelectFrame != null) {
            initFramePos = goSelectFrame.transform.localPosition;
        }

        if (goSelectAni != null) {
            initAniPos = goSelectAni.transform.localPosition;
            goSelectAni.SetActive(false);
            clockAni = new Talribex.Time.Clock(aniTime);
            // Starting the clock already ended keeps Update idle and lets work accept input.
            clockAni.setEnd();
        }

        if (goSelectAni != null) {
            initAniPos = goSelectAni.transform.localPosition;
        }

        fnChangeSelect = _fnChangeSelect;
        fnConfirm      = _fnConfirm;
        fnCancel       = _fnCancel;

        if (goSelectAni != null) {
            goSelectAni.SetActive(false);
        }

        // Every item counts as selectable until setAllItemText narrows the count.
        validMenuItemCount = vMenuItem.Length;

        updateItem();
    }

    public void setMenuFunction(params FN_MENU_ITEM[] vFN) {
        for (int i = 0; i < vFN.Length; i++) {
            vMenuItem[i].fnItem = vFN[i];
        }
    }


    // Update is called once per frame
    void Update() {
        if (clockAni != null && !clockAni.bEnd) {
            clockAni.work(Time.deltaTime);
            if (clockAni.bEnd) {
                if (goSelectAni != null) {
                    goSelectAni.SetActive(false);
                }

                // Confirm order: the menu-wide fnConfirm first, then the selected item's own
                // fnItem.
                if (result == RESULT.CONFIRM) {
                    if (fnConfirm != null) {
                        fnConfirm(curSel);
                    }

                    if (vMenuItem[curSel].fnItem != null) {
                        vMenuItem[curSel].fnItem();
                    }
                } else if (result == RESULT.CANCEL) {
                    if (fnCancel != null) {
                        fnCancel(curSel);
                    }
                }
            }
        }
    }

    public void setCurSel(Int32 offset) {
        curSel = offset;

        updateItem();
    }

    public void restart() {
        result = RESULT.NULL;
    }

    public void work(Night.KeyMan keyMan) {
        // Input is ignored while the confirm animation is running.
        if (clockAni != null && !clockAni.bEnd) {
            return;
        }

        if (keyMan.isBufferMenuUp()) {
            Night.GameUI.PlaySound(Night.GameUI.SOUND.MOVE_UP);

            Int32 old = curSel;
            // Example with three valid items and bOverflow set: Up at 0 goes to 2 and Down at 2
            // goes to 0; with bOverflow cleared the selection stays, but the sound and
            // fnChangeSelect (with equal old and new) still fire.
            if (curSel > 0) {
                curSel--;
            } else if (bOverflow) {
                curSel = validMenuItemCount - 1;
            }

            if (fnChangeSelect != null) {
                fnChangeSelect(old, curSel);
            }

            updateItem();
        } else if (keyMan.isBufferMenuDown()) {
            Night.GameUI.PlaySound(Night.GameUI.SOUND.MOVE_DOWN);

            Int32 old = curSel;
            if (curSel < validMenuItemCount - 1) {
                curSel++;
            } else if (bOverflow) {
                curSel = 0;
            }

            if (fnChangeSelect != null) {
                fnChangeSelect(old, curSel);
            }

            updateItem();
        } else if (keyMan.isPressConfirm()) {
            // An item with neither its own fnItem nor a menu fnConfirm cannot be confirmed.
            if (vMenuItem[curSel].fnItem != null || fnConfirm != null) {
                if (goSelectAni != null) {
                    // Turned off then on so the animation object is re-enabled even when already
                    // active.
                    goSelectAni.SetActive(false);                                    
                    goSelectAni.SetActive(true);
                }

                if (clockAni != null) {
                    clockAni.restart();
                } else {
                    if (fnConfirm != null) {
                        fnConfirm(curSel);
                    }

                    if (vMenuItem[curSel].fnItem != null) {
                        vMenuItem[curSel].fnItem();
                    }
                }

                result = RESULT.CONFIRM;
            }
        } else if (keyMan.isPressCancel()) {
            // Cancel runs at once and only when fnCancel is set.
            if (fnCancel != null) {
                result = RESULT.CANCEL;
                fnCancel(curSel);
            }
        }
    }

    /// <summary>
    /// Positions shift by curSel * itemDistance, down for VERTICAL and right for HORIZON; e.g.
    /// itemDistance 1.5 at curSel 2 puts the frame 3 units below its start.
    /// </summary>
    public void updateItem() {
        if (goSelectFrame != null) {
            Vector3 newPos = initFramePos;
            if (dir == DIR.VERTICAL) {
                newPos.y -= curSel * itemDistance;
            } else {
                newPos.x += curSel * itemDistance;
            }
                
            goSelectFrame.transform.localPosition = newPos;
            
            {
                // The animation is placed only when a select frame exists.
                newPos = initAniPos;
                if (dir == DIR.VERTICAL) {
                    newPos.y -= curSel * itemDistance;
                } else {
                    newPos.x += curSel * itemDistance;
                }
                
                if (goSelectAni != null) {
                    goSelectAni.transform.localPosition = newPos;
                }
            }
        }
        
        if (vMenuItem != null) {
            for (int i = 0; i < vMenuItem.Length; i++) {
                // Each item picks its colour from focus and whether it has fnItem.
                vMenuItem[i].update(i == curSel, this);
            }
        }
    }
}
