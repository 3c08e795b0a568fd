/*
 * Clamps a buoyant object's height to a band around the ocean level and spawns a splash each time
 * it rises to the trigger height. The height properties add the inspector offsets to the current
 * ocean level, so the band moves with that level. m_readyToTrigger is a latch: firing clears it,
 * and it is set again only once the height drops to the reset height, so one swell gives one
 * splash. The splash is placed using the world position captured in OnEnable, not the current
 * position.
 */
using Ceto;
using UnityEngine;
using System.Collections.Generic;

namespace Game.Ocean
{
	[RequireComponent(typeof(Ceto.Buoyancy))]
	public class SplashBall : MonoBehaviour
	{
	    public GameObject splashPrefab;
	    
        public float maxOffset = 5.0f;
        public float minOffset = -5.0f;
        public float triggerOffset = 4.5f;
        public float resetOffset = -2.0f;

	    private Buoyancy m_buoyancy;
        private Transform m_transform;
        private Vector3 m_startPos;
        private bool m_readyToTrigger = true;

        private float MaxY { get { return Ceto.Ocean.Instance.level + maxOffset; } }
        private float MinY { get { return Ceto.Ocean.Instance.level + minOffset; } }
        private float TriggerHeight { get { return Ceto.Ocean.Instance.level + triggerOffset; } }
        private float ResetHeight { get { return Ceto.Ocean.Instance.level + resetOffset; } }

        void OnEnable()
        {
            m_transform = transform;
            m_buoyancy = GetComponent<Ceto.Buoyancy>();

            m_startPos = m_transform.position;
        }

		void FixedUpdate()
		{
		    if(null == Ceto.Ocean.Instance)
		    {
		        return;
		    }

            // clamp y position to oscillation range
		    float y = m_transform.localPosition.y;
		    // Example: with ocean level 0 and offsets -5 and 5, a local y of 7 is clamped to 5,
		    // which also reaches the trigger height of 4.5.
		    y = Mathf.Clamp(y, MinY, MaxY);
			m_transform.localPosition = new Vector3(m_transform.localPosition.x, y, m_transform.localPosition.z);
            
            // trigger fx when wave height is high enough
            if (y >= TriggerHeight && m_readyToTrigger)
            {
                TriggerEffects();
                m_readyToTrigger = false;
            }

            // With the defaults, heights between -2 and 4.5 leave the latch unchanged, so bobbing
            // near the top cannot fire again until the object has dropped to -2.
            if (y <= ResetHeight)
            {
                m_readyToTrigger = true;
            }
		}

        private void TriggerEffects()
        {
            Vector3 pos = m_startPos;
            // The splash keeps the start XZ but sits at the trigger height, whatever the object's
            // current position is.
            pos.y = TriggerHeight;

            Transform parent = (null != m_transform.parent ? m_transform.parent : null);
            GameUtilities.LaunchEffect(splashPrefab, pos, m_transform.localRotation, 1, parent);
        }

        /// <summary>
        /// Walks depth first and appends each child's ParticleSystem before the root's own, adding
        /// to the caller's list without clearing it.
        /// </summary>
        private void GetAllChildParticleSystems(List<ParticleSystem> particleSystems, Transform root)
        {
            for (int i = 0; i < root.transform.childCount; ++i)
            {
                GetAllChildParticleSystems(particleSystems, root.transform.GetChild(i));
            }
            GameObject go = root.gameObject;
            ParticleSystem ps = go.GetComponent<ParticleSystem>();
            if (null != ps)
            {
                particleSystems.Add(ps);
            }
        }

        void OnDrawGizmos()
        {
            // m_buoyancy is assigned only in OnEnable, so until the component has been enabled no
            // gizmo is drawn.
            if(null == m_buoyancy || null == Ceto.Ocean.Instance)
            {
                return;
            }

            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, m_buoyancy.radius);

            Gizmos.color = Color.yellow;
            Vector3 pointU = transform.position;
            pointU.y = MaxY;

            Vector3 pointL = transform.position;
            pointL.y = MinY;

            Gizmos.DrawLine(pointU, pointL);
        }
	}
}
