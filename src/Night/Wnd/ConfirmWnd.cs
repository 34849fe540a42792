/*
 * A yes/no box found under the parent's CONFIRM_UI child. open sets the text and default choice
 * and clears result. work reads keys each frame until result is set, and the caller polls result
 * and hides the box. Cancel always gives CANCEL; confirm gives CONFIRM only when Yes has focus.
 */
using UnityEngine;

namespace Night
{
    // 是/否 的確認框: 放在父介面的 CONFIRM_UI 底下
    public class ConfirmWnd
    {
        public enum RESULT
        {
            NULL,
            CONFIRM,
            CANCEL,
        }
        /// <summary>
        /// Stays NULL until a choice is made; work ignores input after that, so each open yields
        /// one result.
        /// </summary>
        public RESULT result = RESULT.NULL;
        public bool bYes;

        GameObject goGroup;
        TMPro.TextMeshPro tmText;
        GameObject goYes;
        GameObject goNo;
        bool bDefaultYes;

        public ConfirmWnd(GameObject goParent, bool _bDefaultYes)
        {
            bDefaultYes = _bDefaultYes;
            goGroup = SubUI.FindChild(goParent, "CONFIRM_UI");
            tmText = SubUI.FindChild(goGroup, "TEXT").GetComponent<TMPro.TextMeshPro>();
            goYes = SubUI.FindChild(goGroup, "YES_FOCUS");
            goNo = SubUI.FindChild(goGroup, "NO_FOCUS");
            hide();
        }

        public void open(string text)
        {
            result = RESULT.NULL;
            bYes = bDefaultYes;
            if (tmText != null)
                tmText.text = Talribex.Text.TextTrans.Find(text);
            goGroup.SetActive(true);
            updateFocus();
        }

        public void hide()
        {
            goGroup.SetActive(false);
        }

        void updateFocus()
        {
            goYes.SetActive(bYes);
            goNo.SetActive(!bYes);
        }

        public void work(KeyMan keyMan)
        {
            if (result != RESULT.NULL || keyMan == null)
                return;
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                result = RESULT.CANCEL;
            }
            else if (keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                // Confirming with No focused counts as CANCEL, the same as pressing cancel.
                result = bYes ? RESULT.CONFIRM : RESULT.CANCEL;
            }
            else if (keyMan.isBufferMenuLeft() || keyMan.isBufferMenuRight())
            {
                GameUI.PlaySound(keyMan.isBufferMenuLeft() ? GameUI.SOUND.MOVE_LEFT : GameUI.SOUND.MOVE_RIGHT);
                // Left and right both toggle the choice, so either key moves focus to the other
                // button.
                bYes = !bYes;
                updateFocus();
            }
        }
    }
}
