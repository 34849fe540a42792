/*
 * ExtFallPhysic turns a GameObject group with a BoxCollider2D into a breakable object. It reports
 * through a callback when an attack hits it in ATTACK mode, or when a rect touches it in TOUCH
 * mode. explode and explodeHide pass the group, direction and power ranges to the base init, then
 * deactivate each returned piece except one named "Remain"; restore reactivates them.
 * ExtFallPhysicMan holds all instances in one static list, creates them, and forwards attacks and
 * per-frame work only to those overlapping the camera's far rect. FallPhysicGO gives a piece a
 * Rigidbody2D with an initial force, removes its physics after stopTime, fades its sprites, then
 * destroys it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Talribex.Ani;
using Talribex.Time;
using Talribex.Geometry;
using Talribex.Overlap;
using Talribex.SideScroller;
using Rect = Talribex.Geometry.Rect;
using Camera = Talribex.SideScroller.SideCamera;

namespace Night
{
	//--------------------------------------
	//額外功能

	public class ExtFallPhysic : FallPhysic
	{
		public enum MODE
		{
			ATTACK = 0,
			TOUCH,
			CONTROL,
		};
		
		public delegate void FN_ON_EXPLODE(bool bFaceRight, Point attackerPos);

		FN_ON_EXPLODE fnOnExplode = null;

		const float MAX_LIFE_TIME = 10; //最長life time
		
		public MODE mode;
		GameObject goGroup;
		GameObject[] vGO;

		/// <summary>
		/// Set by the explode calls and cleared by restore. While it is set, _onAttack and the
		/// touch check do nothing.
		/// </summary>
		bool bAlreadyExplode = false;
		BoxCollider2D box2D; //檢查碰撞
		/// <summary>
		/// Built once from the collider in the constructor and not recomputed here, so overlap
		/// tests use that rect.
		/// </summary>
		Rect selfRect;

		public ExtFallPhysic(GameObject go, MODE _mode, FN_ON_EXPLODE _fnOnExplode)
		{
			fnOnExplode = _fnOnExplode;
			box2D = go.GetComponent<BoxCollider2D>();
			selfRect = new Rect(box2D);
			mode = _mode;
			goGroup = go;
		}
		
		//爆炸， 重力加速度
		public void explodeHide(bool bFaceRight, float powerXMax, float powerYMin, float powerYMax)
		{
			// Releasing and restoring first reactivates any pieces from an earlier explosion and
			// clears vGO before init builds a new set.
			base.release();
			restore();
			
			bAlreadyExplode = true;
			if (goGroup != null)
			{
				vGO = init(goGroup, bFaceRight, powerXMax, powerYMin, powerYMax);
				foreach (GameObject go in vGO)
				{
					if (go.name != "Remain")
						go.SetActive(false);
				}

			}
		}

		//爆炸， 重力加速度
		public void explode(bool bFaceRight, float powerXMax, float powerYMin, float powerYMax)
		{
			base.release();
			restore();

			bAlreadyExplode = true;
			if (goGroup != null)
			{
				vGO = init(goGroup, bFaceRight, powerXMax, powerYMin, powerYMax);
				foreach (GameObject go in vGO)
				{
					if (go.name != "Remain")
						go.SetActive(false);
				}
			}
		}

		public void restore()
		{
			bAlreadyExplode = false;
			// Pieces that are null are skipped. Nulling the array afterwards makes a repeated
			// restore do nothing.
			if (vGO != null)
			{
				foreach (GameObject go in vGO)
				{
					if (go != null)
					{
						go.SetActive(true);						
					}
				}
				vGO = null;
			}

			
		}

		public void release()
		{
			base.release();
		}

		public bool isOverlap(Rect rect)
		{
			// Returns false when the group had no BoxCollider2D.
			return box2D != null && selfRect.isOverlap(rect);
		}

		public void _onAttack(OverlapObj og, bool bFaceRight, Point attackerPos)
		{
			//檢查攻擊判定
			if (bAlreadyExplode)
			{
				return;
			}

			if (mode == MODE.ATTACK)
			{
				// The OverlapObj decides whether the attack reaches selfRect; the callback gets
				// the attack direction and the attacker position.
				if (box2D != null && og.checkRectForBreakable(selfRect))
				{					
					if (fnOnExplode != null)
					{
						fnOnExplode(bFaceRight, attackerPos);
					}
				}
			}
		}
		

		public void work(float timePass, List<RectTouch> vTouch) //檢查玩家碰撞aabbTrap
		{
			// The base work runs even after an explosion; only the touch check below is skipped.
			work(timePass);

			if (bAlreadyExplode)
			{
				return;
			}

			if (mode == MODE.TOUCH)
			{
				if (box2D != null)
				{
					for (int i = 0; i < vTouch.Count; i++)
					{
						RectTouch touch = vTouch[i];
						// Only touches inside the camera count. The first match fires the callback
						// and returns, so there is at most one callback per frame. The facing is
						// speedX > 0, so a speedX of 0 reports false.
						if (touch.bInCamera && touch.rect.isOverlap(selfRect))
						{
							Point center = touch.rect.center;

							if (fnOnExplode != null)
							{
								fnOnExplode(touch.speedX > 0, center);
							}

							return;
						}
					}

				}

			}

		}
	}

	//--------------------------------
	//sharedFallPhysic

	public class ExtFallPhysicMan
	{
		public static ExtFallPhysicMan theOne = new ExtFallPhysicMan();
		List<ExtFallPhysic> vExtFallPhysic = new List<ExtFallPhysic>();

		public ExtFallPhysic query(GameObject goGroup, ExtFallPhysic.MODE mode, ExtFallPhysic.FN_ON_EXPLODE fnOnExplode)
		{
			// Every call creates and registers a new instance; it never looks up an existing one.
			ExtFallPhysic extFallPhysic = new ExtFallPhysic(goGroup, mode, fnOnExplode);
			vExtFallPhysic.Add(extFallPhysic);
			return extFallPhysic;
		}

		public void release(ExtFallPhysic efp)
		{
			// Only removes the instance from the list; it does not call its release.
			vExtFallPhysic.Remove(efp);
		}

		public void release()
		{
			foreach (ExtFallPhysic efp in vExtFallPhysic)
			{
				efp.release();
			}
			// Each instance is released before the list is emptied.
			vExtFallPhysic.Clear();
		}

		public void restore()
		{
			foreach (ExtFallPhysic efp in vExtFallPhysic)
			{
				efp.restore();
			}
		}

		public void _onAttack(Point attackerPos, OverlapObj og, bool bFaceRight)
		{
			//檢查攻擊判定
			for (int i = 0, s = vExtFallPhysic.Count; i < s; i++)
			{
				ExtFallPhysic efp = vExtFallPhysic[i];
				// Culls with the camera's far rect, so objects outside it get no attack checks.
				if (efp.isOverlap(Camera.shareFarRect))
				{
					efp._onAttack(og, bFaceRight, attackerPos);
				}
			} 			
		}
		
		public void work(float timePass, List<RectTouch> vTouch) //檢查玩家碰撞aabbTrap
		{
			for (int i = 0; i < vExtFallPhysic.Count; i++)
			{
				ExtFallPhysic efp = vExtFallPhysic[i];
				// The same camera culling means objects outside the far rect skip work, including
				// base physics.
				if (efp.isOverlap(Camera.shareFarRect))
				{
					efp.work(timePass, vTouch);
				}
			}
		}
	}

	//--------------------
	//重力GO

	internal class FallPhysicGO
	{
		GameObject goObj;
		Point initForce;
		Rigidbody2D rigidBody2D;
		PolygonCollider2D[] vPolyCollider;
		BoxCollider2D[] vBoxCollider;
		CircleCollider2D[] vCircleCollider;
		SpriteRenderer[] vSprite;

		/// <summary>
		/// Counted down by timePass; when it reaches zero, physics and collisions are removed from
		/// the piece.
		/// </summary>
		float stopTime = 5; //停止強度及碰撞
		Clock fadeClock = new Clock(1); //完全消失

		public FallPhysicGO(GameObject go, Point _initForce)
		{
			initForce = _initForce;
			goObj = go;

			vPolyCollider = goObj.GetComponentsInChildren<PolygonCollider2D>();
			vBoxCollider = goObj.GetComponentsInChildren<BoxCollider2D>();
			vCircleCollider = goObj.GetComponentsInChildren<CircleCollider2D>();

			rigidBody2D = goObj.AddComponent<Rigidbody2D>();
			rigidBody2D.mass = 1;
			rigidBody2D.gravityScale = 6;
			rigidBody2D.AddForce(new Vector2(initForce.x, initForce.y));
			// A random spin between -400 and 400 makes pieces rotate differently.
			rigidBody2D.angularVelocity = UnityEngine.Random.Range(-400, 400);

			vSprite = goObj.GetComponentsInChildren<SpriteRenderer>();
		}

		public bool isEnd()
		{
			return goObj == null;
		}

		public void work(float timePass)
		{
			if (stopTime > 0)
			{
				stopTime -= timePass;
				if (stopTime <= 0)
				{
					// This block runs once, on the frame stopTime crosses zero. Each collider
					// array is then nulled, so later frames go to the fade branch.
					UnityEngine.Object.Destroy(rigidBody2D);
					if (vPolyCollider != null)
					{
						for (int i = 0; i < vPolyCollider.Length; i++)
						{
							if (vPolyCollider[i] != null)
								UnityEngine.Object.Destroy(vPolyCollider[i]);
						}
						vPolyCollider = null;
					}

					if (vBoxCollider != null)
					{
						for (int i = 0; i < vBoxCollider.Length; i++)
						{
							if (vBoxCollider[i] != null)
								UnityEngine.Object.Destroy(vBoxCollider[i]);
						}
						vBoxCollider = null;
					}


					if (vCircleCollider != null)
					{
						for (int i = 0; i < vCircleCollider.Length; i++)
						{
							if (vCircleCollider[i] != null)
								UnityEngine.Object.Destroy(vCircleCollider[i]);
						}
						vCircleCollider = null;
					}
				}
			}
			else
			{
				if (vSprite != null)
				{
					fadeClock.work(timePass);
					if (!fadeClock.bEnd)
					{
						// rateR is used as alpha, keeping each sprite's RGB unchanged.
						float a = fadeClock.rateR;
						for (int i = 0; i < vSprite.Length; i++)
						{
							if (vSprite[i] != null)
								vSprite[i].color = new Color(vSprite[i].color.r, vSprite[i].color.g, vSprite[i].color.b, a);
						}
					}
					else
					{
						// When the fade clock ends the GameObject is destroyed, and isEnd then
						// returns true.
						release();
					}
				}
			}
		}

		public void release()
		{
			if (goObj != null)
			{
				UnityEngine.Object.Destroy(goObj);
				goObj = null;
			}
		}
	}

}
