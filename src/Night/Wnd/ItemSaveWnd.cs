/*
 * Lets the hero save the game from an item. open shows the window and opens an embedded SaveWnd.
 * work forwards every key to that SaveWnd, and once it reports isEnd, the window closes through
 * beginWaitKeyNotPress and the default window returns.
 */
using Talribex.GUI;
using Talribex.SideScroller;

namespace Night
{
    // 用道具存檔: 遊戲暫停, 選一欄存檔, 存完或取消就關掉
    public class ItemSaveWnd : PrefabWnd
    {
        Hero hero;
        SaveWnd saveWnd;

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "ItemSave", "UI/UI_FULL/UI_ITEM_SAVE", 6, 0, 4, 8);
            saveWnd = new SaveWnd(goUI, null, true);
            saveWnd.bForceSave = true;
            saveWnd.hide();
            show(false);
        }

        public void open(Hero _hero)
        {
            hero = _hero;
            show(true);
            saveWnd.open(false, SaveGameInfo.TYPE.NORMAL);
        }

        void doClose()
        {
            saveWnd.hide();
            show(false);
            GameUI.theOne.showDefaultWnd(true);
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            KeyMan keyMan = info.keyMan as KeyMan;
            // No hero check is made here, so open must have run before the window receives input.
            if (keyMan == null || bInWaitKeyNotePress)
                return;
            saveWnd.work(keyMan);
            if (saveWnd.isEnd())
            {
                hero.noJumpClock.restart();
                beginWaitKeyNotPress(this.doClose);
            }
        }
    }
}
