/*
 * Schedules one delayed dagger throw. The constructor stores the thrower, the launch and target
 * points, the facing and the hit callback, and starts a countdown of delayTime. Each call to work
 * advances that countdown by the stage's elapsed time. When it finishes, work spawns a Dagger from
 * those stored values, and isEnd lets the owner see that the throw has fired.
 */
using Talribex;
using Talribex.SideScroller;
using Talribex.AI;
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Time;
using Talribex.Physic;
using Talribex.ActSystem;
using Talribex.Effect;

namespace Night
{
    public class DaggerInfo
    {
        Clock clock;
        Point fromPos;
        Point toPos;
        bool bFaceRight;
        PlagueDoctor plagueDoctor;
        Dagger.FN_HIT_TARGET fnHitTarget;

        public DaggerInfo(PlagueDoctor _plagueDoctor, float delayTime, Point _fromPos, Point _toPos, bool _bFaceRight, Dagger.FN_HIT_TARGET _fnHitTarget)
        {
            this.plagueDoctor = _plagueDoctor;
            this.clock = new Clock(delayTime);
            this.fromPos = _fromPos;
            this.toPos = _toPos;
            this.bFaceRight = _bFaceRight;
            this.fnHitTarget = _fnHitTarget;
        }

        public bool isEnd()
        {
            return clock.bEnd;
        }

        public void work(StageInfo info)
        {
            clock.work(info.timeInfo.timePass);
            // The dagger is created only when bEndNow reports the countdown finishing, not on
            // every frame where bEnd is set.
            if(clock.bEndNow)
            {                
                Dagger dagger = (Dagger)info.stage.createObj(SID.DAGGER);
                // Facing and the hit callback are copied onto the new dagger before init runs.
                dagger.bFaceRight = bFaceRight;
                dagger.fnHitTarget = fnHitTarget;
                dagger.init(plagueDoctor, -1, 30, -1, 1, fromPos, toPos, "Effect/Enemies/PlagueDoctor/PlagueDoctor_1_skillA_2","","Effect/Enemies/PlagueDoctor/PlagueDoctor_1_skillA_3", null);
                // The dagger is entered into the stage straight after init, using the stage from
                // the same StageInfo that created it.
                dagger.onEnterStage(info.stage);
            }
        }
    }
}
