/*
 * Sets up an orthographic camera that renders only the UI layer, and converts between UI,
 * main-camera and screen coordinates. init must run before any other method, since it finds the
 * main camera and creates the UI camera. When MainCom.bUseUIRender is set, the UI camera draws
 * into a screen-sized render texture. work recreates that texture when the screen size changes,
 * and onRenderImage blits the scene through a material that is given it.
 */
using UnityEngine;

using Talribex;
using Talribex.Geometry;
using Talribex.Render;
using Talribex.GUI;

namespace Talribex.GUI
{
	internal class UIRender
	{
		/// <summary>
		/// Set by the constructor, so it holds the most recently created instance.
		/// </summary>
		public static UIRender theOne;
		GameObject goMainCamera;
		Camera mainCamera;
		public Camera cameraUI;

		GameObject goUICamera;
		/// <summary>
		/// As a culling mask, 32 selects only layer 5, the layer the GUI objects are placed on; the
		/// same value is also passed as the render texture's depth-buffer bits.
		/// </summary>
		const int UI_LAYER_ID = 32;

		RenderTexture renderTexture;

		Material material;

		public UIRender()
		{
			theOne = this;
		}

		public float getSizeY()
		{
			return cameraUI.orthographicSize * 2;
		}

		public Point getSize()
		{
			float sizeY = cameraUI.orthographicSize * 2;
			return new Point (sizeY * cameraUI.aspect, sizeY);
		}

		public float getUISizeRate()
		{
			// Enlarges the UI when the main camera's aspect is below this ratio. Aspect 1.5 gives
			// about 1.185, so the orthographic size becomes about 11.85; aspect 2.0 gives 0.889,
			// which is clamped to 1.
			float ry = 1.7777778f / mainCamera.aspect;
			if (ry < 1) {
				ry = 1;
			}
			return ry;
		}

		public void init()
		{
			goMainCamera = GameObject.Find ("Main Camera");
			mainCamera = goMainCamera.GetComponent<Camera>();

			goUICamera = new GameObject ("UI camera");
			goUICamera.transform.position = new Vector3(0,0, -60);
			cameraUI = goUICamera.AddComponent<Camera> ();
			cameraUI.orthographic = true;
			// When drawing to a texture, a solid clear to the transparent backgroundColor set
			// below leaves pixels without UI transparent; otherwise only depth is cleared.
			if (MainCom.bUseUIRender) {
				cameraUI.clearFlags = CameraClearFlags.SolidColor;
			} else {
				cameraUI.clearFlags = CameraClearFlags.Depth;
			}
			cameraUI.cullingMask = UI_LAYER_ID;
			cameraUI.allowHDR = false;
			cameraUI.depth = -0.5f;

			float r = getUISizeRate ();
			cameraUI.orthographicSize = 10.0f * r;
			cameraUI.backgroundColor = new Color (0, 0, 0, 0);

			material = new Material(Shader.Find("UIShader"));
			if (MainCom.bUseUIRender) {
				createTexture ();
			}
		}
		
		void createTexture()
		{
			renderTexture = new RenderTexture(Screen.width, Screen.height, UI_LAYER_ID);
			renderTexture.name = "UI render texture";
			
			cameraUI.targetTexture = renderTexture;
			material.SetTexture("_UITex", renderTexture);
		}

		public Vector3 ScreenToWorldPoint(Vector3 pos)
		{
			return cameraUI.ScreenToWorldPoint (pos);
		}

		public Point WorldToScreenPixel(Point pos)
		{
			Vector3 v3 = cameraUI.WorldToScreenPoint (new Vector3(pos.x, pos.y, 0.0f));
			return new Point (v3.x, v3.y);
		}

		public Point WorldToScreenPos(Point pos)
		{
			Point rPos = pos;
			rPos.x -= Camera.main.transform.position.x;
			rPos.y -= Camera.main.transform.position.y;
			// Subtracts the main camera's position, then scales by the ratio of orthographic sizes
			// to turn main-camera world units into UI-camera units.
			float rate = cameraUI.orthographicSize / Camera.main.orthographicSize;
			rPos.x *= rate;
			rPos.y *= rate;
			return rPos;
		}

		public void onRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (MainCom.bUseUIRender) {
				Graphics.Blit (source, destination, material);
			}
		}
        
		public void work()
		{
			if (MainCom.bUseUIRender) {
				bool bNeedCreate = false;
				// Rebuilds the texture whenever the screen size no longer matches it.
				if (renderTexture.width != Screen.width || renderTexture.height != Screen.height) {
					bNeedCreate = true;
				}
				if (bNeedCreate) {
					createTexture ();
				}
			}
		}
	}
}
