/*
 * Represents one named action: a frame range on an animation, an optional follow-up action, packed
 * flags, and an ordered list of ActEvents that give it behaviour. On each update, work first
 * checks whether the action has run past its length, which the system's quickStopTime can shorten,
 * and if so tries to start endActName. Otherwise it runs the enabled events in list order and
 * stops at the first whose work returns true. onStart lets each event reset for a new run, as
 * AE_Time does with its clock. The other members find or retune events by type, reorder them, and
 * save or load the action in a versioned binary layout, with each event's data written through
 * ActEvent.TYPE_MAN.
 */
using UnityEngine;
using Talribex.Input;
using Talribex.IO;
using Talribex.SideScroller;
using System.Collections.Generic;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.Overlap;

namespace Talribex.ActSystem
{


    public class Action : ReadWrite
    {
        public static TypeMan TYPE_MAN = new TypeMan();
        protected string mName = "?";
        protected string mAniName = "?";
        public int frameBegin;
        /// <summary>
        /// Frame range is [frameBegin, frameEnd), 0 to 30 by default, and its width sets the
        /// action's time length.
        /// </summary>
        public int frameEnd = 30;

        /// <summary>
        /// An empty name makes bLoop true, and work then never switches to another action.
        /// </summary>
        public string endActName = "";
        public List<ActEvent> vEvent = new List<ActEvent>();
        public float extSpeedRate = 1.0f;
        public float height;
        /// <summary>
        /// These flags are packed into bit and saved as one unit from version 3 on.
        /// </summary>
        const int BIT_NO_BLEND_ANI = 1 << 0;
        const int ON_AIR_ONCE = 1 << 1;
        const int BIT_HIDE_IF_ACT_END = 1 << 2;
        const int BIT_AIR_ONLY_ONCE = 1 << 3;
        BIT bit;
        public bool bTmpDisable;
        public enum BLOCK_TYPE
        {
            YES, NO,
        }
        /// <summary>
        /// Display names indexed by the BLOCK_TYPE value, so their order must match the enum.
        /// </summary>
        public static string[] vBlockName = new string[] { "阻擋", "穿越" };
        public BLOCK_TYPE blockType;
        /// <summary>
        /// Read only for version 6 data and later, so older files keep -99.0.
        /// </summary>
        public float extDefZ = -99.0f;
        public float extRotateY;//程式碼 : 此動作產生的方向 ; 目前用於判斷 hb相對於StageObj的斜率 , + : 右邊為下方 , - : 右邊為上方
        /// <summary>
        /// onStart resets this to null.
        /// </summary>
        public OverlapObj preOverlapObj;


        /// <summary>
        /// Converts the frame span to time with ActEvent.frameToTime. For frames 0 to 30,
        /// bNoCutFrame gives 28 frames, and otherwise it gives 30.
        /// </summary>
        public float getOriTimeLength(bool bNoCutFrame)
        {
            if (bNoCutFrame)
            {
                return ActEvent.frameToTime(frameEnd - frameBegin - 2);
            }
            else
            {
                return ActEvent.frameToTime(frameEnd - frameBegin);
            }

        }

        public int getOriFrame()
        {
            return frameEnd - frameBegin;
        }

        public string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string aniName
        {
            get { return mAniName; }
            set { mAniName = value; }
        }

        public bool bNoBlendAni
        {
            get { return bit.check(BIT_NO_BLEND_ANI); }
            set { bit.copy(BIT_NO_BLEND_ANI, value); }
        }

        public bool bOnAirOnce
        {
            get { return bit.check(ON_AIR_ONCE); }
            set { bit.copy(ON_AIR_ONCE, value); }
        }

        public bool bHideIfActEnd
        {
            get { return bit.check(BIT_HIDE_IF_ACT_END); }
            set { bit.copy(BIT_HIDE_IF_ACT_END, value); }
        }

