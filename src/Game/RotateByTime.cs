/*
 * Each update sets the local rotation about Axis from the world clock. GetRatio turns the time of
 * day into the fraction of the chosen unit's cycle that has passed. That fraction is scaled to 360
 * degrees, negated when Reverse is set, and shifted by Offset. Within each tick of the unit,
 * JumpCurve shapes how the object moves from one tick position to the next.
 */
using System;
using UnityEngine;
using Onyx;

namespace Game
{
    ///////////////////////////////////////////////////////////////////////////////////////////////
    [ClassTooltip("Sets the angle of this object based on the time-of-day.")]
    public class RotateByTime : OnyxBehavior
    {
        ///////////////////////////////////////////////////////////////////////////////////////////
        public enum TimeUnit
        {
            Second,
            Minute,
            HourHalfDay,
            HourFullDay,
        }

        public TimeUnit Unit;
        [Tooltip("An offset to apply to the angle.")]
        [Range(0.0f, 360.0f)]
        public float Offset;
        [Tooltip("If set, reverses the direction.")]
        public bool Reverse;

        [Tooltip("The axis to rotate on.")]
        public Vector3 Axis = Vector3.forward;


        ///////////////////////////////////////////////////////////////////////////////////////////
        [Tooltip("Animation curve defining how the object will move from one tick to the next (over the duration of the tick).")]
        public AnimationCurve JumpCurve = new AnimationCurve( new Keyframe(0.0f, 0.0f), new Keyframe(1.0f, 1.0f) );

        ///////////////////////////////////////////////////////////////////////////////////////////
        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
            
            // Offset is added after the sign flip, so Reverse changes the direction but not the
            // starting angle.
            float angle = (Reverse ? -1.0f : 1.0f) * GetRatio() * 360.0f + Offset;
            transform.localRotation = Quaternion.AngleAxis(angle, Axis);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        private float GetRatio()
        {
            float time;

            GameDateTime currentTime = WorldTime.Instance.CurrentTime;
            
                // Adds UnappliedSeconds to the day's seconds before any unit conversion.
                time = currentTime.TotalDaySeconds + WorldTime.Instance.UnappliedSeconds;

            float numerator;
            float denominator;
            // Each case gives time in the counted unit (numerator) and how many of those make one
            // full turn (denominator): Second turns once per minute, Minute once per hour,
            // HourHalfDay twice per day and HourFullDay once per day.
            switch (Unit)
            {
                case TimeUnit.Second:
                    numerator = time;
            
                    denominator = WorldTime.Instance.SecondsPerMinute;
                    break;
                case TimeUnit.Minute:
                    numerator = time / WorldTime.Instance.SecondsPerMinute;
            
                    denominator = WorldTime.Instance.MinutesPerHour;
                    break;
                case TimeUnit.HourHalfDay:
                    // Hours are derived from SecondsPerMinute and MinutesPerHour.
                    numerator = time / (WorldTime.Instance.SecondsPerMinute * WorldTime.Instance.MinutesPerHour);

                    denominator = WorldTime.Instance.HoursPerDay / 2;
                    break;
                case TimeUnit.HourFullDay:
                    numerator = time / (WorldTime.Instance.SecondsPerMinute * WorldTime.Instance.MinutesPerHour);

                    denominator = WorldTime.Instance.HoursPerDay;
                    break;
                default:
                    // Throws for any value outside the four defined units.
                    throw new ArgumentOutOfRangeException("Unit");
            }

            // Compute an animation curve around the different units
            float wholeNumerator = Mathf.Floor(numerator);
            // Example with 60 seconds per minute and 60 minutes per hour, Unit Minute and time
            // 3690: the numerator is 61.5, whole 61, fraction 0.5; 61 % 60 gives 1, so the ratio
            // is 1/60 plus JumpCurve(0.5)/60. With the default linear curve that is 1.5/60 =
            // 0.025, or 9 degrees.
            float unitNumerator = numerator - wholeNumerator;
            numerator = ((int)wholeNumerator % denominator);
            
            // Whole ticks place the object on its current step, and the curve adds part of one
            // more step, at most a full step while the curve output stays within 0 to 1.
            return numerator / denominator + JumpCurve.Evaluate(unitNumerator) / denominator;
        }
    }
}
