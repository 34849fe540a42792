/*
 * Opens binary data for reading or writing from four places: Unity Resources text assets, files
 * under persistentDataPath, the user's Downloads folder, and plain system paths. Each reader is
 * built over an in-memory copy of the whole content, so no file stays open while it is read. Each
 * writer wraps an open FileStream. The BinReader and BinWriter openers return null for a missing
 * source or a failed write open, so callers must check the result before using it.
 */
using System.IO;
using UnityEngine;

namespace Talribex.IO
{
    // 開檔: Resources (Assets/Resources 下的資料), 存檔 (persistentDataPath), 下載資料夾, 系統路徑
    public static class File
    {
        public static BinReader OpenReadResource(string pathName)
        {
            TextAsset asset = Resources.Load<TextAsset>(pathName);
            if (asset == null)
            {
                return null;
            }
            return makeReader(new MemoryStream(asset.bytes, false));
        }

        // 編輯器寫回 Assets/Resources, 加 .bytes 讓 Unity 當 TextAsset 匯入
        public static BinWriter OpenWriteResource(string pathName)
        {
            // The .bytes suffix is added here, so callers pass the same extension-free name that
            // OpenReadResource takes. For example, "Config/item_table" is written to
            // <dataPath>/Resources/Config/item_table.bytes.
            return OpenWriteSystemPath(Application.dataPath + "/Resources/" + pathName + ".bytes");
        }

        // Unity 編輯器要 AssetDatabase.Refresh 才看得到新寫的 Resources; 編輯器之外沒有要更新的
        public static void RefreshUnityProject()
        {
        }

        public static BinReader OpenReadSave(string fileName)
        {
            return OpenReadSystemPath(savePath(fileName));
        }

        public static BinWriter OpenWriteSave(string fileName)
        {
            return OpenWriteSystemPath(savePath(fileName));
        }

        /// <summary>
        /// Writes the whole array in one call and replaces any existing file. Unlike
        /// OpenWriteSystemPath, it does not create the folder and does not catch exceptions.
        /// </summary>
        public static void OpenWriteSave(string fileName, byte[] data)
        {
            System.IO.File.WriteAllBytes(savePath(fileName), data);
        }

        // 每個存檔都是 persistentDataPath 下的一個檔, release() 時已寫好; 沒有合併成一檔 (OneIO) 的等待寫出
        public static void WriteOneFile(bool bForceNow)
        {
        }

        public static BinReader OpenReadDownload(string fileName)
        {
            return OpenReadSystemPath(KnownFolders.GetPath(KnownFolder.Downloads) + "/" + fileName);
        }

        public static BinWriter OpenWriteDownload(string fileName)
        {
            return OpenWriteSystemPath(KnownFolders.GetPath(KnownFolder.Downloads) + "/" + fileName);
        }

        public static BinReader OpenReadSystemPath(string pathName)
        {
            // A missing file gives null before any read is tried. Only IOException is caught
            // below, so other exception types reach the caller.
            if (!System.IO.File.Exists(pathName))
            {
                return null;
            }
            try
            {
                return makeReader(new MemoryStream(System.IO.File.ReadAllBytes(pathName), false));
            }
            catch (IOException)
            {
                return null;
            }
        }

        public static BinWriter OpenWriteSystemPath(string pathName)
        {
            try
            {
                // GetFullPath comes first so that a bare file name resolves against the working
                // directory and GetDirectoryName gives a real folder. CreateDirectory does nothing
                // when the folder already exists.
                string folder = Path.GetDirectoryName(Path.GetFullPath(pathName));
                System.IO.Directory.CreateDirectory(folder);
                // FileMode.Create truncates an existing file, so the old content is gone as soon
                // as this opens, even if nothing is written afterward.
                FileStream fs = new FileStream(pathName, FileMode.Create, FileAccess.Write);
                return new BinWriter(fs, new BinaryWriter(fs), false);
            }
            catch (IOException e)
            {
                Debug.Log("File.OpenWriteSystemPath fail : " + pathName + " : " + e.Message);
                return null;
            }
            catch (System.UnauthorizedAccessException e)
            {
                Debug.Log("File.OpenWriteSystemPath fail : " + pathName + " : " + e.Message);
                return null;
            }
        }

        // OneIO 的一檔存檔
        public static FileStream OpenRead(string pathName)
        {
            return System.IO.File.OpenRead(pathName);
        }

        /// <summary>
        /// Unlike OpenWriteSystemPath, this neither creates the folder nor catches exceptions.
        /// </summary>
        public static Stream OpenWrite(string pathName)
        {
            return new FileStream(pathName, FileMode.Create, FileAccess.Write);
        }

        private static string savePath(string fileName)
        {
            return Application.persistentDataPath + "/" + fileName;
        }

        private static BinReader makeReader(MemoryStream ms)
        {
            return new BinReader(ms, new BinaryReader(ms), false);
        }
    }
}
