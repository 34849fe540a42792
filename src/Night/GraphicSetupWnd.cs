/*
 * Drives the graphics options menu: eight rows, one for resolution and seven for on/off settings,
 * walked with a focus frame. work runs each frame and hands input either to the normal row
 * handling or to the resolution list, depending on bInSetResolution. Every change writes straight
 * into Game.theOne.gameConfig. update() then redraws the rows and reapplies bloom, layer graphic
 * level and light-mask quality to the current stage, so changes show at once. Cancel hides the
 * window, which makes bEnd true, and saves the config. open must run before work so the window is
 * active and focus starts on the top row.
 */
using UnityEngine;
using Talribex.SideScroller;

namespace Night
{
    public class GraphicSetupWnd
    {
        /// <summary>
        /// Row order of the menu. Each value is both a curFocus row index and a vToggleUI slot.
        /// COUT is the row count and also serves as the closed marker.
        /// </summary>
        private enum TOGGLE
        {
            RESOLUTION = 0,
            FULL_SCREEN = 1,
            GRASS_LEAVES = 2,
            BLOOM = 3,
            VERTICAL_SYNC = 4,
            COLOR_AMPLIFY = 5,
            SHAKE_SCREEN = 6,
            LIGHT_MASK = 7,
            COUT = 8,
        }
        /// <summary>
        /// Used only as an open/closed marker. bEnd reports true while this holds COUT, which hide
        /// sets; open sets a different value.
        /// </summary>
        private TOGGLE toggle = TOGGLE.GRASS_LEAVES;
        private GameObject goGroup = null;
        public bool bEnd { get { return toggle == TOGGLE.COUT; } }
        private bool bInSetResolution = false;
        GameObject goSetupGroup = null;
        /// <summary>
        /// Indexed by TOGGLE. Slot RESOLUTION (0) is never filled, because that row is drawn by
        /// curResolutionUI and updateNormal never reads the slot.
        /// </summary>
        ToggleUI[] vToggleUI;
        ResolutionListUI resolutionListUI;
        ResolutionUI curResolutionUI;
        int curFocus = 0;
        GameObject goSelect = null;
        float oriSelectY;
        /// <summary>
        /// Vertical distance between menu rows in local units. The focus frame moves down by this
        /// much per row.
        /// </summary>
        const float SELECT_DY = 0.759704f;
        private int oriResolutionX;
        private int oriResolutionY;
        private int oriResolutionHZ;
        private bool bOriFullScreen;
        public GraphicSetupWnd(GameObject _goGroup)
        {
            goGroup = _goGroup;
            // Eight slots, one per row before COUT.
            vToggleUI = new ToggleUI[8];
            goSetupGroup = UnityUtility.findChildR(goGroup, "SETUP_GROUP");
            //토글 1
            vToggleUI[(int)TOGGLE.FULL_SCREEN] = new ToggleUI(UnityUtility.findChildR(goGroup, "FULL_SCREEN"));
            //토글3
            vToggleUI[(int)TOGGLE.BLOOM] = new ToggleUI(UnityUtility.findChildR(goGroup, "BLOOM"));
            //토글4
            vToggleUI[(int)TOGGLE.VERTICAL_SYNC] = new ToggleUI(UnityUtility.findChildR(goGroup, "VERTICLE_SYNC"));
            //토글5
            vToggleUI[(int)TOGGLE.COLOR_AMPLIFY] = new ToggleUI(UnityUtility.findChildR(goGroup, "AMPLY_COLOR"));
            //토글2
            vToggleUI[(int)TOGGLE.GRASS_LEAVES] = new ToggleUI(UnityUtility.findChildR(goGroup, "GRASS_LEAVES"));
            //토글6
            vToggleUI[(int)TOGGLE.SHAKE_SCREEN] = new ToggleUI(UnityUtility.findChildR(goGroup, "SCREEN_SHAKE"));
            //토글7
            vToggleUI[(int)TOGGLE.LIGHT_MASK] = new ToggleUI(UnityUtility.findChildR(goGroup, "LIGHT_MASK"));
            curResolutionUI = new ResolutionUI(UnityUtility.findChildR(goGroup, "RESOLUTION"), true);
            resolutionListUI = new ResolutionListUI(UnityUtility.findChildR(goGroup, "RESOLUTION_LIST_UI"));
            goSelect = UnityUtility.findChildR(goGroup, "FOCUS_FRAME");
            // Y of the focus frame on the top row, captured once so each later position is
            // computed from it rather than accumulated.
            oriSelectY = goSelect.transform.localPosition.y;
        }

