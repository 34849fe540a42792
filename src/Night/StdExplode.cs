/*
 * Wraps a one-shot effect in a stage object that has no physics and is not written by the editor.
 * init adds the effect, and afterWork marks the object for deletion once that effect reports bEnd.
 */
using Talribex.Editor;
using Talribex.SideScroller;
using Talribex.IO;
using UnityEngine;
using Talribex.Geometry;
using Talribex.Effect;

namespace Night
{
    /// <summary>
    /// 這個只是把自己畫出來
    /// </summary>
    public class StdExplode : StageObj                               // 爆破怪物
    {
        EffectInfo curEffect;

        public StdExplode()
        {
            bNoWriteEditor = true;
            bNoPhysic = true;
            defZ = -2;

            mRecordMode = RecordMode.BLUE;     // 檔案中不須記錄此物件的屬性
            bFaceRight = true;
            aniObj.show(true);
        } // end constructor

        public void init(EffectInfo prefabEffectInfo)
        {
            curEffect = EffectMan.AddEffectInternal(prefabEffectInfo);
        } // end init

        public override void preWork(StageInfo info)
        {
            base.preWork(info);

        } // end preWork

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);

            // init must run before the first afterWork, because curEffect is read here without a
            // null check.
            if (curEffect.bEnd)
                bNeedDelete = true;

        } // end afterWork
    }; // end StdExplode

} // end namespace
