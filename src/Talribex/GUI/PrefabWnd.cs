/*
 * Hosts a Unity prefab inside a Wnd: init loads the prefab from the UI_MINI or UI_FULL bank,
 * instantiates it and parents it to the frame's GameObject, and most helpers then find children of
 * that instance by name. Text3D and Icon2D wrap a named child text or sprite object for repeated
 * updates. beginWaitKeyNotPress, with WaitKeyNotPress, defers a close callback: work returns early
 * while any listed key is held, then runs the callback once on the first frame they are all
 * released.
 */
namespace Talribex.GUI
{
	using UnityEngine;
	using Talribex.Geometry;



	public class WaitKeyNotPress
	{
		public enum WAIT {
			NO,
			YES,
		};

		WAIT wait = WAIT.NO;

		public bool bInWait
		{
			get{
				return (wait == WAIT.YES);
			}
		}

		public WaitKeyNotPress()
		{
		}

		public void restart()
		{
			wait = WAIT.YES;
		}

		/// <summary>
		/// Once restarted, it stays YES until a frame in which cancel and every listed command are
		/// all up; it then stays NO until the next restart.
		/// </summary>
		public WAIT work(Night.KeyMan keyMan)
		{
			if(wait == WAIT.YES){
				if(!keyMan.isPressCancel()
					&& !keyMan.isCmdDown(4)
					&& !keyMan.isCmdDown(2)
					&& !keyMan.isCmdDown(5)
					&& !keyMan.isCmdDown(1)
					&& !keyMan.isCmdDown(17)
					&& !keyMan.isCmdDown(6)
					&& !keyMan.isCmdDown(16)
				){
					wait = WAIT.NO;
				}
				return wait;
			}
			return wait;
		}
	}

	public class Icon2D
	{
		GameObject goIcon;
		SpriteRenderer spriteRender;
		string	preIconName;
		public Icon2D(GameObject goParent, string childName)
		{
			// If the child is missing, the failure is logged and both fields stay null; show and
			// setColor check for this, while setScale, setRotateZ and setIcon need a found child.
			goIcon = UnityUtility.findChildR(goParent, childName);
			if(goIcon == null){
				Debug.Log("Icon2D get fail :  " + childName);
				return;
			}
			spriteRender = goIcon.GetComponent<SpriteRenderer>();
		}

		public void setScale(float s)
		{
			goIcon.transform.localScale = new Vector3(s, s, s) ;
		}

		public void setRotateZ(float z)
		{
			// Keeps the current x and y rotation and replaces only z.
			goIcon.transform.localEulerAngles = new Vector3(
				goIcon.transform.localEulerAngles.x, 
				goIcon.transform.localEulerAngles.y, 
				z );
		}

		public void show(bool bShow)
		{
			if(goIcon != null){
				goIcon.SetActive(bShow);
			}
		}

		public void setColor(Color color)
		{	
			if(spriteRender != null){
				spriteRender.color = color;
			}
		}
		public void setIcon(string IconFilePathName)
		{
			// The last path is cached so the same sprite is not reloaded on every call.
			if(preIconName != IconFilePathName){
				spriteRender.sprite = AssetPrefabMan.loadSprite(AssetPrefabMan.BANK.ITEMICON, IconFilePathName);
				preIconName = IconFilePathName;
			}

		}
	}

	public class Text3D
	{
		GameObject goText;
		TMPro.TextMeshPro testMeshPro;
		TextMesh textMesh;
		public bool bOnlyShowGreaterZero = true;

		public Text3D(GameObject goParent, string childName)
		{
			goText = UnityUtility.findChildR(goParent, childName);
			if(goText == null){
				Debug.Log("Text3D get fail :  " + childName);
				return;
			}
			// Either component may be present; setters update whichever exist.
			textMesh = goText.GetComponent<TextMesh>();
			testMeshPro = goText.GetComponent<TMPro.TextMeshPro>();
		}

		public void setColor(Color color)
		{	
			if(textMesh != null){
				textMesh.color = color;
			}
			if(testMeshPro != null){
				testMeshPro.color = color;
			}
		}

		public void setRotateZ(float z)
		{
			goText.transform.localEulerAngles = new Vector3(
				goText.transform.localEulerAngles.x, 
				goText.transform.localEulerAngles.y, 
				z );
		}

