/*
 * Plays pooled prefab effects through a two-phase lifetime and keeps them under one shared scene
 * group. EffectInfo holds one effect's settings and its live instance. An init method loads or
 * registers a prefab with PrefabGOMan, and restartInstantiate takes an instance from it and
 * applies flip and rotation. Its work call counts the emission time down and turns particle
 * emission off, then counts the fade time down and sets bEnd. EffectMan is a lazily created
 * singleton: its Work call moves the group by a shake offset, ticks every effect and releases
 * those that have ended. EffectInfo also saves and loads its settings in a versioned binary form
 * and draws editor fields for them.
 */
using System;
using System.Collections.Generic;
using Talribex.Geometry;
using Talribex.Sound;
using Talribex.IO;
using Talribex.Editor;
using UnityEngine;

namespace Talribex.Effect {
    /// <summary>
    /// Emit time, fade time, path, link mode, bone name and extra rotations persist through write
    /// and read. The live instance, particle list, position and flip are runtime state that the
    /// init methods fill.
    /// </summary>
    public class EffectInfo : PoolObj {
        /// <summary>
        /// Pool for EffectInfo; allocate supplies a new EffectInfo whenever the pool needs one.
        /// </summary>
        public class _ObjPool : ObjPool<EffectInfo> {
            public _ObjPool() : base("EffectInfo") { }
            public override EffectInfo allocate() {
                return new EffectInfo();
            }
        }
        public static _ObjPool Pool = new _ObjPool();
        public float maxEmitTime = 1;
        public float leftEmitTime;
        public float leftTime = 1;
        public float maxLeftTime = 1;
        public string linkBoneName = "";
        public string effectPathName = "";
        /// <summary>
        /// Incremented by each _destruct and never reset, so it counts how many times this instance
        /// has been recycled.
        /// </summary>
        public int recycleCounter;

        private List<ParticleSystem> vParticleSystem = new List<ParticleSystem>();
        private GameObject linkGO;
        private UnityEngine.Object prefab;

        private GameObject goPos;
        public GameObject goEffect;
        public float localZ;
        public FLIP flip;
        /// <summary>
        /// Uniform scale read from the instance's localScale.y before flipping. y is used because
        /// only x is ever negated by NEGTIVE_X, so y still holds the unsigned size.
        /// </summary>
        private float oriScale = 1;
        public bool bAutoRelease = true;

        public void _construct() { }
        /// <summary>
        /// Returns every setting to its field default except recycleCounter. It only clears the
        /// instance and prefab references; handing the instance back to PrefabGOMan is release's
        /// job.
        /// </summary>
        public void _destruct() {
            leftEmitTime = 0;
            maxEmitTime = 1;
            leftTime = 1;
            maxLeftTime = 1;
            linkBoneName = "";
            linkGO = null;
            effectPathName = "";
            prefab = null;
            goPos = null;
            goEffect = null;
            localZ = 0;
            flip = FLIP.NULL;
            oriScale = 1;
            link = LINK.LOCAL_DIR;
            extRotateZ = 0;
            extRotateX = 0;
            extRotateY = 0;
            bEnd = false;
            pos = new Point();
            recycleCounter++;
        }

        /// <summary>
        /// The aliases share numeric values. NONE and RIGHT behave exactly as NULL, and LEFT,
        /// LEFT_RIGHT, H and VERTICAL behave exactly as NEGTIVE_X; ROTATE_Y_180 has no alias.
        /// </summary>
        public enum FLIP {
            NULL,
            NEGTIVE_X,
            ROTATE_Y_180,
            // 其他檔案用的名稱: 不翻 / 左右翻
            NONE = NULL,
            RIGHT = NULL,
            LEFT = NEGTIVE_X,
            LEFT_RIGHT = NEGTIVE_X,
            H = NEGTIVE_X,
            VERTICAL = NEGTIVE_X,
        }

        public enum LINK {
            LOCAL_DIR,
            GLOBAL_NO_DIR,
            GLOBAL_DIR,
            LOCAL_NO_DIR,
        }

        /// <summary>
        /// Editor labels for LINK. makeGUI casts the popup index straight to LINK, so this order
        /// must match the enum order.
        /// </summary>
        public static string[] vLinkName = new string[] {         
            "角色有方向",
            "全域無方向",
            "全域有方向",
            "角色無方向"
        };

