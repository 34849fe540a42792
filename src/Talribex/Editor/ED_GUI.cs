/*
 * A static set of editor widget calls, grouped by kind: drawing, asset pickers, popups, numeric,
 * text, toggle, vector, scroll view, label and button. The Box overloads draw through
 * UnityEngine.GUI and are where every Canvas box ends up. BasicField sends an arbitrary value to
 * the matching typed field.
 */
using System;
using Talribex.Geometry;
using UnityEngine;
using UObj = UnityEngine.Object;

namespace Talribex.Editor
{
    public class ED_GUI
    {
        //----draw
        public static void BeginHorizontal()
        {
        }
        public static void Line(Point _fromPos, Point _toPos, Color color)
        {
        }
        public static void EndHorizontal()
        {
        }

        //----sound
        public static void soundRPath(ref string pathName, ref AudioClip obj, int width)
        {
            // An exception from soundR or TextField is caught and discarded. If soundR throws,
            // pathName keeps its previous value; if TextField throws, pathName keeps what soundR
            // returned.
            try
            {
                // The path is shown at a fixed width of 300; the width argument goes only to
                // soundR.
                pathName = soundR(ref obj, width);
                TextField(pathName, 300);
            }
            catch
            {
            }
        }


        public static string soundR(ref AudioClip obj, int width)
        {
            return null;
        }
        
        //------ prefab
        public static void prefabRPath(ref string pathName, ref UObj obj, int width)
        {
            try
            {
                // Works like soundRPath, except the path is shown read-only as a label 600 wide
                // and exceptions are discarded in the same way.
                pathName = prefabR(ref obj, width);
                LabelField(pathName, 600);
            }
            catch
            {
            }
        }

        public static string prefabR(ref UObj obj, int width)
        {
            return null;
        }

        //------------ object

        public static Texture Object(string name, Texture go)
        {
            return null;
        }

        
        public static UObj Object(UObj go)
        {
            return null;
        }
        
        public static GameObject Object(GameObject go)
        {
            return null;
        }
        
        public static AnimationClip Object(AnimationClip go)
        {
            return null;
        }
        
        public static Material Object(Material go)
        {
            return null;
        }

        public static GameObject Object(string info, GameObject go)
        {
            return null;
        }
        
        //-------------------------popup
        public static int Popup(string info, int offset, string[] vStr)
        {
            return 0;
        }

        public static int Popup(int offset, string[] vStr, int width)
        {
            return 0;
        }

        public static int Popup(string info, int offset, string[] vStr, int width)
        {
            return 0;
        }

        public static int Popup(int offset, string[] vStr)
        {
            return 0;
        }

        //------------------- int
        public static int IntField(string info, int value, int width)
        {
            return 0;
        }

        public static int IntField(int value, int width)
        {
            return 0;
        }

        public static long LongField(long value, int width)
        {
            return 0;
        }

        public static int IntField(int value)
        {
            return 0;
        }

        //-----------------float
        public static float FloatField(float value)
        {
            return 0;
        }

        public static float FloatField(float value, int width)
        {
            return 0;
        }

        public static float FloatField(string info, float value, int width)
        {
            return 0;
        }
        public static float FloatField(string info, float value)
        {
            return 0;
        }

        //----------ect
        public static Color ColorField(Color color, int width)
        {
            return Color.red;
        }

        public static string TextField(string info, string str, int width)
        {
            return "";
        }

        public static void Space()
        {
        }

        public static void Separator()
        {
        }


        //----------- boolean

        public static bool Toggle(bool b, int width)
        {
            return false;
        }
        public static bool Toggle(string info, bool b, int width)
        {
            return false;
        }

        public static bool Toggle(string info, bool b)
        {
            return false;
        }

        //---------- vector
        public static void Vector2Field(string info, ref float va1, ref float va2)
        {
        }

        public static Point Vector2Field(string info, Point pos)
        {
            return pos;
        }

        //--------------- scroll view
        public static Point BeginScrollView(Point scrollPos, float width, float height)
        {
		    return scrollPos;
        }

        public static void EndScrollView()
        {
        }


        //-------------basic
        public static void LabelField(string str, float width)
        {
        }

        public static void LabelField(string str)
        {
        }

        public static string TextField(string str)
        {
            return "";
        }

        /// <summary>
        /// Dispatches on the runtime type. Only string is recognised, and it goes to TextField,
        /// whose result is returned in place of the original object. Null and every other type are
        /// logged and give null, so callers have to handle a null result.
        /// </summary>
        public static object BasicField(object obj, int width)
        {
            if (obj is string) { return TextField(obj.ToString(), width); }

            // Null is handled separately because calling obj.ToString() on it would throw.
            if(obj == null)
            {
                Debug.Log("ED_GUI.BasicField fail : ");
            }
            else
            {
                Debug.Log("ED_GUI.BasicField fail : " + obj.ToString());
            }
            

            return null;
        }

        public static string TextField(string str, int width)
        {
            return "";
        }

        public static string TextArea(string text, int height)
        {
            return "";
        }

        public static void Box(Point pos, float w, float h, string text)
        {
            // The Rect uses pos.x as the horizontal centre and pos.y as the top edge: pos (100,
            // 40), w 60, h 20 covers x 70 to 130 and y 40 to 60.
            UnityEngine.GUI.Box(new UnityEngine.Rect(pos.x - w / 2, pos.y, w, h), text);
        }

        public static void Box(Point pos, float w, float h, string text, Color color)
        {
            // GUI.color is global IMGUI state that tints every later control, so the previous
            // colour is saved here and restored after the box is drawn.
            Color c = UnityEngine.GUI.color;
            UnityEngine.GUI.color = color;
            UnityEngine.GUI.Box(new UnityEngine.Rect(pos.x - w / 2, pos.y, w, h), text);
            UnityEngine.GUI.color = c;
        }
        

        //-------------- button
        public static bool Button(string text)
        {
            return true;
        }

        public static bool Button(string text, int width)
        {
            return true;
        }
    }
}
