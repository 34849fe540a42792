/*
 * Difficulty menu driven by its owner each frame, not a GUI window. open fades the group in and
 * moves to SELECT, where up and down move a cursor over the three rows. Confirm plays the
 * selection animation and ends with bConfirm true. Cancel fades out, hides the group and ends with
 * bConfirm false. The owner reads bEnd, bConfirm and difficult after calling work.
 */
using UnityEngine;

using Talribex.Time;

namespace Night
{
    public class DifficultUI
    {
        /// <summary>
        /// Reset to NORMAL by every open; moved one step at a time by workSelect.
        /// </summary>
        public Game.DIFFICULT   difficult = Game.DIFFICULT.NORMAL;
        private Clock   fadeClock = new Clock(0.6f);

        enum MODE
        {
            FADE_IN,
            SELECT,
            ANI_CONFIRM,
            FADE_OUT_CANCEL,
            END,

        }
        MODE        mode;

        GameObject  goGroupDifficult;
        /// <summary>
        /// Row i is drawn highlighted when (int)difficult equals i, so the rows are in the order
        /// easy, normal, hard.
        /// </summary>
        TMPro.TextMeshPro[] vTmText;
        SpriteRenderer[]    vSprite;

        public bool        bEnd
        {
            get
            {
                return (mode == MODE.END);

            }
        }
        /// <summary>
        /// Set by the last confirm or cancel; open does not clear it.
        /// </summary>
        public bool bConfirm = false;

        public DifficultUI( GameObject _goGroup )
        {
            goGroupDifficult = _goGroup;

            vTmText = new TMPro.TextMeshPro[3];
            vTmText[0] = UnityUtility.findComponentR<TMPro.TextMeshPro>( goGroupDifficult, "EASY_INFO" );
            vTmText[1] = UnityUtility.findComponentR<TMPro.TextMeshPro>( goGroupDifficult, "NORMAL_INFO" );
            vTmText[2] = UnityUtility.findComponentR<TMPro.TextMeshPro>( goGroupDifficult, "HARD_INFO" );

            // Every SpriteRenderer under the group, faded together with the text in update.
            vSprite = goGroupDifficult.GetComponentsInChildren<SpriteRenderer>();

            goGroupDifficult.SetActive( false );

            goSelect = UnityUtility.findChildR(goGroupDifficult, "SelectFrame");
            goSelectAni = UnityUtility.findChildR(goGroupDifficult, "SelectAni");

            // World position of the cursor on the first row; updateGOSel offsets from it.
            oriSelectPos = goSelect.transform.position;

            goSelect.SetActive( false );
            goSelectAni.SetActive( false );

        }
        public void open()
        {
            fadeClock.restart();

            goSelectAni.SetActive( false );
            goSelect.SetActive( true );
            selectAniClock.restart();

            mode = MODE.FADE_IN;

            difficult = Game.DIFFICULT.NORMAL;

            goGroupDifficult.SetActive( true );
            // Places the cursor and applies the fade-in alpha before the first work call.
            update();

        }
        public void hideConfirmAni()
        {

        }
        public void hide()
        {
            goGroupDifficult.SetActive( false );

        }

        Vector3 oriSelectPos;
        const float SELECT_Y_OFFSET = 1.136f;

        GameObject goSelect;
        GameObject goSelectAni;

        Clock       clockAniConfirm = new Clock(0.4f);
        Clock       selectAniClock = new Clock(0.5f);

