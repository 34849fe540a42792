// Stand-in for UnityEngine.GUI, GUILayout and Event: the immediate-mode GUI draws nothing and is never clicked; it keeps its color and focus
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

        // no keyboard reaches an IMGUI field here: the text comes back as it went in
        public static string TextField(Rect position, string text)
        {
            nextControlName = "";
            return text ?? "";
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
