/*
 * Keeps a list of DisplayInfo entries keyed by objControlName, a dotted "stage.object" string, and
 * lets callers set their show, far-hide and leave-stage-hide flags by name. A default list lives
 * in the resource at INIT_FILE_PATH_NAME. read loads saved entries from a stream and then adds a
 * defaulted copy of each init entry the save lacks, so objects added later also appear in older
 * saves. write and writeInitFile share one format: a version byte, a short count, then each
 * entry's own data. makeGUI is an editor panel that groups entries by stage prefix, edits them and
 * adds new ones.
 */
using UnityEngine;
using System.Collections.Generic;

using Talribex.IO;
using Talribex.Editor;

public class ObjDisplayMan
{
    /// <summary>
    /// Set by the constructor, so it refers to the most recently built instance.
    /// </summary>
    public static ObjDisplayMan theOne;
    /// <summary>
    /// Index into vStageID chosen in the editor popup; it selects which stage's entries makeGUI
    /// draws.
    /// </summary>
    int objStageOffset = 0;

    List<DisplayInfo> vDisplayInfo = new List<DisplayInfo>();

    string INIT_FILE_PATH_NAME = "Config/obj_display_init";

    /// <summary>
    /// Stage prefixes collected by makeGUI from names with exactly one dot; entries are added but
    /// never removed.
    /// </summary>
    List<string> vStageID = new List<string>();
    string newDisplayObjName = "";

    public ObjDisplayMan()
    {
        theOne = this;
    }

    public void toDefault()
    {
        for (int i = 0; i < vDisplayInfo.Count; i++)
        {
            vDisplayInfo[i].toDefault();
        }
    }

    /// <summary>
    /// Hides each entry flagged by setLeaveStageHide and clears its flag, so one call to
    /// setLeaveStageHide hides an entry on one stage exit only.
    /// </summary>
    public void onLeaveStage()
    {
        for (int i = 0; i < vDisplayInfo.Count; i++)
        {
            if (vDisplayInfo[i].bLeaveStageHide)
            {
                vDisplayInfo[i].bLeaveStageHide = false;
                vDisplayInfo[i].bShow = false;
            }
        }
    }

    /// <summary>
    /// Every entry with this name is flagged, not just the first; setFarHide and enableDisplay also
    /// act on all matches.
    /// </summary>
    public void setLeaveStageHide(string objControlName)
    {
        for (int i = 0; i < vDisplayInfo.Count; i++)
        {
            if (vDisplayInfo[i].objControlName == objControlName)
            {
                vDisplayInfo[i].bLeaveStageHide = true;
            }
        }
    }

