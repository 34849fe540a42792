/*
 * Spell 413 sends a RootHand along the ground in front of the hero. As it travels it roots the
 * monsters it touches, giving each a RootArea with damage over time reduced by curse resistance.
 * It stops when it has rooted rootCount targets, leaves the ground or has run for 3 seconds.
 * ItemSpell413.restart spends MP, drops the start point to the ground, reads the root count and
 * damage, and constructs the hand. The hand registers itself with ExtObjMan, and the spell keeps
 * no reference to it.
 */
using System;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.SideScroller;
using Talribex.Item;
using Talribex.Effect;

using UnityEngine;
using System.Collections.Generic;

namespace Night
{

	public class RootHand:ExtObj
	{
		Talribex.Effect.EffectInfo								preloadEffectInfoRoot;
		Talribex.Effect.EffectInfo								effectInfoHide;
		Talribex.Geometry.Rect									rootRect;
		BoxCollider2D									box2D;
		Point										curPos;

		bool										bToRight;
		float										curMoveSpeedX;
		float										speedInc;
		float										maxSpeedX;
		Point										initPos;

		int											rootCount = 1;

		Talribex.Time.Clock							moveClock = new Talribex.Time.Clock (3);
		bool										bEnd = false;
		List<StageObj>								vRootObj = new List<StageObj>();
		Hero										hero;
		int											maxRootTime;
		int											dmg;

		public RootHand(Hero _hero, 
			int _rootCount, int _dmg,
		            Point _initPos, int _maxRootTime, bool _bToRight,
		            float initSpeed, float _maxSpeedX, float _speedInc, 
			Talribex.Effect.EffectInfo _effectInfoHide,
			Talribex.Effect.EffectInfo _preloadEffectInfoRoot)
		{
			maxRootTime = _maxRootTime;
			rootCount = _rootCount;
			dmg = _dmg;

			bToRight = _bToRight;
			initPos = _initPos;
			curPos = initPos;
			hero = _hero;


			speedInc = _speedInc;
			curMoveSpeedX = initSpeed;
			maxSpeedX = _maxSpeedX;


			preloadEffectInfoRoot = _preloadEffectInfoRoot;


			ExtObjMan.theOne.add (this);



			// When the hero faces left, the hide effect is rotated 180 degrees around Y rather
			// than mirrored. The flip is written onto the shared preload info before it is
			// instantiated.
			if (hero.bFaceRight) {
				_effectInfoHide.flip = Talribex.Effect.EffectInfo.FLIP.NULL;
			} else {
				_effectInfoHide.flip = Talribex.Effect.EffectInfo.FLIP.ROTATE_Y_180;
			}
			effectInfoHide = Talribex.Effect.EffectMan.AddEffectInternal (_effectInfoHide);
			effectInfoHide.setPosition (initPos);
			// box2D is rebuilt into rootRect on every grounded frame, so hit tests follow the
			// effect's current position.
			box2D = effectInfoHide.goEffect.GetComponent<BoxCollider2D> ();

		}
			
		public override bool isEnd ()
		{
			return bEnd;
		}
			
		/// <summary>
		/// The filter rejects targets the hero cannot hit, any object this hand has already rooted,
		/// and a Miner whose current action name contains the checked text. This way one hand never
		/// roots the same target twice.
		/// </summary>
		public bool fnObjFilter (StageObj so)
		{
			if (!ItemSpell.CheckCanHitTarget (hero, so))
				return false;
			
			for (int i = 0; i < vRootObj.Count; i++) {
				if (so == vRootObj [i]) {
					return false;
				}
			}
				
			StageActObj sao = so as StageActObj;
			if ((sao as Miner) != null) {
				if (sao.actSys.curAct.name.IndexOf ("自爆") >= 0)
					return false;
			}
				
			return true;
		}

