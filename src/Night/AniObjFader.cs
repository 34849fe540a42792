/*
 * Fades out the sprites, meshes and particles under an animation object's Unity GameObject. The
 * fader waits out a keep clock, then stops particle emission. It then sets every sprite and mesh
 * alpha to the fade clock's rateR on each tick until that clock ends. AniObjFaderMan owns the
 * active faders and advances them from its own work call. When a fader reaches END, the manager
 * restores full alpha on its renderers and drops it from the list.
 */
using UnityEngine;

using Talribex.Time;


namespace Night
{
	////////////////////////////////////////////////////////////////////////////////

	public class AniObjFader
	{
		/// <summary>
		/// These arrays are filled only when getUnityGO returns an object, so they can stay null;
		/// every loop therefore checks the array before use. Children added after construction are
		/// never faded.
		/// </summary>
		private SpriteRenderer[] vSR;
		private MeshRenderer[] vMR;
		private ParticleSystem[] vPS;

		/// <summary>
		/// This starts as KEEP because KEEP is the enum's zero value and no constructor sets it.
		/// </summary>
		MODE mode;
		Clock keepClock;
		Clock fadeClock;

		////////////////////////////////////////

		public bool bEnd {  get { return mode == MODE.END; } }
		
		////////////////////////////////////////

		public AniObjFader(AniObjRec aniObj, float keepTime, float fadeTime)
		{
			keepClock = new Clock(keepTime);
			fadeClock = new Clock(fadeTime);

			GameObject ugo = aniObj.getUnityGO();
			if (ugo != null)
			{
				vSR = ugo.GetComponentsInChildren <SpriteRenderer >(); 
				vMR = ugo.GetComponentsInChildren <MeshRenderer   >(); 
				vPS = ugo.GetComponentsInChildren <ParticleSystem >(); 
			}
		}

		/// <summary>
		/// Only the fade duration changes here and the fade clock starts over; the keep phase and
		/// the current mode are left as they are.
		/// </summary>
		public void setFadeTime(float time)
		{
			fadeClock.setMax(time);
			fadeClock.restart();
		}

		/// <summary>
		/// The manager calls this after END, so the faded renderers become fully opaque again.
		/// Particle emission stopped during the fade is not turned back on.
		/// </summary>
		public void restoreAlpha()
		{
			Color tempColor;

			//restore sprite color
			if (vSR != null)
				for (int i = 0; i < vSR.Length; i++)
				{
					if (vSR[i] == null)
						continue;
					tempColor = vSR[i].color;
					tempColor.a = 1;
					vSR[i].color = tempColor;
				}
			//restore mesh color
			if (vMR != null)
				for (int i = 0; i < vMR.Length; i++)
				{
					if (vMR[i] == null)
						continue;
					tempColor = vMR[i].material.color;
					tempColor.a = 1;
					vMR[i].material.color = tempColor;
				}
		}
		
		public void work(float timePass)
		{
			switch (mode)
			{
			case MODE.KEEP:
				keepClock.work(timePass);
				// On the tick the keep clock ends, only the mode switch and the emission stop
				// happen; alpha changes begin on the next tick.
				if (keepClock.bEnd)
				{
					mode = MODE.FADE;
					if (vPS != null)
						for (int i = 0; i < vPS.Length; i++)
						{
							if (vPS[i] != null)
								vPS[i].emissionRate = 0;//禁止發射贅粒
						}
				}
				break;

			case MODE.FADE:
				fadeClock.work(timePass);

				if( vSR != null )
					for (int i = 0; i < vSR.Length; i++)
					{
						if( vSR[i] != null )
							vSR[i].color = new Color( vSR[i].color.r,
													  vSR[i].color.g,
													  vSR[i].color.b, fadeClock.rateR); 
					}

				if( vMR != null )
					for (int i = 0; i < vMR.Length; i++)
					{
						if( vMR[i] != null )
							vMR[i].material.color = new Color( vMR[i].material.color.r,
													  vMR[i].material.color.g,
													  vMR[i].material.color.b, fadeClock.rateR);
					}
				
				// The last alpha write of the fade happens before the switch to END, so the
				// manager sees the final faded value just before restoring it.
				if (fadeClock.bEnd)
					mode = MODE.END;
				break;
		
			}//switch (mode)
		}//func end

		////////////////////////////////////////
		public enum MODE
		{
			KEEP = 0,
			FADE = 1,
			END  = 2,
		}
	}//class 


	////////////////////////////////////////

	public class AniObjFaderMan
	{
		/// <summary>
		/// Each new manager reassigns theOne, so the most recently constructed instance is the one
		/// reached through it.
		/// </summary>
		public static AniObjFaderMan theOne = new AniObjFaderMan();

		private System.Collections.Generic.List<AniObjFader> vAniObjFader = new System.Collections.Generic.List<AniObjFader>();

		public AniObjFaderMan()
		{
			theOne = this;
		}

		public void beginFade(AniObjRec aniObj, float keepTime, float fadeTime)
		{
			AniObjFader aof = new AniObjFader(aniObj, keepTime, fadeTime) ;
			vAniObjFader.Add(aof);
		}

		public void work(float timePass)
		{
			for (int i = 0; i < vAniObjFader.Count; i++)
			{
				vAniObjFader[i].work(timePass);	
				if (vAniObjFader[i].bEnd)
				{
					vAniObjFader[i].restoreAlpha();
					// Removing at i shifts the next fader into slot i, and decrementing i makes
					// the loop visit it instead of skipping it.
					vAniObjFader.RemoveAt(i);
					i--;
				}
			}
		}
	}//class
}//name space
