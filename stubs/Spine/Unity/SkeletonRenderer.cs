// Stand-in for spine-unity's Spine.Unity.SkeletonRenderer: the component that holds a Skeleton
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        Skeleton curSkeleton;

        public bool valid
        {
            get { return curSkeleton != null; }
        }

        public Skeleton skeleton
        {
            get
            {
                Initialize(false);
                return curSkeleton;
            }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            // With no skeleton data asset the real component stays invalid; this stub always
            // builds an empty skeleton.
            curSkeleton = new Skeleton(new SkeletonData());
            curSkeleton.UpdateWorldTransform();
        }
    }
}
