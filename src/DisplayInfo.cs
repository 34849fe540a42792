/*
 * Holds the visibility settings for the object named by objControlName: its current and default
 * shown state plus two hide flags. It can be cloned, reset to defaults, serialized behind a
 * version byte and edited as one editor GUI row.
 */
using Talribex;
using Talribex.Editor;
using Talribex.IO;
using UnityEngine;

public class DisplayInfo {
	public string objControlName = "";
	public bool bShow = true;
	public bool bDefaultShow = true;

	public bool bFarHide = false;
	public bool bLeaveStageHide = false;

	public DisplayInfo clone() {
		return new DisplayInfo {
			objControlName = objControlName,
			bShow = bShow,
			bDefaultShow = bDefaultShow,
			bFarHide = bFarHide,
			bLeaveStageHide = bLeaveStageHide
		};
	}

	public void toDefault() {
		bShow = bDefaultShow;
		bFarHide = false;
		bLeaveStageHide = false;
	}
	
	public void write( BinWriter io ) {
		byte ver = 1;
		io.write( ver );
		io.write( objControlName );
		io.write( bShow );
		io.write( bDefaultShow );
		io.write( bFarHide );
		io.write( bLeaveStageHide );
	}
	
	/// <summary>
	/// Files written by write carry ver 1, so the hide flags are read. A set flag is folded into
	/// bShow = false and then cleared, so a loaded object starts hidden with both flags off.
	/// </summary>
	public void read( BinReader io ) {
		byte ver = io.readByte();
		io.read( out objControlName );
		io.read( out bShow );
		io.read( out bDefaultShow );
		if( ver >= 1 ) {
			io.read( out bFarHide );
			io.read( out bLeaveStageHide );
		}

		if ( bFarHide ) {
			bFarHide = false;
			bShow = false;
		}

		if ( bLeaveStageHide ) {
			bLeaveStageHide = false;
			bShow = false;
		}
	}
	
	public void makeGUI() {
		ED_GUI.BeginHorizontal();
		// The name is editable only when it has exactly one dot, and only the part after it
		// changes. For example, "Stage.Door" edits "Door". Any other shape shows just the two
		// toggles.
		string[] vName = objControlName.Split( '.' );
		if( vName.Length == 2 ) {
			vName[1] = ED_GUI.TextField( vName[1], 200 );
			objControlName = vName[0] + "." + vName[1];
		}
		bShow = ED_GUI.Toggle( bShow, 40 );
		bDefaultShow = ED_GUI.Toggle( bDefaultShow, 40 );
		ED_GUI.EndHorizontal();
	}
}
