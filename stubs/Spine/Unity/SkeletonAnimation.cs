// Stand-in for spine-unity's Spine.Unity.SkeletonAnimation, ISkeletonAnimation and UpdateBonesDelegate: a skeleton whose AnimationState the frame loop runs
using UnityEngine;

namespace Spine.Unity
{
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        Skeleton Skeleton { get; }
    }

    public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation
    {
        Spine.AnimationState curState;

        public bool loop;
        public float timeScale = 1;

        public event UpdateBonesDelegate UpdateLocal;

        public Spine.AnimationState state
        {
            get
            {
                Initialize(false);
                return curState;
            }
        }

        public Spine.AnimationState AnimationState
        {
            get { return state; }
        }

        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            base.Initialize(overwrite);
            curState = new Spine.AnimationState(skeleton.Data);
        }

        public virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            deltaTime *= timeScale;
            // Spine's SkeletonAnimation also calls state.Apply on the skeleton before UpdateLocal;
            // here no animation moves a bone.
            state.Update(deltaTime);
            UpdateLocal?.Invoke(this);
            skeleton.UpdateWorldTransform();
        }
    }
}
