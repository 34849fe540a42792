/*
 * Writes values through a BinaryWriter in the order BinReader reads them back. Besides the typed
 * writers, it has a tagged writer that prefixes an int, float or string with a one-byte type code.
 * The position helpers flush buffered data before touching the stream. release drops the
 * references and closes the writer only when the stream is not left open.
 */
using System.IO;
using UnityEngine;

namespace Talribex.IO
{
    // 二進位寫出 (little endian, 字串為 BinaryWriter 的長度前綴 UTF8), BinReader 依同樣順序讀回
    public class BinWriter
    {
        private const byte BASIC_INT = 0;
        private const byte BASIC_FLOAT = 1;
        private const byte BASIC_STRING = 2;

        private Stream stream;
        private BinaryWriter writer;
        private bool bLeaveOpen;

        public BinWriter(Stream _stream, BinaryWriter _writer, bool _bLeaveOpen)
        {
            stream = _stream;
            writer = _writer;
            bLeaveOpen = _bLeaveOpen;
        }

        public void write(byte value)
        {
            writer.Write(value);
        }

        public void write(bool value)
        {
            writer.Write(value);
        }

        public void write(short value)
        {
            writer.Write(value);
        }

        public void write(int value)
        {
            writer.Write(value);
        }

        public void write(long value)
        {
            writer.Write(value);
        }

        public void write(float value)
        {
            writer.Write(value);
        }

        public void write(Color value)
        {
            writer.Write(value.r);
            writer.Write(value.g);
            writer.Write(value.b);
            writer.Write(value.a);
        }

        public void write(string value)
        {
            // Null is written as an empty string, so it reads back as "" rather than null.
            writer.Write(value ?? "");
        }

        public void write(System.Guid value)
        {
            // Writes 16 raw bytes with no length prefix, since the reader reads a fixed size.
            writer.Write(value.ToByteArray());
        }

        public void write(byte[] data)
        {
            // The Int32 length comes first; data must not be null because its Length is read
            // before anything is written.
            writer.Write(data.Length);
            writer.Write(data);
        }

        // 腳本參數: 型別編號 + 值 (int, float, string)
        public void writeBasicType(object value)
        {
            // Only a boxed int matches here. A long or double falls through to the string branch,
            // so 5L is stored as "5".
            if (value is int)
            {
                // BASIC_INT is a byte constant, so the byte overload writes a single-byte tag.
                write(BASIC_INT);
                write((int)value);
            }
            else if (value is float)
            {
                write(BASIC_FLOAT);
                write((float)value);
            }
            else
            {
                if (value != null && !(value is string))
                {
                    // Other types are logged as errors but still written, using ToString.
                    Debug.LogError("BinWriter.writeBasicType: " + value.GetType() + " written as string");
                }
                write(BASIC_STRING);
                write(value == null ? "" : value.ToString());
            }
        }

        public int getCurPos()
        {
            // Flush pushes buffered bytes to the stream so Position reflects everything written.
            writer.Flush();
            return (int)stream.Position;
        }

        public void seek(int pos)
        {
            writer.Flush();
            stream.Position = pos;
        }

        public void release()
        {
            if (writer == null)
            {
                return;
            }
            // bLeaveOpen: 串流由呼叫者管理 (可能已關閉)
            if (!bLeaveOpen)
            {
                writer.Close();
            }
            writer = null;
            stream = null;
        }
    }
}
