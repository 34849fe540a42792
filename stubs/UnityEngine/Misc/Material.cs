// Stand-in for UnityEngine.Material and Shader: a material keeps its shader and the values set on it
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static Dictionary<string, Shader> vShader = new Dictionary<string, Shader>();

        // every shader name is known here: the same name gives the same shader
        public static Shader Find(string name)
        {
            Shader s;
            // Unity gives null for a shader it cannot find, but here any name, even a misspelt
            // one, makes and keeps a new shader.
            if (!vShader.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                vShader[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, float> vFloat = new Dictionary<string, float>();
        Dictionary<string, Color> vColor = new Dictionary<string, Color>();
        Dictionary<string, Texture> vTexture = new Dictionary<string, Texture>();

        public Shader shader;

        // a blank one, as Resources answers for a material it has no file for
        Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            if (shader != null)
            {
                name = shader.name;
            }
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            vFloat = new Dictionary<string, float>(source.vFloat);
            vColor = new Dictionary<string, Color>(source.vColor);
            vTexture = new Dictionary<string, Texture>(source.vTexture);
        }

        internal override Object cloneSelf()
        {
            Material m = (Material)base.cloneSelf();
            m.vFloat = new Dictionary<string, float>(vFloat);
            m.vColor = new Dictionary<string, Color>(vColor);
            m.vTexture = new Dictionary<string, Texture>(vTexture);
            return m;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetFloat(string name, float value)
        {
            vFloat[name] = value;
        }

        public void SetInt(string name, int value)
        {
            vFloat[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            vColor[name] = value;
        }

        public Color GetColor(string name)
        {
            Color c;
            return vColor.TryGetValue(name, out c) ? c : Color.white;
        }

        public void SetTexture(string name, Texture value)
        {
            vTexture[name] = value;
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            return vTexture.TryGetValue(name, out t) ? t : null;
        }

        // nothing is drawn: the pass is always there to be set
        public bool SetPass(int pass)
        {
            return pass >= 0;
        }
    }
}
