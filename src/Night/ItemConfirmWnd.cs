/*
 * Yes/no confirmation dialog for an item, showing a title, an info line and a money amount. open
 * resets the choice to No and result to NULL. work runs each frame: it reads keys, moves the
 * highlight and sets result, which the caller polls until it is no longer NULL. The highlight is
 * shown by activating exactly one of the confirm and cancel frames.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.Text;
using TMPro;
using Talribex.SideScroller;
using Talribex.Item;
using System;
namespace Night
{
    public class ItemConfirmWnd
    {
        GameObject goGroup = null;
        public RESULT result;
        GameObject goYes, goNO;
        TextMeshPro tmTitle, tmInfo, tmMoney;
        bool bYes = false;
        public ItemConfirmWnd(GameObject goParent, bool bUseBlackBG, float locaZ)
        {
            UnityEngine.Object prefab = AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.UI_FULL, "UI/UI_FULL/ITEM_CONFIRM");
            goGroup = GameObject.Instantiate(prefab) as GameObject;
            // Parented before the Z is set, so locaZ is relative to goParent.
            goGroup.transform.parent = goParent.transform;
            goGroup.transform.localPosition = new Vector3(goGroup.transform.localPosition.x,
                                    goGroup.transform.localPosition.y, locaZ);
            goYes = UnityUtility.findChildR(goGroup, "FRAME_CONFIRM");
            goNO = UnityUtility.findChildR(goGroup, "FRAME_CANCEL");
            tmTitle = UnityUtility.findChildR(goGroup, "TITLE").GetComponent<TextMeshPro>();
            tmInfo = UnityUtility.findChildR(goGroup, "EXT_INFO").GetComponent<TextMeshPro>();
            tmMoney = UnityUtility.findChildR(goGroup, "MONEY").GetComponent<TextMeshPro>();
            GameObject goBG = UnityUtility.findChildR(goGroup, "BACK_GROUND");
            // The black backdrop is shown only when requested.
            goBG.SetActive(bUseBlackBG);
        }
        public void showAmount(bool bShow)
        {
            // Hides both arrows and the amount display.
            UnityUtility.findChildR(goGroup, "Arrow_Right").SetActive(false);
            UnityUtility.findChildR(goGroup, "Arrow_Left").SetActive(false);
            UnityUtility.findChildR(goGroup, "AMOUNT").SetActive(false);
        }
        public void hide()
        {
            if (goGroup != null)
                goGroup.SetActive(false);
        }
        public void open(String title, String info, int money)
        {
            // Starts on No, so an immediate confirm press cancels rather than accepts.
            bYes = false;
            result = RESULT.NULL;
            goYes.SetActive(bYes);
            goNO.SetActive(!bYes);
            // Title and info pass through translation; money is shown as a plain number.
            tmTitle.text = TextTrans.Find(title);
            tmInfo.text = TextTrans.Find(info);
            tmMoney.text = money.ToString();
            goGroup.SetActive(true);
        }
        public void work(KeyMan keyMan)
        {
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                // result stays set after this; nothing here clears it until the next open.
                result = RESULT.CANCEL;
            }
            else if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                // Confirm accepts only when Yes is highlighted; on No it counts as cancel.
                if (bYes)
                {
                    result = RESULT.CONFIRM;
                }
                else
                    result = RESULT.CANCEL;
            }
            // Up selects Yes and down selects No. Pressing toward the side already selected does
            // nothing and plays no sound. Movement is still handled in the same frame a result is
            // set.
            if (keyMan.isBufferMenuUp())
            {
                if (bYes == false)
                {
                    GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                    bYes = !bYes;
                    goYes.SetActive(bYes);
                    goNO.SetActive(!bYes);
                }
            }
            if (keyMan.isBufferMenuDown())
            {
                if (bYes == true)
                {
                    GameUI.PlaySound(GameUI.SOUND.MOVE_RIGHT);
                    bYes = !bYes;
                    goYes.SetActive(bYes);
                    goNO.SetActive(!bYes);
                }
            }
        }
        public enum RESULT
        {
            /// <summary>
            /// Undecided: the value from open until a confirm or cancel press.
            /// </summary>
            NULL,
            CONFIRM,
            CANCEL,
        };
    }
}
