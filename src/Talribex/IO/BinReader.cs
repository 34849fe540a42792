/*
 * Reads values back in the layout BinWriter produces, so each value must be read with the same
 * type and in the same order it was written. It offers out-parameter and returning readers, a
 * tagged reader for int, float or string, raw positioning on the stream, and a tail read that
 * decodes the rest as UTF-8 text. release drops both references and closes the reader only when
 * the stream is not left open.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace Talribex.IO
{
    // 二進位讀入, 與 BinWriter 的格式相同
    public class BinReader
    {
        /// <summary>
        /// These tags must match BinWriter's values byte for byte.
        /// </summary>
        private const byte BASIC_INT = 0;
        private const byte BASIC_FLOAT = 1;
        private const byte BASIC_STRING = 2;

        private Stream stream;
        private BinaryReader reader;
        private bool bLeaveOpen;

        public BinReader(Stream _stream, BinaryReader _reader, bool _bLeaveOpen)
        {
            stream = _stream;
            reader = _reader;
            bLeaveOpen = _bLeaveOpen;
        }

        public void read(out byte value)
        {
            value = reader.ReadByte();
        }

        public void read(out bool value)
        {
            value = reader.ReadBoolean();
        }

        public void read(out short value)
        {
            value = reader.ReadInt16();
        }

        public void read(out int value)
        {
            value = reader.ReadInt32();
        }

        public void read(out long value)
        {
            value = reader.ReadInt64();
        }

        public void read(out float value)
        {
            value = reader.ReadSingle();
        }

        public void read(out string value)
        {
            value = reader.ReadString();
        }

        public void read(out Color value)
        {
            // The channels are read as r, g, b, a, the order BinWriter writes them.
            value = new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        public void read(out System.Guid value)
        {
            // Reads a fixed 16 bytes with no length prefix, matching BinWriter.write(Guid).
            value = new System.Guid(reader.ReadBytes(16));
        }

        public void read(out byte[] data)
        {
            // The byte count is an Int32 prefix written by BinWriter.write(byte[]).
            data = reader.ReadBytes(reader.ReadInt32());
        }

        public byte readByte()
        {
            return reader.ReadByte();
        }

        public bool readBool()
        {
            return reader.ReadBoolean();
        }

        public short readShort()
        {
            return reader.ReadInt16();
        }

        public int readInt()
        {
            return reader.ReadInt32();
        }

        public float readFloat()
        {
            return reader.ReadSingle();
        }

        public string readString()
        {
            return reader.ReadString();
        }

        public object readBasicType()
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case BASIC_INT: return reader.ReadInt32();
                case BASIC_FLOAT: return reader.ReadSingle();
                case BASIC_STRING: return reader.ReadString();
            }
            // Any tag other than 0, 1 or 2 throws, so a stream that is out of step fails here.
            throw new InvalidDataException("BinReader.readBasicType: unknown type " + type);
        }

        // 其餘的資料當 UTF8 文字 (表格檔 .tsv/.txt)
        public string readAllString()
        {
            // Reads from the current position to the end; this needs a stream that reports Length.
            byte[] data = reader.ReadBytes((int)(stream.Length - stream.Position));
            // GetString keeps a leading byte-order mark as U+FEFF, so TrimStart removes it.
            return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
        }

        public int getCurPos()
        {
            // The position is cast to int, which limits it to int range.
            return (int)stream.Position;
        }

        public void seek(int pos)
        {
            stream.Position = pos;
        }

        public void release()
        {
            // Release can be called more than once; later calls do nothing.
            if (reader == null)
            {
                return;
            }
            if (!bLeaveOpen)
            {
                // Closing the BinaryReader also closes the stream, unless that reader was itself
                // built to leave it open.
                reader.Close();
            }
            reader = null;
            stream = null;
        }
    }
}
