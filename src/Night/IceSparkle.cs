/*
 * A falling ice shard that spawns an IcePillar when it lands. init sets the upward push and copies
 * a shared effect. preWork shifts it by initForce.x each frame, and afterWork keeps the effect on
 * it.
 */
using UnityEngine;

using Talribex;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Effect;

namespace Night
{
	public class IceSparkle : StageObj
	{
		
		const float WAIT_TIME = 2;


        EffectInfo effectInfo;

		Point initForce;

		public IceSparkle()
		{
			bCheckPlatform = false;

			defZ = -4;

			this.mRecordMode = RecordMode.BLUE;

			this.selfCollideBit = ActCollideSystem.NONE;
			this.targetCollideBit = 5;
            this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;

			this.bNoWriteEditor = true;

			this.bFaceRight = true;
		}

		public void init(Point initPos, Point _initForce)
		{
			setPos(initPos);
            
            initForce = _initForce;

            setPos(initPos);

            addForceY(initForce.y);

            effectInfo = EffectMan.AddEffectInternal(ItemSpell423.preloadEffectInfo);
			

		
		}

        public override void preWork(StageInfo info)
        {
            base.preWork(info);

            addExtShift(initForce.x, 0);
        }

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

            effectInfo.setPosition(pos);

			// On landing it creates an IcePillar at its position that targets only the hero, with
			// 30 damage and a 5 second life. It then fades its effect quickly and deletes itself.
			if(bOnGroundOrObj)
			{

                (info.stage.createObj(SID.ICE_PILLAR) as IcePillar).init(pos, new int[]{SID.HERO}, 30, 5);
                effectInfo.beginFade(0.1f);
				bNeedDelete = true;						
			}


		}
	}
}
