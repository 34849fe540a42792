/*
 * Pools that reuse freed instances and count queries and releases for diagnostics. ObjPool2
 * creates items with new T() and hands back reused ones as they are. ObjPool uses a subclass
 * allocator and calls _construct on reuse and _destruct on release. ObjPool2Info keeps global
 * callback lists so that Dump can report every registered pool.
 */
using System.Collections.Generic;

using UnityEngine;

public class ObjPool2Info
{
	public delegate void	FN_DUMP();
	public delegate void	FN_MAKE_GUI();
	static List<FN_MAKE_GUI>	vFNMakeGUI = new List<FN_MAKE_GUI>();
	static List<FN_DUMP>	vFNDump = new  List<FN_DUMP>();
	public static void Register(FN_DUMP fn, FN_MAKE_GUI fmg)
	{
		vFNDump.Add(fn);
		vFNMakeGUI.Add(fmg);
	}
	
	public static void Dump()
	{	
		for(int x=0; x<vFNDump.Count; x++)
		{
			vFNDump[x]();
		}
	}
}

public class ObjPool2<T> where T:new() 
{
	string className;
	int queryCount;
	int releaseCount;

	public string _dump()
	{
		// U is queries minus releases, the number still in use; F is the number of free objects.
		// For example, 10 queries and 7 releases give U 3.
		return string.Format("ObjPool [{0}] : Q:[{1}] ,R[{2}], U[{3}] F[{4}]", className, queryCount, releaseCount, (queryCount - releaseCount), vFreeObj.Count);
	}

    public void dump() 
    {
        Debug.Log(_dump());
    }
	List<T> vFreeObj = new List<T>();

	public ObjPool2(string _className) 
	{
		className = _className;
	}

	public T Query()
	{
		return query();
	}

	private T query()
	{
		queryCount++;
		if(vFreeObj.Count > 0)
		{
			// Reuse takes the object that was freed longest ago, from the front of the list.
			T obj = vFreeObj[0];
			vFreeObj.RemoveAt(0);
			return obj;
		}
		return new T();
	}

	public void Release(ref List<T> list)
	{
		for(int x=0; x<list.Count; x++)
		{
			Release(list[x]);
		}
		list.Clear();
	}

	public void Release(T t)
	{
		if(t != null)
		{
			releaseCount++;
			vFreeObj.Add(t);
		}
	}

    public void ReleaseRef(ref T t)
    {
        if (t != null)
        {
            releaseCount++;
            vFreeObj.Add(t);
			// Clears the caller's variable so the pooled object is no longer reached through it.
			t = default(T);
        }
    }
}

public abstract class ObjPool<T>
{
    string name;
    int queryCount;
    int releaseCount;
    
	abstract public T allocate();

	string _dump()
	{
		return string.Format("ObjPool : {0} Q[{1}] R[{2}] U[{3}] F[{4}]", name, queryCount, releaseCount, (queryCount - releaseCount), vFreeObj.Count);
	}

    public void dump() 
    {
        Debug.Log(_dump());
    }
    List<PoolObj> vFreeObj = new List<PoolObj>();

    public ObjPool(string _name) 
    {
        name = _name;
    }

    public T Query()
    {
        queryCount++;
        if (vFreeObj.Count > 0)
        {
            PoolObj po = vFreeObj[0];
            vFreeObj.RemoveAt(0);
            po._construct(); 
			// The reused PoolObj is cast back to T, so every object released here must be a T.
			return (T)(object)po;
        }
        return allocate(); 
    }

    public void Release(PoolObj po)
    {
        releaseCount++;
        po._destruct();
        vFreeObj.Add(po);
        po = null;
    }
}