        void updateGOSel()
        {
            // Moves the cursor down one row per enum step: an index of 2 puts it 2 × 1.136 = 2.272
            // units below the first row.
            int     offset = (int)difficult;

            goSelect.transform.position = new Vector3(
                oriSelectPos.x, oriSelectPos.y - offset * SELECT_Y_OFFSET,
                goSelect.transform.position.z );

            goSelectAni.transform.position = goSelect.transform.position;
        }
        void update()
        {
            updateGOSel();

            float       alpha = 1;
            // Cancel fades out by rateR, open fades in by rate, and all other modes draw at full
            // alpha.
            if ( mode == MODE.FADE_OUT_CANCEL )
            {
                alpha = fadeClock.rateR;

            }else if ( mode == MODE.FADE_IN )
            {
                alpha = fadeClock.rate;

            }

            for ( int i = 0; i < vTmText.Length; i++ )
            {
                if ( i == (int)difficult )
                {
                    vTmText[i].color = new Color( 1, 1, 1, alpha );
                }else
                {
                    // Rows that are not selected are drawn at half gray and keep the same alpha.
                    vTmText[i].color = new Color( 0.5f, 0.5f, 0.5f, alpha );
                }
            }
            for ( int i = 0; i < vSprite.Length; i++ )
            {
                vSprite[i].color = new Color( vSprite[i].color.r, vSprite[i].color.g, vSprite[i].color.b, alpha );
            }

        }
        Color colorGraySelect = new Color32( 133, 133, 133, 255 );

        void workSelect( KeyMan keyMan )
        {
            if ( keyMan.isPressConfirm() )
            {
                GameUI.PlaySound( GameUI.SOUND.SELECT_DIFFICULT );

                clockAniConfirm.restart();
                mode = MODE.ANI_CONFIRM;

                // Turning the animation object off and on again restarts its effect on each
                // confirm.
                goSelectAni.SetActive( false );
                goSelectAni.SetActive( true );

            }else if ( keyMan.isPressCancel() )
            {
                GameUI.PlaySound( GameUI.SOUND.CANCEL );

                mode = MODE.FADE_OUT_CANCEL;
                fadeClock.restart();

                bConfirm = false;


            }else if ( keyMan.isPressMenuUp() )
            {
                GameUI.PlaySound( GameUI.SOUND.MOVE_UP );

                // The move sound plays even at the top or bottom row; only the index is clamped.
                if ( difficult != Game.DIFFICULT.EASY )
                {
                    difficult = (Game.DIFFICULT) ( (int)difficult - 1 );
                    update();
                }

            }else if ( keyMan.isPressMenuDown() )
            {
                GameUI.PlaySound( GameUI.SOUND.MOVE_DOWN );

                if ( difficult != Game.DIFFICULT.HARD )
                {
                    difficult = (Game.DIFFICULT) ( (int)difficult + 1 );
                    update();
                }

            }

        }
        public void workAniConfirm( float timePass )
        {
            clockAniConfirm.work( timePass );
            if ( clockAniConfirm.bEnd )
            {
                goSelectAni.SetActive( false );

                mode = MODE.END;
                bConfirm = true;
            }

        }

        /// <summary>
        /// Same timing as workAniConfirm but leaves goSelectAni active.
        /// </summary>
        public void postWorkAni( float timePass )
        {
            clockAniConfirm.work( timePass );
            if ( clockAniConfirm.bEnd )
            {
                mode = MODE.END;
                bConfirm = true;
            }


        }
        public void work( KeyMan keyMan, float timePass )
        {
            if ( mode == MODE.SELECT )
            {
                workSelect( keyMan );

            }else if ( mode == MODE.ANI_CONFIRM )
            {
                workAniConfirm( timePass );

            }else if ( mode == MODE.FADE_IN )
            {
                // Input is ignored while fading in; selection starts only after fadeClock ends.
                fadeClock.work( timePass );
                update();
                if ( fadeClock.bEnd )
                {
                    mode = MODE.SELECT;
                }

            }else if ( mode == MODE.FADE_OUT_CANCEL )
            {
                fadeClock.work( timePass );
                update();

                if ( fadeClock.bEnd )
                {
                    mode = MODE.END;

                    // Only the cancel path hides the group; after a confirm it stays visible until
                    // hide is called.
                    goGroupDifficult.SetActive( false );

                }

            }

        }



    }
}
