/*
 * Each update, looks for an unopened, non-hidden item box overlapping the hero and picks up the
 * first one it finds.
 */
using Talribex.SideScroller;

namespace Night
{
    // 撿道具盒: 碰到掉落的道具就撿起; 寶箱與光球要按上打開
    public partial class Hero
    {
        static int[] vItemBoxID = { SID.ITEM_BOX };

        void doPickItemBox(StageInfo info)
        {
            ItemBox box = (ItemBox)info.stage.getObjInRect(vItemBoxID, rect, so => !((ItemBox)so).isOpened() && !((ItemBox)so).isSpellHide());
            if (box == null)
                return;
            KeyMan keyMan = info.keyMan as KeyMan;
            // Dropped items are picked up on touch; other boxes need UP pressed while horizontal
            // movement is not held.
            if (box.sub == ItemBox.SUB.DROP_ITEM || (keyMan != null && keyMan.isPress(KeyMan.CMD.UP) && !keyMan.isDown(KeyMan.CMD.MOVE_X)))
                box.bePickHero(this);
        }
    }
}
