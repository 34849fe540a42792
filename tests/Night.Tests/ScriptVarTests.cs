/*
 * Checks the VarTable behaviour that script conditions and save slots depend on. Each test builds
 * its own table. The tests cover comparison by operator, the difference between setVar and
 * setVarAdd, what reset restores, number parsing under a non-English culture, and a save written
 * and read back. After setDefaultVar the table holds built-in variables such as 金錢 and 物品數量.
 */
using System.Globalization;
using System.IO;
using Talribex.IO;
using Talribex.Script;
using Xunit;

namespace Night.Tests
{
    // 劇本變數表(VarTable): 劇本的條件判斷與存檔都靠它.
    public class ScriptVarTests
    {
        [Fact]
        public void compareVarByOperator()
        {
            VarTable vt = new VarTable();
            vt.setVarAdd("count", 12);
            vt.setVarAdd("name", "abc");
            bool bHas;

            // "=" compares text, so "012" does not equal the stored 12 even though the numbers are
            // the same.
            Assert.True(vt.compareVar("count", "=", "12", out bHas));
            Assert.True(bHas);
            Assert.False(vt.compareVar("count", "=", "012", out bHas));
            // > 與 < 比數字, 不比字串 ("12" < "9" 是字串的順序)
            Assert.True(vt.compareVar("count", ">", "9", out bHas));
            Assert.False(vt.compareVar("count", "<", "9", out bHas));
            Assert.True(vt.compareVar("count", "<", "100", out bHas));
            // 變數不是數字時 > 與 < 都不成立
            Assert.False(vt.compareVar("name", ">", "-1", out bHas));
            Assert.False(vt.compareVar("name", "<", "1", out bHas));
            // 其他的比較符號一律成立
            Assert.True(vt.compareVar("name", "A", "zzz", out bHas));
            // 沒有這個變數
            Assert.False(vt.compareVar("none", "A", "", out bHas));
            // A missing variable makes the comparison false and reports bHas as false.
            Assert.False(bHas);
        }

        [Fact]
        public void setVarOnlyExistingSetVarAddCreatesResetRestoresDefault()
        {
            VarTable vt = new VarTable();
            vt.setDefaultVar();
            // setVar changes only variables that already exist. On a missing name it returns false
            // and creates nothing, and getVarInt then gives 0.
            Assert.False(vt.setVar("hp", 3));
            Assert.False(vt.hasVar("hp"));
            Assert.Equal(0, vt.getVarInt("hp"));

            Assert.True(vt.setVarAdd("hp", 3));
            Assert.Equal(3, vt.getVarInt("hp"));
            // setVarAdd on an existing variable overwrites the current value and returns true.
            Assert.True(vt.setVarAdd("hp", 5));
            Assert.Equal(5, vt.getVarInt("hp"));

            Assert.True(vt.setVar("金錢", 250));
            // reset puts every variable back to its default: 金錢 goes from 250 to 0.
            vt.reset();
            Assert.Equal(0, vt.getVarInt("金錢"));
            Assert.Equal(3, vt.getVarInt("hp")); // 新增的變數, 預設值是第一次新增時的值
        }

        [Fact]
        public void numbersReadTheSameInAnyCulture()
        {
            CultureInfo keep = CultureInfo.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal separator, so parsing "1.5" with the current
                // culture would not give 1.5.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                VarTable vt = new VarTable();
                vt.setVarAdd("speed", "1.5");
                Assert.Equal(1.5f, vt.getVarFloat("speed"));
                Assert.Equal(1.5f, Parse.Float("1.5"));
            }
            finally
            {
                // The culture is restored in finally so that later tests run under the original
                // one.
                CultureInfo.CurrentCulture = keep;
            }
        }

        [Fact]
        public void saveKeepsCurrentValuesByPosition()
        {
            VarTable vt = new VarTable();
            vt.setDefaultVar();
            vt.setVar("金錢", 250);
            vt.setVar("作戰中", "yes");
            MemoryStream ms = new MemoryStream();
            BinWriter w = new BinWriter(ms, new BinaryWriter(ms), true);
            vt.writeSave(w);
            w.release();
            // The stream is rewound so readSave starts at the first written byte.
            ms.Position = 0;

            VarTable loaded = new VarTable();
            // The reading table gets the same default variables first, so the saved values line up
            // with the same variables by position.
            loaded.setDefaultVar();
            loaded.readSave(new BinReader(ms, new BinaryReader(ms), true));
            Assert.Equal(250, loaded.getVarInt("金錢"));
            Assert.Equal("yes", loaded.getVarString("作戰中"));
            // A variable never changed in the saved table comes back as its default "0".
            Assert.Equal("0", loaded.getVarString("物品數量"));
        }
    }
}
