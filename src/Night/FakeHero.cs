using Talribex.SideScroller;

namespace Night
{
	// 法術 409 的影子: 英雄模樣的替身, 怪物把它當目標 (AIGraph.vTargetOfMonster), 時間到由法術刪掉
	public class FakeHero : StageActObj
	{
		const string STAND_ACT_NAME = "站立";

		public FakeHero()
		{
			defZ = 0.5f;

			softBlock = Talribex.Physic.PhysicObj.SOFT_BLOCK.NO;

			bUseInput = false;

			bNoWriteEditor = true;
			bNoAutoRelease = false;

			mRecordMode = RecordMode.BLUE;

			selfCollideBit = BIT.IDX.MONSTER;
			targetCollideBit = 0;
			attackTargetFlag = 0;
		}

		// 換成英雄的模型, 站在英雄的位置, 面向英雄的面向
		public void copyModel(Hero hero)
		{
			loadAniFile(hero.filePathName);
			setPos(hero.pos);
			bFaceRight = hero.bFaceRight;
			// The stand action starts only if the loaded animation defines it; otherwise no action
			// is started here, and the animation position is still refreshed after the new
			// position and facing.
			if (actSys.getAction(STAND_ACT_NAME) != null)
			{
				actSys.startAct(STAND_ACT_NAME);
			}
			updateAniPos();
		}
	}
}
