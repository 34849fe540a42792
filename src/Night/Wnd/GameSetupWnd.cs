/*
 * Runs a settings panel inside a group object supplied by its owner; it is not a PrefabWnd of its
 * own. Key presses write changes straight into Game.theOne.gameConfig, and writeConfig saves them
 * only when cancel closes the panel. The owner calls open and then work each frame until bEnd is
 * true again. update redraws the language label, the three toggles and the focus frame from the
 * config.
 */
using UnityEngine;
using Talribex.SideScroller;

namespace Night
{
    // 遊戲設定: 語言, 教學, 敵人血條, 鏡頭跟隨地面
    public class GameSetupWnd
    {
        /// <summary>
        /// ITEM order is the on-screen row order, and COUNT sizes vToggleUI and wraps the focus.
        /// The LANGUAGE entry of vToggleUI stays null because that row is a text label.
        /// </summary>
        enum ITEM
        {
            LANGUAGE,
            TUTORIAL,
            ENEMY_HP,
            CAMERA_FOLLOW_GROUND,
            COUNT,
        }
        GameObject goGroup;
        TMPro.TextMeshPro tmLanguage;
        ToggleUI[] vToggleUI = new ToggleUI[(int)ITEM.COUNT];
        GameObject goFocus;
        float oriFocusY;
        const float FOCUS_DY = 0.759704f;
        int curFocus;
        /// <summary>
        /// Starts true, so work does nothing until open is called.
        /// </summary>
        public bool bEnd = true;

        public GameSetupWnd(GameObject _goGroup)
        {
            goGroup = _goGroup;
            tmLanguage = SubUI.FindChild(goGroup, "LANGUAGE").GetComponent<TMPro.TextMeshPro>();
            vToggleUI[(int)ITEM.TUTORIAL] = new ToggleUI(SubUI.FindChild(goGroup, "TUTORIAL"));
            vToggleUI[(int)ITEM.ENEMY_HP] = new ToggleUI(SubUI.FindChild(goGroup, "ENEMY_HP"));
            vToggleUI[(int)ITEM.CAMERA_FOLLOW_GROUND] = new ToggleUI(SubUI.FindChild(goGroup, "CAMERA_FOLLOW_GROUND"));
            goFocus = SubUI.FindChild(goGroup, "FOCUS_FRAME");
            oriFocusY = goFocus.transform.localPosition.y;
        }

        public void hide()
        {
            goGroup.SetActive(false);
            bEnd = true;
        }

        public void open(KeyMan keyMan)
        {
            goGroup.SetActive(true);
            bEnd = false;
            curFocus = 0;
            update();
        }

        void update()
        {
            GameConfig config = Game.theOne.gameConfig;
            tmLanguage.text = Talribex.Text.TextTrans.Find(GameConfig.vLanguageText[(int)config.language]);
            // The toggle reads as on when bDisableTutorial is false.
            vToggleUI[(int)ITEM.TUTORIAL].update(curFocus == (int)ITEM.TUTORIAL, !config.bDisableTutorial);
            vToggleUI[(int)ITEM.ENEMY_HP].update(curFocus == (int)ITEM.ENEMY_HP, config.bEnemyHP);
            vToggleUI[(int)ITEM.CAMERA_FOLLOW_GROUND].update(curFocus == (int)ITEM.CAMERA_FOLLOW_GROUND, config.bCameraFollowGround);
            goFocus.transform.localPosition = new Vector3(goFocus.transform.localPosition.x,
                oriFocusY - curFocus * FOCUS_DY, goFocus.transform.localPosition.z);
        }

        // 換了語言: 對話表重讀, 已建立的文字換成新語言
        void reloadLanguage()
        {
            GameUI.theOne.dialogWnd.reloadDialog();
            LanguageText.UpdateLanguage();
        }

        public void work(KeyMan keyMan)
        {
            if (bEnd || keyMan == null)
                return;
            GameConfig config = Game.theOne.gameConfig;
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                hide();
                Game.theOne.writeConfig();
                return;
            }
            if (keyMan.isBufferMenuUp())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                // Adding COUNT keeps the value non-negative before the modulo; from 0 this gives
                // (0+4-1)%4 = 3, the last row.
                curFocus = (curFocus + (int)ITEM.COUNT - 1) % (int)ITEM.COUNT;
            }
            else if (keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                curFocus = (curFocus + 1) % (int)ITEM.COUNT;
            }
            else if (curFocus == (int)ITEM.LANGUAGE && keyMan.isBufferMenuLeft())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                config.preLanguage();
                reloadLanguage();
            }
            else if (curFocus == (int)ITEM.LANGUAGE && (keyMan.isBufferMenuRight() || keyMan.isPressConfirm()))
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_RIGHT);
                config.nextLanguage();
                reloadLanguage();
            }
            else if (keyMan.isPressConfirm() || keyMan.isPressMenuLeft() || keyMan.isPressMenuRight())
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                if (curFocus == (int)ITEM.TUTORIAL)
                    config.bDisableTutorial = !config.bDisableTutorial;
                else if (curFocus == (int)ITEM.ENEMY_HP)
                    config.bEnemyHP = !config.bEnemyHP;
                else if (curFocus == (int)ITEM.CAMERA_FOLLOW_GROUND)
                    config.bCameraFollowGround = !config.bCameraFollowGround;
            }
            else
                return;
            update();
        }
    }
}
