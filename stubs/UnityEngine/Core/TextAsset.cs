// Stand-in for UnityEngine.TextAsset: a data file of the Resources folder
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] vBytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            vBytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            vBytes = bytes;
        }

        public byte[] bytes
        {
            get { return vBytes; }
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(vBytes).TrimStart('\uFEFF'); }
        }
    }
}
