/*
 * Defines a projectile that moves with a given force, hits the hero once on contact while flying,
 * and explodes with area damage once groundClock ends after landing. Init must be called before
 * use: it sets the hero, position and forces and loads the projectile prefab. It also lazily
 * creates the explosion effect info, which all instances share.
 */
namespace Night {
	using UnityEngine;
	using System;
	using Talribex.SideScroller;
	using Talribex.ActSystem;
	using Talribex.Time;
	using System.Diagnostics;
	using Talribex.Geometry;
	using Talribex.Physic;
	using Debug = UnityEngine.Debug;
	using Rect = Talribex.Geometry.Rect;
	using Talribex.Effect;

	public class BloodSpit : StageObj {
		public BloodSpit() {
			defZ = -4f;
			softBlock = PhysicObj.SOFT_BLOCK.NO;
			mRecordMode = RecordMode.BLUE;

			selfCollideBit = PhysicObj.COLLIDE_NO;
			targetCollideBit = PhysicObj.COLLIDE_MAP + PhysicObj.COLLIDE_PLAYER;
			queryPassiveOverlap(1 << AE_Overlap.HURT_TYPE);
			bNoWriteEditor = true;
			bFaceRight = true;
			aniObj.show(true);
			airStopClock.setEnd();
		}
		public void Init(Point initPos, Point _initForce, Hero _hero) {
			hero = _hero;
			initForce = _initForce;
			setPos(initPos);
			addForce(0, initForce.y);
			
			if(preloadExplodeInfo == null) {
				preloadExplodeInfo = new EffectInfo();
				preloadExplodeInfo.effectPathName = "Effect/Enemies/SkeletonKing/SkeletonKing_SpitExplode";
				preloadExplodeInfo.maxEmitTime = 1.5f;
				preloadExplodeInfo.maxLeftTime = 3;
				preloadExplodeInfo.localZ = -2;
				preloadExplodeInfo.preCreateFreeGameObject();
			}
			
			UnityEngine.Object obj = AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.EFFECT, "Effect/Enemies/SkeletonKing/SkeletonKing_Spit");
			loadAniPrefab(obj);
			aniObj.show(true);
		}
		static EffectInfo preloadExplodeInfo;
		
		/// <summary>
		/// Starts as FLY, the enum's first value.
		/// </summary>
		MODE mode;
		public override void preWork(StageInfo info) {
			base.preWork(info);
			if(mode==MODE.FLY) {
				addExtShift(initForce.x, 0);
			}
		}
		/// <summary>
		/// Damages the hero when the hero's rect overlaps a 4 by 4 box centred on the projectile;
		/// at pos (10, 5) the box spans x 8 to 12 and y 3 to 7. The projectile is marked for
		/// deletion whether or not the hero is hit.
		/// </summary>
		void doExplode() {
			EffectMan.AddEffectInternal(preloadExplodeInfo).setPosition(pos);
			bNeedDelete = true;
			Rect rect = new Rect();
			rect.left = pos.x - 2;
			rect.right = pos.x + 2;
			rect.top = pos.y + 2;
			rect.bottom = pos.y - 2;
			if(rect.isOverlap(hero.rect)) {
				int dmg = 30;
				hero.unitAttr.HP.add(-dmg);
				// With the no-death flag set, HP at zero or below is refilled.
				if(Hero.bNoHeroDeath && hero.unitAttr.HP.cur <= 0) {
					hero.unitAttr.HP.full();
				}
				hero.showDamageInfo(dmg);
				hero._beHitHero(this, 0, AE_Overlap.HURT.HIT_FALL_BACK, new Point(15, 15), 99.99f, 0, false);
			}
		}
		Point airStopPos;
		bool bHitHero;
		Clock airStopClock = new Clock(0.05f);
		Hero hero;
		Point initForce;
		Clock groundClock = new Clock(2);
		
		void workFly(StageInfo info) {
			float timePass = info.timeInfo.timePass;
			addExtShift(initForce.x, 0);
			airStopClock.work(info.timeInfo.timePass);
			if(!airStopClock.bEnd) {
				setPos(airStopPos);
			}
			// The contact hit lands at most once. It records the hit position, halves horizontal
			// speed, clears force and restarts airStopClock, which holds the projectile at that
			// position until the clock ends.
			if(!bHitHero) {
				if(!hero.actSys.isDodge()) {
					if(rect.isOverlap(hero.rect)) {
						int dmg = 20;
						hero.unitAttr.HP.add(-dmg);
						if(Hero.bNoHeroDeath && hero.unitAttr.HP.cur <= 0) {
							hero.unitAttr.HP.full();
						}
						hero.showDamageInfo(dmg);
						hero._beHitHero(this, 0, AE_Overlap.HURT.NORMAL_BACK, new Point(10, 10), 99.99f, 0, false);
						airStopPos = pos;
						initForce.x/=2;
						setForce(0);
						airStopClock.restart();
						bHitHero = true;
					}
				}
			}
			// Touching ground or an object switches the projectile to the ground countdown.
			if(bOnGroundOrObj) {
				mode = MODE.GROUND;
			}
		}
		void workGround(StageInfo info) {
			groundClock.work(info.timeInfo.timePass);
			if(groundClock.bEnd) {
				doExplode();
			}
		}
		public override void afterWork(StageInfo info) {
			base.afterWork(info);
			switch(mode){
				case MODE.FLY:
					workFly(info);
					break;
				case MODE.GROUND:
					workGround(info);
					break;
			}
		}
		enum MODE {
			FLY,
			GROUND
		}
	}
}