		public void show(bool bShow)
		{
			goText.SetActive(bShow);
		}
		public void setText(string text)
		{
			if(textMesh != null){
				textMesh.text = text;
			}
			if(testMeshPro != null){
				testMeshPro.text = text;
			}
		}

		public void setInt(int value)
		{
			string text;
			text = value.ToString();
			// Zero or negative values hide the object; the text is assigned only when it differs
			// from the current text.
			goText.SetActive(value > 0);
			if(textMesh != null){
				if(textMesh.text != text){
					textMesh.text = text;
				}
			}
			if(testMeshPro != null){
				if(testMeshPro.text != text){
					testMeshPro.text = text;
				}
			}
		}
	}

	public class PrefabWnd : Wnd
	{

		public delegate void FN_DO_CLOSE();

		protected GameObject goUI;
		FN_DO_CLOSE fnDoClose = null;
		WaitKeyNotPress waitKeyNotPress = null;


		public void init(WndMan wman, string _caption, string prafabPathName, float x, float y, float w, float h)
		{
			string name;
			// Null or empty caption falls back to the default window name.
			if(_caption == null){
				name = "PrefabWnd";
			}else if(_caption == ""){
				name = "PrefabWnd";
			}else{
				name = _caption;
			}
			init(wman, name, x, y, w, h, FrameMesh.STYLE.NULL);

			UnityEngine.Object prefab = null;
			if(prafabPathName != null){
				prefab = AssetPrefabMan.loadPrefab(new AssetPrefabMan.BANK[]{AssetPrefabMan.BANK.UI_MINI, AssetPrefabMan.BANK.UI_FULL}, prafabPathName);
			}
			// On a missing prefab, goUI stays null, and the helpers that search or parent under
			// goUI need it set.
			if(prefab == null){
				Debug.Log("PrefabWnd.Init fail : " + prafabPathName);
			}else{
				goUI = (GameObject)UnityEngine.Object.Instantiate(prefab);
				// Parenting to the frame mesh makes the prefab move with the window.
				goUI.transform.parent = frameMesh.getGO().transform;
			}
			bBack = false;
		}

		public TextMesh getTextMesh(GameObject goParent, string childName)
		{
			return getChild(goParent, childName).GetComponent<TextMesh>() ;

		}

		public TMPro.TextMeshPro getTextMeshPro(string parentName, string childName)
		{
			GameObject goChild;
			// Two-level lookup: first parentName under goUI, then childName under that.
			goChild = getChild(goUI, parentName);
			goChild = getChild(goChild, childName);
			return goChild.GetComponent<TMPro.TextMeshPro>() ;

		}

		public TMPro.TextMeshPro getTextMeshPro(string childName)
		{
			return getChild(goUI, childName).GetComponent<TMPro.TextMeshPro>() ;

		}
		public Text3D getText3D(string childName)
		{
			return new Text3D(goUI, childName);
		}

		public Icon2D getIcon2D(GameObject goParent, string childName)
		{
			return new Icon2D(goParent, childName);
		}

		public Icon2D getIcon2D(string childName)
		{
			return new Icon2D(goUI, childName);
		}

		public void setChildInt(string childName, int number)
		{
			GameObject child;
			child = UnityUtility.findChildR(goUI, childName);
			if(child != null){
				child.GetComponent<TextMesh>().text = number.ToString();
			}
		}

		public void setChildLong(string childName, long number)
		{
			GameObject child;
			child = UnityUtility.findChildR(goUI, childName);
			if(child != null){
				child.GetComponent<TextMesh>().text = number.ToString();
			}
		}

		public void setChildLong(string childName, long number, Color color)
		{
			GameObject child;
			child = UnityUtility.findChildR(goUI, childName);
			if(child != null){
				TextMesh text = child.GetComponent<TextMesh>();
				text.text = number.ToString();
				text.color = color;
			}
		}


		/// <summary>
		/// Uses TextMesh when the child has one, otherwise TextMeshPro.
		/// </summary>
		public void setChildText(string childName, string text)
		{
			GameObject child;
			child = UnityUtility.findChildR(goUI, childName);
			if(child != null){
				TextMesh textMesh = child.GetComponent<TextMesh>();
				if(textMesh != null){
					textMesh.text = text;
				}else{
					child.GetComponent<TMPro.TextMeshPro>().text = text;
				}
			}
		}

