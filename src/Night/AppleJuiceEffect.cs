/*
 * A positive hero buff that gains a stack on each restart; going past the configured maximum stack
 * stuns the hero and ends the buff.
 */
using Talribex.Effect;

namespace Night
{
    public class AppleJuiceEffect : BuffEffect
    {
        Hero hero;
        int curStack = 0;

        public AppleJuiceEffect( StageObj targetObj )
        {
            hero = targetObj as Hero;

            _init( targetObj, FormulaTable.theOne.appleJuiceBuffTime, null, false );
        }

        public override void restart()
        {
            base.restart();
            // The manager calls restart once on creation, so the first drink is stack 1. For
            // example, with a maximum of 3, a fourth drink before the timer runs out stuns the
            // hero for 1 second.
            curStack ++;
            if ( curStack > FormulaTable.theOne.appleJuiceMaxStack )
            {
                hero.startActDizzyHero( 1.0f, StageActObj.DIZZY.STUN );
                this.release();
            }
        }

        public override void work( StageObj targetObj, float timePass )
        {
            base.work( targetObj, timePass );
        }
    }
}