		public override void work (float timePass)
		{
			// The speed change per frame is limited to timePass times speedInc, so with the cast's
			// speedInc of 12, a 0.5 second frame allows a change of 6.
			curMoveSpeedX = Talribex.Math.stepNear (maxSpeedX, curMoveSpeedX, timePass * speedInc);
			if (bToRight) {
				curPos.x += curMoveSpeedX * timePass;
			} else {
				curPos.x -= curMoveSpeedX * timePass;	
			}

			moveClock.work (timePass);
			if (moveClock.bEnd) {
				effectInfoHide.beginFade ();
				bEnd = true;
			} else {
				Point pos;
				pos = new Point ();
				Point	testPos = curPos;
				// The ground probe starts 1 unit above curPos with a -2 argument. If it finds no
				// platform, the hand fades and ends on this frame.
				testPos.y += 1;
				if (Game.theOne.curStage.physicMan.getGroundPlatform (testPos, -2, ref pos) != null) {
					
					curPos.y = pos.y + 0.001f;
					effectInfoHide.setPosition (curPos);

					rootRect = new Talribex.Geometry.Rect (box2D);
					// Only one target is taken per frame. Another target in the box is picked up
					// on a later frame, because fnObjFilter excludes those already rooted.
					StageObj so = Game.theOne.curStage.getObjInRect (Hero.vMonsterID, rootRect, fnObjFilter) as StageObj;

					if (so != null) {
						vRootObj.Add (so);

						int dmg = ItemSpell.calcElementResistInt (so as StageActObj, this.dmg, ItemNight.ELEMENT.CURSE);
						float time = ItemSpell.calcElementResistFloat (so as StageActObj, FormulaTable.theOne.spell413_RootTime, ItemNight.ELEMENT.CURSE);

						RootArea ra = new RootArea (so, so.pos, time, preloadEffectInfoRoot);
						ra.setDOT (0.4f, dmg, so);
						// With rootCount 2, the hand ends after its second catch. A count of 0 or
						// less still allows one catch before the hand ends.
						rootCount--;
						if (rootCount <= 0) {
							bEnd = true;
							effectInfoHide.beginFade ();
						}
					}
				} else { 
					effectInfoHide.beginFade ();
					bEnd = true;
				}
			}
		}

		public override void release ()
		{
			if (effectInfoHide != null) {
				effectInfoHide.beginFade ();
			}
		}
	}

	public class ItemSpell413 : ItemSpell
	{
		public Talribex.Effect.EffectInfo		preloadEffectInfoHide;
		public Talribex.Effect.EffectInfo		preloadEffectInfoRoot;

		Talribex.Time.Clock					timeClock = new Talribex.Time.Clock (10);

		public ItemSpell413():base(ItemSpell.ID_413)
		{
			preloadEffectInfoHide = new Talribex.Effect.EffectInfo();
			preloadEffectInfoHide.effectPathName = "Effect/Hero/Spells/ITEM_413_A";
			preloadEffectInfoHide.maxEmitTime = 99999;
			preloadEffectInfoHide.maxLeftTime = 0.1f;
			preloadEffectInfoHide.preCreateFreeGameObject();

			preloadEffectInfoRoot = new Talribex.Effect.EffectInfo();
			preloadEffectInfoRoot.effectPathName = "Effect/Hero/Spells/ITEM_413_B";
			preloadEffectInfoRoot.maxEmitTime = 99999;
			preloadEffectInfoRoot.maxLeftTime = 0.1f;
			preloadEffectInfoRoot.preCreateFreeGameObject();
		}


		public override int getCostMP()
		{
			return FormulaTable.theOne.spell413_CostMP;
		}

		public override void updateMaxCooldown()
		{
			cooldown.setMax(FormulaTable.theOne.spell413_CoolDown / ItemSpell.hero._getTotalSpellCooldownRegenRate());
		}

		public override bool restart(Talribex.Item.ItemSlot slot)
		{
			if (!base.restart(slot))
				return false;

			ItemSpell.hero.unitAttr.MP.add (-getCostMP ());

			Point pos = ItemSpell.hero.pos;

			if (ItemSpell.hero.bFaceRight) {
				pos.x += 4;
			} else {
				pos.x -= 4;
			}

			pos.y += 4;



			Point targetPos;
			targetPos = new Point (0, 0);
			// The start point, raised 4 units, is dropped onto ground found with a -12 reach. If
			// no ground is found, the raised point is used as it is.
			if (Game.theOne.curStage.physicMan.getGroundPlatform (pos, -12, ref targetPos) != null) {
				pos.y = targetPos.y + 0.001f;
			}



			int rootCount = ItemSpell.getLevelTableInt (FormulaTable.theOne.vSpell413_LevelPower, FormulaTable.theOne.vSpell413_RootCount);
			int dmg = calcDmgPower (FormulaTable.theOne.spell413_BaseDmg);



			int maxTime = (int)(2 * ItemSpell.hero.getTotalMagicPowerRate());
			// The arguments after the facing flag are initial speed 0, maximum speed 15 and speed
			// increase 12.
			new RootHand (ItemSpell.hero, rootCount, dmg, pos, maxTime, ItemSpell.hero.bFaceRight, 0, 15, 12, preloadEffectInfoHide, preloadEffectInfoRoot);

			return true;
		}

		public override void preWork ()
		{
		}

		public override void afterWork ()
		{
		}

		public override void onChangeStage ()
		{
		}
	}
}
