// Stand-in for UnityEngine.Renderer, SpriteRenderer, MeshRenderer, SkinnedMeshRenderer and UnityEngine.Rendering's enums: they keep what is set and draw nothing
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3,
    }

    public enum BlendMode
    {
        SrcAlpha = 5,
        OneMinusSrcAlpha = 10,
    }

    public enum CullMode
    {
        Off = 0,
    }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool bEnabled = true;
        Material[] vShared = new Material[0];
        bool bInstanced;

        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;

        public bool enabled
        {
            get { return bEnabled; }
            set { bEnabled = value; }
        }

        internal override bool isEnabled()
        {
            return bEnabled;
        }

        public Material sharedMaterial
        {
            get { return vShared.Length > 0 ? vShared[0] : null; }
            set
            {
                vShared = new Material[] { value };
                bInstanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])vShared.Clone(); }
            set
            {
                vShared = value == null ? new Material[0] : (Material[])value.Clone();
                bInstanced = false;
            }
        }

        // as in Unity, reading material(s) gives this renderer its own copies of the shared ones, once
        public Material material
        {
            get
            {
                instance();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                bInstanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                instance();
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                bInstanced = true;
            }
        }

        void instance()
        {
            if (bInstanced)
            {
                return;
            }
            vShared = (Material[])vShared.Clone();
            for (int i = 0; i < vShared.Length; i++)
            {
                if (vShared[i] != null)
                {
                    Material m = new Material(vShared[i]);
                    m.name = vShared[i].name + " (Instance)";
                    vShared[i] = m;
                }
            }
            bInstanced = true;
        }

        // the world box of what it draws; a renderer without a shape is a point at its position
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // seen when enabled, active and inside the main camera's view
        public bool isVisible
        {
            get
            {
                if (!bEnabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                // Unity counts any camera that rendered the renderer, but only Camera.main is
                // checked here, as an unrotated orthographic box in x and y, with z and the
                // culling mask not read.
                Camera cam = Camera.main;
                if (cam == null)
                {
                    return false;
                }
                Vector3 c = cam.transform.position;
                float halfW = cam.orthographicSize * cam.aspect, halfH = cam.orthographicSize;
                Bounds b = bounds;
                return b.min.x <= c.x + halfW && b.max.x >= c.x - halfW && b.min.y <= c.y + halfH && b.max.y >= c.y - halfH;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        static Material defaultMaterial;

        // every sprite renderer starts with the one shared default material, as in Unity
        public SpriteRenderer()
        {
            if (defaultMaterial == null)
            {
                defaultMaterial = new Material(Shader.Find("Sprites/Default"));
                defaultMaterial.name = "Sprites-Default";
            }
            sharedMaterial = defaultMaterial;
        }

        // the sprite's box placed by the transform (rotation left out)
        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Bounds sb = sprite.bounds;
                Vector3 s = transform.lossyScale;
                // Unity's bounds enclose the rotated sprite, but here the box is only scaled and
                // moved, so a rotated sprite gets a box that is too small or too large.
                Vector3 size = new Vector3(Mathf.Abs(sb.size.x * s.x), Mathf.Abs(sb.size.y * s.y), Mathf.Abs(sb.size.z * s.z));
                return new Bounds(transform.TransformPoint(sb.center), size);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        // the box of the mesh of the MeshFilter beside it
        public override Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                if (mf == null || mf.mesh == null)
                {
                    return base.bounds;
                }
                Bounds mb = mf.mesh.bounds;
                Vector3 s = transform.lossyScale;
                Vector3 size = new Vector3(Mathf.Abs(mb.size.x * s.x), Mathf.Abs(mb.size.y * s.y), Mathf.Abs(mb.size.z * s.z));
                return new Bounds(transform.TransformPoint(mb.center), size);
            }
        }
    }

    /// <summary>
    /// The body is empty, so the bounds are a point at the transform's position, unlike Unity,
    /// whose bounds enclose the skinned mesh.
    /// </summary>
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
