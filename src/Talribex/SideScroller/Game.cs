/*
 * Holds the running game as a static singleton that the constructor sets, along with its config,
 * time and current stage. The bank, before or after the disaster, is refreshed from the shared
 * script variable and pushed into the current stage. Stage base data is read from Resources by
 * stage ID, and an empty data object is returned when the file is missing.
 */
using Talribex.IO;
using Talribex.Time;
using Talribex.Script;

namespace Talribex.SideScroller
{
	// 遊戲本體: 目前的關卡, 設定, 時間; Night.Game 接著加上遊戲規則
	public abstract class Game
	{
		public static Game theOne;
		public static bool bDebugJumpStage;
		public static bool bNeedWalkStageSave;

		public GameConfig gameConfig;
		public TimeInfo timeInfo = new TimeInfo();
		public StageDataMan curStageDataMan = new StageDataMan();
		public Stage curStage;

		protected Stage.BANK bank = Stage.BANK.NORMAL;

		public Game()
		{
			theOne = this;
			gameConfig = new GameConfig();
			gameConfig.read();
			timeInfo.reset();
		}

		// 災變前/後: 由 script 全域變數 "災變" 決定
		public const string VAR_DISASTER = "災變";

		public Stage.BANK getBank() { return bank; }

		public void _refreshBank()
		{
			// Only the exact string "yes" means disaster; a missing shared table or any other
			// value gives NORMAL.
			bool bDisaster = ScriptVM.shareVT != null && ScriptVM.shareVT.getVarString(VAR_DISASTER) == "yes";
			bank = bDisaster ? Stage.BANK.DISASTER : Stage.BANK.NORMAL;
			if (curStage != null)
				curStage.curBank = bank;
		}

		public StageBaseData readStageBaseData(string stageID)
		{
			Night.StageBaseData data = new Night.StageBaseData();
			data.stageID = stageID;
			BinReader io = File.OpenReadResource(Stage.fnGetBaseDataFileName(stageID));
			if (io != null)
			{
				data.read(io);
				io.release();
			}
			return data;
		}

		public void writeGameBaseData()
		{
			curStageDataMan.write(curStage.baseData);
		}

		public void writeEditor()
		{
			curStage.writeEditor(getBank());
			writeGameBaseData();
		}

		public void writeConfig()
		{
			gameConfig.write();
		}

		public abstract bool isPlay();

		public virtual void release()
		{
			if (curStage != null)
				curStage.release();
			// theOne is cleared only if it still points here, so releasing an older game does not
			// drop a newer one.
			if (theOne == this)
				theOne = null;
		}
	}
}
