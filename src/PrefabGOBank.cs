/*
 * Pools instances of one prefab for reuse. GoParticleSys wraps one instance and remembers its
 * particle systems, their original emission flags, its animator and its audio sources, so a reused
 * instance can be restarted. PrefabGOBank keeps free and in-use lists of these wrappers. _init
 * pre-creates one inactive instance under a shared hidden parent, and _query hands out a free
 * instance or instantiates a new one. releaseGO deactivates an instance and puts it back under the
 * hidden parent. Both classes are themselves taken from ObjPool pools through Query, and wrappers
 * go back with Pool.Release when their instances are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using Talribex;
using Talribex.Effect;
using Talribex.SideScroller;

public class GoParticleSys : PoolObj {
    GameObject      go;
    Animator        ani;
    AudioSource[]   vAudioSource;
    List< ParticleSystem >  vParticleSystem = new List < ParticleSystem >();
    /// <summary>
    /// Emission flags captured in _init, in the same order as vParticleSystem, and restored by
    /// reuseGO.
    /// </summary>
    bool[]          vOriEmit;

    public class _ObjPool : ObjPool< GoParticleSys >
    {
        public _ObjPool () : base("GoParticleSys") { }

        override
        public GoParticleSys allocate () {
            return new GoParticleSys();
        }

        /// <summary>
        /// Takes a recycled or newly allocated wrapper and binds it to the given object.
        /// </summary>
        public GoParticleSys Query (GameObject _go)
        {
            GoParticleSys gPos = Query();
            gPos._init(_go);
            return gPos;
        }
    };

    public static _ObjPool  Pool = new _ObjPool();

    public GoParticleSys () { }

    void _init (GameObject _go)
    {
        go = _go;
        vParticleSystem.Clear();
        UnityUtility.findComponentR_Force< ParticleSystem >(go, vParticleSystem);

        // Only the first Animator found in the children is kept.
        ani = go.GetComponentInChildren< Animator >();
        vOriEmit = new bool[vParticleSystem.Count];
        for ( int i = 0; i < vParticleSystem.Count; i++ ) {
            vOriEmit[i] = vParticleSystem[i].enableEmission;
        }

        vAudioSource = go.GetComponentsInChildren< AudioSource >();
        updateSoundVolume ();
    }

    public void _construct () { }

    public void _destruct ()
    {
        ani = null;
        vParticleSystem.Clear();
        vAudioSource = null;
        vOriEmit = null;
    }

    /// <summary>
    /// Sets every source to the global volume rate, overwriting any per-source volume.
    /// </summary>
    public void updateSoundVolume ()
    {
        if ( vAudioSource != null ) {
            for ( int i = 0; i < vAudioSource.Length; i++ ) {
                vAudioSource[i].volume = Talribex.Sound.SoundClipR.SOUND_VOLUME_RATE;
            }
        }
    }

    public bool check (GameObject _go)
    {
        return go == _go;
    }

    public List< ParticleSystem >     getParticleSys () { return vParticleSystem; }

    /// <summary>
    /// Restores each system's captured emission flag, clears leftover particles and replays it,
    /// then replays the animator and activates the object.
    /// </summary>
    public GameObject reuseGO ()
    {
        if ( vParticleSystem.Count != vOriEmit.Length ) {
            Debug.LogError("reuseGO () Error 0");
        }
        for ( int i = 0; i < vParticleSystem.Count; i++ ) {
            if ( vParticleSystem[i] != null ) {
                vParticleSystem[i].enableEmission = vOriEmit[i];
                vParticleSystem[i].Clear();
                vParticleSystem[i].Play();
            }
            else {
                Debug.LogError("reuseGO () Error 1");
            }
        }
        if ( ani != null ) {
            ani.Play("");
        }
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Destroys the wrapped object only; the wrapper must be returned to Pool separately.
    /// </summary>
    public void release ()
    {
        if ( go != null ) {
            GameObject.Destroy(go);
            go = null;
        }
    }
};

public class PrefabGOBank : PoolObj {
    public class _ObjPool : ObjPool< PrefabGOBank >
    {
        public _ObjPool() : base("PrefabGOBank") { }

        override
        public PrefabGOBank allocate () {
            return new PrefabGOBank();
        }

        public PrefabGOBank Query (UnityEngine.Object _prefab, bool _bKeepOneFreeGO )
        {
            PrefabGOBank pGOB = Query();
            pGOB._init(_prefab, _bKeepOneFreeGO);
            return pGOB;
        }
    };
    public static _ObjPool   Pool = new _ObjPool();

    public void _construct ()
    {
    }
    public void _destruct ()
    {
    }

    UnityEngine.Object          prefab;
    /// <summary>
    /// Shared inactive parent, so pooled instances under it stay inactive in the hierarchy until
    /// handed out.
    /// </summary>
    static GameObject           goPreCreateGO;
    List< GoParticleSys >       vInUseGO = new List< GoParticleSys >(10) ;
    List< GoParticleSys >       vFreeGO = new List< GoParticleSys >(10) ;
    /// <summary>
    /// When set, releaseUnused trims free instances down to one and never frees the bank.
    /// </summary>
    bool                        bKeepOneFreeGO;

    PrefabGOBank ()
    {
    }

    PrefabGOBank (UnityEngine.Object _prefab, bool _bKeepOneFreeGO)
    {
        _init(_prefab, _bKeepOneFreeGO);
    }

    public UnityEngine.Object getPrefab () { return prefab; }

    public void dump () {
        if ( prefab != null ) {
            string.Format(
                "{0} : U[{1}], F[{2}], ",
                prefab.name,
                vInUseGO.Count,
                vFreeGO.Count
                );
        }
    }

    void _init (UnityEngine.Object _prefab, bool _bKeepOneFreeGO)
    {
        prefab = _prefab;
        bKeepOneFreeGO = _bKeepOneFreeGO;
        // A null prefab leaves the bank empty, and releaseUnused then frees it at once.
        if ( prefab != null ) {
            if ( goPreCreateGO == null ) {
                goPreCreateGO = new GameObject("PrefabGOBank.preCreate");
                goPreCreateGO.SetActive(false);
            }
            GameObject go = null; 
            try {
                go = (GameObject)Object.Instantiate(prefab, goPreCreateGO.transform);
            }
            catch ( System.Exception ) {
                Debug.LogError("_init () Error 0");
            }
            if ( go != null ) {
                LayerMan.UpdatePlatformDisplay(go);
                go.SetActive(false);
                GoParticleSys gpos = GoParticleSys.Pool.Query(go);
                vFreeGO.Add(gpos);
            }
        }
    }

    GameObject _query (Vector3 pos, GameObject parentGO, out GoParticleSys getGpos)
    {
        GameObject goFree;
        // Reuse takes the oldest free entry; pos is applied as a local position under the new
        // parent and the rotation is reset.
        if ( vFreeGO.Count > 0 ) {	// reuse free go.
            GoParticleSys gpos = vFreeGO[0];
            gpos.updateSoundVolume();
            goFree = gpos.reuseGO ();
            vFreeGO.RemoveAt(0);
            if ( parentGO != null ) {
                goFree.transform.parent = parentGO.transform;
            }
            else {
                goFree.transform.parent = null;
            }
            goFree.transform.localPosition = pos;
            goFree.transform.rotation = Quaternion.identity;

            vInUseGO.Add(gpos);
            getGpos = gpos;

            return goFree; 
        }

        // create new. 
        if ( parentGO != null ) {
            // localPosition is set again after instantiating with a parent, so pos is local on
            // both paths, as in the reuse path.
            goFree = (GameObject)Object.Instantiate(prefab, pos, Quaternion.identity, parentGO.transform);
            goFree.transform.localPosition = pos;
        }
        else {
            goFree = (GameObject)Object.Instantiate(prefab, pos, Quaternion.identity);
        }
        GoParticleSys newGPOS = GoParticleSys.Pool.Query(goFree);
        newGPOS.updateSoundVolume();
        if ( goFree != null ) {
            vInUseGO.Add(newGPOS);
        }

        getGpos = newGPOS;
        return goFree;
    }

    /// <summary>
    /// Returns null for another prefab so the caller can try a different bank.
    /// </summary>
    public GameObject queryGO (UnityEngine.Object _prefab, Vector3 pos, GameObject parentGO, out GoParticleSys gpos)
    {
        if ( prefab != _prefab ) {							// use other queryGO.
            gpos = null;
            return null;
        }
        return _query(pos, parentGO, out gpos);
    }

    /// <summary>
    /// Returns false when the prefab differs or the object is not in use in this bank.
    /// </summary>
    public bool releaseGO (UnityEngine.Object _prefab, GameObject go)
    {
        if ( prefab != _prefab ) {							// use other releaseGO.
            return false;
        }
        for ( int i = 0; i < vInUseGO.Count; i++ ) {
            if ( vInUseGO[i].check(go) ) {
                go.SetActive(false);
                go.transform.parent = goPreCreateGO.transform;
                vFreeGO.Add(vInUseGO[i]);
                vInUseGO.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public bool releaseGO (GameObject go)
    {
        for ( int i = 0; i < vInUseGO.Count; i++ ) {
            if ( vInUseGO[i].check(go) ) {
                go.SetActive(false);
                go.transform.parent = goPreCreateGO.transform;
                vFreeGO.Add(vInUseGO[i]);
                vInUseGO.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when the bank is emptied and can be discarded; with bKeepOneFreeGO only
    /// vFreeGO[0] is kept, otherwise free instances are destroyed only when none are in use.
    /// </summary>
    public bool releaseUnused ()
    {
        if ( prefab == null ) {
            _release();
            return true;
        }
        if ( bKeepOneFreeGO ) {
            for ( int i = 1; i < vFreeGO.Count; i++, i-- ) {
                GoParticleSys.Pool.Release(vFreeGO[i]);
                vFreeGO[i].release();
                vFreeGO.RemoveAt(i);
            }
            return false;
        }
        if ( vInUseGO.Count > 0 ) {
            return false;
        }

        for ( int i = 0; i < vFreeGO.Count; i++ ) {
            GoParticleSys.Pool.Release(vFreeGO[i]);
            vFreeGO[i].release();
        }
        vFreeGO.Clear();
        prefab = null;
        return true;
    }

    /// <summary>
    /// Destroys every instance, in use or free, and clears the prefab.
    /// </summary>
    public void _release () {
        prefab = null;
        for ( int i = 0; i < vInUseGO.Count; i++ ) {
            vInUseGO[i].release();
            GoParticleSys.Pool.Release(vInUseGO[i]);
        }
        vInUseGO.Clear();

        for ( int i = 0; i < vFreeGO.Count; i++ ) {
            GoParticleSys.Pool.Release(vFreeGO[i]);
            vFreeGO[i].release();
        }
        vFreeGO.Clear();
    }

    /// <summary>
    /// Updates sound volume on the shared hidden parent, which holds the pre-created and released
    /// instances.
    /// </summary>
    public void updateSoundVolume ()
    {
        if ( goPreCreateGO != null ) {
            EffectInfo.UpdateSoundVolume(goPreCreateGO);
        }
    }
};
