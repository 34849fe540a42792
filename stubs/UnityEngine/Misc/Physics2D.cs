// Stand-in for UnityEngine's 2D colliders, Rigidbody2D and LayerMask: shapes with real world bounds; no physics step is run
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        // the shape's outline in local space, offset left out
        internal virtual Vector2[] localOutline()
        {
            return new Vector2[] { Vector2.zero };
        }

        // the world box around the outline placed by the transform
        public virtual Bounds bounds
        {
            get
            {
                Vector2[] vPoint = localOutline();
                if (vPoint.Length == 0)
                {
                    vPoint = new Vector2[] { Vector2.zero };
                }
                Vector3 min = Vector3.zero, max = Vector3.zero;
                for (int i = 0; i < vPoint.Length; i++)
                {
                    Vector3 p = transform.TransformPoint(new Vector3(vPoint[i].x + offset.x, vPoint[i].y + offset.y, 0f));
                    min = i == 0 ? p : Vector3.Min(min, p);
                    max = i == 0 ? p : Vector3.Max(max, p);
                }
                Vector3 center = (min + max) / 2f;
                return new Bounds(new Vector3(center.x, center.y, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0f));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] localOutline()
        {
            float w = size.x / 2f, h = size.y / 2f;
            return new Vector2[] { new Vector2(-w, -h), new Vector2(w, -h), new Vector2(w, h), new Vector2(-w, h) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        // the radius grows with the larger of the two scales, as in Unity
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
                Vector3 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(r * 2f, r * 2f, 0f));
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override Vector2[] localOutline()
        {
            return points;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override Vector2[] localOutline()
        {
            return points;
        }
    }

    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public float gravityScale = 1f;
        public Vector2 velocity;
        public float angularVelocity;

        // a force acts over one physics step, as Unity's ForceMode2D.Force
        public void AddForce(Vector2 force)
        {
            velocity += force / mass * Time.fixedDeltaTime;
        }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> vLayer = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };
        static int nextUserLayer = 8;

        // Unity's built-in layers keep their numbers; the game's own get the user layers 8..31 in the order they are asked for
        public static int NameToLayer(string layerName)
        {
            int layer;
            if (vLayer.TryGetValue(layerName, out layer))
            {
                return layer;
            }
            if (nextUserLayer > 31 || string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            vLayer[layerName] = nextUserLayer;
            return nextUserLayer++;
        }
    }
}