        public LINK link;
        public float extRotateZ;
        public float extRotateX;
        public float extRotateY;

        public bool bEnd;

        private Point pos;

        /// <summary>
        /// Sets the main module's simulationSpeed on each particle system in the list taken at the
        /// last instantiation; for example, 0.5 plays them at half speed.
        /// </summary>
        public void setParticleTimeRate(float rate) {
            if (vParticleSystem != null) {
                for (int i = 0; i < vParticleSystem.Count; i++) {
                    ParticleSystem.MainModule m = vParticleSystem[i].main;                
                    m.simulationSpeed = rate;
                }
            }
        }

        /// <summary>
        /// Reapplies flip and extra rotations to the live instance, the same way the end of
        /// restartInstantiate does. Example: localScale.y 2 with NEGTIVE_X gives scale (-2, 2, 2).
        /// For ROTATE_Y_180 the world z is negated from its current value, so each call mirrors it
        /// again.
        /// </summary>
        public void _setFace(bool bFaceRight) {
            if (goEffect != null) {
                oriScale = goEffect.transform.localScale.y;

                if (flip == FLIP.NEGTIVE_X) {
                    goEffect.transform.localScale = new Vector3(-oriScale, oriScale, oriScale);
                    goEffect.transform.localRotation = Quaternion.Euler(extRotateX, extRotateY, extRotateZ);
                } else {
                    if (flip == FLIP.ROTATE_Y_180) {

                        goEffect.transform.position = new Vector3(goEffect.transform.position.x, goEffect.transform.position.y, -goEffect.transform.position.z);

                        goEffect.transform.localScale = new Vector3(oriScale, oriScale, oriScale);
                        goEffect.transform.localRotation = Quaternion.Euler(extRotateX, extRotateY + 180, extRotateZ);
                    } else {
                        goEffect.transform.localScale = new Vector3(oriScale, oriScale, oriScale);
                        goEffect.transform.localRotation = Quaternion.Euler(extRotateX, extRotateY, extRotateZ);
                    }
                }
            }
        }

        public void linkParent(GameObject goParent) {
        }

        /// <summary>
        /// Replaces the local rotation with the extra X and Y angles and rz plus extRotateZ. The
        /// extra 180 degree Y turn that ROTATE_Y_180 applies elsewhere is not added here.
        /// </summary>
        public void setRotateZ(float rz) {
            if (goEffect != null) {
                goEffect.transform.localRotation = Quaternion.Euler(extRotateX, extRotateY, rz + extRotateZ);
            }
        }

        /// <summary>
        /// Point.moveTo advances the stored position toward targetPos by speed. The result is then
        /// pushed to the instance, and moveTo's result is returned.
        /// </summary>
        public bool moveTo(Point targetPos, float speed) {
            bool b = pos.moveTo(targetPos, speed);
            setPosition(pos);
            return b;
        }

        public void linkToGO(GameObject _linkGO) {
            linkGO = _linkGO;
        }

        public Point getPos() {
            return pos;
        }

        /// <summary>
        /// Stores the position and moves the instance in x and y. With ROTATE_Y_180, z becomes
        /// localZ - 10 (localZ 0 gives -10); otherwise the instance keeps its current local z.
        /// </summary>
        public void setPosition(Point _pos) {
            pos = _pos;
            if (flip == FLIP.ROTATE_Y_180) {
                if (goEffect != null) {
                    goEffect.transform.localPosition = new Vector3(pos.x, pos.y, localZ - 10);
                }
            } else {
                if (goEffect != null) {
                    goEffect.transform.localPosition = new Vector3(pos.x, pos.y, goEffect.transform.localPosition.z);
                }
            }
        }

        public void show(bool bShow) {
            if (goEffect != null) {
                goEffect.SetActive(bShow);
            }
        }

        /// <summary>
        /// Activates only the descendant named at index showOffset and deactivates the other named
        /// ones. Names that are not found are skipped, and an offset outside the array hides every
        /// one that is found.
        /// </summary>
        public void showChildGO(string[] vChildeName, int showOffset) {
            if (goEffect != null) {
                for (int i = 0; i < vChildeName.Length; i++) {
                    GameObject go = UnityUtility.findChildR(goEffect, vChildeName[i]);
                    if (go != null) {
                        go.SetActive(i == showOffset);
                    }
                }
            }
        }

