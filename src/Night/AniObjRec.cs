/*
 * AniObjRec loads characters as AniObj and parents every one under a single shared "Character"
 * GameObject, created on first load. It also carries a time-fixed flag and an afterWork overload
 * that forwards to the base. PhysicCellRec keeps a rolling history of one GameObject's local
 * position and rotation, so a past frame can be put back by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Talribex.Geometry;
using Talribex.Ani;
using Talribex.Time;
using Talribex.SideScroller;


namespace Night
{
	//--------------------------------------
	//動畫物件

	internal class PhysicCellRec
	{
		public GameObject goCell;
		public List<Vector3> vPos = new List<Vector3>();
		public List<Quaternion> vRotation = new List<Quaternion>();

		public PhysicCellRec(GameObject go)
		{
			goCell = go;
		}

		public void record(int maxCount)
		{
			if (goCell != null)
			{
				vPos.Add(goCell.transform.localPosition);
				vRotation.Add(goCell.transform.localRotation);
				// Both lists drop their oldest entry together, so they stay index-aligned. With
				// maxCount 3, a fourth record removes index 0 from each.
				while (vPos.Count > maxCount)
				{
					vPos.RemoveAt(0);
					vRotation.RemoveAt(0);
				}
			}
		}

		public void toFrame(int frame)
		{
			if (goCell != null)
			{
				// frame indexes the history, where 0 is the oldest kept entry; it must be below
				// vPos.Count.
				goCell.transform.localPosition = vPos[frame];
				goCell.transform.localRotation = vRotation[frame];
			}
		}
	}
		
	public class AniObjRec : AniObj
	{
		/// <summary>
		/// Static, so all instances share one parent group.
		/// </summary>
		public static GameObject goMainGroup = null;

		public bool bTimeFixed = false;

		public void enableFallPhysic()
		{

		}

		public UnityEngine.Object load(string pathName)
		{
			// Releasing first frees whatever this instance loaded before the new load.
			release();
			if (goMainGroup == null)
			{
				goMainGroup = new GameObject("Character");
			}
			return load(pathName, goMainGroup, new Point());
		}

		public void load(UnityEngine.Object prefab, Point initPos)
		{
			release();
			if (goMainGroup == null)
			{
				goMainGroup = new GameObject("Character");
			}			
			load(prefab, goMainGroup, initPos);
		}

		//-------------------時停

		public void startTimeFixed(bool bShowOriAni)
		{
			bTimeFixed = true;
		}

		public void endTimeFixed()
		{
			// Clearing the flag also shows the object again.
			bTimeFixed = false;
			show(true);
		}

		public void setTimeFixed(int frame)
		{
		}

		public void afterWork(Stage stage, TimeInfo timeInfo, bool bFaceRight, Point pos, float z, float rotateY)
		{
			afterWork(timeInfo, bFaceRight, pos, z, rotateY);
			afterWorkNormal();
		}


		//--------------------
		public void afterWorkNormal()
		{
		}

		public void release()
		{
			base.release();
		}
	}
}
