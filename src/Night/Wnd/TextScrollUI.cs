/*
 * Shows a window of maxLine lines from a possibly longer text. While the text is still being typed
 * out, the view sticks to the last lines. Once the shown text equals the full text, up and down
 * scroll one line per key.
 */
using TMPro;

namespace Night
{
    // 長文的捲動: 一次顯示 maxLine 行, 打字中跟著最後一行, 打完後可用上下捲
    public class TextScrollUI
    {
        TMP_Text tmText;
        int maxLine;
        int curLine;

        public TextScrollUI(TMP_Text _tmText, int _maxLine)
        {
            tmText = _tmText;
            maxLine = _maxLine;
        }

        public void open()
        {
            curLine = 0;
        }

        public void work(Talribex.GUI.WndInfo info, string curStepText, string curFullText)
        {
            if (curStepText == null)
                return;
            string[] vLine = curStepText.Split('\n');
            int maxStart = vLine.Length > maxLine ? vLine.Length - maxLine : 0;
            KeyMan keyMan = info.keyMan as KeyMan;
            if (curStepText != curFullText)
            {
                curLine = maxStart;
            }
            else if (keyMan != null)
            {
                if (keyMan.isBufferMenuUp() && curLine > 0)
                    curLine--;
                else if (keyMan.isBufferMenuDown() && curLine < maxStart)
                    curLine++;
            }
            if (curLine > maxStart)
                curLine = maxStart;
            int count = vLine.Length - curLine < maxLine ? vLine.Length - curLine : maxLine;
            tmText.text = string.Join("\n", vLine, curLine, count);
        }
    }
}
