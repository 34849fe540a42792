/*
 * Wraps a Unity AudioSource in a pooled object that keeps its volume matched to the game's final
 * system volume. Query takes an instance from the shared pool, binds the source and applies the
 * volume at once, and Release hands instances back. preWrite and afterWrite bracket work that
 * needs full volume: the first raises it to 1, the second restores the synced value.
 */
using Talribex;
using Talribex.Time;
using Talribex.Physic;
using Talribex.Sound;
using Talribex.Geometry;

using System.Collections.Generic;

namespace Talribex.SideScroller {

////CLASS : ===========================================================
public class AudioControl {

	public static AudioControl	Query(UnityEngine.AudioSource aus) {
		AudioControl auCtrl = Pool.Query();
		auCtrl.init(aus);
		return auCtrl;
	}
	
	public static void			Release(AudioControl aus) {
		Pool.Release(aus);
	}
	public static void			Release(ref List<AudioControl> list) {
		Pool.Release(ref list);
	}
	private static ObjPool2<AudioControl> Pool = new ObjPool2<AudioControl>("AudioControl");

	
	
	///PUBLIC: -----------------------------------------------------
	private void		init(UnityEngine.AudioSource ass) {
		audioSource = ass;
		syncVolume();
	}
	public bool isAudioSource(UnityEngine.AudioSource ass) {
		// Casting to object compares plain references and bypasses Unity's overloaded equality, so
		// a destroyed source still matches only its own wrapper.
		return (object)audioSource == (object)ass;
	}
	public void syncVolume() {
		if(audioSource != null) {
			float v = SoundClipR.GetFinalSystemVolume(1f);
			audioSource.volume = v;
		}
	}
	
	public void preWrite() {
		if(audioSource != null) {
			audioSource.volume = 1f;
		}
	}
	public void afterWrite() {
		syncVolume();
	}


	///PRIVATE: ----------------------------------------------------
	private UnityEngine.AudioSource audioSource;

} // end_class

} // end_package
