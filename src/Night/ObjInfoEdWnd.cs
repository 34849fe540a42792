/*
 * Flip window holding one property panel per editable stage object type and showing the panel that
 * matches the selected object. init builds five child panels that share its size and callback,
 * then flips to none. setStageObj checks the object's type, loads the object into the matching
 * panel and flips to that panel.
 */
using UnityEngine;

using Talribex.Geometry;
using Talribex.Input;
using Talribex.Time;
using Talribex.SideScroller;
using Talribex.GUI;
using Talribex.ActSystem;

namespace Night
{
    public class ObjInfoEdWnd : FlipWnd
    {

        public void init( WndMan wman, Point pnt, float w, float h, ActionSys.EdWnd.FN_UPDATE_EVENT fn )
        {
            init( wman, pnt.x, pnt.y, w, h );

            // No frame is drawn around the flip window itself.
            frameMesh.style = FrameMesh.STYLE.NULL;

            blockWnd = new BlockWnd();
            blockWnd.init( wman, w, h, fn );
            addChild( blockWnd );


            hookWnd = new HookWnd();
            hookWnd.init( wman, w, h, fn );
            addChild( hookWnd );


            switchGroundWnd = new SwitchGroundWnd();
            switchGroundWnd.init( wman, w, h, fn );
            addChild( switchGroundWnd );

            switchLeverWnd = new SwitchLeverWnd();
            switchLeverWnd.init( wman, w, h, fn );
            addChild( switchLeverWnd );

            eventAreaWnd = new EventAreaWnd();
            eventAreaWnd.init( wman, w, h, fn );
            addChild( eventAreaWnd );

            // Starts with no page shown until a stage object is chosen.
            flipTo( null );
        }

        BlockWnd        blockWnd;
        HookWnd         hookWnd;
        SwitchGroundWnd switchGroundWnd;
        SwitchLeverWnd  switchLeverWnd;
        EventAreaWnd    eventAreaWnd;

        /// <summary>
        /// Types are tested in this order and the first match wins; an object matching none of them
        /// leaves the current page as it is.
        /// </summary>
        public void setStageObj( StageObj so )
        {
            if ( so is Block )
            {
                blockWnd.setBlock( (Block)so );
                flipTo( blockWnd );

            }else if ( so is Hook )
            {
                hookWnd.setHook( (Hook)so );
                flipTo( hookWnd );

            }else if ( so is EventArea )
            {
                eventAreaWnd.setEventArea( (EventArea)so );
                flipTo( eventAreaWnd );

            }else if ( so is SwitchGround )
            {
                switchGroundWnd.setLever( (SwitchGround)so );
                flipTo( switchGroundWnd );

            }else if ( so is SwitchLever )
            {
                switchLeverWnd.setLever( (SwitchLever)so );
                flipTo( switchLeverWnd );

            }


        }
    }
}
