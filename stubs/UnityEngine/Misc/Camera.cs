// Stand-in for UnityEngine.Camera and CameraClearFlags: keeps its settings and maps screen and world with an orthographic view
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public class Camera : Behaviour
    {
        static List<Camera> vCamera = new List<Camera>();

        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public bool allowHDR = true;
        public bool allowMSAA = true;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        float fixedAspect = -1f;

        public Camera()
        {
            vCamera.Add(this);
        }

        internal override Object cloneSelf()
        {
            Camera cam = (Camera)base.cloneSelf();
            vCamera.Add(cam);
            return cam;
        }

        // the first enabled camera tagged MainCamera, else the first enabled one
        public static Camera main
        {
            get
            {
                // Unity gives null when no enabled camera is tagged MainCamera, but here the first
                // enabled camera of any tag stands in.
                vCamera.RemoveAll(c => c == null);
                Camera first = null;
                foreach (Camera cam in vCamera)
                {
                    if (ReferenceEquals(cam.gameObject, null) || !cam.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (cam.gameObject.tag == "MainCamera")
                    {
                        return cam;
                    }
                    if (first == null)
                    {
                        first = cam;
                    }
                }
                return first;
            }
        }

        public int pixelWidth
        {
            get { return (int)(rect.width * (targetTexture != null ? targetTexture.width : Screen.width)); }
        }

        public int pixelHeight
        {
            get { return (int)(rect.height * (targetTexture != null ? targetTexture.height : Screen.height)); }
        }

        public float aspect
        {
            get
            {
                if (fixedAspect > 0f)
                {
                    return fixedAspect;
                }
                return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
            }
            set { fixedAspect = value; }
        }

        // the view is taken as orthographic and unrotated: a pixel maps linearly onto the box of
        // half height orthographicSize around the camera; z is the distance in front of the camera
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The orthographic flag and the rotation are never read, so a perspective camera maps
            // as if it were orthographic, unlike Unity, which projects through its frustum.
            Vector3 c = transform.position;
            float halfH = orthographicSize;
            float halfW = halfH * aspect;
            float px = rect.x * (targetTexture != null ? targetTexture.width : Screen.width);
            float py = rect.y * (targetTexture != null ? targetTexture.height : Screen.height);
            float u = pixelWidth > 0 ? (position.x - px) / pixelWidth : 0f;
            float v = pixelHeight > 0 ? (position.y - py) / pixelHeight : 0f;
            return new Vector3(c.x + (u * 2f - 1f) * halfW, c.y + (v * 2f - 1f) * halfH, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize;
            float halfW = halfH * aspect;
            float px = rect.x * (targetTexture != null ? targetTexture.width : Screen.width);
            float py = rect.y * (targetTexture != null ? targetTexture.height : Screen.height);
            float u = halfW != 0f ? ((position.x - c.x) / halfW + 1f) / 2f : 0.5f;
            float v = halfH != 0f ? ((position.y - c.y) / halfH + 1f) / 2f : 0.5f;
            return new Vector3(px + u * pixelWidth, py + v * pixelHeight, position.z - c.z);
        }
    }
}