        public bool bAirOnlyOnce
        {
            get { return bit.check(BIT_AIR_ONLY_ONCE); }
            set { bit.copy(BIT_AIR_ONLY_ONCE, value); }
        }

        public bool bLoop
        {
            get { return this.endActName == ""; }
        }

        /// <summary>
        /// Calls disableDamageCom on each AE_Effect in the list.
        /// </summary>
        public void disableAE_Effect_DamagCom()
        {
            for (int i = 0; i < vEvent.Count; i++)
            {
                if (vEvent[i] is AE_Effect)
                {
                    (vEvent[i] as AE_Effect).disableDamageCom();
                }
            }
        }

        // set
        public void setName(string name)
        {
            mName = name;
        }

        /// <summary>
        /// Exact, case-sensitive match against any entry, so an empty array gives false.
        /// </summary>
        public bool checkName(string[] vName)
        {
            for (int i = 0; i < vName.Length; i++)
            {
                if (vName[i] == this.name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empty names are ignored. Otherwise each event gets to rename its own references, and
        /// then endActName is renamed if it matches.
        /// </summary>
        public void updateActName(string oriName, string newName)
        {
            if (newName == "") { return; }
            if (oriName == "") { return; }

            foreach (ActEvent ae in vEvent)
            {
                ae.updateActName(oriName, newName);
            }

            if (endActName == oriName)
            {
                endActName = newName;
            }


        }

        /// <summary>
        /// Runs before the first work of a new run, letting every event reset (AE_Time restarts its
        /// clock) and forgetting the overlap object from the previous run.
        /// </summary>
        public virtual void onStart(ActInfo _info)
        {
            for (int i = 0; i < vEvent.Count; i++)
            {
                vEvent[i].onStartAct(_info);
            }
            preOverlapObj = null;
        }


        /// <summary>
        /// Runs only the AE_Key events, without the bEnable and range checks that work applies, and
        /// stops at the first that returns true.
        /// </summary>
        public void workAE_Key(ActInfo info)
        {
            foreach (ActEvent ae in vEvent)
            {
                if (ae is AE_Key)
                {
                    if (ae.work(info))
                        break;
                }
            }
        }

        public virtual void work(ActInfo info)
        {
            // Length of the action, used below as the point where the follow-up action starts.
            float curActTimeLength = this.getOriTimeLength(info.sys.bNoCutFrame);
            float work_length = curActTimeLength;

            // A nonzero quickStopTime overrides the length, but only to shorten it.
            if (info.sys.quickStopTime != 0)
            {
                work_length = info.sys.quickStopTime;
            }

            // Example: with a length of 1.0, a quickStopTime of 0.4 switches at 0.4, while 2.0 is
            // clamped back to 1.0.
            if (work_length > curActTimeLength)
            {
                work_length = curActTimeLength;
            }


            // 下一個動作
            if (info.sys.isOverTime(work_length) && endActName != "")
            {
                // A non-null result means the new action has started and this action's events are
                // skipped, while a null result falls through so they still run.
                if (info.sys.startActSP(endActName, info.stageObj) != null)
                    return;
            }

            // 所有動作事件
            foreach (ActEvent ae in vEvent)
            {
                if (ae.bEnable)
                {
                    // AE_Overlap events and events without a range run on every update, and ranged
                    // events run only inside their range.
                    if (ae is AE_Overlap || !ae.isRange() ||
                        ae.checkRange(info.sys.curTime, info.sys.curAniTime))
                    {
                        // The first event returning true ends this update's pass, so list order
                        // decides which events get skipped; an AE_Key doing so also sets
                        // bBhangeActByAE_Key.
                        if (ae.work(info))
                        {
                            if (ae is AE_Key)
                            {
                                info.sys.bBhangeActByAE_Key = true;
                            }
                            return; // 馬上結束
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the event with the one before it. It returns false when the event is null, missing
        /// or already first, since the loop starts at index 1.
        /// </summary>
        public bool upEvent(ActEvent ae)
        {
            if (ae == null) return false;
            for (int i = 1; i < vEvent.Count; i++)
            {
                if (ae == vEvent[i])
                {
                    ActEvent tmp_ae = vEvent[i - 1];
                    vEvent[i - 1] = vEvent[i];
                    vEvent[i] = tmp_ae;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Swaps the event with the one after it, and returns false when the event is null, missing
        /// or already last.
        /// </summary>
        public bool downEvent(ActEvent ae)
        {
            if (ae == null) return false;
            for (int i = 0; i < vEvent.Count - 1; i++)
            {
                if (ae == vEvent[i])
                {
                    ActEvent tmp_ae = vEvent[i + 1];
                    vEvent[i + 1] = vEvent[i];
                    vEvent[i] = tmp_ae;
                    return true;
                }
            }
            return false;
        }

        public bool hasAE_Overlap()
        {
            foreach (ActEvent vev in vEvent)
            {
                if (vev is AE_Overlap)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends each AE_Effect's hurt-box components to the caller's list, which is not cleared
        /// first.
        /// </summary>
        public void getHurtboxTimeCom(List<HurtBoxTimeCom> vHurtBoxCom)
        {
            for (int i = 0; i < vEvent.Count; i++)
            {
                if (vEvent[i] is AE_Effect)
                {
                    (vEvent[i] as AE_Effect).getHurtBoxTimeCom(vHurtBoxCom);
                }
            }
        }

        /// <summary>
        /// One array variable is passed by ref to every AE_Effect, and the elements it holds after
        /// each call are added to the caller's list as they are.
        /// </summary>
        public void getCollideComNotClone(List<CollideCom> vCollideCom)
        {
            CollideCom[] vCom = null;

            for (int i = 0; i < vEvent.Count; i++)
            {
                if (vEvent[i] is AE_Effect)
                {
                    (vEvent[i] as AE_Effect).getCollideComNotClone(ref vCom);

                    if (vCom != null)
                    {
                        for (int j = 0; j < vCom.Length; j++)
                        {
                            vCollideCom.Add(vCom[j]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first AE_Overlap in list order, or null when there is none.
        /// </summary>
        public AE_Overlap getAE_Overlap()
        {
            foreach (ActEvent ae in vEvent)
            {
                if (ae is AE_Overlap) { return (AE_Overlap)ae; }
            }
            return null;
        }

        public AE_Overlap getAE_Overlap(AE_Overlap.HURT hurt)
        {
            foreach (ActEvent ae in vEvent)
            {
                if (ae is AE_Overlap)
                {
                    AE_Overlap ao = (AE_Overlap)ae;
                    if (ao.hurt == hurt)
                    {
                        return ao;
                    }
                }
            }
            return null;
        }

        public AE_State getAE_State()
        {
            foreach (ActEvent ae in vEvent)
            {
                if (ae is AE_State) { return (AE_State)ae; }
            }
            return null;
        }

        /// <summary>
        /// offset counts only Night.AE_Overlap events. In [overlap A, shift, overlap B], an offset
        /// of 1 picks B, and the method returns null when there are too few.
        /// </summary>
        public Night.AE_Overlap setAE_OverlapDmgRate(int offset, float rate)
        {
            int sum = 0;
            foreach (ActEvent ae in vEvent)
            {
                if (ae is Night.AE_Overlap)
                {
                    if (sum == offset)
                    {
                        Night.AE_Overlap ao = (Night.AE_Overlap)ae;
                        ao.atkRate = rate;
                        return ao;
                    }
                    else
                    {
                        sum++;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the same rate on every Night.AE_Overlap.
        /// </summary>
        public void setAE_OverlapDmgRate(float rate)
        {
            foreach (ActEvent ae in vEvent)
            {
                if (ae is Night.AE_Overlap)
                {
                    Night.AE_Overlap ao = (Night.AE_Overlap)ae;
                    ao.atkRate = rate;
                }
            }
        }

        /// <summary>
        /// Same as above, limited to overlaps whose hurt value matches.
        /// </summary>
        public void setAE_OverlapDmgRate(AE_Overlap.HURT hurtType, float rate)
        {
            foreach (ActEvent ae in vEvent)
            {
                if (ae is Night.AE_Overlap)
                {
                    Night.AE_Overlap ao = (Night.AE_Overlap)ae;
                    if (ao.hurt == hurtType)
                    {
                        ao.atkRate = rate;
                    }
                }
            }
        }

        /// <summary>
        /// Passes cut to setHeroExtATKHurtGate on each overlap with the matching hurt value.
        /// </summary>
        public void setAE_OverlapHeroExtCut(AE_Overlap.HURT hurtType, int cut)
        {
            foreach (ActEvent ae in vEvent)
            {
                if (ae is Night.AE_Overlap)
                {
                    Night.AE_Overlap ao = (Night.AE_Overlap)ae;
                    if (ao.hurt == hurtType)
                    {
                        ao.setHeroExtATKHurtGate(cut);
                    }
                }
            }
        }

        /// <summary>
        /// Sets hurtTime on each overlap with the matching hurt value.
        /// </summary>
        public void setAE_OverlapHurtTime(AE_Overlap.HURT hurtType, float time)
        {
            foreach (ActEvent ae in vEvent)
            {
                if (ae is Night.AE_Overlap)
                {
                    Night.AE_Overlap ao = (Night.AE_Overlap)ae;
                    if (ao.hurt == hurtType)
                    {
                        ao.hurtTime = time;
                    }
                }
            }
        }

        /// <summary>
        /// Sets extRateX on every Night.AE_Shift.
        /// </summary>
        public void setAE_ShiftRate(float rate)
        {
            foreach (ActEvent ae in vEvent)
            {
                if (ae is Night.AE_Shift)
                {
                    Night.AE_Shift ao = (Night.AE_Shift)ae;
                    ao.extRateX = rate;
                }
            }
        }


        /// <summary>
        /// 取得反擊
        /// </summary>
        /// <returns></returns>
        public AE_FightBack getAE_FightBack()
        {
            // Returns the first AE_FightBack in list order, or null when there is none.
            foreach (ActEvent ae in vEvent)
            {
                if (ae is AE_FightBack)
                {
                    return (AE_FightBack)ae;
                }
            }
            return null;
        }

        public void addEvent(ActEvent ev)
        {
            vEvent.Add(ev);
        }
        public void addEvent(int id)
        {
            // Builds the event from its type id through ActEvent.TYPE_MAN and appends it to the
            // end of the list.
            vEvent.Add((ActEvent)ActEvent.TYPE_MAN.createObj(id));
        }

        public void delEvent(int offset)
        {
            // An out-of-range offset is ignored, and the event is released before it is removed.
            if (offset >= 0 && offset < vEvent.Count)
            {
                vEvent[offset].release();
                vEvent.RemoveAt(offset);
            }
        }

        public ActEvent getActEvent(string name)
        {
            for (int i = 0; i < vEvent.Count; i++)
            {
                // Returns the first event whose idName matches, or null.
                if (vEvent[i].idName == name)
                {
                    return vEvent[i];
                }
            }
            return null;
        }


        // File
        public virtual void write(string pathName)
        {
            // If the file cannot be opened, io is null and nothing is written; otherwise the
            // writer is released after use.
            BinWriter io = File.OpenWriteSystemPath(pathName);
            if (io != null)
            {
                write(io);
                io.release();
            }
        }

        public virtual void write(BinWriter io)
        {
            // Version 7 layout, which read must mirror field by field: names, frame range,
            // follow-up name, event count and events, height, flags, block type, extDefZ,
            // extRotateY.
            byte version = 7;
            io.write(version);
            io.write(mName);

            io.write(mAniName);

            io.write(frameBegin);
            io.write(frameEnd);

            io.write(endActName);

            // The count is stored as a short, so the format holds at most 32767 events.
            short len = (short)vEvent.Count;
            io.write(len);
            foreach (ActEvent e in vEvent)
            {
                ActEvent.TYPE_MAN.writeObj(e, io);
            }
            io.write(height);

            bit.write(io);
            io.write((byte)blockType);
            io.write(extDefZ);
            io.write(extRotateY);
        }
        public virtual void preload()
        {
            for (int i = 0; i < vEvent.Count; i++)
            {
                vEvent[i].preload();
            }
        }
        public virtual void read(string pathName)
        {
            // Does nothing if the file cannot be opened.
            BinReader io = File.OpenReadSystemPath(pathName);
            if (io != null)
            {
                read(io);
            }
        }
        public virtual void read(BinReader io)
        {
            byte version;
            io.read(out version);

            io.read(out mName);

            io.read(out mAniName);
            // Version 0 stored a float time, which is converted to a frame count starting at frame
            // 0.
            if (version < 1)
            {
                float oriAniTime;
                io.read(out oriAniTime);
                int frameCount = ActEvent.timeToFrame(oriAniTime);

                frameBegin = 0;
                frameEnd = frameCount;
            }
            else if (version < 4)
            {
                // Versions 1 to 3 stored only a frame count, so frameBegin is taken as 0.
                int frameCount;
                io.read(out frameCount);

                frameBegin = 0;
                frameEnd = frameCount;
            }
            else
            {
                io.read(out frameBegin);
                io.read(out frameEnd);

            }
            io.read(out endActName);

            short len;
            io.read(out len);
            // Releases and clears any existing events first, so loading into a used Action
            // replaces its events instead of appending.
            release();
            while (len > 0)
            {
                len--;
                this.addEvent( (ActEvent) ActEvent.TYPE_MAN.readObj(io));
            }
            // Fields gated on a later version keep their current values when older data lacks
            // them.
            if (version >= 2)
                io.read(out height);

            if (version >= 3)
                bit.read(io);
            if (version >= 5)
            {
                byte u8;
                io.read(out u8);
                blockType = (BLOCK_TYPE)u8;
            }
            if (version >= 6)
            {
                io.read(out extDefZ);
            }
            if (version >= 7)
            {
                io.read(out extRotateY);
            }
            version++;

        }

        public virtual void makeSubGUI()
        {
        }

        private void writeEvent(string pathName, ActEvent ae)
        {
            // Writes a single event with its type tag, which readEvent can read back.
            BinWriter io = File.OpenWriteSystemPath(pathName);
            if (io != null)
            {
                ActEvent.TYPE_MAN.writeObj(ae, io);
                io.release();
            }
        }
        private void writeEvent(ActEvent ae)
        {
        }
        private ActEvent readEvent(string pathName)
        {
            // Returns a new event built by TYPE_MAN.readObj, or null if the file cannot be opened.
            BinReader io = File.OpenReadSystemPath(pathName);
            if (io != null)
            {
                ActEvent ae = (ActEvent)ActEvent.TYPE_MAN.readObj(io);
                io.release();
                return ae;
            }
            return null;
        }
        private ActEvent readEvent()
        {
            return null;
        }


        /// <summary>
        /// Releases each event before clearing, so events can free what they hold.
        /// </summary>
        public void release()
        {
            for (int i = 0; i < vEvent.Count; i++)
            {
                vEvent[i].release();
            }
            vEvent.Clear();
        }

        // 將動作事件克隆此份
        private ActEvent duplicate(ActEvent ae)
        {
            // Clones the event by writing it to a temp file two folders above streamingAssetsPath
            // and reading it back as a new object.
            string pathName = Application.streamingAssetsPath + "/../../tmp_duplicate.avt";
            writeEvent(pathName, ae);
            return readEvent(pathName);
        }



        // makeGUI
        public virtual void makeGUI(FN_ActionList fnActList)
        {

        }

    }
}
