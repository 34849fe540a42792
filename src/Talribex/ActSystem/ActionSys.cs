/*
 * Holds every Action of one object, loaded from a binary resource under Action/, and plays one at
 * a time. startAct switches the current action by name through overridable rename, veto and notify
 * hooks. Each work call sets the owner and runs step, which advances both the logic and animation
 * clocks, wraps looping animation time, clears per-frame state and lets the action run its events.
 * isTriggerTime compares the previous and current clocks so an event fires once when its time is
 * crossed. Notifies queue up in order for popBaseNotify.
 */
using System.Collections.Generic;
using Talribex.IO;
using Talribex.SideScroller;

namespace Talribex.ActSystem
{
    // 動作編輯器的動作名稱選單
    public delegate string FN_ActionList(string actName);

    // 一個物件的所有動作: 依名稱切換目前動作, 逐幀推進並觸發動作事件
    public class ActionSys
    {
        // 動作編輯視窗: 物件資訊視窗改了資料時的通知
        public class EdWnd
        {
            public delegate void FN_UPDATE_EVENT();
        }

        const string RESOURCE_PATH = "Action/";

        public List<Action> vAction = new List<Action>();
        public Action curAct;
        public float curTime;
        public float curAniTime;
        /// <summary>
        /// Times before the latest step; they are set to -1 after a new action starts, so events at
        /// time 0 fire on its first step.
        /// </summary>
        float preTime;
        float preAniTime;
        bool bNewAct;

        public bool bNoCutFrame;
        public float quickStopTime;
        public bool bActOverRun;
        public bool bBhangeActByAE_Key;
        public bool bSkipAE_Key;
        public int curAirAttackOffset;

        public AE_Climb curAEClimb;
        public AE_Notify rangeNotify;
        public List<AE_State> vAEState = new List<AE_State>();
        List<AE_Notify> vNotify = new List<AE_Notify>();

        protected StageObj owner;
        protected ActInfo info;
        string fileName;

        /// <summary>
        /// newInfo is virtual and called from this constructor, so an override runs before the
        /// subclass's own constructor body and must not rely on fields that body sets.
        /// </summary>
        public ActionSys()
        {
            info = newInfo();
        }

        protected virtual ActInfo newInfo()
        {
            return new ActInfo();
        }

        // File
        public bool load(string name)
        {
            return load(name, false);
        }

        public bool load(string name, bool bPreload)
        {
            // fileName is kept even when the resource is missing, so reload will try the same name
            // again.
            fileName = name;
            BinReader io = File.OpenReadResource(RESOURCE_PATH + name);
            if (io == null)
            {
                return false;
            }
            read(io);
            io.release();
            if (bPreload)
            {
                for (int i = 0; i < vAction.Count; i++)
                {
                    vAction[i].preload();
                }
            }
            return true;
        }

        public void reload()
        {
            if (fileName != null)
            {
                // The current action is looked up again by name in the freshly loaded list; its
                // timers are left as they were.
                string curName = curAct != null ? curAct.name : null;
                load(fileName);
                curAct = curName != null ? getAction(curName) : null;
            }
        }

        /// <summary>
        /// The layout matches write: a version byte, a 16-bit action count, then each action
        /// through Action.TYPE_MAN. Existing actions are released first.
        /// </summary>
        public void read(BinReader io)
        {
            release();
            byte ver;
            io.read(out ver);
            short len;
            io.read(out len);
            for (int i = 0; i < len; i++)
            {
                vAction.Add((Action)Action.TYPE_MAN.readObj(io));
            }
        }

        public void write(BinWriter io)
        {
            byte ver = 0;
            io.write(ver);
            // The count is written as a short, so the format holds at most 32767 actions.
            io.write((short)vAction.Count);
            for (int i = 0; i < vAction.Count; i++)
            {
                Action.TYPE_MAN.writeObj(vAction[i], io);
            }
        }

        public void release()
        {
            for (int i = 0; i < vAction.Count; i++)
            {
                vAction[i].release();
            }
            vAction.Clear();
            curAct = null;
            vNotify.Clear();
        }

        // 動作
        public void addAction(Action act)
        {
            vAction.Add(act);
        }

        public Action addAction()
        {
            Action act = (Action)Action.TYPE_MAN.createObj(0);
            vAction.Add(act);
            return act;
        }

        public Action getAction(string name)
        {
            for (int i = 0; i < vAction.Count; i++)
            {
                if (vAction[i].name == name)
                {
                    return vAction[i];
                }
            }
            return null;
        }

        public bool checkAct(string name)
        {
            return curAct != null && curAct.name == name;
        }

        public bool checkAct(string[] vName)
        {
            return curAct != null && curAct.checkName(vName);
        }

