/*
 * Loads the hero's act set into an ActionSys and checks two rules of starting acts. startActSP
 * charges the act's costSP against a UnitAttrib's SP. fnCheckChangeAct can veto a change unless
 * the start is forced.
 */
using Xunit;

namespace Night.Tests
{
    // 主角使用道具的動作: startActSP 開始動作並從屬性付出它的體力 (不夠就扣到 0);
    // 擁有者否決的動作不會開始, 除非強制 (傳送後回到站立).
    public class HeroActTests
    {
        static ActionSys heroActs()
        {
            // Action.Init runs before any ActionSys loads its acts.
            Action.Init();
            ActionSys sys = new ActionSys();
            Assert.True(sys.load("hero"));
            return sys;
        }

        [Fact]
        public void anItemActPaysItsStamina()
        {
            ActionSys sys = heroActs();
            ((Action)sys.getAction("站立")).costSP = 12;
            Talribex.UnitAttrib.UnitAttrib unitAttr = new Talribex.UnitAttrib.UnitAttrib();
            unitAttr.SP.max = 30;
            unitAttr.SP.full();

            Assert.NotNull(sys.startActSP("站立", unitAttr));
            // 30 - 12 = 18. The two further starts go 18 → 6 → 0, because the last payment is
            // clamped rather than going negative.
            Assert.Equal(18, unitAttr.SP.cur);
            sys.startActSP("站立", unitAttr);
            sys.startActSP("站立", unitAttr);
            Assert.Equal(0, unitAttr.SP.cur);

            // 沒有的動作不扣
            unitAttr.SP.full();
            // An unknown act name returns null and charges nothing.
            Assert.Null(sys.startActSP("沒有這個動作", unitAttr));
            Assert.Equal(30, unitAttr.SP.cur);
        }

        [Fact]
        public void aVetoedActStartsOnlyWhenForced()
        {
            ActionSys sys = heroActs();
            sys.startAct("跑步");
            // The veto rejects every change.
            sys.fnCheckChangeAct = (newAct, oriAct) => false;

            Assert.Null(sys.startAct("站立"));
            Assert.Equal("跑步", sys.curAct.name);
            // Passing false as the second argument starts the act despite the veto.
            Assert.NotNull(sys.startAct("站立", false));
            Assert.Equal("站立", sys.curAct.name);
        }
    }
}
