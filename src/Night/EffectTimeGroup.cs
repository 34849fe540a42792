/*
 * A stage actor that keeps a list of timed effect entries. Each entry holds a prefab path, a time
 * and a position. addEffectTime appends entries, and each afterWork passes the frame's elapsed
 * time to every entry in list order. init places the group at the given position and shows its
 * animation. The group has no gravity and is excluded from editor saves.
 */
using UnityEngine;
using System.Collections.Generic;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Time;
using Talribex.Effect;

namespace Night
{
    public class EffectTimeGroup : StageActObj
    {
        /// <summary>
        /// Entries are kept in insertion order, and afterWork visits them in that order.
        /// </summary>
        List<EffectTime> vEffectTime = new List<EffectTime>();

        public EffectTimeGroup()
        {
            gravityScale = 0;
            defZ = 0;
            // The object is set up like the other non-editor runtime objects: BLUE record mode,
            // shown, with a passive overlap query.
            mRecordMode = StageObj.RecordMode.BLUE;

            targetCollideBit = 9;
            bNoWriteEditor = true;

            filePathName = "Character/EffectGroup";
            bFaceRight = true;
            queryPassiveOverlap(4);
            aniObj.show(true);
        }

        private class EffectTime
        {
            string prefabPathNane;
            float time;
            Point pos;
            public EffectTime(string _prefabPathNane, float _time, Point _pos)
            {
                prefabPathNane = _prefabPathNane;
                time = _time;
                pos = _pos;
            }

            public void work(float timePass)
            {

            }
        }

        public void addEffectTime(string _prefabPathNane, float _time, Point _pos)
        {
            // Entries are only appended. No method here removes them.
            vEffectTime.Add(new EffectTime(_prefabPathNane, _time, _pos));
        }

        public void init(
            float _xOffset,
            int _leftCount,
            Point fromPos)
        {
            // Of the parameters, only fromPos is used here. It sets the group's position.
            setPos(fromPos);

            aniObj.show(true);
        }

        public override void preWork(Talribex.SideScroller.StageInfo info)
        {
            base.preWork(info);

        }

        public override void afterWork(StageInfo info)
        {
            base.afterWork(info);
            // The frame's elapsed time from StageInfo is the same value every entry receives.
            for (int i = 0; i < vEffectTime.Count; i++)
            {
                vEffectTime[i].work(info.timeInfo.timePass);
            }
        }
    }
}
