/*
 * Reports notifications to the act system. Events that are always on, or that are inside their
 * time range, set sys.rangeNotify to themselves on every work call. Single-frame events push
 * themselves once through sys.pushNotify at their trigger time. The info string is the only
 * payload written after the base data.
 */
using UnityEngine;
using Talribex.Editor;
using Talribex.IO;
using Talribex.Input;

namespace Talribex.ActSystem {
public abstract class AE_Notify : ActEvent {

  public string info="?";

  #region 建構
  /// <summary>
  /// Defaults to a single trigger at frame 0, where begin equals end, so it counts as neither range
  /// nor always until edited.
  /// </summary>
  public AE_Notify()
  {
    setTriggerFrame(0);
  }
  #endregion

  #region 工作
  public override bool work(ActInfo _info) {
    
    if(isAlways())
    {
      _info.sys.rangeNotify = this;
    }
    else if(isRange())
    {
      if(checkRange(_info.sys.curTime, _info.sys.curAniTime))
      {
        _info.sys.rangeNotify = this;
      }
    }
    else {

      // The second argument is true only when range is ANIMATION.
      if(_info.sys.isTriggerTime(this.getTriggerTime(), this.range == RANGE.ANIMATION))
      {
        _info.sys.pushNotify(this);
      }
    }

    return false; // 還有別的行為要繼續做
  }
  #endregion

  public override void write(BinWriter io)
  {
    base.write(io);
    
    byte version = 0;
    io.write(version);
    
    io.write(info);

  }

  public override void read(BinReader io)
  {
    base.read(io);
    
    byte version;
    io.read(out version);
    
    io.read(out info);

    version++;
  }

  public override void release()
  {
    
  }

  public override void makeGUI(FN_ActionList fnActList)
  {
    if(ActEvent.bOnyEditSound)
      return;
    
    base.makeGUI(fnActList);

    info = ED_GUI.TextField(info, 200);
  }// end func

}//end class
}//end namespace
