/*
 * Makes an object respond to wind each frame in one of three ways chosen by the reaction type:
 * pushing a rigidbody, turning the transform toward the wind with added sway, or feeding a cloth's
 * accelerations. Awake caches the needed components and disables the behavior when the chosen mode
 * lacks its component. It also picks a random phase so that nearby objects do not move in step.
 * Each unpaused frame with a weather manager samples the wind at the object's position and hands
 * the resulting direction and turbulence to the mode's handler.
 */
using System;
using UnityEngine;
using Onyx;

namespace Game
{
    /// <summary>
    /// Change an element's rotation/animation based on the wind strength & direction.
    /// </summary>
    public class WindZoneReacter : OnyxBehavior
    {
        public enum ReactionType
        {
            ApplyForce,
            ApplyRotation,
            ApplyCloth
        };

        [Tooltip("How the object will react to the wind.")]
        public ReactionType m_reactionType;
        [Tooltip("ApplyForce - Magnitude of force.")]
        public float m_magnitude = 200.0f;
        [Tooltip("ApplyForce - Minimum force scalar when pulsing (should be between 0 and 1).")]
        public float m_minimumPulse = 0.6f;
        [Tooltip("ApplyRotation - Rotation rate (degrees/second) when going between different wind directions.")]
        public float m_rotationRate = 25.0f;
        [Tooltip("ApplyRotation - Minimum rotation variation (degrees) when simulating turbulence.")]
        public float m_minRotationVariation = 15.0f;
        [Tooltip("ApplyRotation - Maximum rotation variation (degrees) when simulating turbulence.")]
        public float m_maxRotationVariation = 45.0f;
        [Tooltip("ApplyRotation - Rotation variation rate (periods/second) when simulating turbulence.")]
        public float m_turbulenceRate = 2.0f;
        [Tooltip("ApplyCloth - Magnitude of acceleration.")]
        public float m_clothMagnitude = 14.0f;
        [Tooltip("ApplyCloth - Minimum acceleration scalar when pulsing (should be between 0 and 1).")]
        public float m_clothMinimumPulse = 0.8f;
        [Tooltip("ApplyCloth - Magnitude of cloth turbulence acceleration.")]
        public float m_clothTurbulence = 5.0f;

        private Quaternion m_baseRotation = Quaternion.LookRotation(Vector3.left);

        private float m_phaseOffset;

        private Rigidbody m_rigidBody;
        private Transform m_transform;
        private float m_turbulenceProgress;

        private Cloth m_cloth;

        /// <summary>
        /// Unity Awake
        /// </summary>
        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            m_transform = transform;
            m_rigidBody = GetComponent<Rigidbody>();
            m_cloth = GetComponent<Cloth>();

            // The random phase lies in [0, 20π]. It is passed to the wind sampler each frame and
            // is the starting point of the sway timer, so objects created together sway out of
            // step.
            m_phaseOffset = UnityEngine.Random.Range(0.0f, 2.0f * Mathf.PI * 10.0f);
            m_turbulenceProgress = m_phaseOffset;

