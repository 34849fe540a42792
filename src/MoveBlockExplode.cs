/*
 * Activates an explosion effect object and parents it under a shared "MoveBlockExplode" group
 * object created on first use. work counts down five seconds of passed time and then destroys the
 * effect.
 */
using UnityEngine;

class MoveBlockExplode
{
    static UnityEngine.GameObject goExplodeGroup = null;

    UnityEngine.GameObject goExplode = null;
    float lifeTime = 5.0f;
	public	MoveBlockExplode( GameObject _goExplode )
    {
        goExplode = _goExplode;
		Talribex.Effect.EffectInfo.UpdateSoundVolume(goExplode);
		goExplode.SetActive( true );
        if (goExplodeGroup == null) {
            goExplodeGroup = new UnityEngine.GameObject("MoveBlockExplode");
        }
        goExplode.transform.parent = goExplodeGroup.transform;
    }

    public bool work( float timePass )
    {
        lifeTime -=  timePass;
        if (lifeTime <= 0) {
            Object.Destroy( goExplode );
        }
        // The result turns true on the call where the remaining lifetime reaches zero and stays
        // true on later calls.
        return lifeTime<= 0;
    }
}
