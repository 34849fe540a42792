/*
 * Turns the children of a scene object into loose moving pieces. Each init clones the eligible
 * children onto the Breakable layer under one shared parent, pairs every clone with a random point
 * in a FallPhysicGO, and adds the instance to a static list. WorkAll, run each frame, advances
 * every listed instance that is in work by Time.deltaTime and removes an instance once all its
 * pieces report they have ended.
 */
using Talribex.Geometry;
using UnityEngine;
using System.Collections.Generic;

namespace Night
{
	public class FallPhysic
	{
		List<FallPhysicGO> vFallPhysic = new List<FallPhysicGO>();
		public bool bInWork = false;

		/// <summary>
		/// Shared parent for the clones of every instance, created when the class is first used.
		/// </summary>
		static GameObject goFallGroup = new GameObject("Breakable");

		static List<FallPhysic> vFallPhysics = new List<FallPhysic>();

		public static void ClearGO()
		{
			// Destroying the parent also destroys any clones still attached to it; a fresh parent
			// is made at once so later init calls can still attach clones.
			GameObject.Destroy(goFallGroup);
            goFallGroup = new GameObject("Breakable");
        }

		public bool isEnd()
		{
			// An empty piece list counts as ended, so an instance that cloned nothing is dropped
			// on the first WorkAll pass.
			for (int i = 0; i < vFallPhysic.Count; i++)
			{
				if (!vFallPhysic[i].isEnd())
					return false;
            }
			return true;
		}

		public static void WorkAll()
		{
			for (int i = 0; i < vFallPhysics.Count; i++)
			{
				if (vFallPhysics[i].bInWork)
				{
					vFallPhysics[i].work(Time.deltaTime);
                    if (vFallPhysics[i].isEnd())
                    {
                        vFallPhysics.RemoveAt(i);
                        // Stepping back keeps the element that slid into slot i from being
                        // skipped.
                        i--;
                    }
				}
			}
        }

		public GameObject[] init(GameObject goGroup, bool bFaceRight, float maxX, float minY, float maxY)
		{
			vFallPhysics.Add(this);
			bInWork = true;
			Point pos = new Point();

			GameObject[] vGO = UnityUtility.getAllChildOnlyGO(goGroup);
            for (int i=0;i< vGO.Length;i++)
			{
				// HIDE and Remain are left as they are with no clone; Complete is hidden and also
				// gets no clone.
				if (vGO[i].name == "HIDE" || vGO[i].name == "Remain")
					continue;
				else if (vGO[i].name == "Complete")
				{
					vGO[i].SetActive(false);
					continue;
				}
				GameObject goClone = GameObject.Instantiate(vGO[i]);
				goClone.transform.position = vGO[i].transform.position;
				goClone.layer = LayerMask.NameToLayer("Breakable");
				goClone.transform.parent = goFallGroup.transform;

				// Facing picks the side of the x range: with maxX 3, right gives 0 to 3 and left
				// gives -3 to 0.
				if (bFaceRight)
					pos.x = Random.Range(0, maxX);
				else
					pos.x = Random.Range(-maxX, 0);
				pos.y = Random.Range(minY, maxY);
                FallPhysicGO fpGo = new FallPhysicGO(goClone, pos);
				vFallPhysic.Add(fpGo);
            }
			return vGO;
        }

		public void init(AniObjRec aniObj, float minX, float maxX, float minY, float maxY)
		{
            vFallPhysics.Add(this);
            bInWork = true;
			Point pos = new Point();
            foreach (GameObject obj in aniObj.getAllChildGO(true))
			{
                if (obj.name == "HIDE" || obj.name == "Remain" || obj.name == "HIDE")
                    continue;
                else if (obj.name == "Complete")
                {
                    obj.SetActive(false);
                    continue;
                }
                GameObject goClone = GameObject.Instantiate(obj);
                goClone.transform.position = obj.transform.position;
				goClone.layer = LayerMask.NameToLayer("Breakable");
                goClone.transform.parent = goFallGroup.transform;

                pos.x = Random.Range(minX, maxX);
                pos.y = Random.Range(minY, maxY);
				FallPhysicGO fpGo = new FallPhysicGO(goClone, pos);
                vFallPhysic.Add(fpGo);
            }
        }

		public void work(float timePass)
		{
            foreach (FallPhysicGO fpGO in vFallPhysic)
			{
				fpGO.work(timePass);
            }
        }

		public void release()
		{
            foreach (FallPhysicGO fpGO in vFallPhysic)
			{
				fpGO.release();
			}
			vFallPhysic.Clear();
        }
    }
}
