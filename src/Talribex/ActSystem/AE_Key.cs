/*
 * Waits for a key condition and then lets the subclass switch action through onTriggerKey.
 * workFrame can delay the switch. A key seen before workFrame sets bWork, and later work calls
 * fire as soon as animation time reaches workFrame, with no key needed again. The static disable
 * flags gate every instance at once. cmdA, when pressed up, vetoes the check.
 */
using UnityEngine;
using Talribex.IO;
using Talribex.Input;
using Talribex.Editor;

namespace Talribex.ActSystem {
public abstract class AE_Key : ActEvent {

  /// <summary>
  /// Frame at which the switch may happen. The value -1 gives a negative time via frameToTime, so
  /// any current time passes and the switch is immediate.
  /// </summary>
  public int workFrame=-1;

	public static bool bDisableAll_A;
	public static bool bDisableAll_B;
	public static bool bDisableAll_C;
	
public bool bTmpDisable;
	public short cmdA;
	bool bWork;
	public short cmdB;
	public KS stateB;
	const short bladeSpellCmd=5;
	bool bBladeSpell;
  
  public AE_Key(){}
  
  public AE_Key(short _cmdA, short _cmdB, KS _stateB) {
    cmdA = _cmdA;
    cmdB = _cmdB;
    stateB = _stateB;
  }
  
  public AE_Key(short _cmd, KS _state) {
    cmdB = _cmd;
    stateB = _state;
  }
	
	/// <summary>
	/// Clears the latch on each act start so an early press from a previous act does not carry
	/// over.
	/// </summary>
	public override void onStartAct(ActInfo _info) {
		bWork=false;
		bBladeSpell=false;
	}
  
  public abstract bool onTriggerKey(ActInfo info, bool bBladeSpell);
  
	bool doCheck(ActInfo info) {
		if(info.keyMan != null) {
		  // A cmdB of 0 means no key is required, so only the time test applies.
		  if(info.keyMan.check(cmdB, stateB) || cmdB==0) {
				float time=0;
				// The clock depends on range: animation time when range is ANIMATION, otherwise
				// action time.
				if(range == RANGE.ANIMATION) {
					time = info.sys.curAniTime;
				}
				else {
					time = info.sys.curTime;
				}
		    // If the key arrives before workFrame, bWork latches so later work calls finish the
		    // switch without the key.
		    if(time >= frameToTime(workFrame)) {
		      return onTriggerKey(info, bBladeSpell);
		    }
		    else {
					bWork=true;
		    }
		  }
		}
		else if(stateB == KS.UP) {
			float time=0;
			if(range == RANGE.ANIMATION) {
				time = info.sys.curAniTime;
			}
			else {
				time = info.sys.curTime;
			}
	    if(time >= frameToTime(workFrame)) {
	      return onTriggerKey(info, bBladeSpell);
	    }
	    else {
				bWork=true;
	    }			
		}
		else if(cmdB==3 && stateB == KS.UP) {
			// 連續技不要用range=always, 這會重複執行onTriggerKey
			if(info.sys.curAniTime >= frameToTime(workFrame)) {
      	return onTriggerKey(info, bBladeSpell);
    	}
    	else {
				bWork=true;
    	}
		}
		return false;
	}
  
  /// <summary>
  /// Checks run in this order: global disables, per-instance disable, the sys skip flag, a paused
  /// tick (timePass 0), the latch, then the key and range tests.
  /// </summary>
  public override bool work(ActInfo info) {
		if(bDisableAll_C)
			return false;
		
		if(bDisableAll_A)
			return false;
		if(bTmpDisable)
			return false;
    //  雖然是key, 還可以再檢查範圍
    if(info.sys.bSkipAE_Key)
      return false;
		if(info.timePass == 0)
			return false;
		// Once latched, only the workFrame time is checked and the key state is ignored.
		if(bWork) {
			return info.sys.curAniTime >= frameToTime(workFrame) && onTriggerKey(info, bBladeSpell);
		}
    // Without a keyMan, cmdA and the range are skipped and doCheck decides on its own.
    if(info.keyMan == null)
      return doCheck(info);

    // 如果cmdA有行為發生則不工作
    if(cmdA != 0 && info.keyMan.isCmdUp(cmdA))
      return false;

    if(isAlways())
        return doCheck(info);

    // 在範圍內進入檢查
    if(checkRange(info.sys.curTime, info.sys.curAniTime))
        return doCheck(info);

    return false;
  }

  /// <summary>
  /// Version 3 writes a trailing zero byte after workFrame. read skips that byte for version 3 or
  /// later.
  /// </summary>
  public override void write(BinWriter io)
  {
    base.write(io);
    
    byte version = 3;
    io.write(version);

    io.write(cmdA);

    io.write(cmdB);
    io.write((short) stateB);
		io.write(workFrame);
		io.write((byte)0);
  }

  public override void read(BinReader io)
  {
    base.read(io);
    
    byte version;
    io.read(out version);
    
    io.read(out cmdA);

    io.read(out cmdB);
    stateB = (KS) io.readShort();
		
		// Version 1 stored workFrame as a float, which is truncated to an int (for example 4.9
		// becomes 4). Version 2 and later store an int. Version 0 keeps the field's current value.
		if(version>=1) {
			if(version<=1) {
				float oriWorkTime;
				io.read(out oriWorkTime);
				workFrame = (int)oriWorkTime;
			}
			else {
				io.read(out workFrame);
			}
		}
		
		if(version>=3) {
			io.readByte();
		}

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
    
    ED_GUI.BeginHorizontal();
    ED_GUI.LabelField("按鍵A", 100);
    cmdA = (short)ED_GUI.Popup((int)cmdA, Night.KeyMan.vCMDName, 100);
    ED_GUI.EndHorizontal();

    ED_GUI.BeginHorizontal();
    ED_GUI.LabelField("按鍵B", 100);
    cmdB = (short) ED_GUI.Popup((int)cmdB, Night.KeyMan.vCMDName, 100);
    stateB = (KS) ED_GUI.Popup((int) stateB, KeyState.vKSName, 100);
    ED_GUI.EndHorizontal();
    
		ED_GUI.BeginHorizontal();
		ED_GUI.LabelField("動作切換frame,-1代表立即切換", 180);
    workFrame = ED_GUI.IntField(workFrame, 50);
		ED_GUI.EndHorizontal();
  }
	
}//end class
}//end namespace
