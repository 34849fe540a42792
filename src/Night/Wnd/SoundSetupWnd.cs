/*
 * Volume settings panel with two rows, music and sound effects. open shows it and puts focus on
 * music. Each work call reads keys to switch rows or to lower or raise the focused volume. After
 * every handled key, the two sliders are redrawn from the current volume rates and the focus
 * frames are swapped. Confirm or cancel hides the group and writes the config.
 */
using UnityEngine;
using Talribex.Sound;

namespace Night
{
    // 音量設定: 音樂與音效, 左右調整
    public class SoundSetupWnd
    {
        GameObject goGroup;
        SliderH sliderMusic;
        SliderH sliderSound;
        GameObject goFocusMusic;
        GameObject goFocusSound;
        bool bFocusMusic = true;
        /// <summary>
        /// True while the panel is closed; work ignores all input until open clears it.
        /// </summary>
        public bool bEnd = true;

        public SoundSetupWnd(GameObject _goGroup)
        {
            goGroup = _goGroup;
            sliderMusic = new SliderH(SubUI.FindChild(goGroup, "MUSIC"));
            sliderSound = new SliderH(SubUI.FindChild(goGroup, "SOUND"));
            goFocusMusic = SubUI.FindChild(goGroup, "MUSIC_FOCUS");
            goFocusSound = SubUI.FindChild(goGroup, "SOUND_FOCUS");
        }

        public void hide()
        {
            goGroup.SetActive(false);
            bEnd = true;
        }

        public void open(KeyMan keyMan)
        {
            goGroup.SetActive(true);
            bEnd = false;
            bFocusMusic = true;
            update();
        }

        void update()
        {
            sliderMusic.update(MusicMan.MUSIC_VOLUME_RATE);
            sliderSound.update(SoundClipR.SOUND_VOLUME_RATE);
            goFocusMusic.SetActive(bFocusMusic);
            goFocusSound.SetActive(!bFocusMusic);
        }

        public void work(KeyMan keyMan)
        {
            if (bEnd || keyMan == null)
                return;
            if (keyMan.isPressCancel() || keyMan.isPressConfirm())
            {
                GameUI.PlaySound(GameUI.SOUND.CANCEL);
                hide();
                Game.theOne.writeConfig();
                return;
            }
            // With only two rows, up and down both just toggle the focus; only the sound differs
            // by direction.
            if (keyMan.isBufferMenuUp() || keyMan.isBufferMenuDown())
            {
                GameUI.PlaySound(keyMan.isBufferMenuUp() ? GameUI.SOUND.MOVE_UP : GameUI.SOUND.MOVE_DOWN);
                bFocusMusic = !bFocusMusic;
            }
            else if (keyMan.isBufferMenuLeft())
            {
                // Left and right change whichever volume has focus, and the slider picks up the
                // new rate in the update call below.
                if (bFocusMusic)
                    MusicMan.lowerMusicVolume();
                else
                    SoundClipR.lowerVolume();
                GameUI.PlaySound(GameUI.SOUND.MOVE_LEFT);
            }
            else if (keyMan.isBufferMenuRight())
            {
                if (bFocusMusic)
                    MusicMan.higherMusicVolume();
                else
                    SoundClipR.higherVolume();
                GameUI.PlaySound(GameUI.SOUND.MOVE_RIGHT);
            }
            else
                return;
            // This is reached only after a handled key, so an idle frame does not touch the
            // sliders or focus frames.
            update();
        }
    }
}
