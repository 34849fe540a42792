/*
 * Plays a looping clip whose volume follows the hero's position relative to a circle collider's
 * center. Start loads the clip through reloadSoundClip, which begins playback, and caches the hero
 * in a static field shared by all instances. Each Update then recomputes the volume from the
 * hero's center. The pooled clip is handed back on destroy or when the clip is cleared.
 */
using UnityEngine;

public class LocalSound : MonoBehaviour {

    public CircleCollider2D circleFull;
    public BoxCollider2D[] vMask;
    public float minRate=0.5f;
    public AudioClip audioClip;

    public float _volume = 1f;

    public enum MODE {
        SOUND,
        MUSIC
    }
    public MODE mode;
    private Talribex.Sound.SoundClipR2 soundClip;

    // Use this for initialization
    void Start() {
        if (audioClip == null || circleFull == null) return;
        reloadSoundClip();

        // Fetched once and shared by every instance.
        if (hero == null) {
            hero = (Night.Game.theOne.curStage.getMainObj() as Night.Hero);
        }
    }

    /// <summary>
    /// A null or empty vMask applies the sound everywhere. Otherwise the hero's center must lie
    /// inside one of the non-null boxes, or the volume is 0. The radii passed are radius*minRate
    /// and radius, for example 5 and 10 for radius 10 and minRate 0.5. The result is scaled by
    /// _volume and then by the music setting or the sound rate.
    /// </summary>
    float calcVolume( Talribex.Geometry.Point heroCenterPos) {
        Talribex.Geometry.Point offset = new Talribex.Geometry.Point(circleFull.transform.position.x, circleFull.transform.position.y);

        float volume = 0;
        if (vMask != null) {
            if (vMask.Length == 0) {//全体に反応
                volume = Night.AE_SoundLine.calcSoundVolumeByPos(heroCenterPos, offset, circleFull.radius * minRate, circleFull.radius);
            } else {
                volume = 0;
                for (int i = 0; i < vMask.Length; i++) {
                    if (vMask[i] != null) {
                        Talribex.Geometry.Rect maskRect = new Talribex.Geometry.Rect(vMask[i]);
                        if (maskRect.isPointInside(heroCenterPos)) {
                            volume = Night.AE_SoundLine.calcSoundVolumeByPos(heroCenterPos, offset, circleFull.radius * minRate, circleFull.radius);
                            break;
                        }
                    }
                }
            }

        } else {
            volume = Night.AE_SoundLine.calcSoundVolumeByPos(heroCenterPos, offset, circleFull.radius * minRate, circleFull.radius);
        }
        volume *= _volume;
        if (mode == MODE.MUSIC) {
            volume *= Talribex.Sound.MusicMan.GetVolumeSetting();
        } else {
            volume *= Talribex.Sound.SoundClipR.SOUND_VOLUME_RATE;
        }
        return volume;
    }
    /// <summary>
    /// The first load queries the pool; later loads release and refill the same object. Clearing
    /// audioClip hands the object back to the pool.
    /// </summary>
    public void reloadSoundClip() {
        if (audioClip != null) {
            if (soundClip == null) {
                soundClip = Talribex.Sound.SoundClipR2.Query();
            } else {
                soundClip.release();
            }
            soundClip.load(audioClip);
        } else {
            if (soundClip != null) {
                Talribex.Sound.SoundClipR2.Release(soundClip);
                soundClip = null;
            }
            return;
        }

        if (circleFull != null) {
            if (soundClip != null) {
                // Looping starts at the volume calcVolume gives for the point (100000,100000), and
                // Update then replaces it each frame.
                float volume = calcVolume(new Talribex.Geometry.Point( 100000,100000));
                soundClip.play(volume, true);
            }
        }
    }

    static Night.Hero hero;
    // Update is called once per frame
    void Update() {
        // When Start returned early, soundClip is null and Update does nothing.
        if (soundClip == null) return;

        float volume = calcVolume(hero.centerPos);
        soundClip.setFinalVolume(volume);
    }
    public void stop() {
        if (soundClip != null) {
            soundClip.stop();
        }
    }

    private void OnDestroy() {
        if ( soundClip != null ) {
            Talribex.Sound.SoundClipR2.Release(soundClip);
            soundClip = null;
        }
    }
}
