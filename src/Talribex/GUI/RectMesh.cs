/*
 * Builds a rectangle as a standalone quad mesh under an optional parent object. The constructor
 * makes the object on layer 5 at local depth zOffset. setPosSize creates the renderer, filter and
 * mesh on first use, rebuilds the vertices on every call, and maps the full texture across the
 * rect. Positioning, scaling and visibility act on the object's transform, and release destroys
 * the object while keeping the material.
 */
using UnityEngine;
using Talribex;
using Talribex.Geometry;
using Talribex.Render;
using Talribex.GUI;
using Rect = Talribex.Geometry.Rect;

namespace Talribex.GUI
{
	public class RectMesh
	{
		/// <summary>
		/// This initializer always loads and clones the resource material, even when the
		/// constructor is later given a material to use instead.
		/// </summary>
		Material material = new Material (Resources.Load<Material> ("GameSystem/Talribex/GUI/MtrPlaneColor"));
		GameObject goMesh;
		MeshRenderer render;
		MeshFilter filter;
		Mesh mesh;
		float zOffset;
		GameObject goParent;
		Point size;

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

		public RectMesh (GameObject _goParent, string name, float z, Material mtr = null)
		{
			if (mtr != null) {
				// The caller's material is kept as the same reference, so the color setter then
				// changes that material wherever else it is used.
				material = mtr;
			}
			goParent = _goParent;
			zOffset = z;
			goMesh = new GameObject (name);
			if (goParent != null) {
				goMesh.transform.parent = goParent.transform;
			}
			// zOffset is the object's local z and is reapplied when setPosSize has to recreate the
			// object after release.
			goMesh.transform.localPosition = new Vector3 (0, 0, zOffset);
			goMesh.layer = 5;

		}

		public void setLayer (string layerName)
		{
			goMesh.layer = LayerMask.NameToLayer (layerName);
		}

		public void setLocalPos(Point pos)
		{
			// Sets local z to 0, dropping the zOffset given at construction.
			goMesh.transform.localPosition = new Vector3 (pos.x, pos.y, 0.0f);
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
			// Keeps the stored width and rebuilds the quad from a new Rect made of zero, zero,
			// that width and y.
			setPosSize (new Rect (0, 0, size.x, y));
		}

		public void setLocalScale(float sx, float sy)
		{
			if (goMesh != null) {
				goMesh.transform.localScale = new Vector3 (sx, sy, 1);
			}
		}

		public void setWorldPos(Vector3 v3)
		{
			if (goMesh != null) {
				goMesh.transform.position = v3;
			}
		}
		public void setLocalPosScale(float x, float y, float z, float sx, float sy)
		{
			if (goMesh != null) {
				goMesh.transform.localPosition = new Vector3 (x, y, z);
				goMesh.transform.localScale = new Vector3 (sx, sy, 1);
			}
		}

		public void setPosSize (Rect rect)
		{
			if (mesh != null) {
				// Unlike RateBar there is no unchanged-size shortcut, so every call clears and
				// refills the mesh.
				mesh.Clear ();
			}
			size.x = rect.right - rect.left;
			size.y = rect.top - rect.bottom;

			if (goMesh == null) {
				goMesh = new GameObject ("Rect");
				if (goParent != null) {
					goMesh.transform.parent = goParent.transform;
				}
				goMesh.transform.localPosition = new Vector3 (0, 0, zOffset);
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

			// The horizontal coordinate spans the full 0 to 1, so the whole texture is stretched
			// over the rect whatever its size.
			uv [2].x = 1.0f;
			uv [2].y = 1.0f;

			uv [3].x = 1.0f;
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

			// Uses the same corner order and triangle pair as RateBar: bottom-left, top-left,
			// top-right, bottom-right.
			int[] tris = new int[]{ 0, 1, 2, 0, 2, 3 };

			mesh.vertices = vec;
			mesh.triangles = tris;
			mesh.uv = uv;

			mesh.RecalculateNormals ();
			mesh.RecalculateBounds ();

			filter.mesh = mesh;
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
