/*
 * Finishes the hero's death: the base handling runs first, then the current stage ID goes to
 * setDeathInfo and the death window opens.
 */
namespace Night
{
    public partial class Hero
    {
        // 死亡動作做完: 記下死亡處 (掉下的經驗值), 打開死亡視窗 (之後回到存檔點)
        public override void onDeadFinish()
        {
            base.onDeadFinish();
            setDeathInfo(Game.theOne.curStage.baseData.stageID);
            GameUI.theOne.openDeathWnd();
        }
    }
}