        // bCheckChange false: 強制切換, 不問擁有者 (如傳送後回到站立)
        public Action startAct(string name, bool bCheckChange = true)
        {
            // Returns null and leaves the current action running when the name is unknown, the
            // action is disabled for now, or checkChangeAct refuses it. onChangeAct runs before
            // curAct changes, so the hook still sees the old action.
            Action act = getAction(alterActName(name));
            if (act == null || act.bTmpDisable || (bCheckChange && !checkChangeAct(act)))
            {
                return null;
            }
            onChangeAct(act);

            curAct = act;
            curTime = 0;
            curAniTime = 0;
            bNewAct = true;
            bActOverRun = false;
            quickStopTime = 0;
            // An air-only-once action disables itself until clearAirOnlyOnceAct enables it again.
            if (act.bAirOnlyOnce)
            {
                act.bTmpDisable = true;
            }

            // The info is filled with zero elapsed time, so onStart sees the new action at time 0.
            initInfo(0);
            act.onStart(info);
            if (owner != null)
            {
                owner.onSetAni(act.aniName, act.extSpeedRate, act.getOriTimeLength(false), act.bLoop, false, act.bNoBlendAni);
            }
            return act;
        }

        public Action startActSP(string name, StageObj stageObj)
        {
            // The owner is set first so that the hooks and onStart see it.
            owner = stageObj;
            return startAct(name);
        }

        // 切換動作時, 讓擁有者改名, 否決或得知
        protected virtual string alterActName(string name)
        {
            return name;
        }

        protected virtual bool checkChangeAct(Action newAct)
        {
            return true;
        }

        protected virtual void onChangeAct(Action newAct)
        {
        }

        // 不是這個動作才切換
        public Action keepAct(string name)
        {
            if (checkAct(name))
            {
                return curAct;
            }
            return startAct(name);
        }

        // 不是其中之一才切換到第一個
        public Action keepAct(string[] vName)
        {
            if (checkAct(vName))
            {
                return curAct;
            }
            return startAct(vName[0]);
        }

        public void clearAirOnlyOnceAct()
        {
            for (int i = 0; i < vAction.Count; i++)
            {
                if (vAction[i].bAirOnlyOnce)
                {
                    vAction[i].bTmpDisable = false;
                }
            }
        }

        // 時間
        public bool isTriggerTime(float time)
        {
            return isTriggerTime(time, false);
        }

        // time 在這一幀經過
        public bool isTriggerTime(float time, bool bAniTime)
        {
            // Example: pre 0.9 and cur 1.1 make time 1.0 true. If a loop wrapped the animation
            // time to cur 0.1, times above 0.9 or up to 0.1 are true. The lower bound is exclusive
            // and the upper inclusive, so a time fires on only one step.
            float pre = bAniTime ? preAniTime : preTime;
            float cur = bAniTime ? curAniTime : curTime;
            if (cur < pre)
            {
                return time > pre || time <= cur;
            }
            return time > pre && time <= cur;
        }

        public bool isInRange(float beginTime, float endTime, ActEvent.RANGE range)
        {
            float time = range == ActEvent.RANGE.ANIMATION ? curAniTime : curTime;
            return time >= beginTime && time <= endTime;
        }

        public bool isOverTime(float timeLength)
        {
            return curTime >= timeLength;
        }

        // 提示
        public void pushNotify(AE_Notify notify)
        {
            vNotify.Add(notify);
        }

        protected AE_Notify popBaseNotify()
        {
            // Notifies come out in the order they were pushed; an empty queue gives null.
            if (vNotify.Count == 0)
            {
                return null;
            }
            AE_Notify notify = vNotify[0];
            vNotify.RemoveAt(0);
            return notify;
        }

        // 每幀
        protected virtual void initInfo(float timePass)
        {
            info.init(owner != null ? owner.curWorkKeyMan : null, owner, this, curAct, timePass);
        }

        protected void step(float timePass)
        {
            if (curAct == null)
            {
                return;
            }
            if (bNewAct)
            {
                bNewAct = false;
                preTime = -1;
                preAniTime = -1;
            }
            else
            {
                preTime = curTime;
                preAniTime = curAniTime;
            }
            curTime += timePass;
            curAniTime += timePass * curAct.extSpeedRate;
            float aniLength = curAct.getOriTimeLength(false);
            if (curAct.bLoop && aniLength > 0)
            {
                // The while loop handles steps longer than one loop: length 1 and time 2.3 give
                // 0.3. curTime itself is never wrapped, so it keeps growing during looping
                // actions.
                while (curAniTime >= aniLength)
                {
                    curAniTime -= aniLength;
                }
            }
            // bNoCutFrame selects which length getOriTimeLength returns for the over-run test.
            bActOverRun = curTime >= curAct.getOriTimeLength(bNoCutFrame);

            // Per-frame results are cleared before onNewFrame. vAEState and the key-change flag
            // are cleared after it, before the action's events run again.
            rangeNotify = null;
            curAEClimb = null;
            onNewFrame();
            vAEState.Clear();
            bBhangeActByAE_Key = false;

            initInfo(timePass);
            // initInfo comes right before work so the events see this frame's elapsed time and
            // current action.
            curAct.work(info);
        }

        protected virtual void onNewFrame()
        {
        }

        public void work(StageObj stageObj, float timePass)
        {
            // The owner is replaced on every call, so the hooks and events follow whichever object
            // last called work.
            owner = stageObj;
            step(timePass);
        }

        // 碰撞與傷害元件
        public void getCollideComNotClone(List<CollideCom> vCollideCom)
        {
            if (curAct != null)
            {
                curAct.getCollideComNotClone(vCollideCom);
            }
        }

        public void disableAE_Effect_DamagCom()
        {
            for (int i = 0; i < vAction.Count; i++)
            {
                vAction[i].disableAE_Effect_DamagCom();
            }
        }
    }
}
