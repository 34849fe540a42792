/*
 * Times named steps with DateTime.Now and reports the seconds between consecutive checkpoints.
 * begin clears earlier points and records the first one, check adds more, and end builds the
 * report and clears the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CheckInfo
{
    DateTime logTime;
    string info;

    public CheckInfo(string _info)
    {
        logTime = DateTime.Now;
        info = _info;
    }

    /// <summary>
    /// Each gap is labelled with the later point's text, so every line names the step that just
    /// finished.
    /// </summary>
    public string makeInfo(CheckInfo nextInfo)
    {
        TimeSpan ts = nextInfo.logTime - logTime;

        return nextInfo.info + " : " + ts.TotalSeconds;
    }

    public double makeTime(CheckInfo nextInfo)
    {
        TimeSpan ts = nextInfo.logTime - logTime;
        return ts.TotalSeconds;
    }
}

public class _TimeChecker
{
    DateTime preLogTime = DateTime.Now;

    List<CheckInfo> vCheckInfo = new List<CheckInfo>();

    public void begin(string info)
    {
        vCheckInfo.Clear();
        check(info);
    }

    public void check(string info)
    {
        vCheckInfo.Add(new CheckInfo(info));
    }

    /// <summary>
    /// Example: begin("a") at 0 s, check("b") at 1.5 s and check("c") at 2 s give "b : 1.5" and "c
    /// : 0.5" plus a total of 2; with fewer than two points the result is an empty string.
    /// </summary>
    public string end()
    {
        string res = "";

        for (int i = 0; i < vCheckInfo.Count - 1; i++)
        {
            res += vCheckInfo[i].makeInfo(vCheckInfo[i + 1]);
            res += "\n";
        }

        if (vCheckInfo.Count >= 2)
        {
            double time = vCheckInfo[0].makeTime(vCheckInfo[vCheckInfo.Count-1]);
            res += "總時間 : " + time + "\n";
        }

        vCheckInfo.Clear();

        return res;
    }
}