		public void setChildIcon(string childName, string IconFilePathName)
		{
			GameObject child;
			child = UnityUtility.findChildR(goUI, childName);
			if(child != null){
				// Loads the sprite from a Resources path rather than an AssetPrefabMan bank.
				child.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(IconFilePathName) ;
			}
		}

		public void showChild(string childName, bool bShow)
		{
			GameObject child;
			child = UnityUtility.findChildR_Force(goUI, childName);
			if(child != null){
				child.SetActive(bShow);
			}
		}

		public SpriteRenderer getSpriteRender(GameObject goParent, string childName)
		{
			GameObject going;
			SpriteRenderer spriteRender;

			// Returns null when either the child or its SpriteRenderer is missing.
			going = getChild(goParent, childName);
			if(going != null){
				spriteRender = going.GetComponent<SpriteRenderer>();
				if(spriteRender != null){
					return spriteRender;
				}
			}
			return null;
		}

		public GameObject getChild(GameObject goParent, string childName)
		{
			return UnityUtility.findChildR(goParent, childName);
		}

		public GameObject getChild(string childName)
		{
			return UnityUtility.findChildR(goUI, childName);
		}

		public override void show(bool b)
		{
			// The instantiated prefab is activated or deactivated together with the window.
			base.show(b);
			if(goUI != null){
				goUI.SetActive(b);
			}
		}
		
		public void toggleShow()
		{
			show(!bSelfShow);
		}

		/// <summary>
		/// Loads only from the UI_FULL bank and parents the new instance under goUI; returns null
		/// when the prefab is not found.
		/// </summary>
		public GameObject addChild(string pathName)
		{
			GameObject goChild;
			Object prefab = AssetPrefabMan.loadPrefab(AssetPrefabMan.BANK.UI_FULL, pathName);
			if(prefab == null){
				return null;
			}
			goChild = (GameObject)Object.Instantiate(prefab);
			goChild.transform.parent = goUI.transform;
			return goChild;
		}

		public void addChild(GameObject goChild)
		{
			goChild.transform.parent = goUI.transform;
		}


		public RateBar addRateBar(string barName)
		{
			GameObject goBarFrame = UnityUtility.findChildR(goUI, barName);
			return new RateBar(goBarFrame.transform.parent.gameObject, goBarFrame, barName + "(rate)", -0.2f);
		}
		
		public RateBarFrame addRateBarFrame(string parentName, string barName, string frameName, string rightFrameName, string backName, string indicatorName)
		{
			GameObject goParent = UnityUtility.findChildR(goUI, parentName);
			// Falls back to the prefab root when the named parent is missing.
			if(goParent == null){
				goParent = goUI;
			}
			return new RateBarFrame(goParent, barName, frameName, rightFrameName, backName, indicatorName);
		}

		public override bool isDragPos(Point cursorPos)
		{
			return false;
		}

		public bool bInWaitKeyNotePress
		{
			get{
				return (waitKeyNotPress != null && waitKeyNotPress.bInWait);
			}
		}

		/// <summary>
		/// Sets the callback and restarts the wait, creating the waiter on first use; it also
		/// restarts the quick-item window's noUseItemClock.
		/// </summary>
		public void beginWaitKeyNotPress(FN_DO_CLOSE _fnDoClose)
		{
			fnDoClose = _fnDoClose;
			if(waitKeyNotPress == null){
				waitKeyNotPress = new WaitKeyNotPress();
			}
			waitKeyNotPress.restart();
			Night.Game.theOne.gameUI.quickItemWnd.noUseItemClock.restart();
		}

		public override void work(WndInfo info)
		{
			// While keys are still held, base.work is skipped for the frame; after release the
			// callback runs once and is cleared, so later frames take the normal path.
			if(fnDoClose != null){
				Night.KeyMan keyMan = info.keyMan as Night.KeyMan;
				if(waitKeyNotPress.work(keyMan) == WaitKeyNotPress.WAIT.YES){
					return;
				}
				fnDoClose();
				fnDoClose = null;
			}
			base.work(info);
		}

		public virtual void onClose()
		{
			bSelfShow = false;
		}

		public PrefabWnd()
		{
		}
	}
}
