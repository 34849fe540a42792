// Stand-in for the Spine runtime's Spine.Bone: local pose and the world position worked out from it
using System;

namespace Spine
{
    public class Bone
    {
        readonly Skeleton skeleton;
        float a = 1, b, c, d = 1;

        public string Name { get; }
        public Bone Parent { get; }
        public float X, Y, Rotation, ScaleX = 1, ScaleY = 1;
        public float WorldX { get; private set; }
        public float WorldY { get; private set; }

        public Bone(string name, Skeleton skeleton, Bone parent)
        {
            Name = name;
            this.skeleton = skeleton;
            Parent = parent;
        }

        public void UpdateWorldTransform()
        {
            // Shear and the bone's inherit setting are left out, where Spine's own bone applies
            // both; only rotation, scale and the parent's matrix enter.
            double rad = Rotation * Math.PI / 180;
            float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            float la = cos * ScaleX, lb = -sin * ScaleY, lc = sin * ScaleX, ld = cos * ScaleY;
            if (Parent == null)
            {
                float sx = skeleton.ScaleX, sy = skeleton.ScaleY;
                a = la * sx;
                b = lb * sx;
                c = lc * sy;
                d = ld * sy;
                WorldX = X * sx + skeleton.X;
                WorldY = Y * sy + skeleton.Y;
                return;
            }
            Bone p = Parent;
            WorldX = p.a * X + p.b * Y + p.WorldX;
            WorldY = p.c * X + p.d * Y + p.WorldY;
            a = p.a * la + p.b * lc;
            b = p.a * lb + p.b * ld;
            c = p.c * la + p.d * lc;
            d = p.c * lb + p.d * ld;
        }
    }
}
