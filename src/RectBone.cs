/*
 * Each frame, places game objects on named Spine bones. It also exposes the bone-to-world
 * conversion as a Vector3 or a Point.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Talribex.Geometry;

public class RectBone : MonoBehaviour 
{
	SkeletonAnimation[] vSkeletonAni;
	public GameObject[] vGoRect;
	public string[] vBoneName;
	public string forceAttackName = "";
	public bool bFlipX;


	void Start () 
	{
		vSkeletonAni = this.gameObject.GetComponentsInChildren<SkeletonAnimation>(); 
	}

	public Vector3 getBonsPos(SkeletonAnimation skAni, Bone bone, float rectZ)
	{
		float scaleX = Mathf.Abs( skAni.transform.localScale.x );

		if( this.gameObject.transform.localScale.x < 0 ) 
		{
			scaleX = -scaleX;
		}
	
		if( bFlipX )
		{
			scaleX = -scaleX;
		}	
		
		// Example: a bone at (2, 3), a skeleton x scale of -1.5 and an unflipped object give
		// scaleX 1.5. The offset from this object is then (3, 4.5), or (-3, 4.5) with bFlipX set.
		float px = bone.WorldX * scaleX + this.gameObject.transform.position.x;
		float py = bone.WorldY * Mathf.Abs(scaleX) + this.gameObject.transform.position.y;

		return new Vector3(px,py,rectZ);	
	}

	public Point getBonsPos(SkeletonAnimation skAni, Bone bone)
	{
		// The Point overload passes 0 for z and drops it.
		Vector3 v = getBonsPos(skAni, bone, 0);
		return new Point(v.x, v.y);
	}
 
	void Update () 
	{
		if(vSkeletonAni.Length == 0) return;

																		
		for(int x=0; x<vGoRect.Length; x++)
		{
			if( x < vBoneName.Length && vSkeletonAni[0].Skeleton != null)
			{
				Bone b = vSkeletonAni[0].Skeleton.FindBone(vBoneName[x]);	
				if(b != null)
				{
					vGoRect[x].transform.position = getBonsPos(vSkeletonAni[0], b, vGoRect[x].transform.position.z);	
				}
			}
		}
	}	
}
