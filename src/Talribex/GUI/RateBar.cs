/*
 * Draws a horizontal fill bar as a textured quad that takes the place of a sprite already in the
 * scene. The constructor reads the sprite's world bounds into oriRect, builds the quad at full
 * width through setPosSize, and then hides the sprite. setSizeRateX narrows the quad from its left
 * edge and crops the texture to match, so the fill is cut rather than squeezed. The material,
 * object, renderer, filter and mesh are created on first use inside setPosSize. release drops all
 * of them except the material, so a later resize can rebuild them.
 */
using UnityEngine;
using Talribex;
using Talribex.Geometry;
using Talribex.GUI;
using Talribex.Render;
using Rect = Talribex.Geometry.Rect;

namespace Talribex.GUI
{
	public class RateBar
	{
		Material material;
		GameObject goMesh;
		MeshRenderer render;
		MeshFilter filter;
		Mesh mesh;
		GameObject goParent;

		GameObject goOri;
		Point size;
		/// <summary>
		/// Full-size bounds of the hidden sprite; every rate and texture crop is measured against
		/// its width.
		/// </summary>
		Rect oriRect;

		public string name {
			set {
				goMesh.name = value;
			}
		}

		public Color color {
			set {
				material.color = value;
			}
		}

		public float maxWidth {
			get {
				return oriRect.width;
			}
		}

		public RateBar (GameObject _goParent, GameObject _goOri, string name, float z)
		{
			goOri = _goOri;
			goParent = _goParent;
			goMesh = new GameObject (name);
			goMesh.layer = 5;
			goMesh.transform.localPosition = _goOri.transform.localPosition;

			SpriteRenderer sr = goOri.GetComponent<SpriteRenderer> ();
			// Uses the renderer's world-space bounds, so the bar matches the sprite as it is
			// currently placed and scaled.
			oriRect = new Rect (sr.bounds.min.x, sr.bounds.max.y, sr.bounds.max.x, sr.bounds.min.y);
			setPosSize (oriRect);

			// The quad now stands in for the sprite, so the sprite itself is hidden once the mesh
			// has been built.
			goOri.SetActive (false);
		}

		public void show (bool b)
		{
			if (goMesh != null) {
				goMesh.SetActive (b);
			}
		}

		public void setSizeY(float y)
		{
			size.y = y;
			setPosSize (new Rect (0, 0, size.x, y));
		}

		public void setSizeRateX(float rateX)
		{
			Rect rect = oriRect;
			// Only the right edge moves: with width 4 and rateX 0.25 the right edge lands at left
			// plus 1, and a rate above 1 reaches past the original edge.
			rect.right = oriRect.left + (oriRect.width * rateX);

			setPosSize (rect);
		}

		public void setPosSize (Rect rect)
		{
			Point oriSize = size;
			size.x = rect.right - rect.left;
			size.y = rect.top - rect.bottom;
			// Only the size is compared, so a rect with the same width and height but a new
			// position returns here. Because release does not reset size, a call after release
			// with the same size also returns without rebuilding.
			if (oriSize.x == size.x && oriSize.y == size.y) {
				return;
			}

			if (material == null) {
				SpriteRenderer sr = goOri.GetComponent<SpriteRenderer> ();
				// Clones the resource material so that setting color on one bar leaves others
				// alone, then gives it the hidden sprite's texture.
				material = new Material (Resources.Load<Material> ("GameSystem/Talribex/GUI/MtrRateBarColor"));
				material.SetTexture ("_MainTex", sr.sprite.texture);
			}

			if (goMesh == null) {
				goMesh = new GameObject ("Rect");
				goMesh.transform.parent = goParent.transform;
				goMesh.transform.localPosition = goOri.transform.localPosition;
			}
			if (render == null) {
				render = goMesh.AddComponent<MeshRenderer> ();
				render.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				render.receiveShadows = false;
				render.material = material;

			}

			if (filter == null) {
				filter = goMesh.AddComponent<MeshFilter> ();
			}

			if (mesh == null) {
				mesh = new Mesh ();
				mesh.name = "Wnd mesh";
			}
			Vector2[] uv = new Vector2[4];
			uv [0].x = 0.0f;
			uv [0].y = 0.0f;

			uv [1].x = 0.0f;
			uv [1].y = 1.0f;

			// The horizontal texture coordinate follows the fill ratio, so a quad at 0.25 of the
			// full width shows the left quarter of the texture.
			uv [2].x = size.x / oriRect.width;
			uv [2].y = 1.0f;

			uv [3].x = size.x / oriRect.width;
			uv [3].y = 0.0f;

			Vector3[] vec = new Vector3 [4];
			vec [0].x = rect.left;
			vec [0].y = rect.bottom;

			vec [1].x = rect.left;
			vec [1].y = rect.top;

			vec [2].x = rect.right;
			vec [2].y = rect.top;

			vec [3].x = rect.right;
			vec [3].y = rect.bottom;

			// Vertices run bottom-left, top-left, top-right, bottom-right, and these two triangles
			// cover the quad with the same winding.
			int[] tris = new int[]{ 0, 1, 2, 0, 2, 3 };

			mesh.vertices = vec;
			mesh.triangles = tris;
			mesh.uv = uv;

			mesh.RecalculateNormals ();
			mesh.RecalculateBounds ();

			filter.mesh = mesh;
			goMesh.transform.parent = goParent.transform;
		}

		public void release()
		{
			if (goMesh != null) {
				GameObject.Destroy (goMesh);
				goMesh = null;

				render = null;
				filter = null;
				mesh = null;
			}
		}
	}
}
