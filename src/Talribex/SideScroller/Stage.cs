/*
 * Owns every object in a stage. The objects are kept in insertion order in vObj and also indexed
 * by type ID in two parallel dictionaries, one holding Night.StageObj and one holding base
 * StageObj. addObj and delObj keep both indexes, the physics manager and the object's own enter
 * and leave callbacks in step. Each frame, work adds the queued next-frame objects and runs four
 * passes over a snapshot. It then moves the camera, updates the battle clock, runs scripts and
 * deletes flagged objects. Queries walk the per-type lists with optional filters. load, read and
 * write handle the stage and script files, keeping objects from the other bank for writing back.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.IO;
using Talribex.Time;
using Talribex.Physic;
using Talribex.Overlap;
using Talribex.Script;
using Talribex.Sound;
using Talribex.Render;
using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;
using NightObj = Night.StageObj;

namespace Talribex.SideScroller
{
	// 關卡: 保存關卡物件, 依型別建立, 每個frame更新, 讀寫關卡檔
	public class Stage
	{
		/// <summary>
		/// At load, objects whose checkBank fails for the current bank are not added. They are set
		/// aside in vOtherBankObj so that write still saves them.
		/// </summary>
		public enum BANK
		{
			NORMAL, DISASTER
		}

		public enum TIME_MODE
		{
			NORMAL, FIX_TIME
		}

		public enum DELAY_SCRIPT
		{
			BOSS_DEATH
		}

		// 過濾器: 子類別改寫其中一個 func (Night.StageObj 或 Talribex.SideScroller.StageObj 版本)
		public abstract class OBJ_FILTER
		{
			/// <summary>
			/// The NightObj overload forwards to the StageObj one, so a subclass can override
			/// either overload. With neither overridden, every object passes.
			/// </summary>
			public virtual bool func(NightObj so) { return func((StageObj)so); }
			public virtual bool func(StageObj so) { return true; }
		}

		public interface IF_OBJ_FILTER
		{
			/// <summary>
			/// This has the same forwarding as OBJ_FILTER, written as default interface methods.
			/// getOneObjInType calls it without checking for null, so a null filter throws there.
			/// </summary>
			bool func(NightObj so) { return func((StageObj)so); }
			bool func(StageObj so) { return true; }
		}

		public delegate bool FN_OBJ_FILTER(NightObj so);

		/// <summary>
		/// The static typeMan is shared by all stages. It creates objects from type IDs and gives
		/// back an object's type ID, for both indexing and file writing.
		/// </summary>
		public static TypeMan typeMan = new TypeMan();
		public static Night.DamageInfoMan damageInfoMan = new Night.DamageInfoMan();

		public static string fnGetBaseDataFileName(string stageID) { return "Stage/" + stageID + "/base"; }
		public static string fnGetStageFileName(string stageID) { return "Stage/" + stageID + "/stage"; }
		public static string fnGetScriptFileName(string stageID) { return "Stage/" + stageID + "/script"; }
		const string STAGE_OBJ_FILE = "Config/stage_obj";

		const float BOSS_DEATH_SCRIPT_DELAY = 2.0f;
		const float BATTLE_IN_SCREEN_DELAY = 3.0f;

		public PhysicMan physicMan = new PhysicMan();
		public SideCamera camera;
		public LayerMan layerMan = new LayerMan();
		public LayerCover layerCover;
		public ComponentRWMan componentRWMan = new ComponentRWMan();
		public ObjDisplayMan objDisplayMan = new ObjDisplayMan();
		public ObjRecordMan objRecordMan = new ObjRecordMan();
		public GrassMan grassMan = new GrassMan();
		public OverlapGroup passiveOverlapGroup = new OverlapGroup();
		public ScriptVM scriptVM = new ScriptVM();
		public Night.StageBaseData baseData = new Night.StageBaseData();

		public TIME_MODE timeMode = TIME_MODE.NORMAL;
		public int curTimeCount;
		public int curReverseIndex;
		public bool bInMemory;
		public BANK curBank = BANK.NORMAL;

		List<NightObj> vObj = new List<NightObj>();
		/// <summary>
		/// vObjInType and vBaseObjInType hold the same objects under the same type ID, typed
		/// differently. addObj and delObj update both, and vObj as well.
		/// </summary>
		Dictionary<int, List<NightObj>> vObjInType = new Dictionary<int, List<NightObj>>();
		Dictionary<int, List<StageObj>> vBaseObjInType = new Dictionary<int, List<StageObj>>();
		/// <summary>
		/// Objects in vNextFrameObj exist but are not yet in vObj or the type indexes, so no query
		/// finds them until the next work call adds them.
		/// </summary>
		List<NightObj> vNextFrameObj = new List<NightObj>();
		List<NightObj> vOtherBankObj = new List<NightObj>();	// 不在目前bank的物件, 只寫檔用
		/// <summary>
		/// The empty lists are shared and returned for unknown type IDs. A caller that adds to a
		/// returned list would add to these shared lists.
		/// </summary>
		static List<NightObj> vEmpty = new List<NightObj>();
		static List<StageObj> vBaseEmpty = new List<StageObj>();

		NightObj mainObj;
		StageObj tmpControlObj;
		Talribex.Input.KeyMan keyMan;
		StageInfo info = new StageInfo();

		class DelayScript
		{
			public DELAY_SCRIPT type;
			public string name;
			public Clock clock;
		}
		List<DelayScript> vDelayScript = new List<DelayScript>();
		/// <summary>
		/// The clock is restarted every frame that a battle monster is on screen. It therefore ends
		/// BATTLE_IN_SCREEN_DELAY seconds after the last such frame.
		/// </summary>
		Clock battleInScreenClock = new Clock(BATTLE_IN_SCREEN_DELAY);

		public Stage()
		{
			camera = new SideCamera(Camera.main);
			layerCover = new LayerCover();
			// The clock starts ended, so a new stage does not report a battle delay.
			battleInScreenClock.setEnd();
		}

		public Night.Hero hero { get { return mainObj as Night.Hero; } }

		//   主角 / 按鍵
		public NightObj getMainObj() { return mainObj; }
		public void setMainObj(NightObj so) { mainObj = so; }
		public Talribex.Input.KeyMan getKeyMan() { return keyMan; }
		public void setKeyMan(Talribex.Input.KeyMan km) { keyMan = km; }
		public void setTmpControlObj(StageObj so) { tmpControlObj = so; }
		public StageObj getTmpControlObj() { return tmpControlObj; }

		//   建立 / 刪除
		NightObj newObj(int sid)
		{
			// An unknown sid logs a message and returns null. createObj then adds nothing.
			NightObj so = typeMan.createObj(sid) as NightObj;
			if (so == null)
				Debug.Log("Stage.createObj unknown type: " + sid);
			return so;
		}

		void addObj(NightObj so)
		{
			// The object is indexed and put into physics before onEnterStage, so the callback sees
			// it already registered in the stage.
			int sid = typeMan.findTypeID(so);
			vObj.Add(so);
			getTypeList(sid, true).Add(so);
			List<StageObj> vBase;
			if (!vBaseObjInType.TryGetValue(sid, out vBase))
			{
				vBase = new List<StageObj>();
				vBaseObjInType.Add(sid, vBase);
			}
			vBase.Add(so);
			physicMan.addPhysic(so);	// 物件彼此的碰撞 (閘門擋住主角): PhysicMan 依 collide bit 檢查
			so.displayInfo = objDisplayMan.getDisplayInfo(so.name);
			so.onEnterStage(this);
		}

		/// <summary>
		/// When bCreate is false, a missing type ID gets the shared vEmpty instead of a new entry.
		/// </summary>
		List<NightObj> getTypeList(int sid, bool bCreate)
		{
			List<NightObj> v;
			if (!vObjInType.TryGetValue(sid, out v))
			{
				if (!bCreate)
					return vEmpty;
				v = new List<NightObj>();
				vObjInType.Add(sid, v);
			}
			return v;
		}

		public NightObj createObj(int sid)
		{
			NightObj so = newObj(sid);
			if (so != null)
				addObj(so);
			return so;
		}

		// 物件立即建立, 下一個frame才加入關卡
		public NightObj createObjNextFrame(int sid, Point pos)
		{
			NightObj so = newObj(sid);
			if (so == null)
				return null;
			// Runtime-spawned objects default to not being written to the stage file. The overload
			// below can change that.
			so.bNoWriteEditor = true;
			so.defPos = pos;
			so.setPos(pos);
			// reset runs now, while the object is added in the next work call.
			so.reset();	// 如關卡讀入的物件: 載入動畫與受傷框
			vNextFrameObj.Add(so);
			return so;
		}

		public NightObj createObjNextFrame(int sid, Point pos, bool bWriteEditor, bool bFaceRight)
		{
			NightObj so = createObjNextFrame(sid, pos);
			if (so == null)
				return null;
			so.bNoWriteEditor = !bWriteEditor;
			so.bInitFaceRight = bFaceRight;
			so.bFaceRight = bFaceRight;
			return so;
		}

		public void delObj(StageObj so)
		{
			NightObj nso = so as NightObj;
			// An object not in vObj is ignored, so a second delete of the same object does
			// nothing.
			if (nso == null || !vObj.Remove(nso))
				return;
			int sid = typeMan.findTypeID(so);
			getTypeList(sid, false).Remove(nso);
			List<StageObj> vBase;
			if (vBaseObjInType.TryGetValue(sid, out vBase))
				vBase.Remove(so);
			physicMan.delPhysic(so);
			// onLeaveStage runs after the object has been removed from every list and from
			// physics. The main-object and temporary-control references are cleared next so they
			// do not point at a removed object.
			so.onLeaveStage(this);
			if (so == mainObj)
				mainObj = null;
			if (so == tmpControlObj)
				tmpControlObj = null;
			// An object with bNoAutoRelease is only detached and stays usable by its owner.
			if (!so.bNoAutoRelease)
				so.release();
		}

		public void clearObj()
		{
			// The loop runs backwards because delObj removes from vObj. The main object is kept
			// across clears.
			for (int i = vObj.Count - 1; i >= 0; i--)
			{
				if (vObj[i] == mainObj)
					continue;
				delObj(vObj[i]);
			}
			// Queued and other-bank objects were never added, so they are only released, without
			// onLeaveStage or physics removal.
			for (int i = 0; i < vNextFrameObj.Count; i++)
				vNextFrameObj[i].release();
			vNextFrameObj.Clear();
			for (int i = 0; i < vOtherBankObj.Count; i++)
				vOtherBankObj[i].release();
			vOtherBankObj.Clear();
			vDelayScript.Clear();
			tmpControlObj = null;
		}

		//   查詢
		static bool pass(NightObj so, FN_OBJ_FILTER fn) { return fn == null || fn(so); }
		/// <summary>
		/// A null filter passes every object.
		/// </summary>
		static bool pass(NightObj so, OBJ_FILTER of) { return of == null || of.func(so); }

		public int getObjCount() { return vObj.Count; }
		public int getObjCount(int sid) { return getTypeList(sid, false).Count; }

		public List<NightObj> getObjList() { return vObj; }
		public List<NightObj> getObjList(int sid) { return getTypeList(sid, false); }

		public List<StageObj> getObjListInType(int sid)
		{
			List<StageObj> v;
			return vBaseObjInType.TryGetValue(sid, out v) ? v : vBaseEmpty;
		}

		public NightObj getObjInType(int sid)
		{
			List<NightObj> v = getTypeList(sid, false);
			return v.Count > 0 ? v[0] : null;
		}

		public List<NightObj> getObjInType(int sid, FN_OBJ_FILTER fn)
		{
			return getObjInType(new int[] { sid }, fn);
		}

		public List<NightObj> getObjInType(int[] vSID, FN_OBJ_FILTER fn)
		{
			List<NightObj> vOut = new List<NightObj>();
			// The lambda returns false so doObjList visits every object. The finder methods return
			// true to stop at the first match.
			doObjList(vSID, so => { if (pass(so, fn)) vOut.Add(so); return false; });
			return vOut;
		}

		public void getObjInType_OF(int[] vSID, OBJ_FILTER of, List<NightObj> vOut)
		{
			vOut.Clear();
			doObjList(vSID, so => { if (pass(so, of)) vOut.Add(so); return false; });
		}

		public void getObjInType_OF(int[] vSID, OBJ_FILTER of, List<StageObj> vOut)
		{
			vOut.Clear();
			doObjList(vSID, so => { if (pass(so, of)) vOut.Add(so); return false; });
		}

		public NightObj getOneObjInType(int[] vSID, IF_OBJ_FILTER filter)
		{
			NightObj found = null;
			doObjList(vSID, so => { if (filter.func(so)) { found = so; return true; } return false; });
			return found;
		}

		public NightObj getObj(int[] vSID, FN_OBJ_FILTER fn)
		{
			NightObj found = null;
			doObjList(vSID, so => { if (pass(so, fn)) { found = so; return true; } return false; });
			return found;
		}

		// 逐一呼叫, fn 回傳 true 時停止
		public void doObjList(int[] vSID, FN_OBJ_FILTER fn)
		{
			// A null array gives no objects. Types are visited in array order and each list in
			// insertion order, which decides which match the finders return.
			if (vSID == null)
				return;
			for (int t = 0; t < vSID.Length; t++)
			{
				List<NightObj> v = getTypeList(vSID[t], false);
				for (int i = 0; i < v.Count; i++)
				{
					if (fn(v[i]))
						return;
				}
			}
		}

		public NightObj getObjInName(string name)
		{
			for (int i = 0; i < vObj.Count; i++)
			{
				if (vObj[i].name == name)
					return vObj[i];
			}
			return null;
		}

		public NightObj getObjInName(int sid, string name) { return getObjInName(new int[] { sid }, name); }

		public NightObj getObjInName(int[] vSID, string name)
		{
			return getObj(vSID, so => so.name == name);
		}

		/// <summary>
		/// An object counts only when it is enabled, not temporarily disabled and not marked for
		/// deletion.
		/// </summary>
		static bool isActive(StageObj so) { return so.bEnable && !so.bTmpDisable && !so.bNeedDelete; }

		public NightObj getObjInRect(int[] vSID, Rect rect) { return getObjInRect(vSID, rect, (FN_OBJ_FILTER)null); }

		public NightObj getObjInRect(int[] vSID, Rect rect, FN_OBJ_FILTER fn)
		{
			return getObj(vSID, so => isActive(so) && so.rect.isOverlap(rect) && pass(so, fn));
		}

		public NightObj getObjInRect(int[] vSID, Rect rect, OBJ_FILTER of)
		{
			return getObj(vSID, so => isActive(so) && so.rect.isOverlap(rect) && pass(so, of));
		}

		public NightObj getObjInRectNotDead(int[] vSID, Rect rect)
		{
			return getObj(vSID, so => isActive(so) && !so.isDead() && so.rect.isOverlap(rect));
		}

		public List<NightObj> getObjListInRect(int[] vSID, Rect rect, OBJ_FILTER of)
		{
			return getObjInType(vSID, so => isActive(so) && so.rect.isOverlap(rect) && pass(so, of));
		}

		public int getObjCountInRect(int[] vSID, Rect rect, OBJ_FILTER of)
		{
			return getObjListInRect(vSID, rect, of).Count;
		}

		public NightObj getObjInArea(int sid, Rect area) { return getObjInArea(new int[] { sid }, area); }
		public NightObj getObjInArea(int[] vSID, Rect area) { return getObjInRect(vSID, area); }

		public NightObj getObjInPoint(int[] vSID, Point pos)
		{
			return getObj(vSID, so => isActive(so) && so.rect.isTouch(pos));
		}

		/// <summary>
		/// Among live, active objects overlapping the rectangle, this returns the one closest to
		/// pos. The comparison is strict, so on a tie the first one visited wins.
		/// </summary>
		public NightObj getNearestObjInRect(int[] vSID, Rect rect, Point pos)
		{
			NightObj best = null;
			float bestDist = float.MaxValue;
			doObjList(vSID, so =>
			{
				if (isActive(so) && !so.isDead() && so.rect.isOverlap(rect))
				{
					float d = so.pos.getDistance(pos);
					if (d < bestDist)
					{
						bestDist = d;
						best = so;
					}
				}
				return false;
			});
			return best;
		}

		// 面向那一邊, maxDist 內最近的
		public NightObj getNearestObjInType(int sid, bool bFaceRight, Point pos, float maxDist)
		{
			NightObj best = null;
			// bestDist starts at maxDist and the test is <=, so an object exactly at maxDist can
			// be chosen and a later tie replaces an earlier one.
			float bestDist = maxDist;
			doObjList(new int[] { sid }, so =>
			{
				if (!isActive(so))
					return false;
				// Objects behind the facing side are skipped. For example, when facing right, x <
				// pos.x is rejected while an object at the same x is kept.
				if (bFaceRight ? so.pos.x < pos.x : so.pos.x > pos.x)
					return false;
				float d = so.pos.getDistance(pos);
				if (d <= bestDist)
				{
					bestDist = d;
					best = so;
				}
				return false;
			});
			return best;
		}

		//   戰鬥
		bool isBattleMonster(NightObj so, Rect cameraRect)
		{
			Night.StageActObj sao = so as Night.StageActObj;
			// Only objects that have an AI graph and are not the main object can count as battle
			// monsters.
			if (sao == null || so == mainObj || sao.aiGraph == null)
				return false;
			// The object must also be active, alive, flagged bBeginBattle and overlapping the
			// camera rectangle.
			return isActive(so) && !so.isDead() && so.bBeginBattle && so.rect.isOverlap(cameraRect);
		}

		public bool isInBattle()
		{
			Rect cameraRect = getCameraRect();
			for (int i = 0; i < vObj.Count; i++)
			{
				if (isBattleMonster(vObj[i], cameraRect))
					return true;
			}
			return false;
		}

		// 畫面內有怪, 或離開戰鬥還沒過一段時間
		public bool isBattleInScreenDelay() { return !battleInScreenClock.bEnd; }

		public void refreshAllMonsterNotBoss()
		{
			for (int i = 0; i < vObj.Count; i++)
			{
				Night.StageActObj sao = vObj[i] as Night.StageActObj;
				// Bosses, the main object and objects without an AI graph are skipped. Every other
				// StageActObj is reset.
				if (sao == null || vObj[i] == mainObj || sao.bBoss || sao.aiGraph == null)
					continue;
				sao.reset();
			}
		}

		// 數值表改過後, 關卡上的單位重新套用
		public void updateAttribTable(bool bForMonsterDifficult)
		{
			for (int i = 0; i < vObj.Count; i++)
				vObj[i].updateAttribTable(bForMonsterDifficult);
		}

		public void resetAITarget()
		{
			for (int i = 0; i < vObj.Count; i++)
			{
				if (vObj[i].aiData != null)
					vObj[i].aiData.reset();
			}
		}

		//   攝影機
		public Rect getStageRect()
		{
			Point size = getSize();
			return new Rect(0, size.y, size.x, 0);
		}

		public Point getSize()
		{
			return baseData.getTotalWorldSize(camera.getStageUnitSize(baseData.bOldOversion));
		}

		public Rect getCameraRect() { return camera.rect; }
		public Point getCameraSize() { return camera.getSize(); }
		public void setCameraTarget(StageObj so) { camera.setTarget(so); }

		public void applyCameraInfo()
		{
			camera.setStageRect(getStageRect(), baseData.cameraSize);
			camera.setTarget(camera.getTarget() != null ? camera.getTarget() : mainObj);
			layerCover.setSize(getStageRect());
		}

		public void fixObjXPos(StageObj so)
		{
			Point size = getSize();
			Rect r = so.rect;
			float halfW = (r.right - r.left) / 2;
			// The clamp keeps pos.x at least half the rect width from each stage edge. For a width
			// of 4 on a 100-wide stage, x is held between 2 and 98.
			float x = Mathf.Clamp(so.pos.x, halfW, size.x - halfW);
			if (x != so.pos.x)
				so.setPos(new Point(x, so.pos.y));
		}

		//   script / 音樂
		public bool isInScript()
		{
			if (scriptVM.isInScript())
				return true;
			for (int i = 0; i < vObj.Count; i++)
			{
				if (vObj[i].scriptVM != null && vObj[i].scriptVM.isInScript())
					return true;
			}
			return false;
		}

		public void runDelayScript(DELAY_SCRIPT type, string name)
		{
			DelayScript ds = new DelayScript();
			ds.type = type;
			ds.name = name;
			ds.clock = new Clock(BOSS_DEATH_SCRIPT_DELAY);
			vDelayScript.Add(ds);
		}

		void workDelayScript(float timePass)
		{
			for (int i = 0; i < vDelayScript.Count; i++)
			{
				DelayScript ds = vDelayScript[i];
				ds.clock.work(timePass);
				// A script whose clock has ended still waits while any stage or object script is
				// running.
				if (!ds.clock.bEnd || isInScript())
					continue;
				// Only one delayed script starts per frame. Entries after it are not advanced that
				// frame because the loop breaks.
				vDelayScript.RemoveAt(i);
				scriptVM.beginScript(ds.name);
				break;
			}
		}

		public void playMusic()
		{
			// An empty music name stops the music instead of starting a track.
			if (baseData._musicName == "")
				MusicMan.theOne.stopMusic();
			else
				MusicMan.theOne.playMusic(baseData.musicMode, baseData._musicName, baseData.musicExtVolume, true, baseData.overlapMusicTime);
		}

		//   回憶
		public void beginMemory() { setMemory(true); }
		public void endMemory() { setMemory(false); }

		void setMemory(bool b)
		{
			bInMemory = b;
			for (int i = 0; i < vObj.Count; i++)
			{
				// Only objects flagged bInMemory are toggled. They are enabled while in memory and
				// disabled otherwise.
				if (vObj[i].bInMemory)
					vObj[i].enable(b);
			}
		}

		//   每個frame
		public void work(TimeInfo timeInfo)
		{
			info.set(timeInfo, this, physicMan);
			curTimeCount++;

			// Queued objects join before the snapshot, so they take part in this frame's passes.
			for (int i = 0; i < vNextFrameObj.Count; i++)
				addObj(vNextFrameObj[i]);
			vNextFrameObj.Clear();

			// 這個frame開始時的物件; 途中建立的下個frame才動, 途中刪除的照樣做完這個frame
			NightObj[] vWork = vObj.ToArray();
			for (int i = 0; i < vWork.Length; i++)
			{
				StageObj so = vWork[i];
				// Activity is rechecked in every pass, so an object disabled or flagged for
				// deletion in an earlier pass skips the remaining passes.
				if (!isActive(so) || !so.bCurNeedWork)
					continue;
				// Input goes only to objects using input or to the temporary-control object. This
				// is decided in the first pass and reused by the later passes.
				so.curWorkKeyMan = so.bUseInput || so == tmpControlObj ? keyMan : null;
				info.keyMan = so.curWorkKeyMan;
				so.preWork(info);
			}
			for (int i = 0; i < vWork.Length; i++)
			{
				StageObj so = vWork[i];
				if (!isActive(so) || !so.bCurNeedWork)
					continue;
				info.keyMan = so.curWorkKeyMan;
				so.work(info);
			}
			for (int i = 0; i < vWork.Length; i++)
			{
				StageObj so = vWork[i];
				if (!isActive(so) || !so.bCurNeedWork)
					continue;
				info.keyMan = so.curWorkKeyMan;
				so.finalWork(info);
			}
			for (int i = 0; i < vWork.Length; i++)
			{
				StageObj so = vWork[i];
				if (!isActive(so) || !so.bCurNeedWork)
					continue;
				info.keyMan = so.curWorkKeyMan;
				so.afterWork(info);
			}
			info.keyMan = null;

			camera.work(timeInfo.timePass);
			Rect farRect = camera.getFarRect();
			// The far-camera check walks the live vObj after the camera moves, so it includes
			// objects created during this frame.
			for (int i = 0; i < vObj.Count; i++)
			{
				if (!vObj[i].bDisableFarCamera)
					vObj[i].checkFarCamera(farRect);
			}

			if (isInBattle())
				battleInScreenClock.restart();
			else
				battleInScreenClock.work(timeInfo.timePass);

			scriptVM.work();
			// Object scripts are run from the snapshot after the stage's own script.
			for (int i = 0; i < vWork.Length; i++)
			{
				if (vWork[i].scriptVM != null)
					vWork[i].scriptVM.work();
			}
			workDelayScript(timeInfo.timePass);

			// Flagged objects are removed only here, after every pass and script has run. The loop
			// goes backwards because delObj removes from vObj.
			for (int i = vObj.Count - 1; i >= 0; i--)
			{
				if (vObj[i].bNeedDelete)
					delObj(vObj[i]);
			}
		}

		public void lateWork(TimeInfo timeInfo)
		{
			// lateWork runs after work: the hero's lateWork first, then falling physics, effects
			// with the camera shake, ambient sound, layers, grass, cover and damage info.
			if (hero != null)
				hero.lateWork(info);
			Night.FallPhysic.WorkAll();
			Talribex.Effect.EffectMan.Work(timeInfo.timePass, camera.getShakeOffset());
			if (EnvSoundMan.theOne != null)
				EnvSoundMan.theOne.work(baseData.envSoundGroup, timeInfo.timePass);
			layerMan.work(timeInfo, camera.getShakeOffset());
			grassMan.work();
			layerCover.work();
			damageInfoMan.work(timeInfo.timePass);
		}

		//   讀寫
		public void load(string stageID, Night.StageBaseData data, BANK bank)
		{
			// A reload first clears all objects except the main one. It then resets the bank, base
			// data, memory state and frame counter before reading any file.
			clearObj();
			curBank = bank;
			baseData = data != null ? data : new Night.StageBaseData();
			baseData.stageID = stageID;
			bInMemory = false;
			curTimeCount = 0;

			physicMan.clearStaticLG();
			physicMan.clearExtLine();
			layerMan.read(stageID, null);

			// A missing stage or script file is skipped, and the stage keeps only what was cleared
			// and reset above.
			BinReader io = File.OpenReadResource(fnGetStageFileName(stageID));
			if (io != null)
			{
				read(io);
				io.release();
			}
			scriptVM.release();
			io = File.OpenReadResource(fnGetScriptFileName(stageID));
			if (io != null)
			{
				scriptVM.read(io);
				io.release();
			}
			applyCameraInfo();
		}

		/// <summary>
		/// The layout is a version byte (not checked), the physics data, an object count, then for
		/// each object its type ID followed by its data. It mirrors write.
		/// </summary>
		public void read(BinReader io)
		{
			byte ver;
			io.read(out ver);
			physicMan.read(io);
			int count;
			io.read(out count);
			// When Hero.bNoLoadObj is set, reading stops after the physics data and no objects are
			// loaded.
			for (int i = 0; i < count && !Night.Hero.bNoLoadObj; i++)	// NO LOAD OBJ: 不讀關卡的物件
			{
				int sid;
				io.read(out sid);
				NightObj so = newObj(sid);
				if (so == null)
					return;	// 不認得的型別, 後面的資料對不上
				so.read(io);
				so.setPos(so.defPos);
				if (!so.checkBank(curBank))
				{
					vOtherBankObj.Add(so);
					continue;
				}
				addObj(so);
				so.reset();
				so.updateDisplayInfoLoadStage();
				// Memory-only objects start disabled unless the stage is already in memory.
				// Because load sets bInMemory to false, they always start disabled after load.
				if (so.bInMemory && !bInMemory)
					so.enable(false);
			}
		}

		public void write(BinWriter io)
		{
			byte ver = 0;
			io.write(ver);
			physicMan.write(io);
			List<NightObj> vWrite = new List<NightObj>();
			for (int i = 0; i < vObj.Count; i++)
			{
				// The main object and runtime spawns marked bNoWriteEditor are left out of the
				// file.
				if (!vObj[i].bNoWriteEditor && vObj[i] != mainObj)
					vWrite.Add(vObj[i]);
			}
			// Other-bank objects are appended after the current bank's objects, so a later load
			// can sort them out again with checkBank.
			vWrite.AddRange(vOtherBankObj);
			io.write(vWrite.Count);
			for (int i = 0; i < vWrite.Count; i++)
			{
				io.write(typeMan.findTypeID(vWrite[i]));
				vWrite[i].write(io);
			}
		}

		public void writeEditor(BANK bank)
		{
			BinWriter io = File.OpenWriteResource(fnGetStageFileName(baseData.stageID));
			// When the stage file cannot be opened, nothing is written, including the script and
			// the layers.
			if (io == null)
				return;
			write(io);
			io.release();
			io = File.OpenWriteResource(fnGetScriptFileName(baseData.stageID));
			if (io != null)
			{
				scriptVM.write(io);
				io.release();
			}
			layerMan.write(baseData.stageID);
		}

		// 編輯器: 單一物件另存/匯入
		public void writeStageObj(StageObj so)
		{
			// A single file holds one object, so each save replaces the previous one.
			BinWriter io = File.OpenWriteResource(STAGE_OBJ_FILE);
			if (io == null)
				return;
			io.write(typeMan.findTypeID(so));
			so.write(io);
			io.release();
		}

		public NightObj loadStageObj(Point pos)
		{
			BinReader io = File.OpenReadResource(STAGE_OBJ_FILE);
			if (io == null)
				return null;
			int sid;
			io.read(out sid);
			NightObj so = newObj(sid);
			if (so != null)
			{
				so.read(io);
				// The imported object gets a new GUID instead of the one stored in the file, then
				// takes the given position as both its default and current position.
				so.regenGUID();
				so.defPos = pos;
				so.setPos(pos);
				addObj(so);
				so.reset();
			}
			io.release();
			return so;
		}

		public void draw(DrawTool dt, BANK bank)
		{
			physicMan.drawStaticLG(dt);
			for (int i = 0; i < vObj.Count; i++)
			{
				// Only objects belonging to the requested bank are drawn. Objects in vOtherBankObj
				// are not drawn.
				if (vObj[i].checkBank(bank))
					vObj[i].draw(dt);
			}
			passiveOverlapGroup.draw(dt);
		}

		public void release()
		{
			// clearObj spares the main object, so it is deleted separately here.
			clearObj();
			if (mainObj != null)
				delObj(mainObj);
			layerMan.release();
			scriptVM.release();
		}
	}
}
