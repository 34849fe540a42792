/*
 * Holds one named file of the single-file save in memory: its path name, its last write time and
 * its bytes. It is stored as a version byte, the name, the time as ticks, then the content bytes,
 * and the BinReader constructor reads them back in that same order. getWriter swaps in a fresh
 * buffer and stamps the current time, while getReader and getAll work on a copy of the current
 * bytes.
 */
using System;
using System.IO;

namespace Talribex.IO
{
    // OneIO 一檔存檔裡的一個檔: 名稱, 寫入時間, 內容
    public class FileInfo
    {
        public string pathName;
        public DateTime lastWriteTime = DateTime.Now;
        private MemoryStream data = new MemoryStream();

        public FileInfo(string _pathName)
        {
            pathName = _pathName;
        }

        public FileInfo(BinReader io)
        {
            byte version;
            io.read(out version);
            io.read(out pathName);
            long ticks;
            io.read(out ticks);
            lastWriteTime = new DateTime(ticks);
            byte[] bytes;
            io.read(out bytes);
            // Copies the bytes into the empty stream; ToArray later returns all of them no matter
            // where the position is left.
            data.Write(bytes, 0, bytes.Length);
        }

        public FileInfo(FileInfo from, string newPathName)
        {
            pathName = newPathName;
            lastWriteTime = from.lastWriteTime;
            byte[] bytes = from.getAll();
            data.Write(bytes, 0, bytes.Length);
        }

        // 不分大小寫與斜線方向
        public bool checkName(string name)
        {
            // For example, "Save\A.dat" matches "save/a.dat".
            return string.Equals(pathName.Replace('\\', '/'), name.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase);
        }

        public void write(BinWriter io)
        {
            byte version = 0;
            io.write(version);
            io.write(pathName);
            io.write(lastWriteTime.Ticks);
            io.write(getAll());
        }

        // 重寫整個內容
        public BinWriter getWriter()
        {
            data = new MemoryStream();
            lastWriteTime = DateTime.Now;
            return new BinWriter(data, new BinaryWriter(data), true);
        }

        public BinReader getReader()
        {
            MemoryStream ms = new MemoryStream(getAll(), false);
            return new BinReader(ms, new BinaryReader(ms), false);
        }

        public byte[] getAll()
        {
            return data.ToArray();
        }
    }
}
