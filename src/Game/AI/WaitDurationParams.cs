/*
 * Parameters for a wait of WaitDuration plus a WaitingToMove flag, which the IsWaitingToMove
 * override reports to callers through the base type.
 */
namespace Game.AI
{
    public class WaitDurationParams : Onyx.AIParams
    {
        public float WaitDuration;
        public bool WaitingToMove;

        public WaitDurationParams()
        {
            WaitDuration = 0.0f;
            WaitingToMove = false;
        }

        public override bool IsWaitingToMove
        {
            get
            {
                return WaitingToMove;
            }
        }

        /// <summary>
        /// Both fields go back to zero and false.
        /// </summary>
        public override void Reset()
        {
            WaitDuration = 0.0f;
            WaitingToMove = false;
        }

        public override string GetDebugText()
        {
            return "Wait Duration - " + WaitDuration.ToString() + "\nWaiting To Move - " + IsWaitingToMove.ToString();
        }
    }
}