        public void clearParticleSystem() {
            if (vParticleSystem != null) {
                for (int i = 0; i < vParticleSystem.Count; i++) {
                    if (vParticleSystem[i] != null) {
                        vParticleSystem[i].Clear();
                    }
                }
            }
        }

        /// <summary>
        /// The small remaining emit time makes the next work tick pass through the branch that
        /// turns emission off before fading starts.
        /// </summary>
        public void instantFade() {
            leftEmitTime = 0.001f;
        }

        /// <summary>
        /// Zero skips the emission branch in work. Fading therefore starts on the next tick without
        /// emission being turned off there.
        /// </summary>
        public void beginFade() {
            leftEmitTime = 0;
        }

        public void beginFade(float time) {
            leftEmitTime = time;
        }

        public void preCreateFreeGameObject() {
            prefab = PrefabGOMan.PreCreateFreeGameObject(effectPathName);
        }

        /// <summary>
        /// Created once, when the class is first used; _preLoadPrefabNoKeepOne deactivates it.
        /// </summary>
        static GameObject goPreloadEffectInfoGroup = new GameObject("Preload Effect Info");

        /// <summary>
        /// 更新物件及其所有子物件的音量
        /// </summary>
        static List<GameObject> vAllGOSound = new List<GameObject>();
        /// <summary>
        /// Every AudioSource found is given SoundClipR.SOUND_VOLUME_RATE as its volume. The static
        /// list is cleared and refilled on each call, so one call's collected objects are
        /// overwritten by the next.
        /// </summary>
        public static void UpdateSoundVolume(GameObject go) {
            vAllGOSound.Clear();
            UnityUtility.getAllChildR_Force(go, vAllGOSound);
            for (int i = 0; i < vAllGOSound.Count; i++) {
                AudioSource[] vSource = vAllGOSound[i].GetComponents<AudioSource>();
                foreach (AudioSource source in vSource) {
                    source.volume = SoundClipR.SOUND_VOLUME_RATE;
                }
            }
        }

        /// <summary>
        /// Set by initExtPrafab and initClone; when true, restartInstantiate applies
        /// UpdateSoundVolume to the new instance.
        /// </summary>
        bool bUpdateSoundVolume;

        /// <summary>
        /// Resets pos, bEnd and both timers from their max values before touching the prefab, so
        /// with no prefab the effect still runs its timers and ends without an instance. Otherwise
        /// it takes an instance from PrefabGOMan at (x, y, localZ) under parentGO and replaces the
        /// particle list with the one reported for that instance. It then applies flip and
        /// rotations as _setFace does.
        /// </summary>
        void restartInstantiate(GameObject parentGO, Point _pos) {
            pos = _pos;

            bEnd = false;
            leftEmitTime = maxEmitTime;
            leftTime = maxLeftTime;

            if (prefab == null)
                return;

            GoParticleSys info;
            goEffect = PrefabGOMan.Query(prefab, new Vector3(pos.x, pos.y, localZ), parentGO, out info);
            vParticleSystem = info.getParticleSys();
            if (bUpdateSoundVolume) {
                UpdateSoundVolume(goEffect);
            }
            oriScale = goEffect.transform.localScale.y;
            if (flip == FLIP.NEGTIVE_X) {
                goEffect.transform.localScale = new Vector3(-oriScale, oriScale, oriScale);
                goEffect.transform.localRotation = Quaternion.Euler(extRotateX, extRotateY, extRotateZ);
            } else {
                if (flip == FLIP.ROTATE_Y_180) {

                    goEffect.transform.position = new Vector3(goEffect.transform.position.x, goEffect.transform.position.y, -goEffect.transform.position.z);

                    goEffect.transform.localScale = new Vector3(oriScale, oriScale, oriScale);
                    goEffect.transform.localRotation = Quaternion.Euler(extRotateX, extRotateY + 180, extRotateZ);
                } else {
                    goEffect.transform.localScale = new Vector3(oriScale, oriScale, oriScale);
                    goEffect.transform.localRotation = Quaternion.Euler(extRotateX, extRotateY, extRotateZ);
                }
            }
        }

