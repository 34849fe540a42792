/*
 * Spawns a Spine prefab as a one-off effect under a shared parent object, at a given point and
 * depth and optionally mirrored on x. The constructor keeps the skeleton hidden; play shows it and
 * starts its first animation on track 0 without looping; release destroys the instance and does
 * nothing if the prefab was never found.
 */
using UnityEngine;
using Spine.Unity;
using Talribex.Geometry;

namespace Night
{
	public class ExtSpineAni
	{
		/// <summary>
		/// Static parent for every instance, created once when the class is first used.
		/// </summary>
		static GameObject goGroup = new GameObject("ExtSpineAni");

		GameObject goSpine;
		SkeletonAnimation anim;

		//--------------------------------------------
		public ExtSpineAni(string resourcePathName, Point initPos, float z, bool bFlipX)
		{
			Object prefab = AssetPrefabMan.loadPrefab(resourcePathName);
			if (prefab == null)
			{
				return;
			}
			goSpine = (GameObject)Object.Instantiate(prefab);
			goSpine.transform.parent = goGroup.transform;
			goSpine.transform.position = new Vector3(initPos.x, initPos.y, z);
			goSpine.transform.localScale = new Vector3(bFlipX ? -1 : 1, 1, 1);
			anim = goSpine.GetComponentInChildren<SkeletonAnimation>();
			if (anim != null)
			{
				anim.gameObject.SetActive(false);
			}
		}
		//--------------------------------------------
		public void play(string _aniNameA, string _aniNameB)
		{
			if (anim != null)
			{
				anim.gameObject.SetActive(true);
				anim.state.SetAnimation(0, _aniNameA, false);
			}
		}
		//--------------------------------------------
		public void work(float timePass)
		{
		}
		//--------------------------------------------
		public void release()
		{
			if (goSpine != null)
			{
				Object.Destroy(goSpine);
				goSpine = null;
			}
		}
	}
}
