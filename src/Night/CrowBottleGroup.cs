/*
 * Keeps five CrowBottle objects following a bone of the Crowking and passes heal and death
 * commands to each one. The bottles are created lazily on the first work call, which supplies the
 * StageInfo, so beginHeal and beginDead depend on work having run first.
 */
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Geometry;
using UnityEngine;
namespace Night
{
    public class CrowBottleGroup
    {
        Crowking crowking;
        const int MAX_BOTTLE = 5;
        public CrowBottleGroup(Crowking _crowKing) {
            crowking = _crowKing;
        }
        CrowBottle[] vCrowBottle;
        bool bNeedInitPos = true;
        /// <summary>
        /// Runs once. Bottle i loads the prefab "Character/CrowBottle"+(i+1), so the paths are
        /// numbered 1 to 5.
        /// </summary>
        private void initBottle(StageInfo info)
        {
            if (vCrowBottle != null) return;
            vCrowBottle = new CrowBottle[MAX_BOTTLE];
            for (int i = 0; i < vCrowBottle.Length; i++)
            {
                vCrowBottle[i] =info.stage.createObj( SID.CROW_BOTTLE) as CrowBottle;
                vCrowBottle[i].init("Character/CrowBottle"+(i+1), crowking);
                vCrowBottle[i].onEnterStage(info.stage);
            }
        }
        public void beginHeal()
        {
            for (int i = 0;i<vCrowBottle.Length;i++)
            {
                vCrowBottle[i].beginHeal();
            }
        }
        public void beginDead()
        {
            for (int i = 0; i < vCrowBottle.Length; i++)
            {
                vCrowBottle[i].beginDead();
            }
        }
        Point curPos = new Point(-999, -999);
        public void work(StageInfo info)
        {
            Point targetPos = crowking.aniObj.getBonePosSpine("Body_Side2", crowking.pos,1,crowking.bFaceRight);
            // The first call snaps to the bone position, so the bottles do not glide in from the
            // (-999, -999) start.
            if (bNeedInitPos)
            {
                bNeedInitPos = false;
                curPos = targetPos;
                initBottle(info);
            }
            // Moves at most 40 units per second toward the bone; at a timePass of 0.02 that is 0.8
            // units. All bottles share this one position.
            curPos.moveTo(targetPos, 40 * info.timeInfo.timePass);
            for (int i = 0; i < vCrowBottle.Length; i++)
            {
                vCrowBottle[i].setPos(curPos);
            }
        }
        public void release()
        {
            // The array is null until the first work call, so releasing before then does nothing.
            if(vCrowBottle !=null )
            for (int i = 0; i < vCrowBottle.Length; i++)
            {
                vCrowBottle[i].bNeedDelete = true;
            }
        }
    }
}
