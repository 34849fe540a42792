/*
 * Pooled experience orbs that fly toward a target with growing speed. On arrival, each orb gives
 * its exp to the Hero with an effect and a sound. SoulEffect holds the live orbs, works them each
 * frame and returns each arrived orb to Soul.Pool. The effect templates and the sound are static
 * and shared by every orb.
 */
using Talribex;
using Talribex.Effect;
using Talribex.Geometry;
using Talribex.Sound;
using Talribex.Time;
using System.Collections.Generic;

namespace Night
{
    public  class Soul : PoolObj
    {
        public long exp;

        public Soul(Point pos)
        {
            if (expSound == null)
            {
                expSound = SoundClipR.Query("Sound/UI/UI_GETEXP");
            }

            // The two effect templates are built once, by the first orb, and reused by every later
            // one.
            if (preloadSouldInfo == null)   
            {
                preloadSouldInfo = new EffectInfo();
                preloadSouldInfo.effectPathName = "Effect/Map/ItemDrop";
                preloadSouldInfo.maxEmitTime = 99999;
                preloadSouldInfo.maxLeftTime = 3;
                preloadSouldInfo.preCreateFreeGameObject();

                preloadItemDrop = new EffectInfo();
                preloadItemDrop.effectPathName = "Effect/Map/ItemDrop_explode";
                preloadItemDrop.maxEmitTime = 3;
                preloadItemDrop.maxLeftTime = 3;
                preloadItemDrop.preCreateFreeGameObject();
            }

            preloadSouldInfo.setPosition(pos);
            moveEffect = EffectMan.AddEffectInternal(preloadSouldInfo);
            curPos = pos;
        }


        /// <summary>
        /// Resets a pooled orb for reuse: a new trail effect at curPos, speed back to 3 and the
        /// acceleration timer cleared.
        /// </summary>
        public void _construct()
        {
            preloadSouldInfo.setPosition(curPos);
            moveEffect = EffectMan.AddEffectInternal(preloadSouldInfo);
            curSpeed = 3;
            mode = MODE.MOVE;
            accuTime = 0;
        }

        public void _destruct()
        {
            
        }

        static SoundClipR expSound;
        EffectInfo moveEffect;

        float accuTime;
        float curSpeed = 3;
        Point curPos;

        enum MODE
        {
            MOVE,
        }

        MODE mode;

        static EffectInfo preloadSouldInfo;

        static EffectInfo preloadItemDrop;


        public bool work(Point targetPos,float timePass)
        {
            if (mode == MODE.MOVE)
			{
				accuTime += timePass;
				// Speed grows by the square of the elapsed time each frame. With 0.1 s frames, it
				// goes 3.01, 3.05, 3.14 over the first three frames.
				curSpeed += accuTime * accuTime;

                // On arrival the trail fades, a burst plays at the orb and the exp is credited.
                // Returning true tells SoulEffect to release the orb.
                if(curPos.moveTo(targetPos,curSpeed*timePass))
                {
                    moveEffect.beginFade(0.1f);
                    preloadItemDrop.setPosition(curPos);
                    EffectMan.AddEffectInternal(preloadItemDrop);

                    (Game.theOne.curStage.getMainObj() as Hero).addExp(exp);
                    expSound.play();
                    return true;
                }
                else
                {
                    moveEffect.setPosition(curPos);
                }
            }
            return false;
        }

        public static _ObjPool Pool = new _ObjPool();
        public class _ObjPool : ObjPool<Soul>
        {
            Point initPos;
            public _ObjPool()
                : base("Soul")
            { }
            public override Soul allocate()
            {
                return new Soul(initPos);
            }
            /// <summary>
            /// initPos is stored before the base Query so a newly allocated Soul starts there.
            /// curPos is set afterwards for orbs reused from the pool.
            /// </summary>
            public Soul Query(Point _initPos)
            {     
                initPos = _initPos;
                var soul = Query();
                soul.curPos = initPos;
                return soul;
            }
        }
    }

    public class SoulEffect
    {
        List<Soul> vSoul = new List<Soul>();

		public SoulEffect() { }

		public void add(Point pos, long exp)
        {
            Soul soul = Soul.Pool.Query(pos);
            soul.exp = exp;
            vSoul.Add(soul);
        }

        public void work(Point targetPos, float timePass)
        {
            for (int i = 0; i < vSoul.Count; i++)
            {
                if (vSoul[i].work(targetPos,timePass))
                {
                    Soul.Pool.Release(vSoul[i]);
                    // i-- keeps the element that shifted into slot i from being skipped.
                    vSoul.RemoveAt(i--);
                }
            }
        }
    }
}
