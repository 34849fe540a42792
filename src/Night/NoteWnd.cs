/*
 * Keeps a journal of missions, the steps inside them and the notes under each step. It builds the
 * journal from dialog-table cells, saves and loads it as versioned binary, and shows it in a
 * three-column window. NoteWnd.addNote finds the first cell whose name starts with the note marker
 * and hands it to NoteTree, which parses the mission, the step, their numbers and any queued
 * success or fail targets. NoteTree then finds or creates the TagMission and TagStep and stores a
 * NoteData holding only the dialog id and cell offset. Queued targets are applied, and missions
 * re-sorted, only when updateFailSuccess runs. The window rebuilds its mission, step and note
 * lists from the tree on each update, and the current mode decides which list the keys move.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Talribex;
using Talribex.IO;
using Talribex.GUI;
using Talribex.Text;
using TMPro;
using UnityEngine.UI;
using Talribex.SideScroller;

namespace Night
{
    // 步驟
    public class TagStep
	{
        /// <summary>
        /// A step inside a mission: a display name, an ordering number, its notes newest first, a
        /// WORK/SUCCESS/FAIL state and a bNew flag that drives the NEW badge.
        /// </summary>
        public TagStep(BinReader io) { read(io); }
        /// <summary>
        /// Steps created at runtime start in WORK with bNew true, from the field initialisers.
        /// </summary>
        public TagStep(string _name,int _number) { number=_number; name = _name; }

        /// <summary>
        /// Returns Parse.Int of the text between a leading '(' and the first ')' without changing
        /// oriStr, or NO_NUMBER when the text does not start with '('; for "(3)Door" it returns 3.
        /// </summary>
        public int makeNumber(ref string oriStr)
        {
            if (oriStr[0] == '(')
            {
                int endIndex = oriStr.IndexOf(')');
                return Parse.Int(oriStr.Substring(1, endIndex - 1));
            }
            return NO_NUMBER;
        }

        // 標記狀態
        public bool markState(bool bSuccess)
        {
            // Only a step still in WORK can change; once it is SUCCESS or FAIL it stays so. The
            // return value tells the caller whether anything changed, so it knows when to raise
            // the NEW flags.
            if (state == STATE.WORK)
            {
                // 還沒標記過
                if (bSuccess)
                    state = STATE.SUCCESS;
                else
                    state = STATE.FAIL;
                return true;
            }
            return false;
        }
        // 添加筆記
        public bool addNote(string id, string text, int noteOffset,bool bInDream, TagMission tagMission)
        { 
            // Each dialog id is kept at most once per step; a repeated id is rejected before
            // anything else happens.
            for (int i=0;i<vNoteData.Count;i++)
            {
                if (vNoteData[i].id == id)
                {
                    return false;
                }
            }
            // The pick-item list window is told about the note after the duplicate check but
            // before the empty-text check.
            GameUI.theOne.pickItemListWnd.addNoteInfo();

            if (text == "")
                return false;
            // Only the id and cell offset are stored, with number -1; the text is read back from
            // the dialog table by NoteData.getText. Insert at 0 keeps the newest note first.
            NoteData newData = new NoteData(id, -1, noteOffset,bInDream);
            vNoteData.Insert(0, newData);
            bNew = true;
            return true;
        }
        public void write(BinWriter io)
        {

            // Field order must match read: name, number, note count, notes, state as a byte, bNew.
            // Version 2 is the layout that carries both state and bNew.
            byte version = 2;
            io.write(version);
            io.write(name);
            io.write(number);

            int count = vNoteData.Count;
            io.write(count);

            for (int i = 0; i < vNoteData.Count; i++)
                vNoteData[i].write(io);
            io.write((byte)state);
            io.write(bNew);
        }
        public void read(BinReader io)
        {
            byte version = 0;
            io.read(out version);
            io.read(out name);
            io.read(out number);
            int count = 0;
            io.read(out count);
            vNoteData.Clear();
            while (count > 0)
            {
                NoteData newNote = new NoteData(io);
                vNoteData.Add(newNote);
                count--;
            }
            // Older records lack these fields: before version 1 the state stays at its default
            // WORK, and before version 2 bNew keeps its initial true.
            if (version >= 1)
                state = (STATE)io.readByte();
            if (version >= 2)
                io.read(out bNew);
        }

        public enum STATE
        {
            WORK,
            SUCCESS,
            FAIL
        }
        public STATE state;
        /// <summary>
        /// Returned only by this class's makeNumber; NoteTree.makeNumber uses -1 for an unnumbered
        /// name instead.
        /// </summary>
        private const int NO_NUMBER = 999999;// 沒編號. 設定一個很大的數字
	    public string name="";
        /// <summary>
        /// -1 marks an unnumbered step; in findAddStep it sorts before any step with a non-negative
        /// number.
        /// </summary>
        public int number=-1;
        public List<NoteData> vNoteData = new List<NoteData>();
        public bool bNew = true;
	};

    // 任務
	public class TagMission
	{
        /// <summary>
        /// A mission in the journal: its name, its steps kept ordered by number, an ordering
        /// number, the same three-state outcome as TagStep and a NEW flag.
        /// </summary>
        public TagMission(BinReader io) { read(io); }
        public TagMission(string _missionName,int _number){ missionName = _missionName;number=_number; }
        public enum STATE
        {
            WORK,
            SUCCESS,
            FAIL
        }

        // success==true表示成功
        public void markAll(bool bSuccess)
        {
            // The mission's own state changes only while it is WORK, but the loop below still
            // runs, so steps left in WORK are marked even when the mission was already finished.
            if (state == STATE.WORK)
            {
                if (bSuccess)
                    state = STATE.SUCCESS;
                else
                    state = STATE.FAIL;
                bNew = true;
            }
            for (int i=0;i<vTagStep.Count;i++)
            {
                // Any step that actually changed raises both its own NEW flag and the mission's.
                if (vTagStep[i].markState(bSuccess))
                {
                    bNew = true;
                    vTagStep[i].bNew = true;
                }
            }
        }
        // success==true表示成功
        public void markStep(string stepName, bool bSuccess)
        {
            for (int i = 0; i < vTagStep.Count; i++)
            {
                // Matching is by substring, so every step whose name contains stepName is marked,
                // not only an exact match; an empty stepName matches all steps.
                if (vTagStep[i].name.IndexOf(stepName) >= 0)
                {
                    if (vTagStep[i].markState(bSuccess))
                    {
                        vTagStep[i].bNew = true;
                        bNew = true;
                    }
                }
            }
        }

        public TagStep findStep(string name)
        {
            for (int j = 0; j < vTagStep.Count; j++)
            {
                // Returns the first step whose name contains the given text, or null.
                if (vTagStep[j].name.IndexOf(name) >= 0)
                    return vTagStep[j];
            }
            return null;
        }
        public TagStep findAddStep(string name,int number)
        {

            // Lookup here is by exact name, unlike findStep, so an existing step is reused only
            // when its full name matches.
            for (int j = 0; j < vTagStep.Count; j++)
            {
                if (vTagStep[j].name == name)
                {
                    return vTagStep[j];
                }
            }
            bool bSort = false;
            int i = 0;
            // The new step goes before the first step with a larger number, and equal numbers land
            // after existing ones. Example: with numbers 1 and 3 present, a new 2 gives [1, 2, 3]
            // and a new -1 gives [-1, 1, 3].
            for (; i < vTagStep.Count; i++)
            {
                if (number<vTagStep[i].number)
                {
                    bSort = true;
                    break;
                }
            }
            TagStep newStep = new TagStep(name, number);
            // 添加
            if (bSort)
                vTagStep.Insert(i, newStep);
            else
                vTagStep.Add(newStep);
            return newStep;
        }

        public string missionName = "";
        public List<TagStep> vTagStep = new List<TagStep>();
        public int number=-1;
        public STATE state;
        public bool bNew = true;
        public void write(BinWriter io)
        {

            // Unlike TagStep, number is written after the steps here, and read follows the same
            // order.
            byte version = 2;
            io.write(version);
            io.write(missionName);
            int count = vTagStep.Count;
            io.write(count);
            for (int i = 0; i < vTagStep.Count; i++)
                vTagStep[i].write(io);
            io.write(number);
            io.write((byte)state);
            io.write(bNew);
        }
        public void read(BinReader io)
        {
            byte version = 0;
            io.read(out version);
            io.read(out missionName);
            vTagStep.Clear();
            int count = 0;
            io.read(out count);
            while (count > 0)
            {
                TagStep newStep = new TagStep(io);
                vTagStep.Add(newStep);
                count--;
            }
            io.read(out number);
            // Pre-version-1 records leave state at WORK and pre-version-2 records leave bNew true.
            if (version >= 1)
                state = (STATE)io.readByte();
            if (version >= 2)
                io.read(out bNew);
        }
    }

	/// <summary>
	/// Root of the journal: owns the mission list and the queues of success and fail targets, and
	/// turns a dialog cell into mission, step and note entries.
	/// </summary>
	public class NoteTree
    {
        /// <summary>
        /// Unlike TagStep.makeNumber, this also strips the "(n)" prefix from oriStr, and returns -1
        /// for an empty or unprefixed name. Example: "(12)Harbor" returns 12 and leaves "Harbor";
        /// "Harbor" returns -1 and stays unchanged.
        /// </summary>
        public int makeNumber(ref string oriStr)
        {
            if (oriStr.Length <= 0)
                return -1;
            if (oriStr[0] == '(')
            {
                int endIndex = oriStr.IndexOf(')');
                int number = Parse.Int(oriStr.Substring(1, endIndex - 1));
                oriStr = oriStr.Substring(endIndex + 1);
                return number;
            }
            return -1;
        }

        // 對任務進行排序
        void sortMission()
        {
            // 把有編號的搜集出來
            List<TagMission> vNew = new List<TagMission>();
            // Builds a new list by insertion: each numbered mission goes before the first
            // already-placed mission whose state value is higher or whose number is higher, and is
            // appended otherwise.
            for (int i = 0; i < vTagMission.Count; i++)
            {
                TagMission oriMission = vTagMission[i];
                if (oriMission.number != -1)
                {
                    int j = 0;
                    for (; j < vNew.Count; j++)
                    {
                        TagMission newMission = vNew[j];
                        // 狀態
                        if (oriMission.state<newMission.state)
                        {                           
                            break;
                        }
                        // 是否應該插入
                        if (oriMission.number < newMission.number)
                        {  
                            break;
                        }
                    }
                    // Example: placed [A: WORK, 5], then B: SUCCESS, 3 gives [B, A] because 3 < 5.
                    // C: WORK, 7 then goes to the front, because WORK is lower than B's SUCCESS
                    // and the state test breaks at once.
                    if (j < vNew.Count)
                    {
                        vNew.Insert(j, oriMission);
                    }
                    else
                    {
                        vNew.Add(oriMission);
                    }
                }                 
            }
            // 沒編號的放在後面
            for (int i = 0; i < vTagMission.Count; i++)
            {
                TagMission oriMission = vTagMission[i];
                if (oriMission.number == -1)                    
                    vNew.Add(oriMission);
            }

            // The list object is replaced, so a reference to the old vTagMission still sees the
            // unsorted list.
            vTagMission = vNew;
        }
    
        // 押記事件成功或失敗
        void markNoteState(string missionOrStep, bool bSuccess)
        {
            // "Mission@Step" marks the matching steps of the first mission whose name contains
            // Mission. A bare mission name marks that mission and all its steps still in WORK. No
            // match does nothing.
            if (missionOrStep == "")
                return;
            string[] ss = missionOrStep.Split('@');
            if (ss.Length >= 2)
            {
                TagMission mission = findMission(ss[0]);
                if (mission != null)
                {
                    mission.markStep(ss[1], bSuccess);
                }
            }
            else
            {
                TagMission mission = findMission(ss[0]);
                if (mission != null)
                {
                    mission.markAll(bSuccess);
                }
            }
        }

        // 更新事件成功或失敗
        public void updateFailSuccess()
        {
            // Fails are applied before successes, and only WORK entries change, so a target listed
            // in both ends as FAIL. Both queues are emptied after use, and missions are re-sorted
            // even when both were empty.
            if (vAllFailStr.Count > 0)
            {
                for (int i = 0; i < vAllFailStr.Count; i++)
                {
                    markNoteState(vAllFailStr[i], false);
                }
                vAllFailStr.Clear();
            }
            if (vAllSuccessStr.Count > 0)
            {
                for (int i = 0; i < vAllSuccessStr.Count; i++)
                {
                    markNoteState(vAllSuccessStr[i], true);
                }
                vAllSuccessStr.Clear();
            }
            sortMission();
        }

        public void addNote(string id, int noteOffset)
        {
            // Mission, step and targets all come from the name of cell noteOffset of dialog id; a
            // missing id adds nothing and leaves the queues unchanged.
            DialogInfo info = DialogWnd.dialogTable.find(id);
            if (info == null)
                return;

            // 事件名
            string missionName;
            // 步驟
            string step;
            string text = info.vCell[noteOffset].name;
            bool bInDream = false;

            // 分析失敗和成功字串            
            #region 分析失敗和成功字串
            int failIndex = text.IndexOf("失敗:");
            // A fail list is cut off the end of the text, dropping the character just before the
            // marker, and its comma-separated targets join the fail queue. The success search
            // below runs on the shortened text, so a success list must come before the fail list;
            // one written after it ends up inside the last fail target.
            if (failIndex >= 0)
            {
                string failStr = text.Substring(failIndex);
                text = text.Substring(0, failIndex - 1);
                failStr = failStr.Substring("失敗:".Length);
                string[] ss2 = failStr.Split(',');
                for (int i = 0; i < ss2.Length; i++)
                {
                    vAllFailStr.Add(ss2[i]);
                }
            }

            int successIndex = text.IndexOf("成功:");
            if (successIndex >= 0)
            {
                string successStr = text.Substring(successIndex);
                text = text.Substring(0, successIndex - 1);
                successStr = successStr.Substring("成功:".Length);
                string[] ss2 = successStr.Split(',');
                for (int i = 0; i < ss2.Length; i++)
                {
                    vAllSuccessStr.Add(ss2[i]);
                }
            }
            #endregion

            // Example: "筆記:(2)Harbor/(1)Gate 失敗:Old@Key" queues "Old@Key" as a fail target. The
            // ':' split then leaves "(2)Harbor/(1)Gate", giving mission "(2)Harbor" and step
            // "(1)Gate".
            string[] ss = text.Split(':');
            if (ss.Length > 1)
            {
                string[] select = ss[1].Split(',');

                // A comma after the mission/step part flags the note as in-dream; only the first
                // comma part is parsed further.
                bInDream = select.Length > 1;


                string[] s = select[0].Split('/');
                if (s.Length > 1)
                {
                    missionName = s[0];
                    step = s[1];
                }
                else
                {
                    missionName = s[0];
                    // Without a '/' the step gets the placeholder category name, and the note is
                    // dropped right after.
                    step = "缺乏分類";
                }
            }
            else
            {
                string[] select = ss[0].Split(',');
                bInDream = select.Length > 1;

                string[] s = select[0].Split('/');

                if (s.Length > 1)
                {
                    missionName = s[0];
                    step = s[1];
                }
                else
                {
                    missionName = s[0];
                    step = "缺乏分類";
                }
            }

            // Every stored note therefore needs both a mission part and a step part.
            if (step == "缺乏分類")
                return;

            string noteText = info.vCell[noteOffset].infoText;

            // 處理名稱
            #region 處理名稱
            int missionNumber = makeNumber(ref missionName);
            // makeNumber has already stripped any "(n)" prefix, so a name that was only a number
            // prefix is empty here and adds nothing.
            if (missionName == "")
                return;
            // Example: step "(1)Gate" becomes "Gate" with stepNumber 1; "Gate" alone keeps its
            // text with -1.
            int stepNumber = makeNumber(ref step);

            _addNote(id, missionName, missionNumber, step, stepNumber, noteText, noteOffset,bInDream);
            #endregion
        }

        void _addNote(string id, string missionName, int missionNumber, string stepTag, int stepNumber, string text,int noteOffset,bool bInDream)
        {

            // findAddMission and findAddStep create the mission and step if needed, so they exist
            // even when addNote then rejects a duplicate id or an empty text. The mission's NEW
            // flag is raised only when a note was actually added.
            TagMission tagMission = findAddMission(missionName, missionNumber);
            if (tagMission.findAddStep(stepTag,stepNumber).addNote(id, text, noteOffset,bInDream,tagMission))
                if (tagMission != null)
                    tagMission.bNew = true;
        }

        /// <summary>
        /// Searches missions in list order and returns the first step whose name contains stepName,
        /// or null.
        /// </summary>
        public TagStep findStep(string stepName)
        {
            for (int i = 0; i < vTagMission.Count; i++)
            {
                TagStep step=vTagMission[i].findStep(stepName);
                if (step != null)
                    return step;
            }
            return null;
        }

        public TagMission findMission(string missionName)
        {
            for (int i=0;i< vTagMission.Count;i++)
            {
                // LastIndexOf >= 0 is a substring test, so the first mission whose name contains
                // missionName is returned.
                if (vTagMission[i].missionName.LastIndexOf(missionName) >= 0)
                    return vTagMission[i];
            }
            return null;
        }
        /// <summary>
        /// Exact-name lookup first; otherwise a new mission goes before the first mission with a
        /// larger number, as findAddStep does for steps. An unnumbered -1 mission lands before
        /// numbered ones here, and the next sortMission moves it to the end.
        /// </summary>
        public TagMission findAddMission(string missionName, int number)
        {
            for (int i = 0; i < vTagMission.Count; i++)
            {
                if (vTagMission[i].missionName == missionName)
                    return vTagMission[i];
            }

            TagMission newMission = new TagMission(missionName, number);

            bool bSort = false;
            int j = 0;
            for (; j < vTagMission.Count; j++)
            {
                if (number<vTagMission[j].number)
                {
                    bSort = true;
                    break;
                }
            }
            // 添加
            if (bSort)
                vTagMission.Insert(j, newMission);
            else
                vTagMission.Add(newMission);
            return newMission;
        }

		/// <summary>
		/// Clears only the missions; the success and fail queues keep any pending targets.
		/// </summary>
		public void clear()
		{
			vTagMission.Clear();
		}
		List<string> vAllFailStr = new List<string>();  // 失敗
		List<string> vAllSuccessStr = new List<string>();// 成功
		public List<TagMission> vTagMission = new List<TagMission>();

		/// <summary>
		/// Version 0 layout: the mission count followed by each mission's own versioned record.
		/// </summary>
		public void write(BinWriter io)
		{
			byte version = 0;
			io.write(version);
			int count=vTagMission.Count;
			io.write(count);
			for (int i=0;i< vTagMission.Count;i++)
			{
				vTagMission[i].write(io);
			}
		}
		/// <summary>
		/// Replaces the missions with those read from io in stored order; no sortMission is run
		/// here.
		/// </summary>
		public void read(BinReader io)
		{
			byte version = 0;
			io.read(out version);
			vTagMission.Clear();
			int count;
			io.read(out count);
			while(count>0)
			{
				TagMission newMission = new TagMission(io);
				vTagMission.Add(newMission);
				count--;
			}
		}
	}

    /// <summary>
    /// One note: the dialog id and cell offset its text is read from, plus the in-dream flag that
    /// picks its background colour. Notes created by TagStep.addNote get number -1.
    /// </summary>
    public class NoteData
    {
        public NoteData(BinReader io) { read(io); }
        public NoteData(string _id, int _number, int _noteOffset,bool _bInDream)
        {
            number = _number;
            id = _id;
            noteOffset = _noteOffset;
            bInDream = _bInDream;
        }

        public string id="";
        public string getText()
        {
            // The text is looked up on each call, so a note shows whatever the dialog table holds
            // when it is drawn.
            return DialogWnd.dialogTable.find(id).vCell[noteOffset].infoText;
        }

        private int noteOffset;
        public int number=-1;
        public bool bInDream=true;
        public void write(BinWriter io)
        {
            // Version 0 records carry an extra string after the id, which read consumes and
            // discards; version 1 writes none.
            byte version = 1;
            io.write(version);
            io.write(id);
            io.write(number);
            io.write(noteOffset);
            io.write(bInDream);
        }
        public void read(BinReader io)
        {
            byte version = 0;
            io.read(out version);
            io.read(out id);
            if (version < 1)
            {
                string note = "";
                io.read(out note);
            }
            io.read(out number);
            io.read(out noteOffset);
            io.read(out bInDream);
        }
    }

    // 筆記
    public class NoteUI
    {
        /// <summary>
        /// Wraps one note slot: hidden until NoteListUI shows it, with the text mesh and background
        /// sprite found among its children.
        /// </summary>
        public NoteUI(GameObject _goGroup)
        {
            goGroup = _goGroup;
            goGroup.SetActive(false);
            tmText = goGroup.GetComponentInChildren<TextMeshPro>();
            srBack = goGroup.GetComponentInChildren<SpriteRenderer>();
        }
        private GameObject goGroup;
        private TextMeshPro tmText;
        private SpriteRenderer srBack;

        public void update(NoteData noteData, bool bFocus)
        {
            tmText.text = noteData.getText();
            // Focused notes are white; unfocused ones are red when in-dream and gray otherwise.
            if (noteData.bInDream)
            {
                if (bFocus)
                    srBack.color = Color.white;
                else
                    srBack.color = Color.red;
            }
            else
            {
                if (bFocus)
                    srBack.color = Color.white;
                else
                    srBack.color = Color.gray;
            }
        }
        public void show(bool b)
        {
            goGroup.SetActive(b);
        }
    }

    /// <summary>
    /// Scrolling list of up to MAX_VIEW_NOTE note slots over one step's notes. curViewY is the
    /// index of the first visible note, and curFocus the absolute index of the focused one.
    /// </summary>
    public class NoteListUI
    {
        private const int MAX_VIEW_NOTE = 5;
        private int curViewY;
        private int curFocus;
        NoteUI[] vNoteUI = new NoteUI[MAX_VIEW_NOTE];

        private List<NoteData> vNoteData = new List<NoteData>();
        public int curViewCount;

        public NoteListUI(GameObject _goBaseGroup)
        {
            GameObject goBase = _goBaseGroup;
            goBase.SetActive(false);

            GameObject[] vGo = new GameObject[MAX_VIEW_NOTE];

            // The scene's base object becomes slot 0, and the others are copies under the same
            // parent, each i * 3.3 units lower than the base, so slot 4 sits 13.2 units below it.
            vGo[0] = goBase;
            for (int i = 1; i < vGo.Length; i++)
            {
                vGo[i] = UnityEngine.Object.Instantiate(goBase);
                vGo[i].transform.parent = goBase.transform.parent;
                Vector3 p = vGo[i].transform.localPosition;
                vGo[i].transform.localPosition = new Vector3(p.x, p.y - i * 3.3f, p.z);
            }

            for (int i = 0; i < vNoteUI.Length; i++)
            {
                vNoteUI[i] = new NoteUI(vGo[i]);
            }
        }
        /// <summary>
        /// Empties the notes and resets the position; the slots stay as drawn until update runs.
        /// </summary>
        public void clear()
        {
            curViewY = 0;
            curFocus = 0;
            curViewCount = 0;
            vNoteData.Clear();
        }
        public void addNote(TagStep tagName)
        {
            for (int i = 0; i < tagName.vNoteData.Count; i++)
            {
                addNote(tagName.vNoteData[i]);
            }
        }

        private void addNote(NoteData noteData)
        {
            // curViewCount counts the notes added since the last clear; toggleDreamRealilty checks
            // it for zero.
            curViewCount++;
            vNoteData.Add(noteData);
        }

        /// <summary>
        /// Moves focus up inside the window; at the top row it scrolls the window up one note along
        /// with it. Example: viewY 2, focus 2 gives viewY 1, focus 1; at viewY 0, focus 0 nothing
        /// moves.
        /// </summary>
        public void focusUp()
        {
            // 往上
            if (curFocus > curViewY)
            {
                curFocus--;
            }
            else
            {
                if (curViewY > 0)
                {
                    curViewY--;
                    curFocus--;
                }
                if (curFocus < 0) curFocus = 0;
            }

            update(true);
        }
        public void resetViewY()
        {
            curViewY = 0;
            curFocus = 0;
            update(false);
        }
        /// <summary>
        /// Focus moves down, the window scrolls once focus passes the fifth visible row, and focus
        /// is then clamped to the last note. Example: 7 notes, viewY 0, focus 4 gives viewY 1,
        /// focus 5; with no notes focus ends at -1, which matches no slot.
        /// </summary>
        public void focusDown()
        {
            curFocus++;
            if ((curFocus - curViewY) >= MAX_VIEW_NOTE)
            {
                curViewY++;
                if (curFocus >= curViewCount)
                    curFocus = curViewCount - 1;
            }
            else
            {
                if (curFocus >= curViewCount)
                    curFocus = curViewCount - 1;
            }

            update(true);
        }

        /// <summary>
        /// Slot i shows note i + curViewY, or hides when that is past the end. The focus highlight
        /// appears only when bShowFocus is set, which NoteWnd passes only in NOTE mode.
        /// </summary>
        public void update(bool bShowFocus)
        {
            // 設定是否看見
            for (int i = 0; i < vNoteUI.Length; i++)
            {
                int offset = i + curViewY;
                if (offset < vNoteData.Count)
                {
                    vNoteUI[i].show(true);
                    bool bFocus = false;
                    if (((i + curViewY) == curFocus) && bShowFocus)
                    {
                        bFocus = true;
                    }

                    vNoteUI[i].update(vNoteData[offset], bFocus);
                }
                else
                    vNoteUI[i].show(false);
            }
        }
    }

	/// <summary>
	/// Scrolling list of up to MAX_VIEW_ITEM rows holding TagMission or TagStep items, with a frame
	/// marking curSelect and an optional slider for the scroll position. curSelect is an absolute
	/// item index with -1 meaning no selection, and curViewY is the first visible index.
	/// </summary>
	public class SelectListUI
	{		
		private const int MAX_VIEW_ITEM = 14;
		public int curSelect;
		int curViewY;
		private Vector3 oriSelectPos;// 游標原始高度
		private GameObject goSelect;
		List<System.Object> vItem = new List<System.Object>();
		GameObject[] vGoItem = new GameObject[MAX_VIEW_ITEM];
        SliderH sliderLeftSide;
        /// <summary>
        /// selectFrame and baseItem name children searched under goGroup. The base row becomes row
        /// 0, and 13 copies are laid out 1 unit apart below it, all hidden until update.
        /// </summary>
        public SelectListUI(GameObject goGroup,string selectFrame, string baseItem)
		{
            goSelect = UnityUtility.findChildR(goGroup, selectFrame);
			oriSelectPos = goSelect.transform.localPosition;

            GameObject goBase = UnityUtility.findChildR(goGroup, baseItem);
            goBase.SetActive(false);
			
			Vector3 oriPos = goBase.transform.localPosition;

			vGoItem[0]=goBase;
			for (int i=1;i< vGoItem.Length;i++)
			{
				vGoItem[i] = GameObject.Instantiate(goBase);
				vGoItem[i].transform.parent = goBase.transform.parent;
				vGoItem[i].transform.localPosition = new Vector3(oriPos.x, oriPos.y - i * 1.0f, oriPos.z);
				vGoItem[i].SetActive(false);
			}
        }

        public void setSliderH(GameObject goSlider)
        {
            sliderLeftSide = new SliderH(goSlider);
        }
        /// <summary>
        /// Resets the selection and scroll but keeps the items; update must run to redraw.
        /// </summary>
        public void reset()
        {
			curSelect = 0; 
			curViewY=0;
		}
		public void clear()
		{
			vItem.Clear();
		}
		public void add(TagMission tagMission)
		{
			vItem.Add(tagMission);
		}
		public void add(TagStep tagStep)
		{
			vItem.Add(tagStep);
		}		
		/// <summary>
		/// Selection moves up, and the view follows once the selection reaches the top visible row.
		/// Example: viewY 3, select 4 gives select 3 and viewY 2.
		/// </summary>
		public void scrollUp()
		{
            if (curSelect > 0)
            {
                curSelect--;
                if (curSelect <= curViewY)
                {
                    curViewY--;
                    if (curViewY < 0)
                        curViewY = 0;
                }
            }
			update(true);
		}
		/// <summary>
		/// The selection is clamped to the last item, which makes it -1 on an empty list, and the
		/// view scrolls one row once the selection passes the fourteenth visible row. Example: 20
		/// items, viewY 0, select 13 gives select 14 and viewY 1.
		/// </summary>
		public void scrollDown()
		{
            curSelect++;
            if (curSelect >= vItem.Count)
            {
                curSelect = vItem.Count - 1;
            }
            if ((curSelect) >= (curViewY + MAX_VIEW_ITEM))
            {
                curViewY++;
            }			
			update(true);
		}
		/// <summary>
		/// maxViewY is how far the view can scroll: 20 items give 20 - 14 = 6, and 14 or fewer give
		/// 0. The frame is moved 1 unit down per row between the selection and the top visible row,
		/// matching the 1-unit row spacing.
		/// </summary>
		public void update(bool bShowSelectFrame)
		{
            if (sliderLeftSide != null)
            {
                int maxViewY;
                if (vItem.Count <= MAX_VIEW_ITEM)
                    maxViewY = 0;
                else
                    maxViewY = vItem.Count - MAX_VIEW_ITEM;
                sliderLeftSide.update(curViewY, maxViewY);
            }
			if(curSelect != -1)
			{
				goSelect.transform.localPosition = new Vector3(goSelect.transform.localPosition.x, oriSelectPos.y - (curSelect-curViewY), goSelect.transform.localPosition.z);
				goSelect.SetActive(bShowSelectFrame);
			}
			else
				goSelect.SetActive(false);
			for (int i=0;i< vGoItem.Length;i++)
			{
				vGoItem[i].SetActive(false);
				int offset=i+curViewY;
				if (offset<vItem.Count)
				{
					TextMeshPro tmName = vGoItem[i].GetComponentInChildren<TextMeshPro>();
					GameObject goNEW=UnityUtility.findChildR_Force(vGoItem[i], "NEW");
					GameObject goFAIL=UnityUtility.findChildR_Force(vGoItem[i], "FAIL");
					GameObject goDONE=UnityUtility.findChildR_Force(vGoItem[i], "DONE");

					// Drawing a SUCCESS or FAIL mission clears its bNew before the NEW badge is
					// set, so finished missions show no NEW badge and stay unflagged afterwards.
					if (vItem[offset] is TagMission)
					{
						TagMission mission = vItem[offset] as TagMission;

						tmName.text = TextTrans.Find(mission.missionName);
						if (mission.state == TagMission.STATE.SUCCESS)
						{
							mission.bNew = false;
							goDONE.SetActive(true);
							goFAIL.SetActive(false);
						}
						else if (mission.state == TagMission.STATE.FAIL)
						{
							mission.bNew = false;
							goDONE.SetActive(false);
							goFAIL.SetActive(true);
						}
						else
						{
							goDONE.SetActive(false);
							goFAIL.SetActive(false);
						}
						goNEW.SetActive(mission.bNew);
					}
					else if (vItem[offset] is TagStep)
					{
						// Steps follow the same DONE, FAIL and NEW rules as missions.
						TagStep stepName = vItem[offset] as TagStep;

						tmName.text = TextTrans.Find(stepName.name);
						if (stepName.state == TagStep.STATE.SUCCESS)
						{
							stepName.bNew = false;
							goDONE.SetActive(true);
							goFAIL.SetActive(false);
						}
						else if (stepName.state == TagStep.STATE.FAIL)
						{
							stepName.bNew = false;
							goDONE.SetActive(false);
							goFAIL.SetActive(true);
						}
						else
						{
							goDONE.SetActive(false);
							goFAIL.SetActive(false);
						}
						goNEW.SetActive(stepName.bNew);
					}
					
					vGoItem[i].SetActive(true);

					// Only the selected row's name is white; with curSelect -1 every row is gray.
					if (i==(curSelect - curViewY) && curSelect!=-1)
						tmName.color = Color.white;
					else
						tmName.color = Color.gray;

				}
			}
		}
	}

	/// <summary>
	/// Full-screen journal window with three columns: missions, the steps of the selected mission
	/// and the notes of the selected step. mode chooses which column takes the keys.
	/// </summary>
	public class NoteWnd : PrefabWnd
	{
        private enum MODE
        {
			MISSION,
            STEP,
            NOTE,
        };
        private MODE mode;
        NoteListUI noteListUI;

        SelectListUI missionListUI;
        SelectListUI stepListUI;

		private NoteTree noteTree = new NoteTree();

		/// <summary>
		/// The two SelectListUIs and the note list are built from named children of the window
		/// prefab; only the mission list gets a slider.
		/// </summary>
		public void init(WndMan wndMan, Stage stg)
		{
            init(wndMan, "Note", "UI/UI_FULL/UI_NOTE", 0, 0, 4, 8);
                                
            missionListUI = new SelectListUI(goUI, "FOCUS","STAGE_0");
            missionListUI.setSliderH(getChild("Slider_Left"));
            stepListUI = new SelectListUI(goUI,"NAME_FRAME", "NAME_0");
            noteListUI = new NoteListUI(getChild("NOTE_0"));
            show(false);
		}

        /// <summary>
        /// Each opening starts in the mission column at the top of all three lists, then draws.
        /// </summary>
        public void open()
        {
            base.show(true);
            mode = MODE.MISSION;
            noteListUI.resetViewY();
            missionListUI.reset();
            stepListUI.reset();
            update();
        }

        /// <summary>
        /// Only the first cell whose name begins with the note marker becomes a note. Its success
        /// and fail targets are only queued, and are applied when bUpdateFailSuccess is true on
        /// this call or a later one.
        /// </summary>
        public void addNote(string noteID, bool bUpdateFailSuccess)
        {
            DialogInfo info = DialogWnd.dialogTable.find(noteID);
            if (info != null)
            {
                for (int i = 0; i < info.vCell.Count; i++)
                {
                    if (info.vCell[i].name.IndexOf("筆記:") == 0)
                    {
                        noteTree.addNote(noteID, i);
                        break;
                    }
                }
            }
            if (bUpdateFailSuccess)
                noteTree.updateFailSuccess();
        }

        void close()
        {
            show(false);
        }


		/// <summary>
		/// Re-adds every mission from the tree each time, so the column follows the tree's current
		/// order; the select frame shows only in MISSION mode.
		/// </summary>
		void updateMission()
		{
			missionListUI.clear();
			for (int i=0;i< noteTree.vTagMission.Count;i++)
			{
				missionListUI.add(noteTree.vTagMission[i]);
			}
            missionListUI.update(mode == MODE.MISSION);
		}

        /// <summary>
        /// Fills the step column from the mission under the mission cursor, or leaves it empty when
        /// there is none.
        /// </summary>
        public void updateStep()
        {
            TagMission mission = getCurTagMission();
            stepListUI.clear();
            if (mission != null)
            {
                for (int i = 0; i < mission.vTagStep.Count; i++)
                {
                    stepListUI.add(mission.vTagStep[i]);
                }
            }
            stepListUI.update(mode == MODE.STEP);
        }

        /// <summary>
        /// No step counts as current in MISSION mode, which keeps the note column empty there;
        /// otherwise the step cursor is bounds-checked against the selected mission's steps.
        /// </summary>
        TagStep getCurTagStep()
        {
            if (mode == MODE.MISSION)
                return null;

            TagMission curTagMission=getCurTagMission();
            if (curTagMission == null)
                return null;
            if (stepListUI.curSelect < 0)
                return null;
            if (stepListUI.curSelect >= curTagMission.vTagStep.Count)
                return null;
            return curTagMission.vTagStep[stepListUI.curSelect];
        }

        /// <summary>
        /// The mission and step lists are refilled before the current step is read from their
        /// cursors, and the note list is rebuilt from scratch each time.
        /// </summary>
        void update()
        {
            updateMission();
            updateStep();

            noteListUI.clear();

            TagStep curTagStep = getCurTagStep();
            if (curTagStep != null)
            {
                noteListUI.addNote(curTagStep);
            }
            noteListUI.update(mode==MODE.NOTE);
        }

        /// <summary>
        /// The bounds checks return null for a cursor of -1 or one past the end of the current
        /// mission list.
        /// </summary>
        TagMission getCurTagMission()
        {
            if (missionListUI.curSelect < 0)
                return null;
            if (missionListUI.curSelect >= noteTree.vTagMission.Count)
                return null;
            return noteTree.vTagMission[missionListUI.curSelect];
        }

        void clearCurMissionNew()
        {
            TagMission tagMission = getCurTagMission();
            if (tagMission != null)
                tagMission.bNew = false;
        }
        void clearCurTagNew()
        {
            TagStep tagName = getCurTagStep();
            if (tagName != null)
                tagName.bNew = false;
        }

        /// <summary>
        /// Hides this window and returns to the side menu and the default window.
        /// </summary>
        void doClose()
        {
            show(false);
            Game.theOne.gameUI.openSideMenuWnd();
            Game.theOne.gameUI.showDefaultWnd(true);
        }

        /// <summary>
        /// Right enters STEP only when the selected mission has steps; otherwise the key only
        /// clears that mission's NEW flag.
        /// </summary>
        void workMission(KeyMan keyMan)
        {
            if (keyMan.isBufferMenuRight())
            {
                TagMission tagMission = getCurTagMission();
                if (tagMission != null)
                {
                    clearCurMissionNew();
                    if (tagMission.vTagStep.Count > 0)
                    {
						mode = MODE.STEP;
						GameUI.PlaySound(GameUI.SOUND.MOVE_RIGHT);
						stepListUI.reset();
                        // stepListUI.reset put the cursor on the first step, so this clears that
                        // step's NEW flag as it is first shown.
                        TagStep tagName = getCurTagStep();
                        if (tagName != null)
                            tagName.bNew = false;
                        update();
                        return;
                    }
                }
            }
            else if (keyMan.isBufferNextCategory())
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_DOWN);
                toggleDreamRealilty();
            }
            else if (keyMan.isBufferPreCategory())
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_UP);
                toggleDreamRealilty();
            }
            else if (keyMan.isBufferMenuUp())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                // NEW is cleared on the mission left and on the one reached, because the cursor
                // moves between the two calls.
                clearCurMissionNew();
                missionListUI.scrollUp();
                clearCurMissionNew();
                update();
                return;
            }
            else if (keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                clearCurMissionNew();
                missionListUI.scrollDown();
                clearCurMissionNew();

                update();
                return;
            }
            else if (keyMan.isPressCancel() || keyMan.isPressMenu() || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
            {
                // Cancel, menu, Space or Return close the window through beginWaitKeyNotPress
                // rather than at once.
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                beginWaitKeyNotPress(doClose);
            }
        }


        /// <summary>
        /// Both category keys do the same thing: reset the note scroll, redraw, and fall back from
        /// NOTE to MISSION mode if the current step has no notes.
        /// </summary>
        void toggleDreamRealilty()
        {
            noteListUI.resetViewY();
            update();
            if (mode == MODE.NOTE)
            {
                if (noteListUI.curViewCount==0)
                {
                    mode = MODE.MISSION;
                    update();
                }
            }
        }

        /// <summary>
        /// Left returns to MISSION and sets the step cursor to -1, so no step row is highlighted;
        /// the next right from MISSION resets it to 0.
        /// </summary>
        void workStep(KeyMan keyMan)
        {
            if (keyMan.isBufferMenuLeft())
            {
                mode = MODE.MISSION;
                GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                stepListUI.curSelect = -1;
                update();
            }
            else if (keyMan.isBufferMenuRight())
            {
                // Right enters NOTE even when the step has no notes, and clears the NEW flag of
                // the step being opened.
                GameUI.PlaySound(GameUI.SOUND.MOVE_RIGHT);
                clearCurTagNew();
                mode = MODE.NOTE;
                noteListUI.resetViewY();
                update();
            }
            else if (keyMan.isBufferNextCategory())
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_DOWN);
                toggleDreamRealilty();
            }
            else if (keyMan.isBufferPreCategory())
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_UP);
                toggleDreamRealilty();
            }
            else if (keyMan.isBufferMenuUp())
            {
                // Up and down act only while a mission is selected, clearing NEW on the step left
                // and on the one reached.
                if (getCurTagMission() != null)
                {
                    GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                    clearCurTagNew();
                    stepListUI.scrollUp();
                    clearCurTagNew();
                    update();
                }
            }
            else if (keyMan.isBufferMenuDown())
            {
                if (getCurTagMission() != null)
                {
                    GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                    clearCurTagNew();
                    stepListUI.scrollDown();
                    clearCurTagNew();
                    update();
                }
                update();
            }
            else if (keyMan.isPressCancel() || keyMan.isPressConfirm() || keyMan.isPressMenu() || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
            {
                // In STEP and NOTE modes confirm also closes the window, unlike MISSION mode.
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                beginWaitKeyNotPress(doClose);
            }			
        }

        /// <summary>
        /// Left returns to STEP with the step cursor unchanged; up and down move only the note
        /// focus.
        /// </summary>
        void workNote(KeyMan keyMan)
        {            
            if (keyMan.isBufferMenuLeft())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
                mode = MODE.STEP;
                update();
            }
            else if (keyMan.isBufferNextCategory())
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_DOWN);
                toggleDreamRealilty();
            }
            else if (keyMan.isBufferPreCategory())
            {
                GameUI.PlaySound(GameUI.SOUND.PAGE_UP);
                toggleDreamRealilty();
            }
            else if (keyMan.isBufferMenuUp())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_UP);
                noteListUI.focusUp();
            }
            else if (keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(GameUI.SOUND.MOVE_DOWN);
                noteListUI.focusDown();
            }
            else if (keyMan.isPressCancel() || keyMan.isPressConfirm() || keyMan.isPressMenu() || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                beginWaitKeyNotPress(doClose);
            }			
            
        }

        /// <summary>
        /// After the base window's processing, each frame's keys go to exactly one handler, chosen
        /// by mode.
        /// </summary>
        public  override void work(WndInfo info)
		{
			base.work(info);

			KeyMan keyMan = info.keyMan as KeyMan;
            if (mode == MODE.MISSION)
            {
                workMission(keyMan);
            }
            else if (mode == MODE.STEP)
            {
                workStep(keyMan);
            }
            else if (mode == MODE.NOTE)
            {
                workNote(keyMan);
            }
		}
		/// <summary>
		/// Wipes the journal and both list cursors, returns to MISSION mode, then redraws the empty
		/// lists.
		/// </summary>
		public void toNewGame()
		{
            mode = MODE.MISSION;
			noteTree.clear();
			noteListUI.clear();
			missionListUI.clear();
			missionListUI.reset();
			stepListUI.clear();
			stepListUI.reset();
			update();
		}
		/// <summary>
		/// Only the tree is saved; mode and cursors are not.
		/// </summary>
		public void write(BinWriter io)
		{
			noteTree.write(io);
		}
		/// <summary>
		/// Cursors and mode are reset before loading, so the redraw starts at the top of the loaded
		/// missions.
		/// </summary>
		public void read(BinReader io)
		{
			noteListUI.clear();
			missionListUI.reset();
			stepListUI.reset();
            mode = MODE.MISSION;
            noteTree.read(io);
			update();
		}
	}
}