            // The handlers below use the cached rigidbody or cloth without a null check, so a mode
            // whose component is missing is switched off here with an on-screen warning.
            switch (m_reactionType)
            {
                case ReactionType.ApplyForce:
                    if (m_rigidBody == null)
                    {
                        UIDebug.LogOnScreenWarning("WindZoneReacter is set to ApplyForce but does not have a rigidbody.", UIDebug.Department.Design);
                        enabled = false;
                    }
                    break;
                case ReactionType.ApplyRotation:
                    if (m_transform == null)
                    {
                        UIDebug.LogOnScreenWarning("WindZoneReacter is set to ApplyRotation but does not have a transform.", UIDebug.Department.Design);
                        enabled = false;
                    }
                    break;
                case ReactionType.ApplyCloth:
                    if (m_cloth == null)
                    {
                        UIDebug.LogOnScreenWarning("WindZoneReacter is set to ApplyCloth but does not have a cloth.", UIDebug.Department.Design);
                        enabled = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Unity Update
        /// </summary>
        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            // No wind is sampled while there is no weather manager or the game is paused, so
            // objects keep their last state and a rigidbody gets no force.
            if (WeatherManager.Instance == null || GameState.Paused)
            {
                return;
            }

            // Sample the wind at the current location
            Vector3 forceDirection;
            float normalizedTurbulence;
            float weatherMinPulse;

            switch (m_reactionType)
            {
                case ReactionType.ApplyForce:
                    weatherMinPulse = m_minimumPulse;
                    break;
                case ReactionType.ApplyRotation:
                    weatherMinPulse = 1;
                    break;
                case ReactionType.ApplyCloth:
                    weatherMinPulse = m_clothMinimumPulse;
                    break;
                default:
                    weatherMinPulse = 1;
                    break;
            }

            WeatherManager.Instance.Wind.SimulateWindZones(transform.position, m_phaseOffset, weatherMinPulse, out forceDirection, out normalizedTurbulence);

            // While ideally we would have a virtual function in this type that we just overwrite, it seems that Unity makes this harder than it should, so we go this convoluted route
            switch (m_reactionType)
            {
                case ReactionType.ApplyForce:
                    ApplyForce(forceDirection, normalizedTurbulence);
                    break;
                case ReactionType.ApplyRotation:
                    ApplyRotation(forceDirection, normalizedTurbulence);
                    break;
                case ReactionType.ApplyCloth:
                    ApplyCloth(forceDirection, normalizedTurbulence);
                    break;
            }
        }

        private void ApplyForce(Vector3 force, float turbulence)
        {
            // AddForce with no mode applies a continuous force, so the push of direction times the
            // magnitude (200 by default) is reapplied every frame the wind lasts.
            force *= m_magnitude;
            m_rigidBody.AddForce(force);
        }

        private void ApplyRotation(Vector3 force, float turbulence)
        {
            // With no wind, the object turns toward a fixed diagonal instead of handing a zero
            // vector to LookRotation.
            if (force == Vector3.zero)
            {
                force = new Vector3(1, 0, -1);
            }

            Vector3 goalDirection = force.normalized;
            // Dropping the vertical part after normalizing keeps the facing horizontal.
            // LookRotation only needs the direction, so the shortened length does not matter.
            goalDirection.y = 0;

            // Update the progress of turbulence on our own time
            m_turbulenceProgress += m_turbulenceRate * Time.deltaTime;

            // Compute the main rotation mostly independent of the rotation rate, so that rotation switches very smoothly, the variation is smooth by interference of multiple triggs
            float variation = m_minRotationVariation + (m_maxRotationVariation - m_minRotationVariation) * Mathf.Clamp(turbulence, 0, 1);
            // Three sines at rates 1, 0.33 and 0.66 multiply to an irregular curve within ±1, so
            // the sway stays within half the variation either way. With the defaults and
            // turbulence 0.5, the variation is 15 + 30 × 0.5 = 30, giving at most ±15 degrees.
            float turbulenceRotation = 0.5f * variation * Mathf.Sin(m_turbulenceProgress) * Mathf.Sin(0.33f * m_turbulenceProgress) * Mathf.Sin(0.66f * m_turbulenceProgress);

            Quaternion desiredRotation = m_baseRotation * Quaternion.LookRotation(goalDirection) * Quaternion.Euler(0, turbulenceRotation, 0);

            // Compute the maximum rotation on this frame
            float stepSize = m_rotationRate * Time.deltaTime;

            // RotateTowards limits each frame's turn to the rate times the frame time, about 0.42
            // degrees at 25 degrees per second and 60 frames per second, which smooths both
            // direction changes and sway.
            m_transform.rotation = Quaternion.RotateTowards(m_transform.rotation, desiredRotation, stepSize);
        }

        private void ApplyCloth(Vector3 force, float turbulence)
        {
            force *= m_clothMagnitude;
            // The cloth is pushed steadily along the wind at the cloth magnitude times its
            // strength, and random acceleration along the same direction grows with turbulence.
            // For example, turbulence 0.4 with the default of 5 gives a random magnitude of 2.
            m_cloth.externalAcceleration = force;
            m_cloth.randomAcceleration = force.normalized * turbulence * m_clothTurbulence;
        }
    }
}
