/*
 * Keeps a set of named virtual files as FileInfo entries in an in-memory list, and stores the
 * whole set in one container file, "one.io". The file goes under Unity's persistent data path, or
 * is a bare relative name when that path is empty. doFileReady clears the list and reloads it from
 * disk; callers then open entries by path for reading or writing. writePC_XBox, reached from
 * onEndGame or realWriteFile, serializes every entry into a preallocated buffer and writes the
 * used part to disk. The static wrappers forward to the most recently constructed instance, so one
 * must exist before they are called.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace Talribex.IO
{
    public class OneIO
    {
        /// <summary>
        /// Sets the size of writeBuffer, which every instance allocates up front; the serialized
        /// container plus its padding must fit in it.
        /// </summary>
        private const int MAX_ONE_IO_FILE_SIZE = 52428800;     //50M

        /// <summary>
        /// Instance the static wrappers call; each constructor overwrites it, so the newest
        /// instance wins, and it is null until the first construction.
        /// </summary>
        private static OneIO theOne;

        public OneIO()
        {
            theOne = this;
            persistFilePath = UnityEngine.Application.persistentDataPath;
            Debug.Log("persistFilePath init  : " + persistFilePath);
        }

        public void onEndGame()
        {
            writePC_XBox();
        }

        public static void DeleteFilePrefix(string prefixName)
        {
            theOne.deleteFilePrefix(prefixName);
        }

        /// <summary>
        /// Removes every entry whose path starts with prefixName. The i-- after RemoveAt keeps the
        /// loop on the element that shifted into slot i. An empty prefix matches at index 0, so it
        /// removes everything.
        /// </summary>
        public void deleteFilePrefix(string prefixName)
        {
            for (int i = 0; i < vFileInfo.Count; i++)
            {
                if (vFileInfo[i].pathName.IndexOf(prefixName) == 0)
                {
                    vFileInfo.RemoveAt(i);
                    i--;
                }
            }
        }

        public static string[] GetFiles(string pathName)
        {
            return theOne.getFiles(pathName);
        }

        /// <summary>
        /// Returns the path of every entry, in list order.
        /// </summary>
        public string[] getFiles(string pathName)
        {
            string[] ret = new string[vFileInfo.Count];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = vFileInfo[i].pathName;
            }

            return ret;
        }

        public static DateTime GetLastWriteTime(string pathName)
        {
            return theOne.getLastWriteTime(pathName);
        }

        /// <summary>
        /// Returns the time of the first entry that checkName matches, or the current time when
        /// none matches.
        /// </summary>
        public DateTime getLastWriteTime(string pathName)
        {
            foreach (FileInfo info in vFileInfo)
            {
                if (info.checkName(pathName))
                {
                    return info.lastWriteTime;
                }
            }

            return DateTime.Now;
        }

        /// <summary>
        /// Layout: a version byte (0), entry count as a 16-bit short, each entry's own
        /// serialization, then zero padding up to a multiple of 8. size reports the total bytes to
        /// write, padding included.
        /// </summary>
        private void makeWriteData(byte[] buffer, out int size)
        {
            TDebug.ResetTime();
            TDebug.Log("makeWriteData A");
            MemoryStream memStream = new MemoryStream(buffer);
            BinaryWriter writer = new BinaryWriter(memStream);
            BinWriter oneWriter = new BinWriter(memStream, writer, true);
            TDebug.Log("makeWriteData B");
            byte ver = 0;
            oneWriter.write(ver);
            TDebug.Log("makeWriteData C");
            short count = (short)vFileInfo.Count;
            oneWriter.write(count);
            TDebug.Log("makeWriteData D : " + count);
            foreach (FileInfo info in vFileInfo)
            {
                info.write(oneWriter);
            }
            TDebug.Log("makeWriteData E");
            size = oneWriter.getCurPos();
            TDebug.Log("makeWriteData F : " + size);
            // The padding is always 1 to 8 bytes. For example, size 13 gives 3 bytes and ends at
            // 16; size 16 gives 8 bytes and ends at 24.
            int nFillByte = 8 - size % 8;
            while (nFillByte > 0)
            {
                oneWriter.write((byte)0);
                nFillByte--;
                size++;
            }
            TDebug.Log("makeWriteData G : " + size);
            memStream.Close();
            writer.Close();
            oneWriter.release();
        }

        private void writePS4(bool bForceNow)
        {
        }

        /// <summary>
        /// Serializes into writeBuffer and writes only the first size bytes. Any exception, such as
        /// an unwritable path, is swallowed, so the caller is never told about a failure.
        /// </summary>
        private void writePC_XBox()
        {
            string fileName = persistFilePath + "/one.io";       //win

            if (persistFilePath == "")//android & X64
            {
                fileName = "one.io";
            }

            try
            {
                Stream file = File.OpenWrite(fileName);
                int size;
                makeWriteData(writeBuffer, out size);
                file.Write(writeBuffer, 0, size);
                file.Close();
            }
            catch (Exception)
            {
            }
        }

        private void writeSwitch()
        {
            TDebug.ResetTime();
            TDebug.Log("writeSwitch A");
            int size;
            makeWriteData(writeBuffer, out size);

            TDebug.Log("writeSwitch B");

            TDebug.Log("writeSwitch H");
        }

        /// <summary>
        /// Writes the container immediately through writePC_XBox.
        /// </summary>
        public void realWriteFile(bool bForceNow)
        {
            writePC_XBox();
        }

        /// <summary>
        /// Reads the layout that makeWriteData writes. The version byte is read but not used, and
        /// trailing padding is ignored. The list is cleared before parsing, so loaded entries
        /// replace the current ones. If parsing throws partway, the entries built so far stay in
        /// the list.
        /// </summary>
        private void readMem(byte[] data)
        {
            TDebug.ResetTime();
            TDebug.Log("readMem A : " + data.Length);

            MemoryStream memStream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(memStream);
            BinReader oneReader = new BinReader(memStream, reader, true);

            TDebug.Log("readMem B");
            byte ver = 0;
            oneReader.read(out ver);
            TDebug.Log("readMem C");
            short count = (short)vFileInfo.Count;
            vFileInfo.Clear();
            oneReader.read(out count);
            TDebug.Log("readMem D : " + count);
            // Each FileInfo consumes its own bytes from oneReader in turn, so entries must be read
            // in the order they were written. A count of zero or less reads nothing.
            for (; count > 0; count--)
            {
                FileInfo info = new FileInfo(oneReader);
                vFileInfo.Add(info);
            }
            TDebug.Log("readMem E");
            oneReader.release();
            TDebug.Log("readMem F");
        }

        private void readPS4()
        {
            try
            {
                string fileName = persistFilePath + "/one.io";       //win

                if (persistFilePath == "")//android & X64
                {
                    fileName = "one.io";
                }
                Debug.Log("persistFilePath read  : " + fileName);

                FileStream file = File.OpenRead(fileName);
                Byte[] data = new Byte[file.Length];
                file.Read(data, 0, (int)file.Length);
                readMem(data);
                file.Close();
            }
            catch (Exception)
            {
                Debug.Log("open one.io fail");
            }
        }

        private void readPC_XBox()
        {
            try
            {
                string fileName = persistFilePath + "/one.io";       //win

                if (persistFilePath == "")//android & X64
                {
                    fileName = "one.io";
                }
                Debug.Log("persistFilePath read  : " + fileName);

                // The whole file is read into one array and parsed from memory. A missing or
                // unreadable file is only logged, and the list is left as it was.
                FileStream file = File.OpenRead(fileName);
                Byte[] data = new Byte[file.Length];
                file.Read(data, 0, (int)file.Length);
                readMem(data);
                file.Close();
            }
            catch (Exception)
            {
                Debug.Log("open one.io fail");
            }
        }

        private void initSwitchAccount()
        {
        }

        private byte[] readSwitchFile()
        {
            return null;
        }

        private void readSwitch()
        {
            TDebug.ResetTime();
            TDebug.Log("readSwitch A :");

            initSwitchAccount();
            
            TDebug.Log("readSwitch B :");

            byte[] rtn = readSwitchFile();
            TDebug.Log("readSwitch C :");

            if (rtn != null)
            {
                readMem(rtn);
            }
            else
            {
                TDebug.Log("readSwitchFile fail");
            }
            TDebug.Log("readSwitch D :");
        }

        /// <summary>
        /// Loads the container synchronously and returns true whether or not the file was found.
        /// </summary>
        public bool doFileReady()
        {
            realReadFile();
            return true;
        }

        public void beginPrepareFile()
        {
        }

        private void realReadFile()
        {
            TDebug.ResetTime();
            TDebug.Log("realReadFile A");
            // Clearing first means that a missing container leaves the set empty instead of
            // keeping entries from an earlier load.
            vFileInfo.Clear();
            TDebug.Log("realReadFile B");

            readPC_XBox();

            TDebug.Log("realReadFile C");
        }


        #region interface
        /// <summary>
        /// Appends a copy of each entry under oriPrefix, with that prefix replaced by newPrefix.
        /// For example, "slot1/data" with prefixes "slot1/" and "slot2/" becomes "slot2/data". The
        /// loop bound is taken before the copies are appended, so the copies are never revisited,
        /// even when newPrefix itself starts with oriPrefix. An existing entry with the new name is
        /// not replaced, and lookups return the first, older match.
        /// </summary>
        public void copySaveFilePrefixName(string oriPrefix, string newPrefix)
        {
            int length = oriPrefix.Length;
            int count = vFileInfo.Count;
            for (int i = 0; i < count; i++)
            {
                FileInfo info = vFileInfo[i];
                if (info.pathName.IndexOf(oriPrefix) == 0)
                {
                    string[] names = info.pathName.Replace('\\', '/').Split('/');
                    string name = info.pathName.Substring(length);
                    string newName = newPrefix + name;
                    FileInfo copyInfo = new FileInfo(info, newName);
                    vFileInfo.Add(copyInfo);
                }
            }
        }
            
        /// <summary>
        /// Linear search using checkName; it returns null when nothing matches.
        /// </summary>
        private FileInfo getExistFileInfo(string pathName)
        {
            foreach (FileInfo info in vFileInfo)
            {
                if (info.checkName(pathName))
                {
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates and appends an entry when none exists, so opening for write also creates the
        /// file. Changes reach disk only at the next container write.
        /// </summary>
        public BinWriter openWriteFile(string pathName)
        {
            FileInfo info = getExistFileInfo(pathName);
            if (info == null)
            {
                info = new FileInfo(pathName);
                vFileInfo.Add(info);
            }
            return info.getWriter();
        }

        /// <summary>
        /// Returns null for an unknown path, so callers must check the result.
        /// </summary>
        public BinReader openReadFile(string pathName)
        {
            FileInfo info = getExistFileInfo(pathName);
            if (info != null)
            {
                return info.getReader();
            }

            return null;
        }

        public byte[] openReadAll(string pathName)
        {
            FileInfo info = getExistFileInfo(pathName);
            if (info != null)
            {
                return info.getAll();
            }

            return null;
        }
        #endregion

        /// <summary>
        /// List order is both the serialization order and the order getFiles reports.
        /// </summary>
        private List<FileInfo> vFileInfo = new List<FileInfo>();

        /// <summary>
        /// Empty until the constructor sets it; an empty value makes the container path the bare
        /// relative name.
        /// </summary>
        private string persistFilePath = "";
        private byte[] writeBuffer = new byte[MAX_ONE_IO_FILE_SIZE];
    }
}
