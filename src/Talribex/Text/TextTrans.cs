/*
 * Loads, imports and serves localized text. TextTable maps a key string to a TextInfo, which holds
 * one string per language and is indexed by the game's current language number. TextTrans objects
 * register in a static list, and UpdateLanguage re-translates all of them, with TextTrans3D also
 * pushing the result into a TextMesh. DialogTable maps dialog ids to DialogInfo lists of speaker
 * and line cells, and keeps one binary resource per language, told apart by a numeric suffix. Both
 * tables turn tab-separated UTF-8 text from the Downloads folder into binary resources, and each
 * reader must consume fields in the same order its writer emits them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Talribex.Text
{
    /// <summary>
    /// One dialog: an ordered list of cells, each pairing a speaker name with a line of text.
    /// </summary>
    public class DialogInfo
    {
        public class Cell
        {
            public string name = "";
            public string infoText = "";

            /// <summary>
            /// Word wrap: words are split on spaces, and count adds each word's length plus one;
            /// once the count passes the limit, "\r\n" goes before the word and count restarts at
            /// that word. Example: limit 20 for a non-matching name gives a threshold of 15;
            /// "hello"(6) "big"(4) "wide"(5) reach exactly 15, so no break, and "world" reaches 21,
            /// so the break goes before it and count becomes 6. Each word is followed by a space,
            /// so the result ends with one.
            /// </summary>
            public static string autoChangeLineEnglish(string name, string info, int changeLineCharCount)
            {
                string str = "";
                string[] sub = info.Split(' ');
                sub = info.Split(' ');
                int count = 0;
                for (int i = 0; i < sub.Length; i++)
                {
                    count += sub[i].Length + 1;
                    // A single fixed speaker name gets the full limit; every other name wraps 5
                    // characters earlier.
                    if (name == "佩琪")
                    {
                        if (count > changeLineCharCount)
                        {
                            count = sub[i].Length + 1;
                            str += "\r\n";
                        }
                    }
                    else
                    {
                        if (count > (changeLineCharCount - 5))
                        {
                            count = sub[i].Length + 1;
                            str += "\r\n";
                        }
                    }
                    str += sub[i];
                    str += " ";
                }
                return info = str;
            }

            /// <summary>
            /// Fixed-width wrap for text without spaces: "\r\n" is inserted every
            /// changeLineCharCount characters, and the step adds 2 to jump past the pair just
            /// inserted. Example: limit 10 for a non-matching name becomes 7; a 20-character line
            /// gets breaks at index 7 and then 16, giving lines of 7, 7 and 6.
            /// </summary>
            public static string autoChangeLineJapan(string name, string info, int changeLineCharCount)
            {
                if (name != "佩琪")
                {
                    changeLineCharCount -= 3;
                }
                for (int j = changeLineCharCount; j < info.Length; j += 2 + changeLineCharCount)
                {
                    info = info.Insert(j, "\r\n");
                }
                return info;
            }

            /// <summary>
            /// bSplitSpace chooses word-based wrapping over fixed-width wrapping.
            /// </summary>
            public void autoChangeLine(bool bSplitSpace, int changeLineCharCount)
            {
                if (bSplitSpace)
                {
                    infoText = autoChangeLineEnglish(name, infoText, changeLineCharCount);
                }
                else
                {
                    infoText = autoChangeLineJapan(name, infoText, changeLineCharCount);
                }
            }

            /// <summary>
            /// Format: short version 0, then name and text; read consumes the same order and does
            /// not branch on the version.
            /// </summary>
            public void write(Talribex.IO.BinWriter io)
            {
                const short ver = 0;
                io.write(ver);

                io.write(this.name);
                io.write(this.infoText);
            }

            public void read(Talribex.IO.BinReader io)
            {
                short ver = io.readShort();

                this.name = io.readString();
                this.infoText = io.readString();
            }
        }

        public List<Cell> vCell = new List<Cell>();

        /// <summary>
        /// Returns the index of the first cell spoken by name, or -1 if no cell matches.
        /// </summary>
        public int getFirstName(string name)
        {
            for (int i = 0; i < vCell.Count; i++)
            {
                if (vCell[i].name == name)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Drops rows where both fields are empty. Strips one trailing '\r' and then one trailing
        /// ';', turns the "_ " and "_\r " markers into line breaks, and wraps only when
        /// changeLineCharCount is non-zero. Example: "Hi_ there;\r" becomes "Hi\r\nthere".
        /// </summary>
        public void add(string name, string info, bool bSplitSpace, int changeLineCharCount)
        {
            if ((name == "") && (info == ""))
            {
                return;
            }
            if (info.Length > 0)
            {
                // '\r' must go first because the ';' sits just before the line ending.
                if (info[info.Length - 1] == '\r')
                {
                    info = info.Remove(info.Length - 1);
                }
                if ((info.Length > 0) && (info[info.Length - 1] == ';'))
                {
                    info = info.Remove(info.Length - 1);
                }
            }
            // Explicit breaks are placed before auto-wrap runs, so the wrappers see them as
            // ordinary characters.
            info = info.Replace("_ ", "\r\n");
            info = info.Replace("_\r ", "\r\n");

            Cell c = new Cell();
            c.name = name;
            c.infoText = info;
            if (changeLineCharCount != 0)
            {
                c.autoChangeLine(bSplitSpace, changeLineCharCount);
            }
            vCell.Add(c);
        }

        /// <summary>
        /// Format: short version 0, a short cell count, then each cell.
        /// </summary>
        public void write(Talribex.IO.BinWriter io)
        {
            const short ver = 0;
            io.write(ver);

            io.write((short)vCell.Count);
            foreach (Cell c in vCell)
            {
                c.write(io);
            }
        }

        /// <summary>
        /// Appends to vCell without clearing it; the version is read but not checked.
        /// </summary>
        public void read(Talribex.IO.BinReader io)
        {
            short ver = io.readShort();

            short count = io.readShort();
            while (count-- > 0)
            {
                Cell c = new Cell();
                c.read(io);
                vCell.Add(c);
            }
        }
    }

    public class DialogTable
    {
        /// <summary>
        /// Dialog id to dialog; filled either by importStr or by the binary readers.
        /// </summary>
        public Dictionary<string, DialogInfo> vDialogInfo = new Dictionary<string, DialogInfo>();

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public DialogInfo find(string id)
        {
            if (vDialogInfo.ContainsKey(id))
            {
                return vDialogInfo[id];
            }
            return null;
        }

        public string[] getAllKey()
        {
            string[] vKey = new string[vDialogInfo.Count];
            int i = 0;
            foreach (KeyValuePair<string, DialogInfo> pair in vDialogInfo)
            {
                vKey[i] = pair.Key;
                i++;
            }
            return vKey;
        }

        /// <summary>
        /// Any exception is only logged, and the table in memory is left as it is.
        /// </summary>
        public void write(string writePathName)
        {
            try
            {
                Talribex.IO.BinWriter io = Talribex.IO.File.OpenWriteResource(writePathName);


                write(io);

                io.release();
            }
            catch
            {
                Debug.Log("write dialog.tbl fail");
            }
        }

        /// <summary>
        /// Format: short version 0, a short entry count, then each id string followed by its
        /// DialogInfo; read(BinReader) mirrors this order.
        /// </summary>
        public void write(Talribex.IO.BinWriter io)
        {
            const short ver = 0;
            io.write(ver);

            io.write((short)vDialogInfo.Count);
            foreach (KeyValuePair<string, DialogInfo> pair in vDialogInfo)
            {
                io.write(pair.Key);
                pair.Value.write(io);
            }
        }

        public string importAndRead(string oriFileName, string toPath, string fileName, bool bDeleteFile)
        {
            string fromPathName = Talribex.IO.KnownFolders.GetPath(Talribex.IO.KnownFolder.Downloads) + "/" + oriFileName;
            string res = importAndRead(fromPathName, toPath, fileName);
            if (bDeleteFile) System.IO.File.Delete(fromPathName);
            return res;
        }

        /// <summary>
        /// Imports the same source eight times, always taking names from column 1 and the dialog
        /// text from columns 2 to 9, writing fileName0 to fileName7. Each import clears and refills
        /// the table, so afterwards the current language's file is read back. Only the first
        /// import's raw text is returned.
        /// </summary>
        string importAndRead(string fromPathName, string toPath, string fileName)
        {
            string res = "";
            // Example: fileName "dlg" writes "dlg0" from column 2 and "dlg7" from column 9.
            res += import(fromPathName, toPath + "/" + fileName + "0", 1, 2);
            import(fromPathName, toPath + "/" + fileName + "1", 1, 3);
            import(fromPathName, toPath + "/" + fileName + "2", 1, 4);
            import(fromPathName, toPath + "/" + fileName + "3", 1, 5);
            import(fromPathName, toPath + "/" + fileName + "4", 1, 6);
            import(fromPathName, toPath + "/" + fileName + "5", 1, 7);
            import(fromPathName, toPath + "/" + fileName + "6", 1, 8);
            import(fromPathName, toPath + "/" + fileName + "7", 1, 9);
            Talribex.IO.File.RefreshUnityProject();
            this.read(toPath, fileName, Talribex.SideScroller.Game.theOne.gameConfig.language);
            return res;
        }

        /// <summary>
        /// Reads the whole file as UTF-8, parses it into this table, then writes the binary
        /// resource; returns the raw text, or "" if any step throws.
        /// </summary>
        public string import(string pathName, string writePathName, int nameOffset, int dialogOffset)
        {
            try
            {
                FileStream fs = File.OpenRead(pathName);
                BinaryReader br = new BinaryReader(fs);
                byte[] data = br.ReadBytes((int)fs.Length);

                string str = System.Text.Encoding.UTF8.GetString(data);

                importStr(str, nameOffset, dialogOffset);
                write(writePathName);

                br.Close();
                fs.Close();
                return str;
            }
            catch
            {
                Debug.Log("import bubble.tsv fail");
                return "";
            }
        }

        /// <summary>
        /// Rows are split on tabs, and each cell is trimmed of trailing CR, LF and spaces. A row
        /// counts only if it has more than dialogOffset columns and a non-empty column 1. A
        /// non-empty column 0 starts a new dialog under that id; if the id is already present the
        /// first dialog stays and the new one is not stored. An empty column 0 appends to the
        /// latest dialog, and a row like that before any dialog throws and is logged. Example:
        /// "d1\tX\tHi" then "\tY\tYo" gives d1 with cells (X,Hi) and (Y,Yo).
        /// </summary>
        public void importStr(string allStr, int nameOffset, int dialogOffset)
        {
            vDialogInfo.Clear();
            bool bSplitSpace = false;
            // A zero limit turns auto-wrap off for imported dialogs.
            int changeLineCharCount = 0;
            string[] vLine = allStr.Split('\n');
            DialogInfo di = null;
            int vLineLength = vLine.Length;
            for (int i = 0; i < vLineLength; i++)
            {
                string[] s = vLine[i].Split('\t');
                for (int j = 0; j < s.Length; j++)
                {
                    s[j] = TextTable.RemoveFinalCharIfReturn(s[j]);
                }

                try
                {
                    if (s.Length > dialogOffset)
                    {
                        if (s[1].Length > 0)
                        {
                            if (s[0].Length > 0)
                            {
                                di = new DialogInfo();
                                di.add(s[nameOffset], s[dialogOffset], bSplitSpace, changeLineCharCount);
                                if (!vDialogInfo.ContainsKey(s[0]))
                                {
                                    vDialogInfo.Add(s[0], di);
                                }
                            }
                            else
                            {
                                di.add(s[nameOffset], s[dialogOffset], bSplitSpace, changeLineCharCount);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("import dialog fail : " + e.Message);
                }
            }
        }

        /// <summary>
        /// Returns true only when the resource opened; a missing resource or a parse exception
        /// returns false.
        /// </summary>
        public bool read(string resourcePathName)
        {
            try
            {

                Talribex.IO.BinReader io = Talribex.IO.File.OpenReadResource(resourcePathName);
                if (io != null)
                {
                    this.read(io);
                    io.release();
                }
                return io != null;
            }
            catch
            {
                UnityEngine.Debug.Log("read " + resourcePathName + " fail");
                return false;
            }
        }

        /// <summary>
        /// The language number is the file suffix, and suffix 0 is used when that file can't be
        /// read. Example: language 3 tries "path/dlg3", then "path/dlg0".
        /// </summary>
        public void read(string resourcePathName, string fileName, Language lang)
        {
            string s = ((int)lang).ToString();

            string fullFileName = resourcePathName + "/" + fileName + s;

            if (!read(fullFileName))
            {
                s = 0.ToString();

                fullFileName = resourcePathName + "/" + fileName + s;
                read(fullFileName);
            }
        }

        /// <summary>
        /// Clears before filling; a duplicate key makes Dictionary.Add throw, which read(string)
        /// catches.
        /// </summary>
        public void read(Talribex.IO.BinReader io)
        {
            short ver = io.readShort();

            short count = io.readShort();
            vDialogInfo.Clear();
            while (count-- > 0)
            {
                string key = io.readString();
                DialogInfo di = new DialogInfo();
                di.read(io);
                vDialogInfo.Add(key, di);
            }
        }
    }

    /// <summary>
    /// Every instance joins the static list on construction and is never removed from it. str()
    /// returns "" until the first UpdateLanguage call.
    /// </summary>
    public class TextTrans
    {
        static List<TextTrans> vTextTrans = new List<TextTrans>();
        public static TextTable table = new TextTable();
        string oriText = "";
        string transText = "";

        /// <summary>
        /// Also turns the two-character sequence backslash-n from the table into a real newline.
        /// </summary>
        public static string Find(string text)
        {
            return table.find(text).Replace("\\n", "\n");
        }

        public static string _MakeAutoNextLineChinese(string oriStr, int lineCharCount)
        {
            return oriStr;
        }
        public static void ReadTable(string pathName)
        {
            table.read(pathName);
        }

        /// <summary>
        /// Delegates to the shared table, which also writes the binary resource.
        /// </summary>
        public static string ImportAndRead(string oriFileName, string toPathName, int count, int keyIndex, bool bDeleteFile)
        {
            return table.importAndRead(oriFileName, toPathName, count, keyIndex, bDeleteFile);
        }

        public string str()
        {
            return transText;
        }

        public TextTrans(string ori)
        {
            vTextTrans.Add(this);
            oriText = ori;
        }

        public static void UpdateLanguage()
        {
            foreach (TextTrans t in vTextTrans)
            {
                t.updateLanguage(table);
            }
        }

        /// <summary>
        /// Overrides call the base first so that transText is current.
        /// </summary>
        public virtual void updateLanguage(TextTable tbl)
        {
            transText = tbl.find(oriText);
        }
    }

    public class TextTrans3D : TextTrans
    {
        public UnityEngine.TextMesh mesh;
        string setText = null;

        public UnityEngine.Color color
        {
            set
            {
                mesh.color = value;
            }
            get
            {
                return mesh.color;
            }
        }

        /// <summary>
        /// Remembers the key so that later language changes re-translate it instead of the mesh's
        /// original text.
        /// </summary>
        public string text
        {
            set
            {
                setText = value;
                mesh.text = TextTrans.table.find(value);
            }
        }

        /// <summary>
        /// Uses the TextMesh's text, as authored in the scene, as the translation key.
        /// </summary>
        public static TextTrans3D quickAdd3D(GameObject go, string goName)
        {
            TextMesh _mesh = go.findChildR(goName).GetComponent<TextMesh>();
            return new TextTrans3D(_mesh.text, _mesh);
        }

        public TextTrans3D(string txt, TextMesh _mesh) : base(txt){
            mesh = _mesh;
        }

        public override void updateLanguage(TextTable tbl)
        {
            base.updateLanguage(tbl);
            if (mesh == null) return;
            // Once text has been assigned, that key is used in place of the original text.
            mesh.text = setText != null ? tbl.find(setText) : str();
        }
    }

    /// <summary>
    /// Strings for one key, one per language, where the array index is the language number.
    /// </summary>
    public class TextInfo
    {
        public string[] vText;

        public TextInfo(string[] _vText)
        {
            vText = _vText;
        }

        public TextInfo(Talribex.IO.BinReader io)
        {
            read(io);
        }

        /// <summary>
        /// Strips one trailing '\r' and turns "; " into line breaks.
        /// </summary>
        string multiLine(string info)
        {
            if (info.Length > 0)
            {
                if (info[info.Length - 1] == '\r')
                {
                    info = info.Remove(info.Length - 1);
                }
            }

            return info.Replace("; ", "\r\n");
        }

        /// <summary>
        /// Writes only the strings, with no version or count, so a reader must already know how
        /// many there are.
        /// </summary>
        public void exportTextSet(Talribex.IO.BinWriter io)
        {
                for (int j = 0; j < vText.Length; j++)
                {
                    io.write(vText[j]);
                }
        }

        /// <summary>
        /// Format version 1: the count is written as a byte, so it must stay within 0 to 255.
        /// </summary>
        public void write(Talribex.IO.BinWriter io)
        {
            const short ver = 1;
            io.write(ver);

            io.write((byte)vText.Length);
            for (int j = 0; j < vText.Length; j++)
            {
                io.write(vText[j]);
            }
        }

        public void read(Talribex.IO.BinReader io)
        {
            short ver = 0;
            ver = io.readShort();

            // Version 0 files always hold exactly 7 strings and no count; later versions read a
            // count byte first.
            if (ver == 0)
            {
                vText = new string[7];
                vText[0] = io.readString();
                vText[1] = io.readString();
                vText[2] = io.readString();
                vText[3] = io.readString();

                vText[4] = io.readString();
                vText[5] = io.readString();  
                vText[6] = io.readString();

            }
            else
            {
                byte vTextCount = io.readByte();
                vText = new string[vTextCount];
                for (byte j = 0; j < vTextCount; j++)
                {
                    vText[j] = io.readString();
                }
            }
        }
    }

    public class TextTable
    {
        public Dictionary<string, TextInfo> vTextInfo = new Dictionary<string, TextInfo>();

        public void exportTextSet(Talribex.IO.BinWriter io)
        {
            foreach (KeyValuePair<string, TextInfo> pair in vTextInfo)
            {
                io.write(pair.Key);
                pair.Value.exportTextSet(io);
            }
        }

        /// <summary>
        /// A null key returns the marker "null str", an empty key returns "", and an unknown key
        /// returns itself. A language index past the array falls back to entry 1. Example: language
        /// 5 with 3 entries returns vText[1].
        /// </summary>
        public string find(string trad_text)
        {
            if (trad_text == null)
            {
                return "null str";
            }
            if (trad_text == "")
            {
                return "";
            }
            if (vTextInfo.ContainsKey(trad_text))
            {
                int l = (int)SideScroller.Game.theOne.gameConfig.language;
                TextInfo ti = vTextInfo[trad_text];
                if (l < ti.vText.Length)
                {
                    return ti.vText[l];
                }
                else
                {
                    return ti.vText[1];
                }
            }
            else
            {
                return trad_text;
            }
        }

        /// <summary>
        /// Writes the binary resource after the import, even when the import returned "".
        /// </summary>
        public string importAndRead(string oriFileName, string toPathName, int count, int keyIndex, bool bDeleteFile)
        {
            string fromPathName = Talribex.IO.KnownFolders.GetPath(Talribex.IO.KnownFolder.Downloads) + "/" + oriFileName;
            string res = importAndRead(fromPathName, count, keyIndex);
            write(toPathName);
            if (bDeleteFile) File.Delete(fromPathName);
            return res;
        }

        string importAndRead(string pathName, int count, int keyIndex)
        {
            try
            {
                FileStream fs = File.OpenRead(pathName);
                BinaryReader br = new BinaryReader(fs);
                byte[] data = br.ReadBytes((int)fs.Length);

                string str = System.Text.Encoding.UTF8.GetString(data);

                importStr(str, count, keyIndex);

                br.Close();
                fs.Close();
                return str;
            }
            catch
            {
                Debug.Log("import bubble.tsv fail");
                return "";
            }
        }

        /// <summary>
        /// Repeatedly removes a trailing '\r', '\n' or ' ' until the last character is none of
        /// these. The inner break leaves i below the array length, which keeps the do-while going.
        /// Example: "ab \r\n" becomes "ab".
        /// </summary>
        public static string RemoveFinalCharIfReturn(string str)
        {
            if (str.Length == 0) return str;

            char[] removeChar = new char[] { '\r', '\n', ' '};
            int i;
            do
            {
                for (i = 0; i < removeChar.Length; i++)
                {
                    if (str[str.Length - 1] == removeChar[i])
                    {
                        str = str.Remove(str.Length - 1);
                        if (str.Length == 0) return str;
                        break;
                    }
                }
            } while (i < removeChar.Length) ;
            return str;
        }

        /// <summary>
        /// Rows with an empty first column are skipped. Each entry takes the row's first count
        /// columns and pads missing ones with "!?". Column 0 is copied too, so language 0 returns
        /// that column. The key comes from column keyIndex; a duplicate key or a missing column
        /// makes Add throw, which is ignored, so the first row wins. Example: count 3 and the row
        /// "k\tA" store ["k","A","!?"].
        /// </summary>
        public void importStr(string allStr, int count, int keyIndex)
        {
            vTextInfo.Clear();

            string[] vLine = allStr.Split('\n');

            TextInfo ti = null;
            int vLineLength = vLine.Length;
            for (int i = 0; i < vLineLength; i++)
            {
                string[] s = vLine[i].Split('\t');
                for (int j = 0; j < s.Length; j++)
                {
                    s[j] = RemoveFinalCharIfReturn(s[j]);
                }
                if (s[0].Length <= 0 || s[0].Length <= 0)
                {
                    continue;
                }
                string[] vText = new string[count];
                for (int j = 0; j < vText.Length; j++)
                {
                    if (j < s.Length)
                    {
                        vText[j] = s[j];
                    }
                    else
                    {
                        vText[j] = "!?";
                    }
                }
                ti = new TextInfo(vText);
                try
                {
                    vTextInfo.Add(s[keyIndex], ti);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Stream format: short version and short count. This differs from read(string), which
        /// reads a byte version and an int count.
        /// </summary>
        public void read(Talribex.IO.BinReader io)
        {
            short ver = io.readShort();

            short count = io.readShort();
            vTextInfo.Clear();
            while (count-- > 0)
            {
                string key = io.readString();
                TextInfo ti = new TextInfo(io);
                vTextInfo.Add(key, ti);
            }
        }

        /// <summary>
        /// Resource format: byte version 0, an int count, then each key followed by its TextInfo;
        /// read(string) consumes the same layout.
        /// </summary>
        public void write(string pathName)
        {
            Talribex.IO.BinWriter io = Talribex.IO.File.OpenWriteResource(pathName);
            if (io != null)
            {
                const byte ver = 0;
                io.write(ver);
                int count = this.vTextInfo.Count;
                io.write(count);
                foreach (KeyValuePair<string, TextInfo> pair in vTextInfo)
                {
                    io.write(pair.Key);
                    pair.Value.write(io);
                }
                io.release();
            }
        }

        /// <summary>
        /// If the resource can't be opened, the current table is left unchanged.
        /// </summary>
        public void read(string pathName)
        {
            Talribex.IO.BinReader io = Talribex.IO.File.OpenReadResource(pathName);
            if (io != null)
            {
                byte ver = 0;
                ver = io.readByte();
                int count = io.readInt();
                vTextInfo.Clear();
                while (count-- > 0)
                {
                    string key = io.readString();
                    TextInfo ti = new TextInfo(io);
                    vTextInfo.Add(key, ti);
                }
                ver++;
                io.release();
            }
        }
    }
}
