/*
 * Runs a PairAttrib through adds, rate changes and max changes and checks cur after each step.
 * Then checks which act names a SignTable lets through before learning, after learning and after
 * reset.
 */
using Night;
using Talribex.UnitAttrib;
using Xunit;

namespace Night.Tests
{
    // 角色數值: HP/MP 這類 cur/max 配對, 與主角學會的動作(SignTable)擋下沒學的動作.
    public class AttribTests
    {
        [Fact]
        public void pairStaysBetweenZeroAndMax()
        {
            PairAttrib hp = new PairAttrib();
            hp.max = 100;
            hp.full();

            // 100 - 130 clamps to 0; then 0 + 40 + 80 = 120 clamps to 100.
            hp.add(-130);
            Assert.Equal(0, hp.cur);
            hp.add(40);
            hp.add(80);
            Assert.Equal(100, hp.cur);

            // A rate of -0.25 takes a quarter of 100, leaving 75, and rateR then reads 0.25.
            hp.addRate(-0.25f);
            Assert.Equal(75, hp.cur);
            Assert.Equal(0.25f, hp.rateR);

            // Lowering max pulls cur down to it; raising max again does not refill cur.
            hp.setMax(60, true);
            Assert.Equal(60, hp.cur);
            hp.setMax(200, true);
            Assert.Equal(60, hp.cur);
        }

        [Fact]
        public void signTableGatesOnlyTheLearnedMoves()
        {
            SignTable st = new SignTable();
            bool bCheck;

            // check returns whether the act may run, and sets bCheck when the act is one the table
            // governs.
            Assert.False(st.check("滑壘/起始", out bCheck));
            Assert.True(bCheck);
            Assert.False(st.check("墊步2", out bCheck));
            Assert.False(st.check(SignTable.AIR_DASH_ACT_NAME, out bCheck));

            st.bGroundSlide = true;
            st.bGroundDash = true;
            Assert.True(st.check("滑壘/起始", out bCheck));
            Assert.True(st.check("墊步", out bCheck));
            // bGroundDash lets both 墊步 and 墊步2 through, while air dash stays blocked.
            Assert.True(st.check("墊步2", out bCheck));
            Assert.False(st.check(SignTable.AIR_DASH_ACT_NAME, out bCheck));

            // 二段跳看的是落地後有沒有恢復, 不是學會與否
            Assert.True(st.check(SignTable.DOUBLE_JUMP_ACT_NAME, out bCheck));
            st.bRefreshDoubleJump = false;
            Assert.False(st.check(SignTable.DOUBLE_JUMP_ACT_NAME, out bCheck));

            // 其他動作不歸它管
            Assert.False(st.check("攻擊", out bCheck));
            Assert.False(bCheck);

            // reset clears the learned flags again.
            st.reset();
            Assert.False(st.check("滑壘/起始", out bCheck));
        }
    }
}
