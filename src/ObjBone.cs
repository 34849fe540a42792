/*
 * Each frame, moves a set of game objects onto named bones of the first Spine skeleton found under
 * this object. Object x follows bone name x, and objects with no matching name are left alone.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Editor;

public class ObjBone : MonoBehaviour 
{
	SkeletonAnimation[] vSkeletonAni;
	public GameObject[] vGoRect;
	public string[] vBoneName;
	public bool bFlipX;
	void Start () 
	{
		vSkeletonAni = this.gameObject.GetComponentsInChildren<SkeletonAnimation>(); 
	}

	void Update () 
	{
		if(vSkeletonAni == null) return;

		if(vSkeletonAni.Length == 0) return;	

		if(vGoRect == null)	return;		

		if(vBoneName == null) return;
																	
		for(int x=0; x<vGoRect.Length; x++)
		{
			if( x < vBoneName.Length )
			{
				Bone b = vSkeletonAni[0].Skeleton.FindBone(vBoneName[x]);	
				if(b != null)
				{
					float scaleX = Mathf.Abs( vSkeletonAni[0].transform.localScale.x );
					if( this.gameObject.transform.localScale.x < 0 ) 
					{
						scaleX = -scaleX;
					}
				
					if( bFlipX )
					{
						scaleX = -scaleX;
					}	
					
					// x is mirrored once when this object has a negative x scale and once more
					// when bFlipX is set, so both together cancel out. y uses only the magnitude
					// and is never mirrored.
					float px = b.WorldX * scaleX + this.gameObject.transform.position.x;
					float py = b.WorldY * Mathf.Abs(scaleX) + this.gameObject.transform.position.y;
					vGoRect[x].transform.position = new Vector3(px,py,vGoRect[x].transform.position.z);	
				}
			}
		}
	}	
}