        public void hide()
        {
            goGroup.SetActive(false);
            // Marks the window as finished so the caller sees bEnd become true.
            toggle = TOGGLE.COUT;
        }
        public void open(KeyMan keyMan)
        {
            bInSetResolution = false;
            // Snapshot of the display settings at the moment the menu opens.
            oriResolutionX = Game.theOne.gameConfig.resolutionX;
            oriResolutionY = Game.theOne.gameConfig.resolutionY;
            oriResolutionHZ = Game.theOne.gameConfig.resolutionHZ;
            bOriFullScreen = Game.theOne.gameConfig.bFullScreen;
            toggle = TOGGLE.BLOOM;
            goGroup.SetActive(true);
            // Focus restarts on the resolution row; update() then draws every row and places the
            // frame there.
            curFocus = 0;
            update();
        }

        private void updateNormal()
        {

            // A zero width in the config falls back to the monitor's current resolution for
            // display.
            if (Game.theOne.gameConfig.resolutionX == 0)
                curResolutionUI.setInfo(Screen.currentResolution.width,
                    Screen.currentResolution.height, Screen.currentResolution.refreshRate);
            else
                curResolutionUI.setInfo(Game.theOne.gameConfig.resolutionX,
                    Game.theOne.gameConfig.resolutionY, Game.theOne.gameConfig.resolutionHZ);
            // Frame Y = oriSelectY - curFocus * SELECT_DY; focus 3, for example, puts it 2.279112
            // units below the top row.
            goSelect.transform.localPosition = new Vector3(goSelect.transform.localPosition.x,
                                                oriSelectY - curFocus * SELECT_DY, goSelect.transform.localPosition.z);
            vToggleUI[(int)TOGGLE.FULL_SCREEN].update(curFocus == (int)TOGGLE.FULL_SCREEN, Game.theOne.gameConfig.bFullScreen);
            // The bloom row reads as on only when the bloom level is CHEAP.
            vToggleUI[(int)TOGGLE.BLOOM].update(curFocus == (int)TOGGLE.BLOOM, Game.theOne.gameConfig.bloom == GameConfig.BLOOM.CHEAP);
            vToggleUI[(int)TOGGLE.VERTICAL_SYNC].update(curFocus == (int)TOGGLE.VERTICAL_SYNC, Game.theOne.gameConfig.bVerticleSync);
            vToggleUI[(int)TOGGLE.COLOR_AMPLIFY].update(curFocus == (int)TOGGLE.COLOR_AMPLIFY, Game.theOne.gameConfig.bColorAmply);
            vToggleUI[(int)TOGGLE.LIGHT_MASK].update(curFocus == (int)TOGGLE.LIGHT_MASK, Game.theOne.gameConfig.bLightMask);
            vToggleUI[(int)TOGGLE.SHAKE_SCREEN].update(curFocus == (int)TOGGLE.SHAKE_SCREEN, Game.theOne.gameConfig.bShakeScreen);
            vToggleUI[(int)TOGGLE.GRASS_LEAVES].update(curFocus == (int)TOGGLE.GRASS_LEAVES, Game.theOne.gameConfig.bGrassLeaves);

            // Reapplies settings to the live stage on every redraw so toggles take effect
            // immediately; bloom is skipped when the stage has no base data.
            if (Game.theOne.curStage.baseData != null)
            {
                Game.theOne.curStage.baseData.bloomParam.apply();
            }
            Game.theOne.curStage.layerMan.applyGraphicLevel();
            Talribex.Light.LightMaskMan.theOne.applyQuality();
        }
        void update()
        {
            // While the resolution list is open, only the menu frame and setup group are hidden;
            // the list handles its own display.
            if (bInSetResolution)
            {
                updateResolution();
                return;
            }
            updateNormal();
        }
        void updateResolution()
        {
            goSelect.SetActive(false);
            goSetupGroup.SetActive(false);
        }
        void workNormal(KeyMan keyMan)
        {
            // Re-enables what updateResolution hid, since control comes back here once the list
            // closes.
            goSelect.SetActive(true);
            goSetupGroup.SetActive(true);
            // Each branch returns, so one frame acts on at most one of cancel, up and down.
            if (keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                hide();
                // The config is written only when leaving the menu, not on each toggle.
                Game.theOne.writeConfig();
                return;
            }
            if (keyMan.isBufferMenuUp())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                curFocus--;
                // Moving up from row 0 wraps to the last row, 7.
                if (curFocus < 0)
                    curFocus = (int)TOGGLE.COUT - 1;
                update();
                return;
            }
            if (keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                curFocus++;
                // Moving down from row 7 wraps back to row 0.
                if (curFocus >= (int)TOGGLE.COUT)
                    curFocus = 0;
                update();
                return;
            }
            // Confirm, Enter, left and right all do the same thing: each flips the focused setting
            // rather than choosing a direction.
            if (keyMan.isPressConfirm() || Input.GetKeyDown(KeyCode.Return) || keyMan.isPressMenuLeft() || keyMan.isPressMenuRight())
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                if (curFocus == (int)TOGGLE.RESOLUTION)
                {
                    resolutionListUI.open();
                    // From here on, work routes input to the resolution list until it reports
                    // CONFIRM or CANCEL.
                    bInSetResolution = true;
                }
                else if (curFocus == (int)TOGGLE.FULL_SCREEN)
                {
                    Game.theOne.gameConfig.bFullScreen = !Game.theOne.gameConfig.bFullScreen;
                    // Full screen is applied to the window at once, not only stored.
                    Screen.fullScreen = Game.theOne.gameConfig.bFullScreen;
                }
                else if (curFocus == (int)TOGGLE.BLOOM)
                {
                    Game.theOne.gameConfig.toggleBloom();
                }
                else if (curFocus == (int)TOGGLE.VERTICAL_SYNC)
                {
                    Game.theOne.gameConfig.bVerticleSync = !Game.theOne.gameConfig.bVerticleSync;
                    // A vSyncCount of 1 waits for every vertical blank; 0 turns syncing off.
                    if (Game.theOne.gameConfig.bVerticleSync)
                        QualitySettings.vSyncCount = 1;
                    else
                        QualitySettings.vSyncCount = 0;
                }
                else if (curFocus == (int)TOGGLE.COLOR_AMPLIFY)
                {
                    Game.theOne.gameConfig.bColorAmply = !Game.theOne.gameConfig.bColorAmply;
                }
                else if (curFocus == (int)TOGGLE.LIGHT_MASK)
                {
                    Game.theOne.gameConfig.bLightMask = !Game.theOne.gameConfig.bLightMask;
                }
                else if (curFocus == (int)TOGGLE.SHAKE_SCREEN)
                {
                    Game.theOne.gameConfig.bShakeScreen = !Game.theOne.gameConfig.bShakeScreen;
                }
                else if (curFocus == (int)TOGGLE.GRASS_LEAVES)
                {
                    Game.theOne.gameConfig.bGrassLeaves = !Game.theOne.gameConfig.bGrassLeaves;
                }
                // Redraws the rows and reapplies graphics for whatever changed; for the resolution
                // row this hides the frame and setup group instead.
                update();
            }


        }
        void workInResolution(KeyMan keyMan)
        {
            resolutionListUI.work(keyMan);
            // Applies the resolution gameConfig holds now, keeping the current full-screen flag
            // and passing resolutionHZ as the preferred refresh rate. Any end value other than
            // CONFIRM or CANCEL keeps the list active for the next frame.
            if (resolutionListUI.end == ResolutionListUI.END.CONFIRM)
            {
                Screen.SetResolution(Game.theOne.gameConfig.resolutionX
                    , Game.theOne.gameConfig.resolutionY, Game.theOne.gameConfig.bFullScreen,
                    Game.theOne.gameConfig.resolutionHZ);
                bInSetResolution = false;
                update();
            }
            else if (resolutionListUI.end == ResolutionListUI.END.CANCEL)
            {
                // Cancel leaves the list without calling SetResolution.
                bInSetResolution = false;
                update();
            }
        }



        public void work(KeyMan keyMan)
        {
            // The mode flag decides which handler gets this frame's input.
            if (bInSetResolution)
            {
                workInResolution(keyMan);
                return;
            }
            workNormal(keyMan);

        }
    }
}
