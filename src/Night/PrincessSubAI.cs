/*
 * Defines the princess boss's attack modes. Each mode is started with onStart, driven every frame
 * through work, and hands control back by calling ai.toRandomMode once its act is over. Most modes
 * place the princess relative to the hero, turn her, and start one named act. AIWalkATK adds a
 * walk phase that switches to an attack when the hero is close enough in front of her. AIIceCube
 * and AIIceSpear also spawn projectiles from work: the cube mode on a repeating clock inside a
 * time window, and the spear mode once after a fixed delay.
 */
using UnityEngine;
using System;
using Talribex;
using Talribex.AI;
using Talribex.ActSystem;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.SideScroller;
using Math = Talribex.Math;

namespace Night
{
	/// <summary>
	/// Instances keep their fields between uses, and each onStart resets what its work depends on.
	/// AIStandStormDir is the exception: it carries bAtRight over, so its runs alternate sides.
	/// </summary>
	internal abstract class PrincessSubAI
	{
		public abstract void onStart( Hero hero, Princess princess, PrincessAI ai);
		public abstract void work( Hero hero, Princess princess, PrincessAI ai, AIData info);
	}


	internal class AIInit : PrincessSubAI
	{
		string[] vInitAct = { "坐", "站起" };

		public override void onStart( Hero hero, Princess princess, PrincessAI ai)
		{
			princess.actSys.startAct(vInitAct[0]);
		}

		public override void work( Hero hero, Princess princess, PrincessAI ai, AIData info)
		{
			// checkAct is passed both entries of vInitAct. The mode stays while it reports true
			// and calls toRandomMode once it reports false.
			if ( !princess.actSys.checkAct(vInitAct))
			{
				ai.toRandomMode();
			}		
		}
	}



	internal class AIWalkATK : PrincessSubAI
	{
		string walkActName;
		string atkActName;
		/// <summary>
		/// Stays null unless setEndClock is called. When set, the walk phase gives up after that
		/// many seconds.
		/// </summary>
		Clock endClock;

		enum STATE
		{
			WALK,
			ATK,
		}
		STATE state;
		
		float posMinDX;
		float posMaxDX;
		float[] vAtkRange;

		/// <summary>
		/// The attack trigger distance, picked in onStart from vAtkRange. The walk phase attacks
		/// once the hero is horizontally nearer than this.
		/// </summary>
		float curNearDistX;

		public AIWalkATK( string _walkActName, string _atkActName, float _posMinDX, float _posMaxDX, float[] _vAtkRange)
		{
			walkActName = _walkActName;
			atkActName = _atkActName;
			posMinDX = _posMinDX;
			posMaxDX = _posMaxDX;
			vAtkRange = _vAtkRange;
		}

		public void setEndClock( float maxTime)
		{
			endClock = new Clock( maxTime);
		}

		public override void onStart( Hero hero, Princess princess, PrincessAI ai)
		{
			if (endClock != null)
			{
				endClock.restart();
			}
			state = STATE.WALK;
			princess.toRandomNearHeroGroundPos(posMinDX, posMaxDX);
			// With int bounds, Random.Range excludes the upper bound, so any entry can be picked.
			// For example, {23,29} gives 23 or 29, while {29,29} always gives 29.
			curNearDistX = vAtkRange[UnityEngine.Random.Range( 0, vAtkRange.Length)];
			princess.actSys.startAct(walkActName);
		}

		public override void work( Hero hero, Princess princess, PrincessAI ai, AIData info)
		{
			switch (state)
			{
				case STATE.WALK:
					// There is no return after toRandomMode, so the distance check below still
					// runs in the same call.
					if (endClock != null)
					{
						endClock.work(info.timeInfo.timePass);
						if (endClock.bEnd)
						{
							ai.toRandomMode();
						}
					}
					// Example: with curNearDistX 23, the hero at x 40 and the princess at x 20
					// facing him, |40 − 20| = 20 < 23, so the attack act starts.
					if (princess.isFaceTarget(hero) && Mathf.Abs(hero.pos.x - princess.pos.x) < curNearDistX)
					{
						state = STATE.ATK;
						princess.actSys.startAct(atkActName);
					}
					break;
				case STATE.ATK:
					if ( !princess.actSys.checkAct( atkActName))
					{
						ai.toRandomMode();
					}		
					break;
			}
		}
	}

