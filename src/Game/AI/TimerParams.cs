/*
 * Parameters for a count-up timer: UpdateTimer adds the frame's delta time on each call, and
 * IsTime is true once Timer reaches Duration, e.g. a Duration of 2 after two seconds of updates.
 */
namespace Game.AI
{
    public class TimerParams : Onyx.AIParams
    {
        public float Timer;
        public float Duration;

        public TimerParams()
        {
            Timer = 0.0f;
            Duration = 0.0f;
        }

        public virtual float GetDuration()
        {
            return Duration;
        }

        /// <summary>
        /// Zeroes only Timer; Duration is kept.
        /// </summary>
        public override void Reset()
        {
            Timer = 0.0f;
        }
        
        public void UpdateTimer()
        {
            Timer = Timer + UnityEngine.Time.deltaTime;
        }

        public void ResetTimer()
        {
            Timer = 0.0f;
        }

        public virtual bool IsTime()
        {
            return Timer >= Duration;
        }

        public override string GetDebugText()
        {
            return "Duration - " + Duration.ToString() + "\nTimer - " + Timer.ToString();
        }
    }
}
