/*
 * Serves as the base for all act events. It stores timing as begin and end frames at 30 frames per
 * second and keeps matching second values in _beginTime and _endTime. Subclasses call work every
 * tick and read the helpers to tell apart the modes. "Always" means both frames are -1, "single
 * trigger" means begin equals end, and "range" means the two differ. range chooses whether checks
 * use action time or the looping animation time. Serialization writes a base version byte before
 * each subclass's own version byte, and read releases resources before loading.
 */
using System;
using UnityEngine;
using Talribex.Editor;
using Talribex.IO;

namespace Talribex.ActSystem
{
    public abstract class ActEvent : ReadWrite
  {
    public const float FRAME_PER_SECOND = 30;
    private const int NO_FRAME = -1;
    public static bool bOnyEditSound;
    public static TypeMan TYPE_MAN = new TypeMan();
    private static string[] vRangeName = new string[] { "動畫時間(循環)", "動作時間(一次)" };
    public static string[] _vSubName = new string[] { "控制", "強制轉向", "追蹤目標" };
    protected float _beginTime;
    protected float _endTime;
    /// <summary>
    /// Either frame may be -1 as a sentinel. Only when both are -1 does the event run throughout
    /// the whole act.
    /// </summary>
    public int beginFrame = -1;
    public bool bEnable = true;
    public int endFrame = -1;
    public string idName = "";
    protected RANGE range = RANGE.ACTION;
    public SUB _sub;

    public abstract bool work(ActInfo info);

    public abstract void updateActName(string oriName, string newName);

    public abstract void release();

    /// <summary>
    /// The round trip through whole frames truncates. For example, 0.05 s shows as frame 1 and is
    /// stored back as 1/30, about 0.0333 s.
    /// </summary>
    public static void GUI_TimeFrame(string info, ref float time)
    {
      var frame = (int)(time * FRAME_PER_SECOND);
      frame = ED_GUI_Layout.IntField(info, frame);
      time = frame / FRAME_PER_SECOND;
    }

    /// <summary>
    /// Used only for version 0 data, which stored times. A time of -1 maps back to the -1 frame
    /// sentinel instead of being truncated.
    /// </summary>
    private void timeToFrame()
    {
      if (_beginTime == -1)
        beginFrame = -1;
      else
        beginFrame = timeToFrame(_beginTime);

      if (_endTime == -1)
        endFrame = -1;
      else endFrame = timeToFrame(_endTime);
    }

    public static int timeToFrame(float time)
    {
      // Truncates toward zero. For example, 0.5 s gives frame 15 and 0.06 s gives frame 1.
      return (int)(time * FRAME_PER_SECOND);
    }

    public static float frameToTime(int frame)
    {
      return (float)frame / FRAME_PER_SECOND;
    }

    /// <summary>
    /// Applies no sentinel handling, so a frame of -1 becomes about -0.0333 s rather than -1.
    /// </summary>
    public void frameToTime()
    {
      _beginTime = (beginFrame / FRAME_PER_SECOND);
      _endTime = endFrame / FRAME_PER_SECOND;
    }

    public virtual string getInfo()
    {
      // Takes the last dot-separated segment, so a full type name such as
      // "Talribex.ActSystem.AE_Sound" yields "AE_Sound".
      var strs = ToString().Split('.');
      return strs[strs.Length - 1];
    }

    protected bool isAlways()
    {
      if (beginFrame == -1 && endFrame == -1)
        return true;

      return false;
    }

    public virtual void onStartAct(ActInfo _info)
    {
    }

    public float getRangeTime()
    {
      return _endTime - _beginTime;
    }

    public bool isRange()
    {
      // A one-sided -1 also counts as a range. Callers test isAlways before isRange where both
      // could apply.
      return beginFrame != endFrame;
    }

    /// <summary>
    /// Both bounds are inclusive. The clock used is action time when range is ACTION and animation
    /// time otherwise.
    /// </summary>
    public bool checkRange(float curActTime, float curAniTime)
    {
      if (range == RANGE.ACTION)
        return curActTime >= _beginTime && curActTime <= _endTime;

      return curAniTime >= _beginTime && curAniTime <= _endTime;
    }

    public float getTriggerTime()
    {
      return _beginTime;
    }

    /// <summary>
    /// Setting begin and end to the same frame makes the event a single trigger.
    /// </summary>
    protected void setTriggerFrame(int frame)
    {
      beginFrame = endFrame = frame;
    }

    protected bool isTimeTrigger()
    {
      if (isAlways())
        return false;

      if (isRange())
        return false;

      return true;
    }

    /// <summary>
    /// The base version is 4, and the field order must match read: frames, sub as a byte, range as
    /// a byte, then idName.
    /// </summary>
    public virtual void write(BinWriter io)
    {
      byte ver = 4;
      io.write(ver);

      io.write(beginFrame);
      io.write(endFrame);
      io.write((byte)_sub);
      io.write((byte)range);
      io.write(idName);
    }

    public virtual void preload()
    {
    }

    public virtual void read(BinReader io)
    {
      // Subclasses free their loaded resources before new data overwrites them.
      release();

      byte ver;
      io.read(out ver);

      // Version 0 stored times in seconds, which are converted to frames. Version 1 and later
      // store frames, and the times are derived from them.
      if (ver < 1)
      {
        io.read(out _beginTime);
        io.read(out _endTime);

        timeToFrame();
      }
      else
      {
        io.read(out beginFrame);
        io.read(out endFrame);

        frameToTime();
      }

      // Fields newer than the stored version keep their current values, for example range stays
      // ACTION.
      if (ver >= 2)
        _sub = (SUB)io.readByte();

      if (ver >= 3)
        range = (RANGE)io.readByte();

      if (ver >= 4)
        io.read(out idName);
    }
    public virtual void makeGUI(FN_ActionList fnActList)
    {
      // Eleven blank rows are drawn before the timing controls.
      for (int i = 0; i < 11; ++i)
        ED_GUI.Space();

      ED_GUI.BeginHorizontal();
      ED_GUI.LabelField("時間開始/結束, 都填-1是全程, 辨識名稱", 250);
      beginFrame = ED_GUI.IntField(beginFrame, 50);
      endFrame = ED_GUI.IntField(endFrame, 50);
      idName = ED_GUI.TextField(idName, 150);
      range = (RANGE)ED_GUI.Popup((int)range, vRangeName, 120);
      ED_GUI.EndHorizontal();
    }

    public enum RANGE
    {
      ANIMATION,
      ACTION,
      TRIGGER,
    }

    public enum SUB
    {
      CONTROL,
      FLIP,
      TRACK_TARGET,
      MOVE,
    }
  }//end class
}//end namespace
