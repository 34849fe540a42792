/*
 * Calls the abstract onBeginTrail when the begin time is reached, passing the span from begin to
 * end as the trail length. isTriggerTime always receives false as its second argument. Only a
 * version byte (0) is written after the base data.
 */
using UnityEngine;
using Talribex.Editor;
using Talribex.IO;
using Talribex.Input;

namespace Talribex.ActSystem {
public abstract class AE_Trail : ActEvent {
  #region 建構
  public AE_Trail()
  {
    // With the default single frame 0, begin equals end, so the length passed is 0 until a range
    // is edited in.
    setTriggerFrame(0);
  }
  #endregion

  #region 工作
  public abstract void onBeginTrail(ActInfo info, float timeLen);

  public override bool work(ActInfo _info) {

    if(_info.sys.isTriggerTime(_beginTime, false))
    {
      // With frames 6 to 12, the length is 12/30 - 6/30 = 0.2 s.
      this.onBeginTrail(_info, _endTime - _beginTime);
    }

    return false; // 還有別的行為要繼續做
  }
  #endregion

  public override void write(BinWriter io)
  {
    base.write(io);
    
    byte version = 0;
    io.write(version);
  }

  public override void read(BinReader io)
  {
    base.read(io);
    
    byte version;
    io.read(out version);
    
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
  }// end func

}//end class
}//end namespace
