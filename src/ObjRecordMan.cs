/*
 * Holds named per-object records, each with two flags and an integer, and saves or loads them as a
 * single list. ObjRecordMan keeps at most one record per non-empty name: addRecord returns the
 * existing record or appends a new one, while getRecord only looks one up. The list is written
 * after a version byte and an int count, with the records in list order.
 */
using UnityEngine;
using System.Collections.Generic;

using Talribex;
using Talribex.IO;

public class ObjRecord
{
    /// <summary>
    /// Keys passed to bit for the two flags behind bTrigger and bOn.
    /// </summary>
    const int BIT_TRIGGER = 1;
    const int BIT_ON = 2;

    BIT bit;

    public string name = "";
    public int dataInt = 0;

    public bool bTrigger
    {
        get
        {
            return bit.check(BIT_TRIGGER);
        }
        set
        {
            bit.copy(BIT_TRIGGER, value);
        }
    }

    public bool bOn
    {
        get
        {
            return bit.check(BIT_ON);
        }
        set
        {
            bit.copy(BIT_ON, value);
        }
    }

    public ObjRecord(string _name)
    {
        name = _name;
    }

    public void write(BinWriter io)
    {
        byte version = 1;
        io.write(version);

        io.write(name);
        bit.write(io);

        io.write(dataInt);
    }

    /// <summary>
    /// Data written at version 0 has no dataInt, so the field keeps its current value, which is 0
    /// for a record created by ObjRecordMan.read.
    /// </summary>
    public void read(BinReader io)
    {
        byte version = 0;
        io.read(out version);

        io.read(out name);
        bit.read(io);

        if (version >= 1)
        {
            io.read(out dataInt);
        }

        version++;
    }
}

public class ObjRecordMan
{
    List<ObjRecord> vObjRecord = new List<ObjRecord>();

    public void reset()
    {
        vObjRecord.Clear();
    }

    /// <summary>
    /// An empty name never matches and returns null; otherwise returns the first record with the
    /// name, or null.
    /// </summary>
    public ObjRecord getRecord(string name)
    {
        if (name == "")
        {
            return null;
        }

        for (int i = 0; i < vObjRecord.Count; i++)
        {
            if (vObjRecord[i].name == name)
            {
                return vObjRecord[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The lookup runs first so names stay unique: repeated calls with one name return the same
    /// record.
    /// </summary>
    public ObjRecord addRecord(string name)
    {
        if (name == "")
        {
            return null;
        }

        for (int i = 0; i < vObjRecord.Count; i++)
        {
            if (vObjRecord[i].name == name)
            {
                return vObjRecord[i];
            }
        }

        // a new one
        ObjRecord newObj = new ObjRecord(name);
        vObjRecord.Add(newObj);

        return newObj;
    }

    public void write(BinWriter io)
    {
        byte version = 0;
        io.write(version);

        int vCount = vObjRecord.Count;
        io.write(vCount);

        for (int i = 0; i < vObjRecord.Count; i++ )
        {
            vObjRecord[i].write(io);
        }
    }

    /// <summary>
    /// Replaces the whole list; each record is created with an empty name, which its read then
    /// fills in.
    /// </summary>
    public void read(BinReader io)
    {
        byte version = 0;
        io.read(out version);

        vObjRecord.Clear();

        int vCount = 0;
        io.read(out vCount);
        vObjRecord.Clear();
        while (vCount > 0)
        {
            ObjRecord recObj = new ObjRecord("");
            recObj.read(io);

            vObjRecord.Add(recObj);
            vCount--;
        }
    }
}
