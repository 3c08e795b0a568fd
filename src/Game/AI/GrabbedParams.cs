/*
 * Timed parameters for being held by a grapple attack, with a flag for an interrupted grab.
 */
namespace Game.AI
{
    public class GrabbedParams : TimerParams
    {
        public AttackGrapple Attack;
        public bool Interrupted;

        public GrabbedParams()
        {
            Attack = null;
            Interrupted = false;
        }

        public override void Reset()
        {
            Attack = null;
            Interrupted = false;
            base.Reset();
        }

        /// <summary>
        /// Reads Attack.Owner, so Attack must be set first.
        /// </summary>
        public override string GetDebugText()
        {
            return "Grabbed By " + Attack.Owner;
        }
    }
}
