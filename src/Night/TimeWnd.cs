/*
 * Shows the stage's time state. Each `work` call copies the current time count, reverse index and
 * a mode label from the stage into three input fields, and it does so without checking focus. Save
 * writes the stage's editor data and then the game base data through the shared game object.
 */
using Talribex.Item;
using Talribex.GUI;
using Talribex.Input;
using Talribex.SideScroller;

namespace Night {
public class TimeWnd : LayoutWnd {

	InputWnd		edTimeMode;
	InputWnd		edTotalFrame;
	InputWnd		edReverseIndex;
	Stage		stage;
	public void init(WndMan wndMan, Stage stg) {

		stage = stg;
		init(wndMan, "Time", 0f, 0f, 4f, 8f);

		// These fields have no change handler, so edits typed into them are not read back; `work`
		// overwrites them on each call.
		edTimeMode = addInput("模式", 0, null);
		edTotalFrame = addInput("total", 0, null);
		edReverseIndex = addInput("cur", 0, null);

		addSpace();
		addButton("Save", 0, onSave);
		resizeToChild();
		bBack			= true;
		bFrame			= true;
		bSelfShow	= false;

		updateUI();
	}
	public void updateData() {
	}
	public void updateUI() {
	}
	public override void work(WndInfo info) {
		edTotalFrame.text = stage.curTimeCount.ToString();
		edReverseIndex.text = stage.curReverseIndex.ToString();
		// Only NORMAL and FIX_TIME set a label, so any other mode leaves the previous text shown.
		if (stage.timeMode == Stage.TIME_MODE.NORMAL) {
			edTimeMode.text = "正常";
		} else if (stage.timeMode == Stage.TIME_MODE.FIX_TIME) {
			edTimeMode.text = "控制";
		}
	}

	public void onSave(ButtonWnd btn) {
		updateData();
		Game.theOne.stage.writeEditor(Game.theOne.getBank());
		Game.theOne.writeGameBaseData();
	}



}
}
