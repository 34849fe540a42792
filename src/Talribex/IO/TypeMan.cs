/*
 * Keeps parallel lists of types, numeric IDs and names, all indexed by registration order, so one
 * offset links a type to its ID and name. writeObj writes an int ID before the object's own data.
 * readObj reads that ID, creates the registered type (a non-public constructor is allowed), then
 * lets the object read the rest. Writer and reader must therefore register the same ID for the
 * same type.
 */
using System;
using System.Collections.Generic;

namespace Talribex.IO
{
    // 型別登錄表: 依編號建立物件; 寫檔時先寫型別編號再寫物件, 讀檔時依編號建立再讀回
    public class TypeMan
    {
        public string[] vTypeNames = new string[0];
        private List<Type> vType = new List<Type>();
        private List<int> vID = new List<int>();

        // 同一編號再登錄就換成新的型別
        public void registerType(Type type, int id, string name)
        {
            // Registering an existing ID again keeps its offset, so indices into vTypeNames and
            // createObjOffset stay the same.
            int offset = vID.IndexOf(id);
            if (offset < 0)
            {
                vType.Add(type);
                vID.Add(id);
                Array.Resize(ref vTypeNames, vTypeNames.Length + 1);
                offset = vTypeNames.Length - 1;
            }
            else
            {
                vType[offset] = type;
            }
            vTypeNames[offset] = name;
        }

        public object createObj(int id)
        {
            int offset = vID.IndexOf(id);
            if (offset < 0)
            {
                return null;
            }
            return createObjOffset(offset);
        }

        // 依登錄順序 (vTypeNames 的順序)
        public object createObjOffset(int offset)
        {
            return Activator.CreateInstance(vType[offset], true);
        }

        public int findTypeID(object obj)
        {
            int offset = vType.IndexOf(obj.GetType());
            // Matches the exact runtime type only, so an unregistered or derived type gives -1.
            return offset < 0 ? -1 : vID[offset];
        }

        public string findTypeName(int id)
        {
            int offset = vID.IndexOf(id);
            return offset < 0 ? null : vTypeNames[offset];
        }

        public void writeObj(ReadWrite obj, BinWriter io)
        {
            io.write(findTypeID(obj));
            obj.write(io);
        }

        public object readObj(BinReader io)
        {
            int id;
            io.read(out id);
            ReadWrite obj = createObj(id) as ReadWrite;
            if (obj == null)
            {
                UnityEngine.Debug.LogError("TypeMan.readObj: no type of id " + id);
                return null;
            }
            obj.read(io);
            return obj;
        }
    }
}
