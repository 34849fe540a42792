// Stand-in for the Spine runtime's Spine.Skeleton, SkeletonData and Skin: bones, skins and animations made on demand, as no skeleton data files are here
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        readonly List<Bone> vBone = new List<Bone>();

        public SkeletonData Data { get; }
        public Bone RootBone { get; }
        public Skin Skin { get; private set; }
        public float X, Y, ScaleX = 1, ScaleY = 1;
        public float R = 1, G = 1, B = 1, A = 1;

        public Skeleton(SkeletonData data)
        {
            Data = data;
            RootBone = new Bone("root", this, null);
            vBone.Add(RootBone);
        }

        public Bone FindBone(string boneName)
        {
            foreach (Bone bone in vBone)
            {
                if (bone.Name == boneName)
                {
                    return bone;
                }
            }
            // A name with no bone here gets a new child of the root, posed at once, unlike Spine,
            // whose FindBone gives null.
            Bone made = new Bone(boneName, this, RootBone);
            vBone.Add(made);
            made.UpdateWorldTransform();
            return made;
        }

        public void SetSkin(string skinName)
        {
            // An unknown name gets a blank skin here, where Spine's SetSkin(string) throws.
            Skin = Data.FindSkin(skinName);
        }

        // parents come before their children in vBone
        public void UpdateWorldTransform()
        {
            foreach (Bone bone in vBone)
            {
                bone.UpdateWorldTransform();
            }
        }
    }

    public class SkeletonData
    {
        // length of an animation whose data is not here, in seconds
        public const float DEFAULT_DURATION = 1f;

        readonly Dictionary<string, Animation> vAnimation = new Dictionary<string, Animation>();
        readonly Dictionary<string, Skin> vSkin = new Dictionary<string, Skin>();

        public Animation FindAnimation(string animationName)
        {
            Animation animation;
            // An unknown name gets a blank entry of DEFAULT_DURATION seconds, here and in
            // FindSkin, where Spine's lookups give null.
            if (!vAnimation.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, DEFAULT_DURATION);
                vAnimation.Add(animationName, animation);
            }
            return animation;
        }

        public Skin FindSkin(string skinName)
        {
            Skin skin;
            if (!vSkin.TryGetValue(skinName, out skin))
            {
                skin = new Skin(skinName);
                vSkin.Add(skinName, skin);
            }
            return skin;
        }
    }

    public class Skin
    {
        public string Name { get; }

        public Skin(string name)
        {
            Name = name;
        }
    }

    public class Animation
    {
        public string Name { get; }
        public float Duration { get; set; }

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }
    }
}
