/*
 * A list of named script variables looked up by linear search on name, where the first match wins.
 * Values are kept as strings: setters call ToString, and the typed getters parse the string and
 * fall back to 0 or an empty string when the name is missing. The constructor and the preset
 * methods fill the list with fixed variable sets. Two binary formats exist: write and read store
 * full pairs for level data, while writeSave and readSave store only current values, matched to
 * existing entries by position.
 */
using Talribex.Editor;
using Talribex.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Talribex.Script
{
    public class VarTable
    {
        private List<ParamPair> vParamPair = new List<ParamPair>();

        /// <summary>
        /// A new table starts with one variable whose default and current value are both yes.
        /// </summary>
        public VarTable()
        {
            ParamPair pp = new ParamPair();
            pp.name = "第一次";
            pp.defValue = "yes";
            pp.curValue = "yes";
            vParamPair.Add(pp);
        }
        public void addVar(string name, object defValue, object value)
        {
            ParamPair pp = new ParamPair();
            pp.name = name;
            pp.defValue = defValue.ToString();
            pp.curValue = value.ToString();
            vParamPair.Add(pp);
        }
        /// <summary>
        /// Replaces all variables, including the one added by the constructor, with nine preset
        /// variables.
        /// </summary>
        public void setDefaultVar()
        {
            vParamPair.Clear();
            ParamPair pp = new ParamPair();

            pp.name = "對話選項";
            pp.defValue = "";
            pp.curValue = "";
            vParamPair.Add(pp);

            pp = new ParamPair();
            pp.name = "物品數量";
            pp.defValue = "0";
            pp.curValue = "0";
            vParamPair.Add(pp);

            pp = new ParamPair();
            pp.name = "群組物品數量";
            pp.defValue = "0";
            pp.curValue = "0";
            vParamPair.Add(pp);

            pp = new ParamPair();
            pp.name = "裝備數量";
            pp.defValue = "0";
            pp.curValue = "0";
            vParamPair.Add(pp);

            pp = new ParamPair();
            pp.name = "主角動作";
            pp.defValue = "";
            pp.curValue = "";
            vParamPair.Add(pp);

            pp = new ParamPair();
            pp.name = "作戰中";
            pp.defValue = "no";
            pp.curValue = "no";
            vParamPair.Add(pp);

            pp = new ParamPair();
            pp.name = "金錢";
            pp.defValue = "0";
            pp.curValue = "0";
            vParamPair.Add(pp);

            pp = new ParamPair();
            pp.name = "障礙物狀態";
            pp.defValue = "有";
            pp.curValue = "有";
            vParamPair.Add(pp);

            pp = new ParamPair();
            pp.name = "第一次擊倒BOSS";
            pp.defValue = "yes";
            pp.curValue = "yes";
            vParamPair.Add(pp);
        }
        /// <summary>
        /// Replaces all variables with a single variable whose values are empty.
        /// </summary>
        public void setQuestVar()
        {
            vParamPair.Clear();
            ParamPair pp = new ParamPair();

            var newVar = pp;
            newVar.name = "任務狀態";
            newVar.defValue = "";
            newVar.curValue = "";
            vParamPair.Add(pp);
        }

        /// <summary>
        /// Restores every variable's current value to its default.
        /// </summary>
        public void reset()
        {
            foreach (ParamPair pp in vParamPair)
            {
                pp.reset();
            }
        }
        public string getVarString(string name)
        {
            foreach (ParamPair pp in vParamPair)
            {
                if (pp.name == name)
                {
                    return pp.curValue.ToString();
                }
            }
            return "";
        }
        public int getVarInt(string name)
        {
            foreach (ParamPair pp in vParamPair)
            {
                if (pp.name == name)
                {
                    return Parse.Int(pp.curValue.ToString());
                }
            }
            return 0;
        }
        public float getVarFloat(string name)
        {
            foreach (ParamPair pp in vParamPair)
            {
                if (pp.name == name)
                {
                    return Parse.Float(pp.curValue.ToString());
                }
            }
            return 0.0f;
        }
        public bool hasVar(string name)
        {
            foreach (ParamPair pp in vParamPair)
            {
                if (pp.name == name)
                {
                    return true;
                }
            }
            return false;
        }

        //沒有這個變數就先新增
        public bool setVarAdd(string varName, object value)
        {
            // Always returns true. A missing variable is added with value as both its default and
            // current value, so a later reset keeps that value.
            if (setVar(varName, value)) return true;
            addVar(varName, value, value);
            return true;
        }
        /// <summary>
        /// Sets only the first variable with that name, and returns false when no variable has it.
        /// </summary>
        public bool setVar(string varName, object value)
        {
            for (int i = 0; i < vParamPair.Count; i++)
            {
                if (vParamPair[i].name == varName)
                {
                    vParamPair[i].curValue = value.ToString();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The "=" operator compares strings exactly, while "&gt;" and "&lt;" compare as integers.
        /// A cast or parse failure is swallowed, leaving 0 for any value not yet parsed. For
        /// example, current value "5" compared with "3" using "&gt;" gives true. Any other operator
        /// returns true when the variable exists; a missing variable sets bHasVar to false and
        /// returns false.
        /// </summary>
        public bool compareVar(string varName, string compare, string value, out bool bHasVar)
        {
            foreach (ParamPair pp in vParamPair)
            {
                if (pp.name == varName)
                {
                    bHasVar = true;
                    if (compare == "=")
                    {
                        return pp.curValue.ToString() == value;
                    }
                    else if (compare == ">")
                    {
                        int numVarValue = 0;
                        int numValue = 0;
                        try
                        {
                            numVarValue = Parse.Int((string)pp.curValue);
                            numValue = Parse.Int(value);
                        }
                        catch
                        {
                        }
                        return numVarValue > numValue;
                    }
                    else if (compare == "<")
                    {
                        int numVarValue = 0;
                        int numValue = 0;
                        try
                        {
                            numVarValue = Parse.Int((string)pp.curValue);
                            numValue = Parse.Int(value);
                        }
                        catch
                        {
                        }
                        return numVarValue < numValue;
                    }
                    else
                    {
                        //是 "A" 也會 return true
                        return true;
                    }
                }
            }
            bHasVar = false;
            return false;
        }
        /// <summary>
        /// With bAddNew, the button appends a pair holding the ParamPair field defaults; each pair
        /// is then drawn on its own row.
        /// </summary>
        public void makeGUI(bool bAddNew)
        {
            if (bAddNew)
            {
                if (ED_GUI.Button("新增物件變數", 120))
                {
                    ParamPair newPair = new ParamPair();
                    newPair.curValue = "字串";
                    newPair.defValue = "字串";
                    vParamPair.Add(new ParamPair());
                }
            }
            foreach (ParamPair pp in vParamPair)
            {
                ED_GUI.BeginHorizontal();
                pp.makeGUI();
                ED_GUI.EndHorizontal();
            }
        }
        /// <summary>
        /// The count is cast to a byte, so only its low 8 bits are written; read expects the same
        /// count byte before the pairs.
        /// </summary>
        public void write(BinWriter io)
        {
            byte curVer = 0;
            io.write(curVer);

            byte numVar = (byte)vParamPair.Count;
            io.write(numVar);
            foreach (ParamPair pp in vParamPair)
            {
                pp.write(io);
            }
        }
        public void read(BinReader io)
        {
            byte version = io.readByte();

            vParamPair.Clear();
            byte numVar = io.readByte();
            while (numVar > 0)
            {
                numVar--;

                ParamPair pp = new ParamPair();
                pp.read(io);
                vParamPair.Add(pp);
            }

            version++;
        }
        /// <summary>
        /// The save format uses a short count and stores only current values.
        /// </summary>
        public void writeSave(BinWriter io)
        {
            byte curVer = 0;
            io.write(curVer);

            short numVar = (short)vParamPair.Count;
            io.write(numVar);
            foreach (ParamPair pp in vParamPair)
            {
                pp.writeSave(io);
            }
        }
        /// <summary>
        /// Saved values are applied by position: entry i sets the current value of variable i, and
        /// saved entries beyond the list are read and dropped, so the list order must match the
        /// saved one. One scratch pair is reused for every entry.
        /// </summary>
        public void readSave(BinReader io)
        {
            byte version = io.readByte();

            short numVar = io.readShort();
            ParamPair pp = new ParamPair();
            for (int i = 0; i < numVar; i++)
            {
                pp.readSave(io);
                if (i < vParamPair.Count)
                {
                    vParamPair[i].curValue = pp.curValue;
                }
            }

            version++;
        }
    }
}
