/*
 * Drives the AI of stage objects. AIData holds one object's targeting state and picks the nearest
 * candidate of the current target types, filtered by a rectangle or by charm status. AIGraph owns
 * a list of named AIWork behaviours and runs the current one each tick. It chooses a starting
 * behaviour when none is active and runs a charm timer that swaps in other target types until it
 * ends. AIGroundChase is a behaviour that chases the target and hands control to rush, retreat or
 * attack behaviours by starting them by name through the graph. BoxInfo gates an action on the
 * target overlapping a collider for an initial delay, followed by a cooldown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Night;
using Game = Night.Game;
using Talribex.Geometry;
using Talribex.SideScroller;
using Talribex.Time;
using Rect = Talribex.Geometry.Rect;
using StageObj = Night.StageObj;

namespace Talribex.AI
{
	public partial class AIData
	{
		/// <summary>
		/// The controlled object. It is skipped as a candidate and serves as the origin for
		/// distance checks.
		/// </summary>
		public StageObj selfObj;
		public AIGraph aiGraph;
		public TimeInfo timeInfo;
		public Stage stage;
		public StageObj targetObj;
		/// <summary>
		/// Rebuilt from the scout collider on every AIGraph.work tick when that collider exists.
		/// ObjFilterScout reads it during queries.
		/// </summary>
		public Rect scoutRect;
		/// <summary>
		/// Set by _findTargetBox and read by ObjFilter and filterObjBox.
		/// </summary>
		private Rect filterRect;
		/// <summary>
		/// While this is non-null, AIGraph.work sets selfObj.xSpeedScale to zero every tick. It is
		/// cleared once isEnd() reports true.
		/// </summary>
		public RootArea rootArea = null;
		private ObjFilter objFilter;
		private ObjFilterScout objFilterScout;
		public float cooldownRate = 1.0f;
		private ObjFilterNotBeCharm objFilterNotBeCharm = new ObjFilterNotBeCharm();
		/// <summary>
		/// Scratch list reused across calls. Stage queries fill it, then getNearObj scans it.
		/// </summary>
		private List<StageObj> vNearSO = new List<StageObj>();

		/// <summary>
		/// Each filter keeps a back-reference to this object, so it reads the rectangles current at
		/// query time rather than copies.
		/// </summary>
		public AIData()
		{
			objFilter = new ObjFilter(this);
			objFilterScout = new ObjFilterScout(this);
		}

		/// <summary>
		/// Clears only the target and rootArea; scoutRect and filterRect keep their values.
		/// </summary>
		public void reset()
		{
			targetObj = null;
			rootArea = null;
		}

		public bool isInCharm()
		{
			return aiGraph.isInCharm();
		}

		public bool filterObjBox(StageObj so)
		{
			return filterRect.isOverlap(so.rect);
		}


		/// <summary>
		/// Linear scan comparing squared distances, so no square root is needed. With bNoCharm,
		/// objects whose graph is charmed are skipped. An empty list, or one holding only selfObj,
		/// returns null. Example: squared distances 9 and 4 select the second object.
		/// </summary>
		private StageObj getNearObj(List<StageObj> vSO, bool bNoCharm)
		{

			StageObj obj = null;
			// Starting bound; a candidate at or beyond this squared distance is never chosen.
			float distPow = 100000000000.0f;
			for (int i = 0; i < vSO.Count; i++) {
				StageObj so = vSO[i];
				if (so != selfObj) {
					if (!bNoCharm || so.aiGraph == null || !so.aiGraph.isInCharm()) {
						float pow = selfObj.centerPos.getDistancePow(so.centerPos);
						if (pow < distPow) {
							obj = so;
							distPow = pow;
						}
					}
				}
			}

			return obj;
		}

		/// <summary>
		/// AIGraph.work calls this with true when a charmed object's target has died; the charm
		/// path queries with the not-charmed filter.
		/// </summary>
		public void reLocateTarget(bool bInCharm)
		{
			if (bInCharm) {
				stage.getObjInType_OF(aiGraph.getCurTargetType(), objFilterNotBeCharm, vNearSO);
			}
			else {
				stage.getObjInType(aiGraph.getCurTargetType(), (Stage.FN_OBJ_FILTER)null);
			}
            
			targetObj = getNearObj(vNearSO, bInCharm);
		}

		public void reScoutTarget()
		{
			targetObj = null;
			scoutTarget();
		}

		/// <summary>
		/// Only searches when there is no target, so an existing target is kept. While charmed it
		/// queries the current game stage for nearest not-charmed objects. Otherwise it searches
		/// only for TARGET.FIRST, limited to objects overlapping scoutRect.
		/// </summary>
		public void scoutTarget()
		{
			if (aiGraph.isInCharm()) {
				if (targetObj == null) {
					Game.theOne.curStage.getObjInType_OF(aiGraph.getCurTargetType(), objFilterNotBeCharm, vNearSO);
					targetObj = getNearObj(vNearSO, true);
				}
			}
			else {
				if (aiGraph.targetType == AIGraph.TARGET.FIRST && targetObj == null) {
					if (aiGraph != null && stage != null) {
						stage.getObjInType_OF(aiGraph.getCurTargetType(), objFilterScout, vNearSO);
					}

					targetObj = getNearObj(vNearSO, false);
				}
			}
		}

		/// <summary>
		/// Sets filterRect from the given collider, or from a fixed wide rectangle when the
		/// collider is null. If no target is held, it then picks the nearest overlapping object,
		/// skipping charmed ones while this object is charmed.
		/// </summary>
		public void _findTargetBox(BoxCollider2D box)
		{
			if (aiGraph.targetType == AIGraph.TARGET.FIRST) {
				if (box != null) {
					filterRect = new Talribex.Geometry.Rect(box);
				}
				else {
					filterRect = new Talribex.Geometry.Rect(-1000, 1000, 1000, -1000);
				}

				if (targetObj == null) {
					stage.getObjInType_OF(aiGraph.getCurTargetType(), objFilter, vNearSO);
					targetObj = getNearObj(vNearSO, aiGraph.isInCharm());
				}
			}
		}

		/// <summary>
		/// Passes stage objects whose rect overlaps the owning AIData's filterRect.
		/// </summary>
		private class ObjFilter : Stage.OBJ_FILTER
		{
			private AIData aiData;

			public ObjFilter(AIData _aiData)
			{
				aiData = _aiData;
			}

			public override bool func(StageObj so)
			{
				return aiData.filterRect.isOverlap(so.rect);
			}
		}

		private class ObjFilterScout : Stage.OBJ_FILTER
		{
			private AIData aiData;

			public ObjFilterScout(AIData _aiData)
			{
				aiData = _aiData;
			}

			public override bool func(StageObj so)
			{
				return aiData.scoutRect.isOverlap(so.rect);
			}
		}

		/// <summary>
		/// Rejects disabled objects, dead objects, and objects whose AI graph is charmed. Objects
		/// without an aiGraph pass if they are enabled and alive.
		/// </summary>
		private class ObjFilterNotBeCharm : Stage.OBJ_FILTER
		{
			public override bool func(StageObj so)
			{
				if (!so.bEnable)
					return false;
				if (so.isDead())
					return false;
				if (so.aiGraph != null && so.aiGraph.isInCharm())
					return false;

				return true;
			}
		}
	}

	/// <summary>
	/// Base class for named behaviours stored in AIGraph. onStart runs when the behaviour is
	/// selected and work runs each tick after that. The name is the lookup key for AIGraph.start.
	/// </summary>
	public abstract class AIWork
	{
		private bool bBattleAI;
		public string name = "";
		public string endAIName = "";

		public AIWork(bool _bBattleAI)
		{
			bBattleAI = _bBattleAI;
		}

		public abstract void onStart(AIData info);

		public abstract void work(AIData info);

		public abstract void findAniBox(GameObject goBase);

		public bool isBattleAI()
		{
			return bBattleAI;
		}
	}

	public abstract partial class AIGraph
	{
		/// <summary>
		/// scoutTarget and _findTargetBox only search when targetType is FIRST.
		/// </summary>
		public enum TARGET
		{
			FIRST
		}

		/// <summary>
		/// Static, so shared by every graph. When true, start returns null and work returns at
		/// once.
		/// </summary>
		public static bool bCloseAI = false;
		public float targetDist = 3.0f;
		public TARGET targetType = TARGET.FIRST;
		/// <summary>
		/// Normal target types, set by setTargetInfo. vCharmTargetType overrides them while
		/// charmed.
		/// </summary>
		private int[] vTargetType = null;
		private int[] vCharmTargetType = null;
		/// <summary>
		/// A non-null clock means charmed; isInCharm depends only on this.
		/// </summary>
		private Clock charmClock = null;
		private List<AIWork> vAIWork = new List<AIWork>();
		protected AIWork curAI = null;
		/// <summary>
		/// When true, the next work call clears the flag and does nothing else, so one tick is
		/// always skipped after restart.
		/// </summary>
		private bool bFirstTimeWork = true;
		private BoxCollider2D boxScout = null;
		private BoxCollider2D boxRetreat = null;
		public bool bRetreatIfBossFight = true;
		public string initAIName = "";
		private const int BIT_DISABLE = 1;
		public bool bStopWork = false; //bStopWork=true 時，表示手動控招. 所以不再 work()
		/// <summary>
		/// Flag store behind bEnable; the BIT_DISABLE bit holds the inverse of bEnable.
		/// </summary>
		private BIT bit;

		public bool bEnable
		{
			get {
				return !bit.check(BIT_DISABLE);
			}
			set {
				bit.copy(BIT_DISABLE, !value);
			}
		}

		/// <summary>
		/// After clearing and restarting, the next work call finds no behaviours and runs nothing
		/// until new ones are added.
		/// </summary>
		public void clearAI()
		{
			vAIWork.Clear();
			restart();
		}

		public void restart()
		{
			bFirstTimeWork = true;
			curAI = null;
			bEnable = true;
		}

		public bool isInCharm()
		{
			return charmClock != null;
		}

		/// <summary>
		/// The target is cleared and charmClock is set before scoutTarget runs, so the search takes
		/// the charm branch and picks a fresh not-charmed object. The hit overlap types set here
		/// are replaced with the MONSTER_AI/CHARM pair when work ends the charm.
		/// </summary>
		public void beginBeCharm(StageObj aiObj, int[] _vCharmTargetType, float charmTime, AIData aiData)
		{
			aiData.targetObj = null;
			charmClock = new Clock(charmTime);
			vCharmTargetType = _vCharmTargetType;
			aiObj.setHitOverlapType((int)HIT_TYPE.CHARM, (int)HIT_TYPE.BREAK_CORE);
			aiObj.aiData.scoutTarget();
		}

		public int[] getCurTargetType()
		{
			if (vCharmTargetType != null) {
				return vCharmTargetType;
			}
			else {
				return vTargetType;
			}
		}

		/// <summary>
		/// Looks up children named "scout" and "retreat" recursively. A name that is not found
		/// leaves the previous collider in place. Each behaviour then finds its own colliders.
		/// </summary>
		public void findAniBox(GameObject goBase)
		{
			if (goBase == null) {
				return;
			}

			GameObject go = UnityUtility.findChildR(goBase, "scout");
			if (go != null) {
				boxScout = go.GetComponent<BoxCollider2D>();
			}
			go = UnityUtility.findChildR(goBase, "retreat");
			if (go != null) {
				boxRetreat = go.GetComponent<BoxCollider2D>();
			}

			for (int i = 0; i < vAIWork.Count; i++) {
				vAIWork[i].findAniBox(goBase);
			}
		}

		/// <summary>
		/// False when there is no target or no retreat collider. The rectangle is rebuilt from the
		/// collider on every call.
		/// </summary>
		public bool isTargetInRetreatRect(AIData info)
		{
			if (info.targetObj == null) {
				return false;
			}

			if (boxRetreat != null) {
				Talribex.Geometry.Rect rect = new Talribex.Geometry.Rect(boxRetreat);
				return rect.isOverlap(info.targetObj.rect);
			}

			return false;
		}

		public void setTargetInfo(int[] _vTargetType, TARGET tg, float dist)
		{
			vTargetType = _vTargetType;
			targetType = tg;
			targetDist = dist;
		}

		/// <summary>
		/// Removes only the first behaviour with a matching name.
		/// </summary>
		public void delAIWork(string ainame)
		{
			for (int i = 0; i < vAIWork.Count; i++) {
				if (vAIWork[i].name == ainame) {
					vAIWork.RemoveAt(i);
					return;
				}
			}
		}

		public void addAIWork(AIWork aw)
		{
			vAIWork.Add(aw);
		}

		public AIWork getCurAIWork()
		{
			return curAI;
		}

		public AIWork getAIWork(string name)
		{
			for (int i = 0; i < vAIWork.Count; i++) {
				AIWork aw = vAIWork[i];
				if (aw.name == name) {
					return aw;
				}
			}
			return null;
		}

		/// <summary>
		/// offset picks among duplicates by order. Example: names [a, b, a] with name "a" and
		/// offset 1 return the third entry. Too large an offset returns null.
		/// </summary>
		public AIWork getAIWork(string name, int offset)
		{
			for (int i = 0; i < vAIWork.Count; i++) {
				if (vAIWork[i].name == name) {
					if (offset == 0) {
						return vAIWork[i];
					}
					else {
						offset--;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike start, this does not call onStart.
		/// </summary>
		public void setAIWork(AIWork aiw)
		{
            curAI = aiw;
		}

		/// <summary>
		/// An unknown name leaves curAI null, so the next work call falls back to selecting the
		/// initial behaviour.
		/// </summary>
		public AIWork start(string name, AIData info)
		{
			if (bCloseAI) {
				return null;
			}

			curAI = getAIWork(name);
			if (curAI != null) {
				curAI.onStart(info);
			}
			return curAI;
		}

		public virtual void work(AIData info)
		{
			if (this.bStopWork) {
				return;
			}

			if (bCloseAI)
				return;

			if (bFirstTimeWork) {
				bFirstTimeWork = false;
				return;
			}

			if (!bEnable) {
				return;
			}

			// Movement is zeroed every tick for as long as rootArea exists.
			if (info.rootArea != null) {
				if (info.rootArea.isEnd()) {
					if (curAI is AIGroundChase2) {
						(curAI as AIGroundChase2).restartBoxInfo();
					}
					info.rootArea = null;
				}
				info.selfObj.xSpeedScale = 0.0f;
			}

			// A Hero target ends the charm on this very tick, because setEnd runs before the clock
			// is advanced. A dead target is replaced first; the argument is true here because the
			// clock is still set.
			if (charmClock != null) {
				if (info.targetObj != null) {
					if (info.targetObj is Hero) {
						charmClock.setEnd();
					}
					if (info.targetObj.isDead()) {
						info.reLocateTarget(charmClock != null);
					}
				}
				charmClock.work(info.timeInfo.timePass);
				// Ending a charm restores the normal target types, rescouts with the scout filter,
				// restores hit overlap types and asks the stage to reset AI targets.
				if (charmClock.bEnd) {
					charmClock = null;
					vCharmTargetType = null;
					info.targetObj = null;
					info.scoutTarget();
					info.selfObj.setHitOverlapType((int)HIT_TYPE.MONSTER_AI, (int)HIT_TYPE.CHARM);
					info.stage.resetAITarget();
				}
			}

			// Refreshed before the behaviour runs, so scout queries made during this tick see the
			// collider's current position.
			if (boxScout != null) {
				info.scoutRect = new Talribex.Geometry.Rect(boxScout);
			}

			if (curAI != null) {
				curAI.work(info);
			}
			else {
				// Prefers the behaviour named initAIName and falls back to the first one. It calls
				// onStart and then work in the same tick.
				if (vAIWork.Count > 0) {
					for (int i = 0; i < vAIWork.Count; i++) {
						if (vAIWork[i].name == initAIName) {
							curAI = vAIWork[i];
							break;
						}
					}

					if (curAI == null) {
						curAI = vAIWork[0];
					}
					curAI.onStart(info);
					AIWork aw = curAI;
					AIWork aw2 = info.aiGraph.getCurAIWork();
					curAI.work(info);
				}
			}
		}
	}


	/// <summary>
	/// Two-mode state machine. CHASE moves toward the target and may start rush or retreat
	/// behaviours. WAIT_ATTACK counts down attackDelay and then starts the attack behaviour.
	/// </summary>
	public abstract class AIGroundChase : AIWork
	{
		protected enum MODE
		{
			CHASE,
			WAIT_ATTACK,
			WAIT_PRE_TREAT,
		}

		private enum RUSH
		{
			NO,
			TIME,
			RANGE,
		}


		/// <summary>
		/// When set, the target has to stay inside the attack box until this clock ends before the
		/// wait for an attack begins. When null, the wait begins at once.
		/// </summary>
		public Talribex.Time.RangeClock nearDelay = null;
		private Talribex.Time.RangeClock attackDelay = new Talribex.Time.RangeClock(0.1f, 0.3f);
		/// <summary>
		/// Cooldown between counted soft-block contacts, re-rolled between 0.7 and 1.2 on each
		/// count.
		/// </summary>
		private float softBlockXDelay = 0;
		private RUSH rush = RUSH.NO;
		private float minRushRange;
		private float maxRushRange;
		protected MODE mode = MODE.CHASE;
		private string attackAIName = "";
		private BoxCollider2D boxAttack;
		private string aiRushName = null;
		private Talribex.Time.RangeClock waitRushTime = null;
		/// <summary>
		/// Soft-block contacts remaining before a rush is requested; rolled from 1 to 4 in onStart.
		/// </summary>
		private int leftSoftBlockCount = 0;
		/// <summary>
		/// Integer Random.Range(0, 3) yields 0, 1 or 2, so range rushes are armed on about two of
		/// every three starts.
		/// </summary>
		private bool bNextRangeRush = false;
		private string aiRetreatName = null;

		protected AIGroundChase(string _attackAIName)
			: base(true)
		{
			attackAIName = _attackAIName;
		}

		public void setRushTimeInfo(string _aiRushName, float _minWaitRushTime, float _maxWaitRushTime)
		{
			aiRushName = _aiRushName;

			waitRushTime = new Talribex.Time.RangeClock(_minWaitRushTime, _maxWaitRushTime);
			waitRushTime.restart();

			rush = RUSH.TIME;
		}

		/// <summary>
		/// A range rush fires when the target is ahead at a distance from min (inclusive) up to max
		/// (exclusive).
		/// </summary>
		public void setRushRangeInfo(string _aiRushName, float _minRushRange, float _maxRushRange)
		{
			aiRushName = _aiRushName;

			maxRushRange = _maxRushRange;
			minRushRange = _minRushRange;
			rush = RUSH.RANGE;
		}

		public void setRetreatInfo(string _aiRetreatName)
		{
			aiRetreatName = _aiRetreatName;
		}

		public override void findAniBox(GameObject goBase)
		{
			boxAttack = UnityUtility.findComponentR<BoxCollider2D>(goBase, "attack");
		}

		public override void onStart(AIData info)
		{
			info.selfObj.bAIControlMove = true;

			leftSoftBlockCount = UnityEngine.Random.Range(1, 5);
			bNextRangeRush = UnityEngine.Random.Range(0, 3) > 0;

			// Retreat is checked first and wins over any attack decision.
			if (isNeedRetreat(info)) {
				info.aiGraph.start(aiRetreatName, info);
				return;
			}

			// A missing target counts as inside the attack box, so with no nearDelay this goes
			// straight to WAIT_ATTACK.
			if (isTargetInAttackRect(info)) {
				if (nearDelay != null) {
					mode = MODE.CHASE;
				}
				else {
					if (attackAIName != null) {
						attackDelay.restart();
						mode = MODE.WAIT_ATTACK;
					}
				}
			}
			else {
				mode = MODE.CHASE;
			}
		}

		private bool isNeedRetreat(AIData info)
		{
			if (aiRetreatName == null) {
				return false;
			}

			return info.aiGraph.isTargetInRetreatRect(info);
		}

		private bool isTargetInAttackRect(AIData info)
		{
			if (info.targetObj == null) {
				return true;
			}

			if (boxAttack != null) {
				Rect rect = new Rect(boxAttack);
				return rect.isOverlap(info.targetObj.rect);
			}

			return false;
		}

		public abstract void onToWaitAttack(AIData info);

		public abstract void onWaitNear(AIData info, bool bNear, bool bSoftBlockDelay);

		/// <summary>
		/// Does nothing without a target. Rush checks come before facing, retreat and attack
		/// checks, and starting another behaviour returns immediately.
		/// </summary>
		public override void work(AIData info)
		{
			if (info.targetObj == null) {
				return;
			}

			if (mode == MODE.CHASE) {
				bool bSoftBlock = false;
				softBlockXDelay -= info.timeInfo.timePass;
				// A contact only counts once softBlockXDelay has run out. When the count reaches
				// zero, a rush is requested if any rush mode is configured.
				if (softBlockXDelay <= 0 && info.selfObj.bOnSoftBlockX) {
					softBlockXDelay = UnityEngine.Random.Range(0.7f, 1.2f);

					leftSoftBlockCount--;
					if (leftSoftBlockCount <= 0) {
						if (rush != RUSH.NO) {
							bSoftBlock = true;
						}
					}
				}
				// Timed rushes fire on their clock, whatever the soft-block state.
				if (rush == RUSH.TIME) {
					if (waitRushTime != null) {
						waitRushTime.work(info.timeInfo.timePass);
						if (waitRushTime.bEnd) {
							waitRushTime.restart();

							info.aiGraph.start(aiRushName, info);
							return;
						}
					}
				}
				else if (rush == RUSH.RANGE) {
					if (bNextRangeRush) {
						// The sign is flipped when facing left, so only targets ahead count.
						// Example: self at x=2 facing left, target at x=-3, dist becomes 5; with
						// min 3 and max 6, a rush fires.
						float dist = info.targetObj.pos.x - info.selfObj.pos.x;
						if (info.selfObj.bFaceRight) {
							if (dist >= minRushRange && dist < maxRushRange) {
								bSoftBlock = true;
							}
						}
						else {
							dist = -dist;
							if (dist >= minRushRange && dist < maxRushRange) {
								bSoftBlock = true;
							}
						}
					}
				}

				// Without a rush behaviour name, the request is ignored and chasing continues.
				if (bSoftBlock) {
					if (aiRushName != null) {
						info.aiGraph.start(aiRushName, info);
						return;
					}
				}

				info.selfObj.faceTo(info.targetObj);

				if (isNeedRetreat(info)) {
					info.aiGraph.start(aiRetreatName, info);
					return;
				}

				if (isTargetInAttackRect(info)) {
					bool bBeginWaitAttack = false;
					if (nearDelay != null) {
						nearDelay.work(info.timeInfo.timePass);
						if (nearDelay.bEnd) {
							nearDelay.restart();
							bBeginWaitAttack = true;
						}
						// Called on every in-box tick while nearDelay runs, including the tick it
						// ends.
						onWaitNear(info, true, softBlockXDelay > 0);
					}
					else {
						bBeginWaitAttack = true;
					}

					if (bBeginWaitAttack) {
						if (attackAIName != null) {
							mode = MODE.WAIT_ATTACK;
							attackDelay.restart();
							onToWaitAttack(info);
						}
					}
				}
				else {
					// Counts as near when within one unit horizontally.
					bool bNearX = UnityEngine.Mathf.Abs(info.targetObj.pos.x - info.selfObj.pos.x) < 1;

					onWaitNear(info, bNearX, softBlockXDelay > 0);
				}
			}
			else if (mode == MODE.WAIT_ATTACK) {
				// The mode stays WAIT_ATTACK after the attack starts; onStart sets it again when
				// this behaviour is next started.
				attackDelay.work(info.timeInfo.timePass);
				if (attackDelay.bEnd) {
					attackDelay.restart();

					info.aiGraph.start(attackAIName, info);

					if (nearDelay != null) {
						nearDelay.restart();
					}
				}
			}
		}
	}

	/// <summary>
	/// Timing gate for one box-triggered action. initClock has to finish while the target overlaps
	/// the box, and coolDownClock has to have finished before that counts.
	/// </summary>
	public class BoxInfo
	{
		public enum MODE
		{
			SERIAL_ACT,
			RANDOM_ONE_ACT,
		}

		public enum SUB
		{
			NO,
			RUN_ATTACK,
			FAKE_RETREAT,
		}

		public BOX_INFO baseBoxInfo;
		public string idName = "";
		public string useBoxName = "";
		public string aiName;
		public BoxCollider2D box2D;
		public string[] vActName;
		public MODE mode;
		private RangeClock initClock;
		private Clock coolDownClock;

		public SUB sub;
		// for: SUB.RUN_ATTACK
		public float runNearDist;
		// for: SUB.FAKE_RETREAT
		private float fakeRetreatTimeMin;
		private float fakeRetreatTimeMax;
		private float leftFakeRetreatTime;

		public bool bDisable = false;

		/// <summary>
		/// With a null base, mode is SERIAL_ACT, both clocks use zero, and the name fields are
		/// null.
		/// </summary>
		public BoxInfo(BOX_INFO _baseBoxInfo)
		{
			baseBoxInfo = _baseBoxInfo;
			if (_baseBoxInfo != null) {
				if (_baseBoxInfo.type == BOX_INFO.TYPE.RANDOM) {
					this.mode = MODE.RANDOM_ONE_ACT;
				}
				else {
					this.mode = MODE.SERIAL_ACT;
				}
			}
			else {
				this.mode = MODE.SERIAL_ACT;
			}
			aiName = "";

			idName = _baseBoxInfo?.idName;
			useBoxName = _baseBoxInfo?.aiBoxName;
			vActName = _baseBoxInfo?.vActName;


			initClock = new RangeClock(_baseBoxInfo?.initTimeMin ?? 0, _baseBoxInfo?.initTimeMax ?? 0);
			coolDownClock = new  Clock(_baseBoxInfo?.coolDown ?? 0);
			// The cooldown starts finished, so the first trigger waits only for initClock.
			coolDownClock.setEnd();
		}

		public BoxInfo(BOX_INFO _baseBoxInfo, string _idName, string _boxName, string _aiName, string[] _vActName,
			float atkTimeMin, float atkTimeMax, float coolDown)
		{
			baseBoxInfo = _baseBoxInfo;
			if (_baseBoxInfo != null) {
				if (_baseBoxInfo.type == BOX_INFO.TYPE.RANDOM) {
					this.mode = MODE.RANDOM_ONE_ACT;
				}
				else {
					this.mode = MODE.SERIAL_ACT;
				}
			}
			else {
				this.mode = MODE.SERIAL_ACT;
			}
			aiName = _aiName;
			idName = _idName;
			useBoxName = _boxName;
			vActName = _vActName;


			initClock = new RangeClock(atkTimeMin, atkTimeMax);
			coolDownClock = new Clock(coolDown);
			coolDownClock.setEnd();
		}

		public void setRunAttack(float _runNearDist)
		{
			runNearDist = _runNearDist;
			this.sub = SUB.RUN_ATTACK;
		}

		public void setFakeRetreat(float _fakeRetreatTimeMin, float _fakeRetreatTimeMax)
		{
			fakeRetreatTimeMin = _fakeRetreatTimeMin;
			fakeRetreatTimeMax = _fakeRetreatTimeMax;
			leftFakeRetreatTime = 0;
			this.sub = SUB.FAKE_RETREAT;
		}

		public bool checkInFakeRetreat()
		{
			return (sub == SUB.FAKE_RETREAT && leftFakeRetreatTime > 0);
		}

		/// <summary>
		/// Looks for useBoxName under the "AI_box" child.
		/// </summary>
		public void findBox(GameObject go)
		{
			go = UnityUtility.findChildR(go, "AI_box");
			GameObject goBox = UnityUtility.findChildR(go, useBoxName);
			try {
				box2D = goBox.GetComponent<BoxCollider2D>();
			}
			catch {
			}
		}

		/// <summary>
		/// Restarts both clocks, so the action is blocked until the cooldown elapses again. It also
		/// rolls a new fake-retreat duration.
		/// </summary>
		public void _start()
		{
			initClock.restart();
			coolDownClock.restart();

			leftFakeRetreatTime = 0;
			leftFakeRetreatTime = UnityEngine.Random.Range(fakeRetreatTimeMin, fakeRetreatTimeMax);
		}

		/// <summary>
		/// Counts the fake-retreat time down; checkInFakeRetreat stays true while it is positive.
		/// </summary>
		public void extWork(float timePass)
		{
			if (bDisable) {
				return;
			}

			if (sub == SUB.FAKE_RETREAT) {
				leftFakeRetreatTime -= timePass;
			}
		}

		public void doCoolDown(float timePass)
		{
			if (bDisable) {
				return;
			}

			coolDownClock.work(timePass);
		}

		public void doInitTime(float timePass)
		{
			if (bDisable) {
				return;
			}

			initClock.work(timePass);
		}

		public void restartTime()
		{
			initClock.restart();
			coolDownClock.restart();
		}

		/// <summary>
		/// Returns true once the cooldown has finished and initClock completes while the target
		/// overlaps the box. initClock only advances during overlap and is not reset on leaving.
		/// targetObj must be non-null. With bRestartTime, both clocks restart, so the next true
		/// needs a full cooldown plus init time.
		/// </summary>
		public bool work(AIData info, float timePass, bool bRestartTime)
		{
			if (bDisable) {
				return false;
			}

			if (!coolDownClock.bEnd) {
				return false;
			}

			// Without a collider, a fixed wide rectangle is used.
			Rect rect = new Rect(-1000, 1000, 1000, -1000);
			if (box2D != null) {
				rect = new Rect(box2D);
			}
			if (rect.isOverlap(info.targetObj.rect)) {
				initClock.work(timePass);
				if (initClock.bEnd) {
					if (bRestartTime) {
						initClock.restart();
						coolDownClock.restart();
					}
					return true;
				}
			}

			return false;
		}
	}


}
