// Stand-in for UnityEngine.GL and Graphics: immediate drawing that draws nothing but keeps what it was given
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;
        public const int LINE_STRIP = 2;

        static int curMode = -1;
        static Color curColor = UnityEngine.Color.white;
        static List<Vector3> vVertex = new List<Vector3>();

        public static void Begin(int mode)
        {
            curMode = mode;
            vVertex.Clear();
        }

        public static void Color(Color c)
        {
            curColor = c;
        }

        public static void Vertex(Vector3 v)
        {
            vVertex.Add(v);
        }

        public static void End()
        {
            curMode = -1;
        }
    }

    public static class Graphics
    {
        // nothing is drawn; as in Unity, the destination becomes the active render target
        public static void Blit(Texture source, RenderTexture dest)
        {
            RenderTexture.active = dest;
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            RenderTexture.active = dest;
        }
    }
}