    public void setFarHide(string objControlName)
    {
        for (int i = 0; i < vDisplayInfo.Count; i++)
        {
            if (vDisplayInfo[i].objControlName == objControlName)
            {
                vDisplayInfo[i].bFarHide = true;
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first match, or null when no entry has the name.
    /// </summary>
    public DisplayInfo getDisplayInfo(string objControlName)
    {
        for (int i = 0; i < vDisplayInfo.Count; i++)
        {
            if (vDisplayInfo[i].objControlName == objControlName)
            {
                return vDisplayInfo[i];
            }
        }

        return null;
    }

    public void enableDisplay(string objControlName, bool bShow)
    {
        for (int i = 0; i < vDisplayInfo.Count; i++)
        {
            if (vDisplayInfo[i].objControlName == objControlName)
            {
                vDisplayInfo[i].bShow = bShow;
            }
        }
    }

    void cleanEmpty()
    {
        for (int i = 0; i < vDisplayInfo.Count; i++)
        {
            if (vDisplayInfo[i].objControlName == "")
            {
                vDisplayInfo.RemoveAt(i);
                // Stepping i back after RemoveAt makes the loop test the entry that slid into slot
                // i, so consecutive empty names are all removed.
                i--;
            }
        }
    }

    /// <summary>
    /// Goes through write, so entries with empty names are also removed from the in-memory list
    /// before saving.
    /// </summary>
    public void writeInitFile()
    {
        BinWriter io = File.OpenWriteResource(INIT_FILE_PATH_NAME);
        if (io != null)
        {
            write(io);
            io.release();
            File.RefreshUnityProject();
        }
    }

    public void readInitFile()
    {
        BinReader io = File.OpenReadResource(INIT_FILE_PATH_NAME);
        if (io != null)
        {
            _read(io, vDisplayInfo);
            io.release();
        }
    }

    public void write(BinWriter io)
    {
        // Empty-named entries are dropped first so the count written matches the entries that
        // follow.
        cleanEmpty();

        byte version = 0;
        io.write(version);

        // The count is stored as a 16-bit short, so the list must stay at or below 32767 entries.
        short vCount = (short)vDisplayInfo.Count;
        io.write(vCount);

        foreach (DisplayInfo info in vDisplayInfo)
        {
            info.write(io);
        }
    }

    /// <summary>
    /// Clears vReadToInfo, then fills it with as many freshly read entries as the count says; the
    /// version byte is read but not acted on.
    /// </summary>
    void _read(BinReader io, List<DisplayInfo> vReadToInfo)
    {
        byte version = io.readByte();

        short vCount = io.readShort();
        vReadToInfo.Clear();
        while (vCount > 0)
        {
            DisplayInfo dis = new DisplayInfo();
            dis.read(io);

            vReadToInfo.Add(dis);

            vCount--;
        }

        version++;
    }

    /// <summary>
    /// Example: if the save holds a.door and the init file holds a.door and a.lamp, a.lamp is added
    /// in its default state and a.door keeps its saved state.
    /// </summary>
    public void read(BinReader io)
    {
        _read(io, vDisplayInfo);

        List<DisplayInfo> vInitDispInfo = new List<DisplayInfo>();
        // If the init file can't be opened, vInitDispInfo stays empty and only the saved entries
        // remain.
        BinReader ioInit = File.OpenReadResource(INIT_FILE_PATH_NAME);
        if (ioInit != null)
        {
            _read(ioInit, vInitDispInfo);
            ioInit.release();
        }

        for (int i = 0; i < vInitDispInfo.Count; i++)
        {
            DisplayInfo info = vInitDispInfo[i];

            DisplayInfo findInfo = find(info.objControlName, vDisplayInfo);
            if (findInfo == null)
            {
                // toDefault runs before cloning, so the added entry starts from default flags
                // rather than from the flags stored in the init file.
                info.toDefault();
                vDisplayInfo.Add(info.clone());
            }
        }
    }

    DisplayInfo find(string name, List<DisplayInfo> vInfo)
    {
        for (int i = 0; i < vInfo.Count; i++)
        {
            if (vInfo[i].objControlName == name)
            {
                return vInfo[i];
            }
        }

        return null;
    }

    public void makeGUI()
    {
        ED_GUI.BeginHorizontal();
        if (ED_GUI.Button("Save", 80))
        {
            writeInitFile();
        }

        // Sorts the stored list in place, which also changes the order that a later Save writes.
        if (ED_GUI.Button("排序", 80))
        {
            vDisplayInfo.Sort(new DisplayInfoCompare());
        }

        bool bAdd = false;
        if (ED_GUI.Button("新增物件", 80))
        {
            bAdd = true;
        }
        newDisplayObjName = ED_GUI.TextField(newDisplayObjName, 200);

        ED_GUI.EndHorizontal();
        for (int i = 0; i < vDisplayInfo.Count; i++)
        {
            // Only names with exactly one dot contribute a stage prefix; any other name is drawn
            // only when its text before the first dot equals a collected prefix.
            string[] vName = vDisplayInfo[i].objControlName.Split('.');
            if (vName.Length == 2)
            {
                bool bFound = false;
                for (int j = 0; j < vStageID.Count; j++)
                {
                    if (vStageID[j] == vName[0])
                    {
                        bFound = true;
                    }
                }
                if (bFound == false)
                {
                    vStageID.Add(vName[0]);
                }
            }

            // sort
            vStageID.Sort(new StrCompare());
        }

        // The popup returns the chosen index into vStageID, and that stage filters the rows drawn
        // below.
        objStageOffset = ED_GUI.Popup(objStageOffset, vStageID.ToArray(), 200);
        for (int i = 0; i < vDisplayInfo.Count; i++)
        {
            if (vDisplayInfo[i].objControlName.Split('.')[0] == vStageID[objStageOffset])
            {
                vDisplayInfo[i].makeGUI();
            }
        }

        // The new entry is added after the rows are drawn, so it first appears on the next GUI
        // pass.
        if (bAdd &&
            newDisplayObjName != "")
        {
            DisplayInfo info = new DisplayInfo();
            // Falls back to an empty prefix when no stage has been collected yet.
            string stageID = vStageID.Count > 0 ? vStageID[objStageOffset] : "";

            // Example: with stage s1 selected, "x.lamp" is kept as typed, "lamp" becomes "s1.lamp"
            // and "a.b.c" becomes "s1.?".
            if (newDisplayObjName.Split('.').Length == 2)
            {
                info.objControlName = newDisplayObjName;
            }
            else if (newDisplayObjName.Split('.').Length == 1)
            {
                info.objControlName = stageID + "." + newDisplayObjName;
            }
            else
            {
                info.objControlName = stageID + ".?";
            }

            vDisplayInfo.Add(info);
        }
    }
}
