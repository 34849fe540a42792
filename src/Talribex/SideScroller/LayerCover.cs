/*
 * Masks everything outside the stage with four black strips and fades the screen through a sprite
 * found under the main camera. setSize places the strips. The begin methods set a FADE state, a
 * duration and a timer, and work advances the timer each frame. The sprite's alpha is always 1
 * minus fadeTime/maxFadeTime. OUT counts the timer down, so the alpha rises to 1. IN counts it up,
 * so the alpha falls to 0. OUT_IN runs OUT and then switches to IN.
 */
using UnityEngine;


using Talribex;
using Talribex.Geometry;
using Talribex.GUI;

using Rect = Talribex.Geometry.Rect;

namespace Talribex.SideScroller {
////CLASS LayerCover : =============================================================
public class LayerCover {

////PUBLIC: ---------------------------------------------------------
	private GameObject goCoverGroup = new GameObject("LayerCover");
	private RectMesh left;
	private RectMesh top;
	private RectMesh right;
	private RectMesh bottom;

	private FADE fade = FADE.OFF;
	public delegate void FN_FADE_OUT_END();
	public LayerCover() {
		// The strips sit one unit past the camera along z. The constructor needs Camera.main and a
		// "Main Camera" object with a FADE_SPRITE descendant.
		float z = Camera.main.transform.position.z+1;
		left = new RectMesh(goCoverGroup, "left", z);
		left.setLayer("LightArea");
		left.color = Color.black;

		top = new RectMesh(goCoverGroup, "top", z);
		top.setLayer("LightArea");
		top.color = Color.black;

		right = new RectMesh(goCoverGroup, "right", z);
		right.setLayer("LightArea");
		right.color = Color.black;

		bottom = new RectMesh(goCoverGroup, "bottom", z);
		bottom.setLayer("LightArea");
		bottom.color = Color.black;

		GameObject goFadeSprite = UnityUtility.findChildR(
			GameObject.Find("Main Camera"), "FADE_SPRITE");
		centerSprite = goFadeSprite.GetComponentInChildren<SpriteRenderer>();
	}
	public void _showCenter(bool b) {
		centerSprite.gameObject.SetActive(b);
	}

	public void instantFadeOut() {
		// 瞬間的に「暗く」する
		centerSprite.gameObject.SetActive(true);
		// A zero maxFadeTime makes work treat the ratio as 0, so the alpha stays at 1 until
		// another fade begins.
		maxFadeTime = 0.0f;
		fadeTime = 0.0f;
		fade = FADE.OUT;
		Color col = new Color(0,0,0, 1.0f);
		centerSprite.color = col;
	}
	/// <summary>
	/// A zero time ends any fade at once. Without forceBegin the timer carries on from where it
	/// stands: after a fade out it is 0, so the fade starts from full black.
	/// </summary>
	public void beginFadeIn(float time, bool forceBegin = false, int _skipUpdateCounter = 0) {
		if(time == 0f) {
			fade = FADE.OFF;
			centerSprite.gameObject.SetActive(false);
			return;
		}
		if(forceBegin) {
			fadeTime = 0.0f;
		}
		maxFadeTime = time;
		fade = FADE.IN;
		centerSprite.gameObject.SetActive(true);

		// Example: a 1-second fade out stopped at fadeTime 0.3, followed by a 2-second fade in,
		// gives t = 0.15 and alpha 0.85, so the fade in picks up near the current darkness.
		float t = fadeTime / maxFadeTime;
		t = 1 - t;
		Color col = new Color(0,0,0, t);
		centerSprite.color = col;
	}
	public void beginFadeOutIn(float time) {
		centerSprite.gameObject.SetActive(true);
		maxFadeTime = time;
		fadeTime = time;
		fade = FADE.OUT_IN;
	}
	public void beginFadeOut(float time) {
		beginFadeOut(time, null);
	}
	public void beginFadeOut(float time, FN_FADE_OUT_END fn) {
		fnFadeOutEnd = fn;
		centerSprite.gameObject.SetActive(true);
		maxFadeTime = time;
		fadeTime = time;
		fade = FADE.OUT;
	}

	public bool isFadeIn() {	return fade == FADE.IN;	}
	/// <summary>
	/// This tests only the timer and ignores the state. It is also true before any fade has run,
	/// because fadeTime starts at 0.
	/// </summary>
	public bool isFadeOutEnd() {
		if(fadeTime <= 0) return true;
		return false;
	}

	public bool isFadeOff() {	return fade == FADE.OFF;	}

	/// <summary>
	/// orthographicSize is half the view height, so each strip reaches half a view past the stage
	/// edge. With size 5 and aspect 16/9, width is about 8.89, and a stage left edge at 0 gives a
	/// left strip from -8.89 to 0.
	/// </summary>
	public void setSize(Rect stageRect) {
		float height = Camera.main.orthographicSize;
		float width = height * Camera.main.aspect;
		
		Rect rect;
		// LEFT
		rect = new Rect(stageRect.left-width, stageRect.top+height, stageRect.left, stageRect.bottom-height);
		left.setPosSize(rect);
		// RIGHT
		rect = new Rect(stageRect.right, stageRect.top+height, stageRect.right+width, stageRect.bottom-height);
		right.setPosSize(rect);
		// TOP
		rect = new Rect(stageRect.left, stageRect.top+height, stageRect.right, stageRect.top);
		top.setPosSize(rect);
		// BOTTOM
		rect = new Rect(stageRect.left, stageRect.bottom, stageRect.right, stageRect.bottom-height);
		bottom.setPosSize(rect);
	}
	
	
	
	public void work() {
		float dt = UnityEngine.Time.deltaTime;

		// The alpha comes from the timer before this frame's step. The guard makes a zero duration
		// give alpha 1.
		float t = (maxFadeTime > 0) ? fadeTime / maxFadeTime : 0.0f;
		t = 1 - t;
		Color col = new Color(0,0,0, t);

		
		if(fade == FADE.IN) {
			// 少しずつ薄くする
			fadeTime += dt;
			if(fadeTime >= maxFadeTime) {
				fade = FADE.OFF;
				centerSprite.gameObject.SetActive(false);
			}
			else {
				centerSprite.gameObject.SetActive(true);
				centerSprite.color = col;
			}
		}
		else if(fade == FADE.OUT) {
			// 少しずつ「黒く」する
			fadeTime -= dt;
			// The timer is clamped at 0 and the state stays OUT, so the screen stays black. The
			// callback is cleared after it runs, so it fires once.
			if(fadeTime <= 0) {
				fadeTime = 0;
				if(fnFadeOutEnd != null) {
					fnFadeOutEnd();
					fnFadeOutEnd = null;
				}
			}
			centerSprite.color = col;
		}
		else if(fade == FADE.OUT_IN) {
			fadeTime -= dt;
			if(fadeTime <= 0) {
				// The switch to IN with the timer at 0 starts the fade in from full black on the
				// next frame.
				fade = FADE.IN;
				fadeTime = 0;
			}
			else {
				centerSprite.color = col;
			}
		}
	}


////PRIVATE: --------------------------------------------------------
	private SpriteRenderer centerSprite;
	enum FADE {
		OFF,
		IN,
		OUT,
		OUT_IN,
	}
	private float maxFadeTime;
	private float fadeTime;
	
	private FN_FADE_OUT_END fnFadeOutEnd = null;

}

} // end_package
