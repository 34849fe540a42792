/*
 * Tutorial window that holds several pages in one prefab; open activates the page object with the
 * given name and hides the previous one. Confirm, cancel or start runs a deferred doClose. doClose
 * hides the window, then opens the forge or enchant window for the stored NPC if one was
 * requested, or otherwise restores the default windows. Last, it starts the named script.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.SideScroller;

namespace Night
{
    // 教學頁: 顯示 prefab 裡同名的那一頁; 關掉後跑腳本, 或接著打開鐵匠的強化/鑲嵌
    public class TutorialWnd : PrefabWnd
    {
        enum THEN
        {
            NULL,
            FORGE,
            ENCHANT,
        };

        GameObject goPage;
        string runScriptName;
        THEN then;
        NPC npc;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "Tutorial", "UI/UI_FULL/UI_TUTORIAL", 6, 0, 4, 8);
            show(false);
        }

        public void open(string goName, string _runScriptName)
        {
            if (goPage != null)
                goPage.SetActive(false);
            goPage = SubUI.FindChild(goUI, goName);
            goPage.SetActive(true);
            runScriptName = _runScriptName;
            // open clears any follow-up, so setOpenForge or setOpenEnchant only takes effect when
            // called after open.
            then = THEN.NULL;
            npc = null;
            show(true);
        }

        public void setOpenForge(NPC _npc)
        {
            then = THEN.FORGE;
            npc = _npc;
        }

        public void setOpenEnchant(NPC _npc)
        {
            then = THEN.ENCHANT;
            npc = _npc;
        }

        void doClose()
        {
            show(false);
            if (then == THEN.FORGE)
                GameUI.theOne.openForgeWnd(TalkMenuWnd.MODE.BLACK_SMITH, npc);
            else if (then == THEN.ENCHANT)
                GameUI.theOne.openEnchantWnd(TalkMenuWnd.MODE.BLACK_SMITH, npc);
            else
                GameUI.theOne.showDefaultWnd(true);
            // The script starts after the next window has been chosen. Both follow-ups are then
            // cleared, so a later close does nothing extra.
            if (!string.IsNullOrEmpty(runScriptName))
                Game.theOne.curStage.scriptVM.beginScript(runScriptName);
            then = THEN.NULL;
            runScriptName = null;
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            if (keyMan == null || bInWaitKeyNotePress)
                return;
            if (keyMan.isPressConfirm() || keyMan.isPressCancel() || keyMan.isPress(KeyMan.CMD.MENU_START))
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                beginWaitKeyNotPress(this.doClose);
            }
        }
    }
}
