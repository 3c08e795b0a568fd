/*
 * Push-back parameters: where the push started, its direction, how far and how fast, and two
 * orientation flags, whether to lock facing and whether to face backwards.
 */
namespace Game.AI
{
    public class PushedBackParams : Onyx.AIParams
    {
        public UnityEngine.Vector3 StartPosition = UnityEngine.Vector3.zero;
        public UnityEngine.Vector3 Direction = UnityEngine.Vector3.zero;
        public float Distance = 0.0f;
        public float Speed = 0.0f;
        public bool LockOrientation = false;
        public bool OrientBackwards = false;

        public PushedBackParams()
        {
        }

        /// <summary>
        /// Returns every field to its zero or false default after the base reset, matching the
        /// field initializers.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            StartPosition = UnityEngine.Vector3.zero;
            Direction = UnityEngine.Vector3.zero;
            Distance = 0.0f;
            Speed = 0.0f;
            LockOrientation = false;
            OrientBackwards = false;
        }

        public override string GetDebugText()
        {
            return "Direction - " + Direction.ToString() + "\nDistance - " + Distance.ToString() + "\nSpeed - " + Speed.ToString();
        }
    }
}
