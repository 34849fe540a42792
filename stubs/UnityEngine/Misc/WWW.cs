// Stand-in for UnityEngine.WWW and WWWForm: a file:// address is read from disk at once, a Google Sheets export is
// answered by its stand-in (stubs/GoogleSheets); the stand-in has no network, so any other address ends with an error
using System;
using System.IO;

namespace UnityEngine
{
    public class WWWForm
    {
    }

    public class WWW : IDisposable
    {
        public string error { get; private set; }
        public string text { get; private set; } = "";
        public bool isDone { get { return true; } }
        readonly string url;

        public WWW(string url)
        {
            this.url = url;
            const string FILE = "file:///";
            if (url.StartsWith(GoogleSheets.SheetExport.URL))
            {
                text = GoogleSheets.SheetExport.export(url, out string sheetError) ?? "";
                error = sheetError;
                return;
            }
            if (!url.StartsWith(FILE))
            {
                error = "no network in the stand-in: " + url;
                return;
            }
            string path = url.Substring(FILE.Length);
            if (File.Exists(path))
            {
                text = File.ReadAllText(path);
            }
            else
            {
                error = "file not found: " + path;
            }
        }

        public WWW(string url, WWWForm form) : this(url)
        {
        }

        // a clip without sound data, named after the file, when the file is there
        public AudioClip GetAudioClip()
        {
            if (error != null)
            {
                return null;
            }
            return new AudioClip { name = Path.GetFileName(url) };
        }

        public void Dispose()
        {
        }
    }
}
