/*
 * Publishes a per-act state flag. While the event is active, meaning always on or the current time
 * is inside its range, each work call appends it to sys.vAEState. The hold-Y flag lives in a BIT
 * field under BIT_HOLD_Y and is the only data written after the version byte.
 */
using Talribex.Editor;
using Talribex.IO;

namespace Talribex.ActSystem
{
	public abstract class AE_State : ActEvent
	{
		public AE_State()
		{
		}
	  
		#region AE狀態	
		/// <summary>
		/// bHoldY is backed by the bit at BIT_HOLD_Y in bit. Reading and writing the property
		/// checks or copies that bit.
		/// </summary>
		public bool bHoldY
		{
			get { return bit.check(BIT_HOLD_Y); }
			set { bit.copy(BIT_HOLD_Y, value); }
		}
		BIT bit;
		#endregion
	  
		const int BIT_HOLD_Y = 1;
	  
		public override bool work(ActInfo _info)
		{
	    
			// The event is appended once per work call while active, so repeated calls add
			// repeated entries.
			if(isAlways())
			{
				_info.sys.vAEState.Add(this);
			}
			else if(checkRange(_info.sys.curTime, _info.sys.curAniTime))
			{
				_info.sys.vAEState.Add(this);
			}
	    
			return false; // 還有別的行為要繼續做

		}

		public override void write(BinWriter io)
		{
			base.write(io);
	    
			byte version=1;
			io.write(version);
	    
			bit.write(io);
		}

		public override void read(BinReader io)
		{
			base.read(io);
	    
			byte version;
			io.read(out version);
	    
			// The version is incremented before the check below, so bit is read for every stored
			// version.
			version++;
	    
			if(version>=1)
			{
				bit.read(io);
			}
		}
	  
		public override void release()
		{
	    
		}

		public override void makeGUI(FN_ActionList fnActList)
		{
			if(ActEvent.bOnyEditSound)
				return;
        
			base.makeGUI(fnActList);
	    
			bHoldY = ED_GUI.Toggle("固定Y軸高度", bHoldY, 200);
		}
	}//endclass
}//endnamespace