        /// <summary>
        /// Puts a new POS object between the instance and its parent at the given local position,
        /// so moving POS carries the effect. With no instance, POS is created at the scene root.
        /// work destroys POS when the fade ends, and release destroys it too.
        /// </summary>
        public void useExtParentPos(Vector3 pos) {
            goPos = new GameObject("POS");
            if (goEffect != null) {
                goPos.transform.parent = goEffect.transform.parent;
                goEffect.transform.parent = goPos.transform;
            }
            goPos.transform.localPosition = pos;
        }
        
        /// <summary>
        /// Loads the prefab from the path only when none is held, then sets timers, flip and depth
        /// and instantiates under goParent. A zero lifetime becomes 0.001 because work ends an
        /// effect only when leftTime drops from above zero; a lifetime of 0 would never set bEnd.
        /// The link mode is always reset to GLOBAL_NO_DIR.
        /// </summary>
        public void init(GameObject goParent, string prefabPathName, float _emitTime, float _lefTime, Point _pos, float _z, FLIP _flip) {
            effectPathName = prefabPathName;

            _loadPrefab(effectPathName);

            if (_lefTime == 0) {
                _lefTime = 0.001f;
            }

            flip = _flip;
            localZ = _z;
            leftEmitTime = maxEmitTime = _emitTime;
            leftTime = maxLeftTime = _lefTime;
            link = LINK.GLOBAL_NO_DIR;
          
            pos = _pos;
            restartInstantiate(goParent, _pos);
        }

        /// <summary>
        /// Same setup as init, but from a prefab object instead of a path. The prefab is registered
        /// with PrefabGOMan first, and sound volume is applied to the new instance.
        /// </summary>
        public void initExtPrafab(GameObject goParent, UnityEngine.Object prefab, float _emitTime, float _lefTime, Point _pos, float _z, FLIP _flip) {
            _setExtPrefab(prefab);
            bUpdateSoundVolume = true;

            #region
            if (_lefTime == 0) {
                _lefTime = 0.001f;
            }

            flip = _flip;
            localZ = _z;
            leftEmitTime = maxEmitTime = _emitTime;
            leftTime = maxLeftTime = _lefTime;
            link = LINK.GLOBAL_NO_DIR;
            pos = _pos;
            #endregion

            restartInstantiate(goParent, _pos);
        }


        /// <summary>
        /// Copies another effect's settings and prefab reference, but not its instance, and
        /// instantiates a new instance under goParent at the source's position. A zero source
        /// lifetime becomes 0.001, as in init. A null source leaves this effect unchanged.
        /// </summary>
        public void initClone(GameObject goParent, EffectInfo info) {
            if (info == null)
                return;
            flip = info.flip;
            localZ = info.localZ;
            leftEmitTime = maxEmitTime = info.maxEmitTime;
            leftTime = maxLeftTime = (info.maxLeftTime == 0) ? 0.001f : info.maxLeftTime;
            extRotateX = info.extRotateX;
            extRotateY = info.extRotateY;
            extRotateZ = info.extRotateZ;
            effectPathName = info.effectPathName;
            link = LINK.GLOBAL_NO_DIR;
            prefab = info.prefab;
            pos = info.pos;
            bUpdateSoundVolume = true;
            restartInstantiate(goParent, pos);
        }


        void _setExtPrefab(UnityEngine.Object _prefab) {
            PrefabGOMan.RegisterPrefab(_prefab);
            prefab = _prefab;
        }


        /// <summary>
        /// release clears prefab first, so a non-empty path is always registered again through
        /// RegisterResourceNoKeepOne.
        /// </summary>
        public void _preLoadPrefabNoKeepOne() {
            release();
            if (prefab == null && effectPathName != null && effectPathName != "") {
                if (goPreloadEffectInfoGroup.activeSelf) {
                    goPreloadEffectInfoGroup.SetActive(false);
                }
                prefab = PrefabGOMan.RegisterResourceNoKeepOne(effectPathName);
            }
        }

