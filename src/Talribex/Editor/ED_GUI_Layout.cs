/*
 * Provides an editor int field that here returns the given value unchanged.
 */
namespace Talribex.Editor
{
    // 編輯器的自動排版欄位; 沒有編輯器時值不變
    public class ED_GUI_Layout
    {
        public static int IntField(string info, int value)
        {
            return value;
        }
    }
}
