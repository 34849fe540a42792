// Stand-in for UnityEngine.Input: answers from the key states that UnityLoop holds
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> vHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> vDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> vUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> vAxis = new Dictionary<string, float>();
        static string typed = "";
        static string curTyped = "";

        public static Vector3 mousePosition { get; internal set; }

        public static string inputString
        {
            get { return curTyped; }
        }

        public static bool GetKey(KeyCode key)
        {
            return vHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return vDown.Contains(key);
        }

        public static float GetAxisRaw(string axisName)
        {
            // An axis never set gives 0 here; Unity throws an ArgumentException for an axis that
            // is not set up.
            return vAxis.TryGetValue(axisName, out float v) ? v : 0f;
        }

        public static string[] GetJoystickNames()
        {
            // Always empty, as though no joystick were connected, unlike Unity.
            return new string[0];
        }

        internal static void press(KeyCode key)
        {
            if (vHeld.Add(key))
            {
                vDown.Add(key);
                typed += charOf(key);
            }
        }

        internal static void release(KeyCode key)
        {
            if (vHeld.Remove(key))
            {
                vUp.Add(key);
            }
        }

        internal static void setAxis(string axisName, float value)
        {
            vAxis[axisName] = value;
        }

        static string charOf(KeyCode key)
        {
            if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
            {
                return "\r";
            }
            if (key == KeyCode.Backspace)
            {
                return "\b";
            }
            if (key >= KeyCode.Space && key <= KeyCode.BackQuote || key >= KeyCode.A && key <= KeyCode.Z)
            {
                return ((char)key).ToString();
            }
            return "";
        }

        // what was pressed before a frame is seen in it, then forgotten
        internal static void beginFrame()
        {
            curTyped = typed;
            typed = "";
        }

        internal static void endFrame()
        {
            vDown.Clear();
            vUp.Clear();
            curTyped = "";
        }

        internal static void reset()
        {
            vHeld.Clear();
            vDown.Clear();
            vUp.Clear();
            vAxis.Clear();
            typed = "";
            curTyped = "";
            mousePosition = Vector3.zero;
        }
    }
}
