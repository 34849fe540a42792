// Stand-in for UnityEngine.AssetBundle, AsyncOperation and AssetBundleCreateRequest: a bundle is there when its file is, and answers for its assets as Resources does
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        string filePath;

        // null when there is no such file, as in Unity
        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            AssetBundle bundle = new AssetBundle();
            bundle.filePath = path;
            bundle.name = Path.GetFileNameWithoutExtension(path);
            return bundle;
        }

        // loads at once: the request is done when it is returned
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            request.assetBundle = LoadFromFile(path);
            return request;
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset<Object>(name);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (filePath == null)
            {
                return null;
            }
            return Resources.Load<T>(name);
        }

        // its assets stay where Resources keeps them
        public void Unload(bool unloadAllLoadedObjects)
        {
            filePath = null;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
