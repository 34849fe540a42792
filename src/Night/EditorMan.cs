/*
 * Editor window manager that registers eight list dialogs under string keys so editor windows can
 * open them by key. Seven are filled from static name tables; the action list is registered with
 * no entries set here.
 */
using UnityEngine;
using Talribex.GUI;
using Talribex.SideScroller;
using Talribex.Geometry;
using Talribex.ActSystem;
using Talribex.Input;


namespace Night
{
    public class EditorMan : Talribex.GUI.WndMan
    {

        public void init( Stage stage )
        {
            init( "EditorMan", -50 );
            // The dialogs are registered during init, so they exist before any editor window asks
            // for them.
            initDialog();
        }
        void initDialog()
        {
            ListDialog      dlgCMD = new ListDialog();
            dlgCMD.init( this, "Command Key", 3, 5, 8 );
            dlgCMD.setList( KeyMan.vCMDName );
            registerDialog( dlgCMD, "DLG_CMD" );

            ListDialog      dlgKS = new ListDialog();
            dlgKS.init( this, "Key State", 3, 1, 4 );
            dlgKS.setList( KeyState.vKSName );
            registerDialog( dlgKS, "DLG_KEY_STATE" );

            ListDialog      dlgET = new ListDialog();
            // Row count equals the number of event type names, so all types fit without scrolling.
            dlgET.init( this, "Event type", 3, 1, ActEvent.TYPE_MAN.vTypeNames.Length );
            dlgET.setList( ActEvent.TYPE_MAN.vTypeNames );
            registerDialog( dlgET, "DLG_EVENT_TYPE" );

            ListDialog      dlgAct = new ListDialog();
            dlgAct.init( this, "Action", 3, 4, 14 );
            // No setList call here, so this dialog starts empty.
            registerDialog( dlgAct, "DLG_ACTION_LIST" );

            ListDialog      dlgTMode = new ListDialog();
            dlgTMode.init( this, "Time mode", 3, 1, 4 );
            dlgTMode.setList( StageObj.vRocordModeName );
            registerDialog( dlgTMode, "DLG_TIME_MODE" );

            ListDialog      dlgOH = new ListDialog();
            dlgOH.init( this, "Overlap Hurt type", 3, 1, 4 );
            dlgOH.setList( AE_Overlap.vHurtName );
            registerDialog( dlgOH, "DLG_OVERLAP_HURT" );

            ListDialog      dlgOS = new ListDialog();
            dlgOS.init( this, "Overlap shake type", 3, 1, 5 );
            dlgOS.setList( AE_Overlap.vShakeName );
            registerDialog( dlgOS, "DLG_OVERLAP_SHAKE" );

            ListDialog      dlgBlock = new ListDialog();
            dlgBlock.init( this, "Block type", 3, 1, 4 );
            dlgBlock.setList( Action.vBlockName );
            registerDialog( dlgBlock, "DLG_BLOCK_TYPE" );


        }

        /// <summary>
        /// Overridden with an empty body, so nothing runs after each work pass.
        /// </summary>
        public override void afterWork()
        {

        }

    }
}
