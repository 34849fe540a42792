/*
 * Shows a translated message about a newly gained skill and, once it is dismissed, starts the
 * stage script named in open. minShowClock restarts at open, and confirm and cancel are ignored
 * until it ends, so the message stays up for at least MIN_SHOW_TIME.
 */
using TMPro;
using Talribex.GUI;
using Talribex.Text;
using Talribex.Time;
using Talribex.SideScroller;

namespace Night
{
    // 學到新能力的提示: 至少停留一下, 確定後關掉並接著跑關卡的腳本
    public class GainSkillWnd : PrefabWnd
    {
        const float MIN_SHOW_TIME = 1f;

        TextMeshPro tmInfo;
        string scriptName;
        Clock minShowClock = new Clock(MIN_SHOW_TIME);

        public void init(WndMan wndMan, Stage stg)
        {
            init(wndMan, "GainSkill", "UI/UI_FULL/UI_GAIN_SKILL", 6, 0, 4, 8);
            tmInfo = SubUI.FindChild(goUI, "Text").GetComponent<TextMeshPro>();
            show(false);
        }

        public void open(string info, string _scriptName)
        {
            // info is a text key that is translated here, not displayed as given.
            tmInfo.text = TextTrans.Find(info);
            scriptName = _scriptName;
            minShowClock.restart();
            show(true);
        }

        void doClose()
        {
            show(false);
            if (!string.IsNullOrEmpty(scriptName))
                Game.theOne.curStage.scriptVM.beginScript(scriptName);
            // Cleared so that a later close without a new open does not start the same script
            // again.
            scriptName = null;
        }

        public override void work(WndInfo info)
        {
            base.work(info);
            // The clock advances before the input checks, so time counts even on frames without a
            // KeyMan.
            minShowClock.work(info.timePass);
            KeyMan keyMan = info.keyMan as KeyMan;
            if (keyMan == null || !minShowClock.bEnd || bInWaitKeyNotePress)
                return;
            if (keyMan.isPressConfirm() || keyMan.isPressCancel())
            {
                GameUI.PlaySound(GameUI.SOUND.CONFIRM);
                beginWaitKeyNotPress(this.doClose);
            }
        }
    }
}
