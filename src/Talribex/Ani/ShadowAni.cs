/*
 * Draws afterimage trails. ShadowCell clones an animated object into a shared group, stops its
 * legacy Animation and gives its renderers the shadow shader, then lives until its time is spent.
 * ShadowAni spawns such cells while active, on a timer or after enough movement, ages them on each
 * work call and destroys expired ones; start must come before work for cells to appear, and
 * release destroys every cell still alive.
 */
using Talribex.Geometry;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talribex.Ani
{
	public class ShadowCell
	{
		private GameObject goCell;
		/// <summary>
		/// Shared by all cells and created when ShadowCell is first used, so every clone sits under
		/// one parent object.
		/// </summary>
		static GameObject goCellGroup = new GameObject("ShadowCell");
		static Material mtrShadowCell = new Material(Shader.Find("Night/ShadowCellShader"));
		public bool bEnd => lifeTime >= maxTime;

		private float lifeTime;
		private float maxTime = 0.1f;
		private MeshRenderer[] vMeshRender;
		private SkinnedMeshRenderer[] vSkinMeshRender;
		private float oriZ;

		//// methods
		public ShadowCell( float time, GameObject goAni, Color _initColor , Color _endColor )
		{
			maxTime = time;
			lifeTime = 0;
			goCell = GameObject.Instantiate(goAni);
			goCell.transform.parent = goCellGroup.transform;
			oriZ = goCell.transform.localPosition.z;

			var ae = goCell.GetComponentInChildren<Animation>();
			if( ae != null )
				ae.Stop();

			vSkinMeshRender = goCell.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach( var skin in vSkinMeshRender )
			{
				// The clone's own texture is saved first because swapping in the shadow material
				// replaces it, and is put back afterwards.
				Texture savText = skin.material.mainTexture;
				skin.material = mtrShadowCell;
				skin.material.color = _initColor;
				skin.material.mainTexture = savText;
			}
			vMeshRender = goCell.GetComponentsInChildren<MeshRenderer>();
			foreach( var ren in vMeshRender )
			{
				Texture savText = ren.material.mainTexture;
				ren.material = mtrShadowCell;
				ren.material.color = _initColor;
				ren.material.mainTexture = savText;
			}
		}
		public void setZDiff(float diffZ )
		{
			goCell.transform.localPosition = new Vector3( goCell.transform.localPosition.x, goCell.transform.localPosition.y, oriZ + diffZ );
		}
		public void work( float timePass )
		{
			lifeTime += timePass;
		}

		public void release()
		{
			GameObject.Destroy(goCell);
		}
	}

	public class ShadowAni
	{
		private float shadowTime = 1.0f;
		private float distGap = 1.5f;
		private const float Z_GAP = 0.2f;
		private Time.Clock shadowClock = new Time.Clock(0.3f);
		private Point prePos;
		List<ShadowCell> vShadowCell = new List<ShadowCell>();
		private bool bWork = false;
		private float cellTime;
		private Color initColor;
		private Color endColor;
		//// method
		public void start( float _shadowTime, float timeGap , float _distGap 
						, float _cellTime, Color _initColor , Color _endColor )
		{
			shadowTime = _shadowTime;
			shadowClock.set(timeGap);
			distGap = _distGap;
			cellTime = _cellTime;
			initColor = _initColor;
			endColor = _endColor;
			bWork = true;
			// Setting the clock to ended makes the first cell spawn on the next work call.
			shadowClock.setEnd();
		}
		public void stop()
		{
			bWork = false;
			shadowClock.restart();
		}
		public void work( UnityEngine.Object prefab, GameObject goAni, float timePass, GameObject goNoClone )
		{
			if(goAni == null)return;
			Point curPos = new Point(goAni);
			// shadowTime is the total time left for spawning; when it reaches zero no new cells
			// appear, but existing ones keep aging.
			shadowTime -= timePass;
			if( shadowTime <= 0 )
			{
				bWork = false;
			}
			if( bWork )
			{
				shadowClock.work(timePass);
				if( shadowClock.bEnd || curPos.isGreater(prePos,distGap) )
				{
					prePos = curPos;
					shadowClock.restart();
					// goNoClone is hidden during the copy so any copy of it inside the clone
					// starts inactive, then shown again on the original.
					if( goNoClone != null )
						goNoClone.SetActive(false);
					vShadowCell.Add(new ShadowCell(cellTime, goAni, initColor, endColor));
					if( goNoClone != null )
						goNoClone.SetActive(true);
				}
			}
			int size = vShadowCell.Count;
			for( int i=0;i<size;i++ )
			{
				var cell = vShadowCell[i];
				cell.work(timePass);
				if( cell.bEnd )
				{
					cell.release();
					vShadowCell.RemoveAt(i);
					// After removing index i the loop steps back, so the next cell, now at i, is
					// not skipped.
					i--;size--;
				}else
				{
					continue;
				}
			}
		}
		public void release()
		{
			foreach(var i in vShadowCell)
			{
				i.release();
			}
			vShadowCell.Clear();
			bWork = false;
		}
	}
}
