/*
 * Runs a stun step in the AI graph. Each work call asks the subclass whether the stun action has
 * finished, and once it has, it starts the graph node named by endAIName with the same AIData.
 */
using Talribex.Time;

namespace Talribex.AI
{
    public abstract class AIStun : AIWork
    {

        public override void findAniBox(UnityEngine.GameObject goBase)
        {
        }

        public abstract bool isStunActEnd(AIData info);

        public AIStun(string _endAIName) : base(true)
        {
            endAIName = _endAIName;
        }

        public override void onStart(AIData info)
        {
        }

        /// <summary>
        /// This is polled every AI tick. When isStunActEnd stays false, the stun state simply
        /// persists.
        /// </summary>
        public override void work(AIData info)
        {
            if (this.isStunActEnd(info))
            {
                info.aiGraph.start(this.endAIName, info);
            }

        }
    }//end class
}//end namespace
