// Stand-in for UnityEngine.GUI, GUILayout and Event: the immediate-mode GUI draws nothing and is never clicked; it keeps its color and focus,
// and its focused text field takes the typed keys
namespace UnityEngine
{
    public class Event
    {
    }

    public static class GUI
    {
        static string nextControlName = "";
        static string focusedControl = "";

        public static Color color = Color.white;

        public static void Box(Rect position, string text)
        {
        }

        public static void SetNextControlName(string name)
        {
            nextControlName = name;
        }

        public static void FocusControl(string name)
        {
            focusedControl = name;
        }

        // the focused field (named by SetNextControlName) takes the frame's typed keys (Input.inputString): a character
        // goes at its end, '\b' takes the last one off; Return does not go into a one-line field
        public static string TextField(Rect position, string text)
        {
            string name = nextControlName;
            nextControlName = "";
            text = text ?? "";
            if (name == "" || name != focusedControl)
            {
                return text;
            }
            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                }
                else if (c != '\r' && c != '\n')
                {
                    text += c;
                }
            }
            return text;
        }
    }

    public static class GUILayout
    {
        // never clicked
        public static bool Button(string text)
        {
            return false;
        }
    }
}
