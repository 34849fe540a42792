/*
 * Spawns each prefab in vPrefab once, after its matching vDelayTime in seconds elapses, at this
 * object's position through EffectMan.
 */
using UnityEngine;
using Talribex.Effect;
using Talribex.Geometry;

public class EffectTimeCom : MonoBehaviour
{
   public Object[] vPrefab;
   public float[] vDelayTime;
   private float[] vRemainTime;
   // Start is called before the first frame update
   void Start()
   {
	if(vDelayTime != null)
	{
	    // Counts down a copy, so vDelayTime keeps its configured values.
	    vRemainTime = new float[vDelayTime.Length];
	    for(int ii=0; ii<vRemainTime.Length; ii++)
		vRemainTime[ii] = vDelayTime[ii];
	}
   }

    // Update is called once per frame
    void Update()
    {
	if(vRemainTime == null)	return;
	Point	pos = new Point(gameObject);
	for(int ii=0; ii<vRemainTime.Length; ii++)
	{
	    bool	bExp = false;
	    // Entries at or below zero are skipped, so each effect fires at most once and a zero delay
	    // never fires.
	    if(vRemainTime[ii] > 0.0f)
	    {
		vRemainTime[ii] -= Time.deltaTime;
		if(vRemainTime[ii] <= 0.0f)
		    bExp = true;
	    }
	    if(bExp == true)
	    {
		EffectMan.AddEffectInternal(vPrefab[ii],3.0f,3.0f,pos,-2.0f,EffectInfo.FLIP.NULL);
	    }
	}
   }
}
