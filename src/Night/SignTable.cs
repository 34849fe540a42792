/*
 * Holds per-character flags for four movement abilities packed into one BIT value, plus refresh
 * flags for double jump and air dash, and decides whether a named action is allowed. check reports
 * through bCheck whether the action is one it governs, and through its return value whether that
 * action is allowed; the static bEnableAll allows all of them. Only the packed bits are saved.
 */
using Talribex.IO;
using Talribex.Editor;

namespace Night
{
    public class SignTable
    {
        const int BIT_DOUBLE_JUMP = 0x01;//二段跳
        const int BIT_GROUND_SLIDE = 0x02;//滑壘
        const int BIT_AIR_DASH = 0x04;//空中閃避
        const int BIT_GROUND_DASH = 0x08;//墊步
        BIT bit;

        /// <summary>
        /// Each setter sets or clears only its own bit, leaving the other three untouched.
        /// </summary>
        public bool bDoubleJump { get { return bit.check(BIT_DOUBLE_JUMP); } set { bit.copy(BIT_DOUBLE_JUMP, value); } }
        public bool bGroundSlide { get { return bit.check(BIT_GROUND_SLIDE); } set { bit.copy(BIT_GROUND_SLIDE, value); } }
        public bool bAirDash { get { return bit.check(BIT_AIR_DASH); } set { bit.copy(BIT_AIR_DASH, value); } }
        public bool bGroundDash { get { return bit.check(BIT_GROUND_DASH); } set { bit.copy(BIT_GROUND_DASH, value); } }

        public bool bRefreshDoubleJump = true;
        public bool bRefreshAirDash = true;
        public static bool bEnableAll = false;
        public static string DOUBLE_JUMP_ACT_NAME = "二段跳/往上";
        public static string AIR_DASH_ACT_NAME = "空中閃避";
        public void reset()
        {
            bit.clear();
        }
        /// <summary>
        /// Unrelated actions return false with bCheck false, so a caller needs bCheck to tell an
        /// action that is not governed here from one that is blocked.
        /// </summary>
        public bool check(string actName, out bool bCheck)
        {
            bCheck = false;
            if (actName == DOUBLE_JUMP_ACT_NAME)
            {
                bCheck = true;
                // Double jump is gated by bRefreshDoubleJump rather than by the stored bDoubleJump
                // bit.
                return bRefreshDoubleJump || bEnableAll;
            }
            else if (actName == "滑壘/起始")
            {
                bCheck = true;
                return bGroundSlide || bEnableAll;
            }
            else if (actName == AIR_DASH_ACT_NAME)
            {
                bCheck = true;
                return bAirDash || bEnableAll;
            }
            else if (actName == "墊步" || actName == "墊步2")
            {
                bCheck = true;
                return bGroundDash || bEnableAll;
            }
            return false;
        }
        public void write(BinWriter io)
        {
            byte version = 0;
            io.write(version);
            bit.write(io);
        }
        public void read(BinReader io)
        {
            byte version;
            io.read(out version);
            // The version byte is read but not checked, and the bits must follow it as write put
            // them.
            bit.read(io);
        }
        /// <summary>
        /// The editor row exposes only double jump and slide; the empty 50-wide labels act as
        /// spacers.
        /// </summary>
        public void makeGUI()
        {
            ED_GUI.BeginHorizontal();
            ED_GUI.LabelField("二段跳", 50);
            bDoubleJump = ED_GUI.Toggle(bDoubleJump, 30);
            ED_GUI.LabelField("", 50);
            ED_GUI.LabelField("滑壘", 50);
            bGroundSlide = ED_GUI.Toggle(bGroundSlide, 30);
            ED_GUI.LabelField("", 50);
            ED_GUI.EndHorizontal();
        }
    }
}