	internal class AIStandBreeze : AIWalkATK
	{
		/// <summary>
		/// The princess starts 25 to 35 away from the hero and walks until she is within 23 or 29
		/// of him. setEndClock caps the walk at 10 seconds.
		/// </summary>
		public AIStandBreeze():base( "站立/警戒", "站立/冰霧", 25, 35, new float[]{23,29})
		{
			setEndClock( 10f);
		}
	}


	internal class AIStandStormDir : PrincessSubAI
	{
		bool bAtRight;
		string actName = "站立/風暴";

		public AIStandStormDir()
		{
			// The side is chosen randomly once per instance. onStart flips it after each use, so
			// consecutive runs approach from opposite sides.
			bAtRight = UnityEngine.Random.Range(0, 2) == 0;
		}

		public override void onStart( Hero hero, Princess princess, PrincessAI ai)
		{
			princess.toNearHeroGroundPosDir(bAtRight, 17, 20);
			bAtRight = !bAtRight;
			princess.faceTo(hero);
			princess.actSys.startAct(actName);
		}

		public override void work( Hero hero, Princess princess, PrincessAI ai, AIData info)
		{
			// The mode leaves as soon as the running act is no longer actName, whether that act
			// ended or was replaced.
			if ( princess.actSys.curAct.name != actName)
			{
				ai.toRandomMode();
			}		
		}
	}

	internal class AIWalkStormUp : AIWalkATK
	{
		public AIWalkStormUp():base( "跑步", "走路/冰暴", 25, 35, new float[]{29,29}) 
		{
		}
	}

	internal class AIIceWallFront : AIWalkATK
	{
		public AIIceWallFront():base( "跑步", "走路/冰牆前", 25, 30, new float[]{15,20}){}
	}

	internal class AIIceWallDouble : AIWalkATK
	{
		public AIIceWallDouble():base( "跑步", "站立/左右冰刺", 25, 30, new float[]{15,20}){}
	}











	internal class AIIcePillar : PrincessSubAI
	{
		string actName = "走路/閃光冰柱";

		public AIIcePillar()
		{}

		public override void onStart( Hero hero, Princess princess, PrincessAI ai)
		{
			princess.toRandomNearHeroGroundPos(17, 20);
			princess.faceToReverse(hero);
			princess.actSys.startAct(actName);
		}

		public override void work( Hero hero, Princess princess, PrincessAI ai, AIData info)
		{
			if ( princess.actSys.curAct.name != actName)
			{
				ai.toRandomMode();
			}		
		}
	}


	internal class AIIceSpikeList : PrincessSubAI
	{
		string actName = "走路/連續冰牆";

		public AIIceSpikeList()
		{}

		public override void onStart( Hero hero, Princess princess, PrincessAI ai)
		{
			princess.toRandomNearHeroGroundPos(17, 20);
			princess.faceToReverse(hero);
			princess.actSys.startAct(actName);
		}

		public override void work( Hero hero, Princess princess, PrincessAI ai, AIData info)
		{
			if ( princess.actSys.curAct.name != actName)
			{
				ai.toRandomMode();
			}		
		}
	}



	

	internal class AIIceCube : PrincessSubAI
	{
		Hero hero;
		string actName = "空中/冰塊落下";
		RangeClock clock = new RangeClock(1.2f, 2.2f);
		float timeBegin = 1.0f;
		float timeEnd = 6.0f;
		float curTime;

		public AIIceCube()
		{
			hero = Game.theOne.curStage.getMainObj() as Hero;
		}