        /// <summary>
        /// A prefab already held takes priority over the path. A null or empty path leaves prefab
        /// null, and restartInstantiate then creates nothing.
        /// </summary>
        void _loadPrefab(string _prefabPathName) {

            if (prefab == null && _prefabPathName != "" && _prefabPathName != null) {
                prefab = PrefabGOMan.RegisterResource(_prefabPathName);
            }
        }

        /// <summary>
        /// Runs in two phases. While leftEmitTime is positive it counts down, and the tick that
        /// brings it to zero or below turns emission off on each particle system. After that,
        /// leftTime counts down, and reaching zero sets bEnd so EffectMan releases the effect.
        /// Example: emit 1, fade 0.5, ticks of 0.25: emission stops on tick 4 and bEnd is set on
        /// tick 6. In both phases a linked object's world x and y are copied into the position.
        /// </summary>
        public void work(float timePass) {
            if (leftEmitTime > 0) {
                leftEmitTime -= timePass;

                if (leftEmitTime <= 0 && goEffect != null) {
                    if (vParticleSystem != null) {
                        for (int i = 0; i < vParticleSystem.Count; i++) {
                            if (vParticleSystem[i] != null) {
                                vParticleSystem[i].enableEmission = false;
                            }
                        }
                    }
                }
                //有掛載在父對象下面
                if (linkGO != null) {
                    setPosition(new Point(linkGO.transform.position.x, linkGO.transform.position.y));
                }
            } else {
                //有掛載在父對象下面
                if (linkGO != null) {
                    setPosition(new Point(linkGO.transform.position.x, linkGO.transform.position.y));
                }

                if (leftTime > 0) {
                    leftTime -= timePass;
                    if (leftTime <= 0) {
                        bEnd = true;

                        if (goPos != null) {
                            GameObject.Destroy(goPos);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes version byte 5, then the fields in a fixed order. read consumes the same order,
        /// so a new field needs a higher version and a matching version-gated read.
        /// </summary>
        public void write(BinWriter io) {
            byte version = 5;
            io.write(version);

            io.write(maxEmitTime);
            io.write(effectPathName);
            io.write((int)link);
            io.write(maxLeftTime);
            io.write(linkBoneName);
            io.write(extRotateZ);
            io.write(extRotateX);
            io.write(extRotateY);
        }

        /// <summary>
        /// Drops any live instance and the prefab first. Fields that an older version lacks keep
        /// their current values; for example, version 2 data leaves linkBoneName and all three
        /// extra rotations as they were.
        /// </summary>
        public void read(BinReader io) {
            release();

            byte version;
            io.read(out version);

            io.read(out maxEmitTime);
            io.read(out effectPathName);
            if (version >= 1) {
                int lt;
                io.read(out lt);
                link = (LINK)lt;
            }
            if (version >= 2) {
                io.read(out maxLeftTime);
            }
            if (version >= 3) {
                io.read(out linkBoneName);
            }
            if (version >= 4) {
                io.read(out extRotateZ);
            }
            if (version >= 5) {
                io.read(out extRotateX);
                io.read(out extRotateY);
            }
        }

        /// <summary>
        /// Editor fields for the saved settings; the popup index is cast directly to LINK, with
        /// vLinkName as the labels.
        /// </summary>
        public void makeGUI() {
            ED_GUI.BeginHorizontal();
            ED_GUI.prefabRPath(ref effectPathName, ref prefab, 140);
            ED_GUI.EndHorizontal();
            maxEmitTime = ED_GUI.FloatField("持續時間", maxEmitTime, 300);
            maxLeftTime = ED_GUI.FloatField("消失時間", maxLeftTime, 300);
            linkBoneName = ED_GUI.TextField("連接骨頭", linkBoneName, 300);
            link = (LINK)ED_GUI.Popup("位置/方向", (int)link, vLinkName, 300);
            extRotateX = ED_GUI.FloatField("X軸旋轉", extRotateX, 300);
            extRotateY = ED_GUI.FloatField("Y軸旋轉", extRotateY, 300);
            extRotateZ = ED_GUI.FloatField("Z軸旋轉", extRotateZ, 300);
        }

        /// <summary>
        /// Gives the instance back to PrefabGOMan together with its prefab, so the prefab reference
        /// is cleared only after Release has received it.
        /// </summary>
        public void release() {
            if (goEffect != null) {                
                PrefabGOMan.Release(prefab, goEffect);
                goEffect = null;
            }
            if (goPos != null) {
                GameObject.Destroy(goPos);
                goPos = null;
            }
            if (prefab != null) {
                prefab = null;
            }
        }
    }


    /// <summary>
    /// Lazily created singleton. Every static entry point calls Init first, so the group object
    /// exists before any effect is parented to it.
    /// </summary>
    public class EffectMan {
        private static EffectMan theOne;
        static string GROUP_NAME = "EffectMan";
        /// <summary>
        /// Depth of the group that all effects sit under; work keeps this z while shifting x and y.
        /// </summary>
        const float Z_OFFSET = -5;
        GameObject goGroup;

        static void Init() {
            if (theOne == null) {
                theOne = new EffectMan();
                theOne.goGroup = new GameObject(GROUP_NAME);
                theOne.goGroup.transform.position = new Vector3(0, 0, Z_OFFSET);
            }
        }

        public static GameObject GetGoGroup() {
            Init();
            return theOne.goGroup;
        }

        List<EffectInfo> vEffectInfoInternal = new List<EffectInfo>();

        /// <summary>
        /// The new effect is added to the list before it is initialised, so an effect whose init
        /// creates no instance is still ticked and is removed once its timers end.
        /// </summary>
        private EffectInfo addEffectInternal(EffectInfo clone_info) {
            EffectInfo newInfo = new EffectInfo();
            vEffectInfoInternal.Add(newInfo);
            newInfo.initClone(goGroup, clone_info);
            return newInfo;
        }

        private EffectInfo addEffectInternal(string prefabPathName, float emitTime, float lefTime, Point pos, float z, EffectInfo.FLIP flip) {
            EffectInfo newInfo = new EffectInfo();
            vEffectInfoInternal.Add(newInfo);
            newInfo.init(goGroup, prefabPathName, emitTime, lefTime, pos, z, flip);
            return newInfo;
        }

        private EffectInfo addEffectInternal(UnityEngine.Object prefab, float emitTime, float lefTime, Point pos, float z, EffectInfo.FLIP flip) {
            EffectInfo newInfo = new EffectInfo();
            vEffectInfoInternal.Add(newInfo);
            newInfo.initExtPrafab(goGroup, prefab, emitTime, lefTime, pos, z, flip);
            return newInfo;
        }

        /// <summary>
        /// Shifts the group by shakeOffset in x and y, ticks each effect once, and releases and
        /// removes those with bEnd set. The i-- keeps the element that slides into the removed slot
        /// from being skipped.
        /// </summary>
        public void work(float timePass, Point shakeOffset) {
            goGroup.transform.position = new Vector3(shakeOffset.x, shakeOffset.y, Z_OFFSET);
            for (int i = 0; i < vEffectInfoInternal.Count; i++) {

                vEffectInfoInternal[i].work(timePass);
                if (vEffectInfoInternal[i].bEnd) {
                    vEffectInfoInternal[i].release();
                    vEffectInfoInternal.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Returns the EffectInfo so the caller can move, fade or hide the effect. Once the effect
        /// ends and is removed, its instance is released.
        /// </summary>
        public static EffectInfo AddEffectInternal(string prefabPathName, float emitTime, float lefTime, Point pos, float z, EffectInfo.FLIP flip = EffectInfo.FLIP.NULL) {
            Init();
            return theOne.addEffectInternal(prefabPathName, emitTime, lefTime, pos, z, flip);
        }

        public static EffectInfo AddEffectInternal(UnityEngine.Object prefab, float emitTime, float lefTime, Point pos, float z, EffectInfo.FLIP flip) {
            Init();
            return theOne.addEffectInternal(prefab, emitTime, lefTime, pos, z, flip);
        }

        public static EffectInfo AddEffectInternal(EffectInfo oriInfo) {
            Init();
            return theOne.addEffectInternal(oriInfo);
        }

        /// <summary>
        /// timePass is passed to every effect's work for this tick.
        /// </summary>
        public static void Work(float timePass, Point shakeOffset) {
            Init();
            theOne.work(timePass, shakeOffset);
        }
    }
}
