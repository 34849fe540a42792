/*
 * A trap that waits for its effect's DamageCom to report a hit, then triggers a Destructive
 * explosion and removes itself one second later. afterWork finds the DamageCom and the Destructive
 * under the animation object. onHit restarts waitEndClock, and afterWork's end check then deletes
 * the trap.
 */
using UnityEngine;

using Talribex;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Physic;
using Talribex.SideScroller;
using Talribex.Effect;
using Talribex.Time;

namespace Night
{
	public class GroundTrap :StageObj
	{

		Hero hero;
		EffectInfo infoTrap;
        Destructive destructive;

		Clock waitEndClock = new Clock(1);

        DamageCom damageCom;

		public GroundTrap()
		{
            bCheckPlatform = false;

            filePathName = "Character/GroundTrap";

			defZ = 0.5f;

			this.mRecordMode = RecordMode.BLUE;

			this.selfCollideBit = ActCollideSystem.NONE;
			this.targetCollideBit = 5;

			queryUnitAttr(false);
			queryPassiveOverlap(ActCollideSystem.I_TAG_PEXIST);
            this.softBlock = PhysicObj.SOFT_BLOCK.SOFT;

			this.bNoWriteEditor = true;

			this.bFaceRight = true;


            hero = Game.theOne.curStage.getMainObj() as Hero;

            // The clock starts at its end, so it stays idle until onHit restarts it.
            waitEndClock.setEnd();
		}

        public override void onEnterStage(Stage stage)
        {
            base.onEnterStage(stage);

            aniObj.getUnityGO("Complete").show(true);
        }

		private bool onHit(StageActObj targetSO)
		{
			waitEndClock.restart();
            // The explosion is played by the Destructive component found during afterWork's
            // lookup.
            destructive.doExplode(true);
            return true;
		}

		public override void afterWork(StageInfo info)
		{
			base.afterWork(info);

            // Components are looked up lazily. While no DamageCom is found, the lookup repeats
            // each frame and onHit stays unwired.
            if (damageCom == null)
            {
                damageCom = aniObj.getUnityGO().GetComponentInChildren<DamageCom>();

                if (damageCom != null)
                {
                    damageCom.fnCheckHitTarget = onHit;
                }

                destructive = aniObj.getUnityGO().GetComponentInChildren<Destructive>();
            }

			waitEndClock.work(info.timeInfo.timePass);
			if (waitEndClock.bEndNow)
			{
				bNeedDelete = true;
				return;
			}	

		}
	}
}