		public override void onStart( Hero hero, Princess princess, PrincessAI ai)
		{
			clock.restart();
			curTime = 0;
			princess.toRandomNearHeroAirPos(12, 20, 8, 13);
			princess.faceTo(hero);
			princess.actSys.startAct(actName);
		}

		public override void work( Hero hero, Princess princess, PrincessAI ai, AIData info)
		{
			// This is checked first, so no cube is spawned in the frame the act changes.
			if ( princess.actSys.curAct.name != actName)
			{
				ai.toRandomMode();
				return;
			}

			// curTime counts from onStart, and the clock only advances while curTime is between
			// timeBegin 1.0 and timeEnd 6.0. As a result, the first cube falls no sooner than 1.0
			// second plus one clock period, and no cube appears after 6.0 seconds.
			curTime += info.timeInfo.timePass;
			if( curTime < timeBegin)
			{
				return;
			}

			if( curTime > timeEnd)
			{
				return;
			}


			clock.work(info.timeInfo.timePass);
			if( clock.bEnd)
			{
				// This hero is the work parameter. When physicMan finds ground under him, the cube
				// starts 15 above that ground point; otherwise it starts at his position.
				Point pos = hero.pos;
				Point posGround = new Point();
				if ( Game.theOne.curStage.physicMan.getGround( pos, ref posGround) != null)
				{
					pos = posGround;
					pos.y += 15;
				}
				IceCube cube = Game.theOne.curStage.createObj( SID.ICE_CUBE) as IceCube;
				cube.Init(pos, hero);
				cube.onEnterStage(info.stage);

				clock.restart();
			}
		}
	}


	

	internal class AIIceSpear : PrincessSubAI
	{
		Hero hero;
		string actName = "空中/散開冰刺";
		Clock delayClock = new Clock(3.8f);
		bool bShoot;

		public AIIceSpear()
		{
			hero = Game.theOne.curStage.getMainObj() as Hero;
		}

		public override void onStart( Hero hero, Princess princess, PrincessAI ai)
		{
			bShoot = false;
			delayClock.restart();

			princess.toRandomNearHeroAirPos(0, 15, 12, 13);
			princess.faceTo(hero);
			princess.actSys.startAct(actName);
		}

		public override void work( Hero hero, Princess princess, PrincessAI ai, AIData info)
		{
			// bShoot limits the volley to one per onStart.
			if( !bShoot)
			{
				delayClock.work(info.timeInfo.timePass);
				if ( delayClock.bEnd)
				{
					// Six spears are placed 20° apart over 100°, centred on 270°. beginRad is 270°
					// − 50° = 220°, so the spears sit at 220°, 240°, …, 320° on a circle of radius
					// 5 around topPos. Example: for i = 0 the offset is 5·(cos 220°, sin 220°) ≈
					// (−3.83, −3.21), and degree is 220 − 90 = 130.
					float gapRad = Math.degreeToRad(20);
					float allRad = gapRad * 5;
					float beginRad = Math.degreeToRad(90* 3) - allRad/2;
					float rad = 5;
					for( int i = 0; i < 6; ++i)
					{
						float curRad = beginRad + gapRad * i;
						Point centerPos = princess.topPos;
						Point pos;
						pos.x = centerPos.x + rad * Mathf.Cos(curRad);
						pos.y = centerPos.y + rad * Mathf.Sin(curRad);
						float degree = Math.radToDegree( curRad) - 90;
						float rad90 = curRad;
						IceSpear spear = Game.theOne.curStage.createObj( SID.ICE_SPEAR) as IceSpear;
						spear.init( princess, pos, degree, rad90, new int[]{SID.HERO}, 30, 5f);
						spear.onEnterStage(info.stage);
					}

					bShoot = true;
				}
			}

			// This check runs every frame, including before the delay ends, so if the act ends
			// before 3.8 seconds the mode leaves without firing.
			if ( princess.actSys.curAct.name != actName)
			{
				ai.toRandomMode();
			}		
		}
	}
}
