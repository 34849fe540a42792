/*
 * Two-way binding between one InputWnd's text and a named public field of an object, resolved by
 * reflection at construction. wndToObj parses the text by the field's declared type (int, float or
 * string) and writes the result into the field; objToWnd formats the field's value with
 * Convert.ToString into the input. Unparsable numbers are stored as 0.
 */
namespace Talribex.GUI
{
	using UnityEngine;
	using System.Reflection;
	

	public class WndObjLink
	{
		System.Type objType;
		FieldInfo fieldInfo;

		Wnd wnd;
		object linkObj;
		public WndObjLink(Wnd _wnd, object _linkObj, string fieldName)
		{
			wnd = _wnd;
			linkObj = _linkObj;
			objType = linkObj.GetType();
			// GetField with only a name finds public fields only; when none matches, the failure
			// is logged and fieldInfo stays null, which wndToObj and objToWnd need set.
			fieldInfo = objType.GetField(fieldName);
			if(fieldInfo == null){
				Debug.Log("WndObjLink GetField faile : " + linkObj.ToString() + ", " + fieldName);
			}
		}
		
		void setWndValueStr(string str)
		{
			if(wnd is InputWnd){
				((InputWnd)wnd).text = str;
			}else{
				Debug.Log("WndObjLink setWndValueStr fail : " + wnd.ToString());
			}

		}

		int getWndValueInt()
		{
			int v;
			if(wnd is InputWnd){
				// Any parse failure falls back to 0, so bad input overwrites the field with 0.
				try{
					v = Parse.Int(((InputWnd)wnd).text);
				}catch{
					v = 0;
				}
			}else{
				Debug.Log("WndObjLink getWndValueInt fail : " + wnd.ToString());
				return 0;
			}
			return v;
		}

		float getWndValueFloat()
		{
			float v;
			if(wnd is InputWnd){
				try{
					v = Parse.Float(((InputWnd)wnd).text);
				}catch{
					v = 0;
				}
			}else{
				Debug.Log("WndObjLink getWndValueFloat fail : " + wnd.ToString());
				return 0;
			}
			return v;
		}
		string getWndValueString()
		{
			string str;
			if(wnd is InputWnd){
				str = ((InputWnd)wnd).text;
			}else{
				Debug.Log("WndObjLink getWndValueString fail : " + wnd.ToString());
				return "";
			}
			return str;
		}

		void wndToIntObj()
		{
			fieldInfo.SetValue(linkObj, getWndValueInt());
		}

		void wndToFloatObj()
		{
			fieldInfo.SetValue(linkObj, getWndValueFloat());
		}

		void wndToStringObj()
		{
			fieldInfo.SetValue(linkObj, getWndValueString());
		}

		public void wndToObj(){
			// Fields of any other type are only logged and left unchanged.
			if(fieldInfo.FieldType == typeof(int)){
				wndToIntObj();
			}else if(fieldInfo.FieldType == typeof(float)){
				wndToFloatObj();
			}else if(fieldInfo.FieldType == typeof(string)){
				wndToStringObj();
			}else{
				Debug.Log("WndObjLink wndToObj fail : " + objType.ToString());
			}
		}

		public void objToWnd()
		{
			// A null field value formats as an empty string.
			setWndValueStr(System.Convert.ToString(fieldInfo.GetValue(linkObj)));
		}
	}
}
