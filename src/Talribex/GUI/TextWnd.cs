/*
 * Implements a single-line text field window. A TextMesh shows the value, and while input is
 * active the mesh is hidden and an immediate-mode GUI text field is drawn at the window's screen
 * position. setInput starts editing, and onInputGUI draws the field and writes its contents back
 * into the TextMesh. onInput watches typed characters for a carriage return, which ends editing,
 * shows the mesh and runs the change callback.
 */
using UnityEngine;
using Talribex;
using Talribex.Geometry;
using Talribex.Render;
using Talribex.GUI;

namespace Talribex.GUI
{
	public class TextWnd : Wnd
	{
		public delegate void FN_CHANGE();

		GameObject goText;
		TextMesh mesh;
		FN_CHANGE fnChange;

		public bool bInInput;

		public string text {
			get {
				return mesh.text;
			}
			set {
				if (mesh != null) {
					mesh.text = value;
				}
			}
		}

		public void init(WndMan _wndMan, string name, float x, float y, float w, float h, FN_CHANGE fn = null)
		{
			// The base window is always named TextWnd; the name argument becomes the initial text
			// instead.
			init (_wndMan, "TextWnd", x, y, w, h, FrameMesh.STYLE.UNDER_LINE);
			fnChange = fn;

			bBack = false;
			goText = new GameObject ("TextMesh");
			goText.layer = 5;
			mesh = goText.AddComponent<TextMesh> ();
			mesh.alignment = TextAlignment.Left;
			mesh.anchor = TextAnchor.UpperLeft;
			mesh.fontSize = 25;
			mesh.text = name;
			mesh.color = new Color (0.19921875f,0.19921875f,0.36328125f,1);
			goText.transform.localScale = new Vector3(0.14f,0.14f,0.14f);
			goText.transform.localPosition = new Vector3(0.07f,-0.04f,-0.01f);
			// Parented to the frame mesh object so the text moves with the window, and left
			// inactive until onShow turns it on.
			goText.transform.parent = frameMesh.getGO ().transform;
			goText.SetActive (false);
						
		}
		
		public override void onShow (bool b)
		{
			if (goText != null) {
				goText.SetActive (b);
			}
		}

		public override bool onInput (string text)
		{
			// Returns false as soon as a carriage return appears anywhere in the batch, and true
			// otherwise.
			for (int i = 0; i < text.Length; i++) {
				if (text [i] == '\r') {
					bInInput = false;
					goText.SetActive (true);
					if (fnChange != null) {
						fnChange ();
					}
					return false;
				}
			}

			return true;
		}

		public void setInput(bool b)
		{
			bInInput = b;
			goText.SetActive (!bInInput);
		}

		public override void onInputGUI ()
		{
			Point worldPos = getWorldPos ();
			worldPos = getWndMan ().convertGUIPos (worldPos);
			// Projects the top-left point and the corner offset by size through the main camera,
			// giving the field's pixel left edge and width.
			UnityEngine.Vector3 tLeft = UnityEngine.Camera.main.WorldToScreenPoint (new UnityEngine.Vector3(worldPos.x, worldPos.y));
			UnityEngine.Vector3 tRight = UnityEngine.Camera.main.WorldToScreenPoint (new UnityEngine.Vector3(worldPos.x + size.x, worldPos.y + size.y));
			float x = tLeft.x;
			// Screen points count y from the bottom while GUI rects count from the top, so y is
			// flipped. The height is fixed at 24 pixels and the field is drawn 23 pixels lower.
			float y = UnityEngine.Screen.height - tLeft.y;
			float width = UnityEngine.Mathf.Abs (tRight.x - tLeft.x);
			float height = 24;
			UnityEngine.GUI.SetNextControlName ("input field");
			mesh.text = UnityEngine.GUI.TextField (new UnityEngine.Rect(x, y + 23, width, height), mesh.text);
			// Focus is requested on every GUI pass so that keystrokes keep going to this field.
			UnityEngine.GUI.FocusControl ("input field");
		}
	}
}
