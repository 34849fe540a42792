/*
 * Plays a sound through the abstract onPlaySound at the event's trigger time. A trigger time of 0
 * is handled in onStartAct, so the sound starts as the act begins. Later times are detected in
 * work. Serialization covers a SoundGroup and a flag that turns off distance calculation.
 */
using UnityEngine;
using Talribex.Editor;
using Talribex.IO;
using Talribex.Input;
using Talribex.Time;

namespace Talribex.ActSystem {
public abstract class AE_Sound : ActEvent {

  protected SoundGroup soundGroup = new SoundGroup();

  protected bool bNoUseRange;

  protected AE_Sound() {}

  public abstract void onPlaySound(ActInfo _info);

	/// <summary>
	/// This runs on every act start for trigger time 0. work can still play again if isTriggerTime
	/// also reports time 0.
	/// </summary>
	public override void onStartAct(ActInfo _info) {
		if(this.getTriggerTime() == 0)
			this.onPlaySound(_info);
	}

  public override bool work(ActInfo _info) {
    
    bool willPlay = false;

    // The second argument is true only when range is ANIMATION.
    if(_info.sys.isTriggerTime(this.getTriggerTime(), range == RANGE.ANIMATION)) {
      willPlay = true;
    }

    if(willPlay) {
      this.onPlaySound(_info);
    }

    return false;
  }

  public override void write(BinWriter io)
  {
    base.write(io);
    
    byte version = 2;
    io.write(version);
    
    soundGroup.write(io);
    io.write(bNoUseRange);
  }

  public override void read(BinReader io)
  {
    base.read(io);
    
    byte version;
    io.read(out version);

    // Version 0 data held a single clip, read through readOneSoundClip. Version 1 and later hold a
    // full sound group.
    if(version>=1)
    {
      soundGroup.read(io);
    }
	else {
		soundGroup.readOneSoundClip(io);
	}

    // Version 2 added bNoUseRange. Older data keeps the current value.
    if(version >= 2)
      io.read(out bNoUseRange);

    version++;
  }

  public override void release()
  {
    soundGroup.release();
  }

  /// <summary>
  /// Unlike the other events, this GUI is drawn even when bOnyEditSound is set.
  /// </summary>
  public override void makeGUI(FN_ActionList fnActList)
  {
    base.makeGUI(fnActList);
    
    soundGroup.makeGUI();
    // The toggle is inverted. When it is checked, bNoUseRange is false, so distance is used.
    bNoUseRange = !ED_GUI.Toggle("計算距離", !bNoUseRange);
  }

}//end class
}//end namespace
