/*
 * AniObj wraps one prefab instance (goAni) and drives every animation system found under it
 * together: Spine SkeletonAnimation components, legacy Unity Animation components, and a "display"
 * child whose children are switched on by animation name. load or attach sets goAni, then
 * _prepareAniCom scans the hierarchy and caches the component arrays and state lists that the
 * other methods loop over, so one call acts on all skeletons or all legacy animations at once.
 * setAni and setLoopAni start clips, and the pause methods zero the time scale or speed. afterWork
 * restarts stopped legacy clips, counts down shake and color time, and places, flips and rotates
 * goAni. release returns or destroys the instance and drops the caches, so load or attach must run
 * again before further use.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Talribex.Geometry;
using Talribex.Time;
using Talribex.Sound;
using Talribex.SideScroller;
using Spine.Unity;
using Spine;
using AnimationState = UnityEngine.AnimationState;
using Animation = UnityEngine.Animation;

namespace Talribex.Ani
{
	public class AniObj
	{
		/// <summary>
		/// Last name given to setAni, setLoopAni or updateDisplay. Since attach and load end in
		/// resetDefaultDisplay, it reads "default" right after loading, and afterWork replays it on
		/// stopped legacy animations unless it is "" or "default".
		/// </summary>
		private string mPreAniName = "";

		private GameObject goAni;
		private UnityEngine.Object prefab;
		/// <summary>
		/// All SkeletonAnimation components under goAni, filled by _prepareAniCom; null before
		/// loading and after release.
		/// </summary>
		private SkeletonAnimation[] vSkelAni;
		/// <summary>
		/// Parallel to vAniStateName: index i of that array holds the name of state i, so setAni
		/// and the pause methods can match by name without reading each state.
		/// </summary>
		private List<AnimationState> vAniState;
		private string[] vAniStateName;

		private MeshRenderer[] vMeshRender;
		private SkinnedMeshRenderer[] vSkinMeshRender;
		private List<Animation> vAnimation;
		/// <summary>
		/// Children of the "display" node in transform order; updateDisplay and restartDisplay
		/// toggle them by GameObject name.
		/// </summary>
		private GameObject[] vDisplay;

		/// <summary>
		/// Added to the y passed to afterWork and _finalWork; zBias and zOffset are both added to z
		/// there.
		/// </summary>
		private float extY;
		private float zBias;
		private float zOffset = 0f;
		private float extRZ;
		/// <summary>
		/// Set by setAni. When true, legacy states and animations are switched to ClampForever, and
		/// afterWork stops restarting finished clips.
		/// </summary>
		private bool bKeepFinalFrame = false;
		/// <summary>
		/// Set to 12 by setShake and decremented once per afterWork call; updatePos offsets x only
		/// while it is positive and a multiple of 4.
		/// </summary>
		private int shakeCounter;
		private bool bShakeRight;
		/// <summary>
		/// True after setPause(true) or setPauseAtTime. setPause compares against it to skip repeat
		/// calls, and afterWork restarts no legacy clips while it is set.
		/// </summary>
		private bool bPauseAtTime;
		private float pauseTime;
		private bool bFlipX;

		/// <summary>
		/// Written back as "_Color" by _unUseFlashMaterial; starts as transparent black.
		/// </summary>
		private Color oriColor = new Color(0, 0, 0, 0);
		/// <summary>
		/// Counts down by timeInfo.timePass in afterWork while positive.
		/// </summary>
		private float curColorTime = -1;

		/// <summary>
		/// Chooses how reloadAni creates goAni and how release disposes of it: PrefabGOMan
		/// Query/Release when true, Instantiate/Destroy when false. Change it only while nothing is
		/// loaded, so release uses the same path that created the object.
		/// </summary>
		public bool bUsePrefabGOBank = true;

		/// <summary>
		/// Loaded by name from Resources once, when the class is first used; the flash helpers swap
		/// MeshRenderer shaders between these two.
		/// </summary>
		private static Shader spineFlashShader = Resources.Load<Shader>("SpineFlashShader");
		private static Shader spineOriShader = Resources.Load<Shader>("SpineOriShader");

		public static float SHAKE_DIFF = 1.5f;
		public static float SHAKE_TIME = 0.15f;
		public static float SHAKE_REDUCE = 0.5f;

		/// <summary>
		/// Clip names that setAni always plays with Play instead of CrossFade. The array is empty,
		/// so only the bAniNoBlend argument turns blending off.
		/// </summary>
		private static string[] vForceNoBlendName = new string[0];
		
		/// <summary>
		/// Clears the pause flag and sets every skeleton's timeScale back to 1. It then restarts
		/// aniName from the beginning on each legacy Animation and sets the speed of matching
		/// states back to 1, undoing the 0 speed set by setPause or setPauseAtTime.
		/// </summary>
		public void noPause(string aniName)
		{
			this.bPauseAtTime = false;
			if (this.vSkelAni != null)
			{
				for (int s = 0; s < this.vSkelAni.Length; s++)
				{
					this.vSkelAni[s].timeScale = 1f;
				}
			}
			if (this.vAnimation == null)
			{
				return;
			}
			for (int i = 0; i < this.vAnimation.Count; i++)
			{
				Animation animation = this.vAnimation[i];
				if (!(animation == null))
				{
					animation.Play(aniName, PlayMode.StopAll);
				}
			}
			if (this.vAniState != null)
			{
				for (int j = 0; j < this.vAniState.Count; j++)
				{
					if (this.vAniState[j] != null && this.vAniState[j].name == aniName)
					{
						this.vAniState[j].speed = 1f;
					}
				}
			}
		}

		public void setFlipX(bool b)
		{
			this.bFlipX = b;
		}

		/// <summary>
		/// Acts only when the request differs from bPauseAtTime, so a second setPause(true) returns
		/// at once. Resuming sets every legacy state speed to 1, which replaces any extSpeedRate
		/// given earlier to setAni.
		/// </summary>
		public void setPause(bool bPause)
		{
			if (this.bPauseAtTime && bPause)
			{
				return;
			}
			if (!this.bPauseAtTime && !bPause)
			{
				return;
			}
			// 0 freezes skeletons and states; 1 restores normal speed.
			float num = (!bPause) ? 1f : 0f;
			this.bPauseAtTime = bPause;
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					skeletonAnimation.timeScale = num;
				}
			}
			if (this.vAniState != null)
			{
				for (int j = 0; j < this.vAniState.Count; j++)
				{
					if (this.vAniState[j] != null)
					{
						this.vAniState[j].speed = num;
					}
				}
			}
		}

		/// <summary>
		/// Freezes each skeleton with timeScale 0 and moves every current track entry to _pauseTime
		/// seconds, so the held pose is that moment of the clip. This overload leaves legacy
		/// Animation components alone.
		/// </summary>
		public void setPauseAtTime(float _pauseTime)
		{
			this.pauseTime = _pauseTime;
			this.bPauseAtTime = true;
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					skeletonAnimation.timeScale = 0f;
					if (skeletonAnimation.state != null)
					{
						for (int j = 0; j < skeletonAnimation.state.Tracks.Count; j++)
						{
							TrackEntry trackEntry = skeletonAnimation.state.GetCurrent(j);
							if (trackEntry != null)
							{
								trackEntry.TrackTime = this.pauseTime;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Besides the Spine freeze, restarts aniName on each legacy Animation and then holds the
		/// matching states at speed 0 at time _pauseTime. The states are matched through the cached
		/// vAniStateName.
		/// </summary>
		public void setPauseAtTime(string aniName, float _pauseTime)
		{
			this.pauseTime = _pauseTime;
			this.bPauseAtTime = true;
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					skeletonAnimation.timeScale = 0f;
					for (int j = 0; j < skeletonAnimation.state.Tracks.Count; j++)
					{
						TrackEntry trackEntry = skeletonAnimation.state.GetCurrent(j);
						if (trackEntry != null)
						{
							trackEntry.TrackTime = this.pauseTime;
						}
					}
				}
			}
			if (this.vAnimation != null)
			{
				for (int k = 0; k < this.vAnimation.Count; k++)
				{
					Animation animation = this.vAnimation[k];
					if (animation != null)
					{
						animation.Play(aniName, PlayMode.StopAll);
					}
				}
				if (this.vAniState != null)
				{
					for (int l = 0; l < this.vAniState.Count; l++)
					{
						if (this.vAniState[l] != null && this.vAniStateName[l] == aniName)
						{
							this.vAniState[l].speed = 0f;
							this.vAniState[l].time = _pauseTime;
						}
					}
				}
			}
		}

		public void setLocalPos(Vector3 pos)
		{
			this.goAni.transform.localPosition = pos;
		}

		public void setExtRotateZ(float rz)
		{
			this.extRZ = rz;
		}

		/// <summary>
		/// Replaces only x and y, keeping the current local z; does nothing when nothing is loaded.
		/// </summary>
		public void setPos(Point _pos)
		{
			if (this.goAni != null)
			{
				this.goAni.transform.localPosition = new Vector3(_pos.x, _pos.y, this.goAni.transform.localPosition.z);
			}
		}

		/// <summary>
		/// MeshRenderer materials get spineFlashShader, while SkinnedMeshRenderer materials keep
		/// their shader and only get "_Blend" set to 1. Reading .materials returns per-renderer
		/// material instances, so shared material assets are not edited.
		/// </summary>
		private void _useFlashMaterial()
		{
			if (this.vMeshRender != null)
			{
				for (int i = 0; i < this.vMeshRender.Length; i++)
				{
					Material[] materials = this.vMeshRender[i].materials;
					for (int j = 0; j < materials.Length; j++)
					{
						Material material = materials[j];
						material.shader = AniObj.spineFlashShader;
					}
				}
			}
			if (this.vSkinMeshRender != null)
			{
				for (int k = 0; k < this.vSkinMeshRender.Length; k++)
				{
					Material[] materials2 = this.vSkinMeshRender[k].materials;
					for (int l = 0; l < materials2.Length; l++)
					{
						Material material2 = materials2[l];
						material2.SetFloat("_Blend", 1f);
					}
				}
			}
		}

		/// <summary>
		/// Reverses _useFlashMaterial: restores spineOriShader on mesh materials, writes oriColor
		/// to "_Color" and sets "_Blend" to 0 on both renderer kinds.
		/// </summary>
		private void _unUseFlashMaterial()
		{
			if (this.vMeshRender != null)
			{
				for (int i = 0; i < this.vMeshRender.Length; i++)
				{
					Material[] materials = this.vMeshRender[i].materials;
					for (int j = 0; j < materials.Length; j++)
					{
						Material material = materials[j];
						material.shader = AniObj.spineOriShader;
						material.SetColor("_Color", this.oriColor);
						material.SetFloat("_Blend", 0f);
					}
				}
			}
			if (this.vSkinMeshRender != null)
			{
				for (int k = 0; k < this.vSkinMeshRender.Length; k++)
				{
					Material[] materials2 = this.vSkinMeshRender[k].materials;
					for (int l = 0; l < materials2.Length; l++)
					{
						Material material2 = materials2[l];
						material2.SetColor("_Color", this.oriColor);
						material2.SetFloat("_Blend", 0f);
					}
				}
			}
		}

		public void flashColor(Color color, float time)
		{
		}

		/// <summary>
		/// Recomputes world transforms of every skeleton, so bone WorldX/WorldY read afterwards
		/// match the current local pose. Requires a loaded Spine object, because vSkelAni is not
		/// null-checked here.
		/// </summary>
		public void updateBone()
		{
			for (int i = 0; i < this.vSkelAni.Length; i++)
			{
				SkeletonAnimation skeletonAnimation = this.vSkelAni[i];
				skeletonAnimation.skeleton.UpdateWorldTransform();
			}
		}

		public EffectAttach getEffectAttach()
		{
			return this.goAni.GetComponentInChildren<EffectAttach>();
		}

		public BoxCollider2D getBox2D(string boxName)
		{
			return UnityUtility.findChildR(this.goAni, boxName).GetComponent<BoxCollider2D>();
		}

		/// <summary>
		/// Adds fn to UpdateLocal on every skeleton; nothing here removes it, so a second call
		/// subscribes it twice.
		/// </summary>
		public void addBoneUpdateLocal(UpdateBonesDelegate fn)
		{
			if (this.vSkelAni == null)
			{
				return;
			}
			for (int i = 0; i < this.vSkelAni.Length; i++)
			{
				SkeletonAnimation skeletonAnimation = this.vSkelAni[i];
				skeletonAnimation.UpdateLocal += fn;
			}
		}

		/// <summary>
		/// Adds one entry per skeleton that has a Skeleton, even when FindBone returns null. The
		/// list length therefore counts skeletons, not bones found.
		/// </summary>
		public List<Bone> getVBone(string boneName)
		{
			List<Bone> list = new List<Bone>();
			if (this.vSkelAni != null)
			{
				for (int i = 0; i < this.vSkelAni.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = this.vSkelAni[i];
					if (skeletonAnimation.skeleton != null)
					{
						Bone bone = skeletonAnimation.Skeleton.FindBone(boneName);
						list.Add(bone);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the bone from the first skeleton, in vSkelAni order, that has one with this
		/// name.
		/// </summary>
		public Bone getBone(string boneName)
		{
			if (this.vSkelAni == null)
			{
				return null;
			}
			for (int i = 0; i < this.vSkelAni.Length; i++)
			{
				SkeletonAnimation skeletonAnimation = this.vSkelAni[i];
				Bone bone = skeletonAnimation.Skeleton.FindBone(boneName);
				if (bone != null)
				{
					return bone;
				}
			}
			return null;
		}

		/// <summary>
		/// Uses only the first skeleton. The x factor is the skeleton's absolute local x scale,
		/// negated once if goAni's x scale is negative and again if bFlipX, so both flips cancel.
		/// Example: skeleton scale 0.5, goAni scale -1, bFlipX false gives num -0.5, and a bone at
		/// WorldX 2 lands at goAni's world x minus 1. The y factor uses |num|, so y is never
		/// mirrored.
		/// </summary>
		public Point getBonePosSpine(string boneName, bool bExtFlipX)
		{
			if (this.vSkelAni == null)
			{
				return default(Point);
			}
			if (this.vSkelAni.Length == 0)
			{
				return default(Point);
			}
			SkeletonAnimation skeletonAnimation = this.vSkelAni[0];
			float num = Mathf.Abs(skeletonAnimation.transform.localScale.x);
			if (this.goAni.transform.localScale.x < 0f)
			{
				num = -num;
			}
			if (this.bFlipX)
			{
				num = -num;
			}
			Bone bone = skeletonAnimation.Skeleton.FindBone(boneName);
			if (bone != null)
			{
				float x = bone.WorldX * num + this.goAni.transform.position.x;
				float y = bone.WorldY * Mathf.Abs(num) + this.goAni.transform.position.y;
				return new Point(x, y);
			}
			return default(Point);
		}

		/// <summary>
		/// Uses the first skeleton containing the bone: bone coordinates times scale plus offset,
		/// with x negated when bFaceRight. Example: WorldX 2, scale 0.5, offset.x 10, bFaceRight
		/// gives x = 9.
		/// </summary>
		public Point getBonePosSpine(string boneName, Point offset, float scale, bool bFaceRight = false)
		{
			if (this.vSkelAni == null)
			{
				return default(Point);
			}
			SkeletonAnimation[] array = this.vSkelAni;
			for (int i = 0; i < array.Length; i++)
			{
				SkeletonAnimation skeletonAnimation = array[i];
				if (skeletonAnimation.Skeleton != null)
				{
					Bone bone = skeletonAnimation.Skeleton.FindBone(boneName);
					if (bone != null)
					{
						if (bFaceRight)
						{
							return new Point(-bone.WorldX * scale + offset.x, bone.WorldY * scale + offset.y);
						}
						return new Point(bone.WorldX * scale + offset.x, bone.WorldY * scale + offset.y);
					}
				}
			}
			return default(Point);
		}

		/// <summary>
		/// Unscaled, with z = 0. Unlike the Point overload, x is negated when bFaceRight is false.
		/// </summary>
		public Vector3 getBonePosV3(string boneName, Point offset, bool bFaceRight)
		{
			if (this.vSkelAni == null)
			{
				return default(Vector3);
			}
			SkeletonAnimation[] array = this.vSkelAni;
			for (int i = 0; i < array.Length; i++)
			{
				SkeletonAnimation skeletonAnimation = array[i];
				Bone bone = skeletonAnimation.Skeleton.FindBone(boneName);
				if (bone != null)
				{
					if (bFaceRight)
					{
						return new Vector3(bone.WorldX + offset.x, bone.WorldY + offset.y, 0f);
					}
					return new Vector3(-bone.WorldX + offset.x, bone.WorldY + offset.y, 0f);
				}
			}
			return default(Vector3);
		}

		public bool bSpine
		{
			get
			{
				return this.vSkelAni != null && this.vSkelAni.Length > 0;
			}
		}

		public string curAniName
		{
			get
			{
				return this.mPreAniName;
			}
		}

		public Point pos
		{
			get
			{
				return new Point(this.goAni);
			}
		}

		public float z
		{
			get
			{
				if (this.goAni != null)
				{
					return this.goAni.transform.position.z;
				}
				return 0f;
			}
		}

		/// <summary>
		/// Adopts an existing GameObject instead of creating one. The name is cut at the first '(',
		/// so "Hero(Clone)" becomes "Hero" and name lookups match the prefab name.
		/// </summary>
		public void attach(UnityEngine.Object _prefab, GameObject go)
		{
			this.prefab = _prefab;
			this.goAni = go;
			string[] array = this.goAni.name.Split(new char[]
			{
				'('
			});
			if (array.Length > 0)
			{
				this.goAni.name = array[0];
			}
			// _prepareAniCom already rebuilds vDisplay and resets the display, so the two calls
			// after it repeat that work.
			this._prepareAniCom();
			this.getDisplayGO();
			this.resetDefaultDisplay();
		}

		/// <summary>
		/// Rebuilds all component caches from goAni's current hierarchy. Spine components are set
		/// to non-looping and enabled. Legacy Animation components on objects named "Animation" are
		/// skipped, and one named "Slingshot" is disabled and contributes no states. States from
		/// every other Animation go into vAniState, with their names copied into vAniStateName.
		/// </summary>
		private void _prepareAniCom()
		{
			if (this.goAni == null)
			{
				return;
			}
			this.vSkelAni = this.goAni.GetComponentsInChildren<SkeletonAnimation>();
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					skeletonAnimation.loop = false;
					skeletonAnimation.enabled = true;
				}
			}
			Animation[] componentsInChildren = this.goAni.GetComponentsInChildren<Animation>();
			if (componentsInChildren != null)
			{
				if (this.vAnimation == null)
				{
					this.vAnimation = new List<Animation>();
				}
				else
				{
					this.vAnimation.Clear();
				}
				for (int j = 0; j < componentsInChildren.Length; j++)
				{
					// A component's name is its GameObject's name, so this filter and the one at
					// the state loop test the same condition.
					if (componentsInChildren[j].name != "Animation")
					{
						this.vAnimation.Add(componentsInChildren[j]);
					}
				}
				if (this.vAniState == null)
				{
					this.vAniState = new List<AnimationState>();
				}
				else
				{
					this.vAniState.Clear();
				}
				for (int k = 0; k < this.vAnimation.Count; k++)
				{
					Animation animation = this.vAnimation[k];
					if (!(animation.gameObject.name == "Animation"))
					{
						animation.wrapMode = WrapMode.Default;
						if (animation.name == "Slingshot")
						{
							animation.enabled = false;
						}
						else
						{
							foreach (AnimationState current in animation)
							{
								if (current != null)
								{
									this.vAniState.Add(current);
								}
							}
						}
					}
				}
				// Built in the same order as vAniState; setAni and setPauseAtTime rely on the
				// shared index.
				this.vAniStateName = new string[this.vAniState.Count];
				for (int l = 0; l < this.vAniStateName.Length; l++)
				{
					this.vAniStateName[l] = this.vAniState[l].name;
				}
				this.vSkinMeshRender = this.goAni.GetComponentsInChildren<SkinnedMeshRenderer>();
			}
			else
			{
				this.vMeshRender = this.goAni.GetComponentsInChildren<MeshRenderer>();
			}
			// Sets every AudioSource under the object to the global sound volume rate.
			AudioSource[] componentsInChildren2 = this.goAni.GetComponentsInChildren<AudioSource>();
			AudioSource[] array2 = componentsInChildren2;
			for (int m = 0; m < array2.Length; m++)
			{
				AudioSource audioSource = array2[m];
				audioSource.volume = SoundClipR.SOUND_VOLUME_RATE;
			}
			// Reactivates only the "default" display child, which also sets mPreAniName to
			// "default".
			this.getDisplayGO();
			this.resetDefaultDisplay();
		}

		/// <summary>
		/// Rescans after children or components of goAni change. It also resets the display to
		/// "default" and the current name with it.
		/// </summary>
		public void resfreshAnimationMesh()
		{
			if (this.goAni == null)
			{
				return;
			}
			this._prepareAniCom();
		}

		/// <summary>
		/// Returns the loaded prefab so the caller can later pass it to the Object overload without
		/// loading it again.
		/// </summary>
		public UnityEngine.Object load(string prefabPathName, GameObject goParent, Point initPos)
		{
			return this.reloadAni(prefabPathName, goParent, initPos);
		}

		public void load(UnityEngine.Object prefab, GameObject goParent, Point initPos)
		{
			this.reloadAni(prefab, goParent, initPos);
		}

		/// <summary>
		/// Calls release first, so any previous instance is returned or destroyed before the new
		/// one. A null prefab only logs and leaves this object empty. The start position takes x
		/// and y from initPos with z 0. In the unparented Instantiate branch, initPos is not
		/// passed.
		/// </summary>
		private void reloadAni(UnityEngine.Object _prefab, GameObject goParent, Point initPos)
		{
			this.release();
			this.prefab = _prefab;
			if (this.prefab == null)
			{
				Debug.Log("StageObj.reloadAni fail B : ");
				return;
			}
			Vector3 position = new Vector3(initPos.x, initPos.y, 0f);
			this.goAni = null;
			if (this.bUsePrefabGOBank)
			{
				this.goAni = PrefabGOMan.Query(this.prefab, position, goParent);
			}
			else if (goParent != null)
			{
				this.goAni = (UnityEngine.Object.Instantiate(this.prefab, position, Quaternion.identity, goParent.transform) as GameObject);
			}
			else
			{
				this.goAni = (UnityEngine.Object.Instantiate(this.prefab) as GameObject);
			}
			LayerMan.UpdatePlatformDisplay(this.goAni);
			// Strips the "(Clone)" style suffix so child and display lookups use the prefab name.
			this.goAni.name = this.goAni.name.Split(new char[]
			{
				'('
			})[0];
			this._prepareAniCom();
		}

		private UnityEngine.Object reloadAni(string prefabPathName, GameObject goParent, Point initPos)
		{
			UnityEngine.Object @object = AssetPrefabMan.loadPrefab(prefabPathName);
			this.reloadAni(@object, goParent, initPos);
			return @object;
		}

		/// <summary>
		/// Sizes vDisplay by childCount and fills it in transform order. When no "display" child
		/// exists, vDisplay keeps its previous value.
		/// </summary>
		private void getDisplayGO()
		{
			GameObject gameObject = UnityUtility.findChildR(this.goAni, "display");
			if (gameObject != null)
			{
				this.vDisplay = new GameObject[gameObject.transform.childCount];
				int num = 0;
				foreach (Transform transform in gameObject.transform)
				{
					this.vDisplay[num] = transform.gameObject;
					num++;
				}
			}
		}

		/// <summary>
		/// Moves only track 0 of each skeleton to cur seconds; legacy animations are not touched.
		/// </summary>
		public void setCurTime(float cur)
		{
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					if (skeletonAnimation.state != null)
					{
						TrackEntry trackEntry = skeletonAnimation.state.GetCurrent(0);
						if (trackEntry != null)
						{
							trackEntry.TrackTime = cur;
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the world x and y of the named descendant into pos and returns true. When it is
		/// not found, pos is left unchanged and the method returns false.
		/// </summary>
		public bool getLinkPos(string goName, ref Point pos)
		{
			GameObject gameObject = UnityUtility.findChildR(this.goAni, goName);
			if (gameObject != null)
			{
				pos.x = gameObject.transform.position.x;
				pos.y = gameObject.transform.position.y;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns (0,0) when the child is missing, which cannot be told apart from a child at the
		/// origin; use the ref overload to tell them apart.
		/// </summary>
		public Point getLinkPos(string goName)
		{
			GameObject gameObject = UnityUtility.findChildR(this.goAni, goName);
			if (gameObject != null)
			{
				return new Point(gameObject.transform.position.x, gameObject.transform.position.y);
			}
			return default(Point);
		}

		public GameObject getUnityGO()
		{
			return this.goAni;
		}

		public UnityGO getUnityGO(string childName)
		{
			return new UnityGO(UnityUtility.findChildR_Force(this.goAni, childName));
		}

		public GameObject getGO(string childName)
		{
			return UnityUtility.findChildR_Force(this.goAni, childName);
		}

		/// <summary>
		/// Appends children depth-first in transform order, each before its own descendants.
		/// Example: A with children B (child C) and D yields B, C, D when recursive, and B, D
		/// otherwise.
		/// </summary>
		private static void getAllChildGO(GameObject go, List<GameObject> vGO, bool bRecursive)
		{
			if (go == null)
			{
				return;
			}
			if (vGO == null)
			{
				return;
			}
			foreach (Transform transform in go.transform)
			{
				if (!(transform == null))
				{
					vGO.Add(transform.gameObject);
					if (bRecursive)
					{
						AniObj.getAllChildGO(transform.gameObject, vGO, bRecursive);
					}
				}
			}
		}

		private void getAllChildGO(List<GameObject> vGO, bool bRecursive)
		{
			AniObj.getAllChildGO(this.goAni, vGO, bRecursive);
		}

		public List<GameObject> getAllChildGO(bool bRecursive)
		{
			List<GameObject> list = new List<GameObject>();
			if (this.goAni != null)
			{
				AniObj.getAllChildGO(this.goAni, list, bRecursive);
			}
			return list;
		}

		/// <summary>
		/// Sets the Spine AnimationState TimeScale, not the component timeScale that setPause and
		/// noPause change, so those methods do not undo this freeze on skeletons.
		/// </summary>
		public void stop()
		{
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					if (skeletonAnimation.state != null)
					{
						skeletonAnimation.state.TimeScale = 0f;
					}
				}
			}
			if (this.vAnimation != null)
			{
				foreach (Animation current in this.vAnimation)
				{
					current.Stop();
				}
			}
		}

		/// <summary>
		/// Tints Spine skeletons only; legacy meshes keep their color.
		/// </summary>
		public void _setColor(Color color)
		{
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					if (skeletonAnimation.skeleton != null)
					{
						skeletonAnimation.skeleton.SetColor(color);
					}
				}
			}
		}

		/// <summary>
		/// Over the following afterWork calls, counter values 12, 8 and 4 produce an x offset of
		/// about 0.11, 0.073 and 0.037 (0.55 × counter/12 × 0.2), toward +x when bToRight.
		/// </summary>
		public void setShake(bool bToRight)
		{
			this.shakeCounter = 12;
			this.bShakeRight = bToRight;
		}

		/// <summary>
		/// Works only on a MeshRenderer on goAni itself. It replaces the first material with one
		/// loaded from Resources, then applies the shader found by name if there is one.
		/// </summary>
		public void setShader(string shaderName)
		{
			MeshRenderer component = this.goAni.GetComponent<MeshRenderer>();
			if (component != null)
			{
				Material material = Resources.Load<Material>("Character/test");
				Material[] materials = component.materials;
				materials[0] = material;
				component.materials = materials;
				Shader shader = Shader.Find(shaderName);
				if (shader != null && component.material != null)
				{
					component.material.shader = shader;
				}
			}
		}

		/// <summary>
		/// Snapshots the first skeleton together with the current animation name. It reads
		/// vSkelAni.Length, so a loaded object is required.
		/// </summary>
		public AniTime recordAni()
		{
			if (this.vSkelAni.Length > 0)
			{
				return new AniTime(this.goAni, this.vSkelAni[0], this.curAniName);
			}
			return new AniTime(null, null, this.curAniName);
		}

		/// <summary>
		/// Passes the first skeleton, or null when there is none, so aniTime can restore onto this
		/// object.
		/// </summary>
		public void updateAni(AniTime aniTime)
		{
			aniTime.updateTo(this, this.goAni, (this.vSkelAni != null && this.vSkelAni.Length > 0) ? this.vSkelAni[0] : null);
		}

		/// <summary>
		/// Returns the unscaled size of the first BoxCollider2D found under goAni, or (0,0) when
		/// there is none.
		/// </summary>
		public Point getSizeByCom()
		{
			Point result = default(Point);
			if (this.goAni != null)
			{
				BoxCollider2D componentInChildren = this.goAni.GetComponentInChildren<BoxCollider2D>();
				if (componentInChildren != null)
				{
					result.x = componentInChildren.size.x;
					result.y = componentInChildren.size.y;
				}
			}
			return result;
		}

		public bool isActive()
		{
			return this.goAni != null && this.goAni.activeSelf;
		}

		public void show(bool bShow)
		{
			if (this.goAni != null)
			{
				this.goAni.SetActive(bShow);
			}
		}

		public void hideChild(string name)
		{
			if (this.goAni != null)
			{
				GameObject gameObject = UnityUtility.findChildR(this.goAni, name);
				if (gameObject != null)
				{
					gameObject.SetActive(false);
				}
			}
		}

		public void restartParticle()
		{
			if (this.goAni != null)
			{
				foreach (ParticleSystem current in this.goAni.GetComponentsInChildren<ParticleSystem>())
				{
					current.Play();
				}
			}
		}

		public void fadeParticle()
		{
			if (this.goAni != null)
			{
				foreach (ParticleSystem current in this.goAni.GetComponentsInChildren<ParticleSystem>())
				{
					current.Stop();
				}
			}
		}

		/// <summary>
		/// Shows the "default" display child, hides the rest, and records "default" as the current
		/// animation name.
		/// </summary>
		public void resetDefaultDisplay()
		{
			this.updateDisplay("default", true);
		}

		/// <summary>
		/// Activates each child named aniName and replays its particles even if it is already
		/// active. It leaves other children on and does not change mPreAniName.
		/// </summary>
		public void restartDisplay(string aniName)
		{
			if (this.vDisplay == null)
			{
				return;
			}
			GameObject[] array = this.vDisplay;
			for (int i = 0; i < array.Length; i++)
			{
				GameObject gameObject = array[i];
				if (gameObject.name == aniName)
				{
					gameObject.SetActive(true);
					foreach (ParticleSystem current in gameObject.GetComponentsInChildren<ParticleSystem>())
					{
						current.Play();
					}
				}
			}
		}

		/// <summary>
		/// Records aniName even when there are no display children. Particles play only when a
		/// matching child goes from inactive to active, so repeating the same name does not restart
		/// effects. With bCloseOther false, other children stay as they are.
		/// </summary>
		public void updateDisplay(string aniName, bool bCloseOther = true)
		{
			this.mPreAniName = aniName;
			if (this.vDisplay == null)
			{
				return;
			}
			GameObject[] array = this.vDisplay;
			for (int i = 0; i < array.Length; i++)
			{
				GameObject gameObject = array[i];
				if (gameObject.name == aniName)
				{
					if (!gameObject.activeSelf)
					{
						gameObject.SetActive(true);
						foreach (ParticleSystem current in gameObject.GetComponentsInChildren<ParticleSystem>())
						{
							current.Play();
						}
					}
				}
				else if (bCloseOther && gameObject.activeSelf)
				{
					gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// An empty name is ignored. An exception from one skeleton's SetSkin is swallowed, and the
		/// loop moves on to the next skeleton.
		/// </summary>
		public void setSkin(string skinName)
		{
			if (skinName == "")
			{
				return;
			}
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					try
					{
						skeletonAnimation.skeleton.SetSkin(skinName);
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Frames at 30 per second, truncated: a 1.25 s animation gives 37. The result comes from
		/// the first skeleton with a state whose data has the animation. A failed lookup throws
		/// inside the try and moves on, and 1 is returned for an empty name or when none match.
		/// </summary>
		public int getSpineAniFrameCount(string aniName)
		{
			if (aniName == "")
			{
				return 1;
			}
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					if (skeletonAnimation.state != null)
					{
						try
						{
							return (int)(skeletonAnimation.skeleton.Data.FindAnimation(aniName).Duration * 30f);
						}
						catch
						{
						}
					}
				}
			}
			return 1;
		}

		public void enableSpine()
		{
			for (int i = 0; i < this.vSkelAni.Length; i++)
			{
				SkeletonAnimation skeletonAnimation = this.vSkelAni[i];
				if (skeletonAnimation != null && !skeletonAnimation.enabled)
				{
					skeletonAnimation.enabled = true;
				}
			}
		}

		/// <summary>
		/// For each skeleton, if track 0 has an entry, that entry is set to loop, whatever its
		/// name. aniName is started, once and non-looping, only on skeletons whose track 0 is
		/// empty.
		/// </summary>
		public void keepSpineAni(string aniName)
		{
			if (aniName == "")
			{
				return;
			}
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					bool flag = false;
					TrackEntry trackEntry = skeletonAnimation.state.GetCurrent(0);
					if (trackEntry == null)
					{
						flag = true;
					}
					else
					{
						trackEntry.Loop = true;
					}
					if (flag)
					{
						try
						{
							skeletonAnimation.state.SetAnimation(0, aniName, false);
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Spine track 0 is set looping on every skeleton. On each legacy Animation that has the
		/// clip, it cross-fades over 0.3 s, rewinds the last state found with that name and gives
		/// it Loop. Keep-final-frame, left over from the last setAni, overrides that with
		/// ClampForever.
		/// </summary>
		public void setLoopAni(string aniName)
		{
			if (this.vSkelAni != null)
			{
				SkeletonAnimation[] array = this.vSkelAni;
				for (int i = 0; i < array.Length; i++)
				{
					SkeletonAnimation skeletonAnimation = array[i];
					try
					{
						skeletonAnimation.state.SetAnimation(0, aniName, true);
					}
					catch
					{
					}
				}
			}
			if (this.vAnimation != null)
			{
				for (int j = 0; j < this.vAnimation.Count; j++)
				{
					Animation animation = this.vAnimation[j];
					if (!(animation == null))
					{
						if (animation[aniName] != null)
						{
							float blendTime = 0.3f;
							AnimationState animationState = null;
							foreach (AnimationState current in animation)
							{
								if (current.name == aniName)
								{
									animationState = current;
								}
							}
							animation.CrossFade(aniName, blendTime, PlayMode.StopAll);
							if (animationState != null)
							{
								animationState.time = 0f;
								animationState.wrapMode = WrapMode.Loop;
							}
							if (this.bKeepFinalFrame)
							{
								animationState.wrapMode = WrapMode.ClampForever;
								animation.wrapMode = WrapMode.ClampForever;
							}
						}
						else
						{
							Debug.Log("no animation : " + aniName);
						}
					}
				}
			}
			this.mPreAniName = aniName;
		}

		/// <summary>
		/// A non-positive actLen forces keep-final-frame. bKeepFinalFrame is updated even when
		/// bForce is false, but then nothing starts and mPreAniName is unchanged. Spine track 0
		/// always starts non-looping, and bLoop affects only legacy states.
		/// </summary>
		public void setAni(string aniName, float extSpeedRate, float actLen, bool bForce, bool bLoop, bool _bKeepFinalFrame = false, bool bAniNoBlend = false)
		{
			if (actLen <= 0f)
			{
				_bKeepFinalFrame = true;
			}
			this.bKeepFinalFrame = _bKeepFinalFrame;
			if (!bForce)
			{
				return;
			}
			if (this.vSkelAni != null)
			{
				for (int i = 0; i < this.vSkelAni.Length; i++)
				{
					try
					{
						this.vSkelAni[i].state.SetAnimation(0, aniName, false);
					}
					catch
					{
					}
				}
			}
			if (this.vAnimation != null)
			{
				AnimationState animationState = null;
				for (int j = 0; j < this.vAnimation.Count; j++)
				{
					Animation animation = this.vAnimation[j];
					if (!(animation == null))
					{
						if (animation[aniName] != null)
						{
							bool flag = false;
							for (int k = 0; k < AniObj.vForceNoBlendName.Length; k++)
							{
								if (AniObj.vForceNoBlendName[k] == aniName)
								{
									flag = true;
									break;
								}
							}
							// Blend is 80% of actLen, capped at 0.3 s: actLen 0.25 gives 0.2, and
							// actLen 1 gives 0.3.
							float blendTime = actLen * 0.8f;
							if (blendTime > 0.3f)
							{
								blendTime = 0.3f;
							}
							// Scans the cached states of all Animation components, so a same-named
							// state on another component is also reset here.
							for (int l = 0; l < this.vAniState.Count; l++)
							{
								if (this.vAniStateName[l] == aniName)
								{
									animationState = this.vAniState[l];
									if (animationState != null)
									{
										animationState.speed = extSpeedRate;
										animationState.time = 0f;
										if (bLoop)
										{
											animationState.wrapMode = WrapMode.Loop;
										}
										else
										{
											animationState.wrapMode = WrapMode.ClampForever;
										}
										if (this.bKeepFinalFrame)
										{
											animationState.wrapMode = WrapMode.ClampForever;
											animation.wrapMode = WrapMode.ClampForever;
										}
									}
								}
							}
							if (flag || bAniNoBlend)
							{
								animation.Play(aniName, PlayMode.StopAll);
							}
							else
							{
								animation.CrossFade(aniName, blendTime, PlayMode.StopAll);
							}
						}
					}
				}
			}
			this.mPreAniName = aniName;
		}

		/// <summary>
		/// Facing sets x scale to 1 when facing right and -1 otherwise, and bFlipX inverts that.
		/// The whole localScale is overwritten with ±1, discarding any other scale on goAni.
		/// </summary>
		public void updatePos(bool bFaceRight, Point pos, float z)
		{
			if (this.goAni != null)
			{
				float num = 0f;
				if (this.shakeCounter > 0 && this.shakeCounter % 4 == 0)
				{
					num = 0.55f;
					float num2 = this.shakeCounter / 12f;
					num *= num2;
				}
				// With no shake, num is 0, so the sign change has no effect.
				if (!this.bShakeRight)
				{
					num = -num;
				}
				num *= 0.2f;
				this.goAni.transform.localPosition = new Vector3(pos.x + num, pos.y, z);
				if (this.bFlipX)
				{
					if (bFaceRight)
					{
						this.goAni.transform.localScale = new Vector3(-1f, 1f, 1f);
					}
					else
					{
						this.goAni.transform.localScale = new Vector3(1f, 1f, 1f);
					}
				}
				else if (bFaceRight)
				{
					this.goAni.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				else
				{
					this.goAni.transform.localScale = new Vector3(-1f, 1f, 1f);
				}
			}
		}

		public void setZOrderOffset(float _z)
		{
			this.zOffset = _z;
		}

		public void setZBias(float _z)
		{
			this.zBias = _z;
		}

		public void setExtY(float _extY)
		{
			this.extY = _extY;
		}

		/// <summary>
		/// Unless paused, each enabled legacy Animation that is no longer playing restarts
		/// mPreAniName. This is skipped with keep-final-frame, or when the name is "" or "default".
		/// Play errors are ignored.
		/// </summary>
		public void afterWork(TimeInfo timeInfo, bool bFaceRight, Point pos, float z, float rotateY)
		{
			if (!this.bPauseAtTime && this.vAnimation != null)
			{
				for (int i = 0; i < this.vAnimation.Count; i++)
				{
					Animation animation = this.vAnimation[i];
					if (!(animation == null))
					{
						if (animation.enabled)
						{
							if (!animation.isPlaying)
							{
								if (!this.bKeepFinalFrame)
								{
									if (!(this.mPreAniName == ""))
									{
										if (!(this.mPreAniName == "default"))
										{
											try
											{
												animation.Play(this.mPreAniName);
											}
											catch
											{
											}
										}
									}
								}
							}
						}
					}
				}
			}
			if (this.curColorTime > 0f)
			{
				this.curColorTime -= timeInfo.timePass;
			}
			// Example: pos.y 2, extY 0.5, z 1, zBias 0.1, zOffset 0.2 place goAni at local y 2.5
			// and z 1.3.
			Point point = pos;
			point.y += this.extY;
			this.updatePos(bFaceRight, point, z + this.zBias + this.zOffset);
			if (this.goAni != null)
			{
				// Replaces the whole local rotation: Y from the caller, Z from setExtRotateZ, X
				// always 0.
				this.goAni.transform.localRotation = Quaternion.Euler(0f, rotateY, this.extRZ);
			}
			// Decrementing after updatePos lets the value 12 set by setShake produce its offset on
			// the first call.
			this.shakeCounter--;
		}

		/// <summary>
		/// Places, flips and rotates like afterWork but skips clip restarts, the color countdown
		/// and the shake decrement, so a shake offset stays frozen while only this is called.
		/// </summary>
		public void _finalWork(bool bFaceRight, Point pos, float z, float rotateY)
		{
			Point point = pos;
			point.y += this.extY;
			this.updatePos(bFaceRight, point, z + this.zBias + this.zOffset);
			if (this.goAni != null)
			{
				this.goAni.transform.localRotation = Quaternion.Euler(0f, rotateY, this.extRZ);
			}
		}

		/// <summary>
		/// Disposes of goAni the way bUsePrefabGOBank says and drops the caches. mPreAniName
		/// becomes null, so curAniName returns null until a later setAni, setLoopAni or
		/// updateDisplay.
		/// </summary>
		public void release()
		{
			if (this.goAni != null)
			{
				if (this.bUsePrefabGOBank)
				{
					PrefabGOMan.Release(this.prefab, this.goAni);
				}
				else
				{
					UnityEngine.Object.Destroy(this.goAni);
				}
				this.goAni = null;
				this.vSkelAni = null;
				this.vAnimation = null;
			}
			this.prefab = null;
			this.vDisplay = null;
			this.vAnimation = null;
			this.vSkinMeshRender = null;
			this.vMeshRender = null;
			this.mPreAniName = null;
			this.vSkelAni = null;
		}
	}
}
