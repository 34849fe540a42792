/*
 * Caches named child objects of one root, with their 2D box colliders, child objects and
 * damage-rate component, so repeated lookups skip the hierarchy search. set picks the root and
 * search group and clears the cache when either changes; it must run before find, because it
 * creates the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Night
{
	public struct NameGOMap
	{
		/// <summary>
		/// One cached result, gathered once when the entry is created.
		/// </summary>
		public struct NameGO
		{
			public string name;
			public GameObject go;
			public BoxCollider2D[] vBox2D;
			public GameObject[] vChildGO;
			public DmgRateCom dmdRateCom;

			public NameGO(string _name, GameObject _go)
			{
				name = _name;
				go = _go;
				vBox2D = _go.GetComponentsInChildren<BoxCollider2D>();
				vChildGO = UnityUtility.getChildGO(_go);
				dmdRateCom = _go.GetComponentInChildren<DmgRateCom>();
			}
		}

		GameObject go;
		GameObject goGroup;
		List<NameGO> vNameGO;
		string groupName;

		//--------------------------------------------
		public void set(GameObject _go, string _groupName)
		{
			if (vNameGO == null)
			{
				vNameGO = new List<NameGO>();
			}

			if (_groupName == null)
			{
				// With no group name the search root is the child named act_box.
				if (go != _go || groupName != null)
				{
					vNameGO.Clear();
					go = _go;
				}
				goGroup = UnityUtility.findChildR(go, "act_box");
				groupName = null;
				return;
			}

			bool bChanged = false;
			if (go != _go)
			{
				vNameGO.Clear();
				go = _go;
				bChanged = true;
			}
			if (groupName != _groupName)
			{
				vNameGO.Clear();
				groupName = _groupName;
				bChanged = true;
			}
			if (bChanged)
			{
				goGroup = UnityUtility.findChildR(go, groupName);
			}
		}
		//--------------------------------------------
		public GameObject find(string name, out BoxCollider2D[] b2d, out GameObject[] vcgo, out DmgRateCom drc)
		{
			GameObject goRoot = (goGroup != null) ? goGroup : go;

			// Cached names are scanned first; only found objects are cached, so a missing name is
			// searched again on every call.
			for (int i = 0; i < vNameGO.Count; i++)
			{
				NameGO cached = vNameGO[i];
				if (cached.name == name)
				{
					b2d = cached.vBox2D;
					vcgo = cached.vChildGO;
					drc = cached.dmdRateCom;
					return cached.go;
				}
			}

			GameObject goFound = UnityUtility.findChildR(goRoot, name);
			if (goFound != null)
			{
				NameGO added = new NameGO(name, goFound);
				vNameGO.Add(added);
				b2d = added.vBox2D;
				vcgo = added.vChildGO;
				drc = added.dmdRateCom;
			}
			else
			{
				b2d = null;
				vcgo = null;
				drc = null;
			}
			return goFound;
		}
	}
}
