/*
 * Turns a set of child Buoyancy components into the motion of one rigidbody. Awake finds or adds
 * the Rigidbody, flags every child Buoyancy as part of the structure and registers with Ocean;
 * OnDestroy unregisters. Each physics step sums the enabled buoys' masses into the rigidbody, asks
 * each buoy for its force at one shared wave height, and applies the summed force and torque.
 * SetEnabled, driven at Start by a game option, toggles the whole object and puts it back on the
 * water surface.
 */
using UnityEngine;
using Game;

namespace Ceto {
    [AddComponentMenu("Ceto/Buoyancy/BuoyantStructure")]
    public class BuoyantStructure : MonoBehaviour 
    {	 
        private Buoyancy[] m_buoyancy;
        private Rigidbody m_rigidBody;
        private MatchTransform m_matchTransform = null;

        public MatchTransform MatchingTransform { get { return m_matchTransform; } set { m_matchTransform = value; } }

		public bool ForceOn=false;
        
        public float maxAngularVelocity =.05f;

        void Awake () {
            m_rigidBody = GetComponent<Rigidbody>();
            if(m_rigidBody==null)
                m_rigidBody = gameObject.AddComponent<Rigidbody>();
			
            // Children are gathered once here, so buoys added later are not in the array that
            // FixedUpdate walks.
            m_buoyancy = GetComponentsInChildren<Buoyancy>();
            int count = m_buoyancy.Length;

            for (int i=0;i<count;i++)
                m_buoyancy[i].PartOfStructure = true;

            Ocean.RegisterBuoyantStructure(this);
        }

		void Start()
		{
			// Start runs after Awake, so the structure has already registered before a disabled
			// option deactivates it.
			bool enabled = Game.GameState.Option.GetOption( GameOption.BoolOption.BUOYANT_OBJECTS_ENABLED );
			SetEnabled( enabled );
		}

        void OnDestroy()
        {
            Ocean.UnregisterBuoyantStructure(this);
        }

 
        // Use FixedUpdate so that the calculations work with the physics.
        void FixedUpdate() {  

            if(m_rigidBody == null)
                return;

			float totalMass = 0;
			
            int count = m_buoyancy.Length;
            for (int i=0;i<count;i++) {
                // Disabled buoys add neither mass nor force; the same check is repeated in the
                // second loop.
                if( m_buoyancy[i].enabled == false )
                {
                    continue;
                }
                m_buoyancy[i].UpdateProperties();
                totalMass += m_buoyancy[i].Mass;
            }

			// Mass is rewritten each step as the sum of the enabled buoys' masses, replacing any
			// value set on the Rigidbody.
			m_rigidBody.mass = totalMass;

			// Don't want to worry about updating offset each fixed update.
			Vector3 position = transform.position;

			Vector3 totalForces = Vector3.zero;
			Vector3 totalTorque = Vector3.zero;
            bool validPosition = false;
            float height = 0;

            for (int i=0;i<count;i++) {
                if( m_buoyancy[i].enabled == false )
                {
                    continue;
                }
                // Wave height is sampled once, at the structure's own x and z, and shared by all
                // buoys; it stays 0 when there is no Ocean instance.
                if(!validPosition && Ocean.Instance != null)
                {
                    height = Ocean.Instance.QueryWaves(position.x,position.z);
                    validPosition = true;
                }

                Vector3 buoyPosition = m_buoyancy[i].transform.position;
                m_buoyancy[i].UpdateForces( m_rigidBody, buoyPosition, height );
                // Update float.

                Vector3 buoyForce = m_buoyancy[i].TotalForces;  
                // Position relative to first transform.
                Vector3 pos = buoyPosition - position;

                totalForces += buoyForce;
                // Torque is the offset from the structure's position crossed with the buoy's
                // force: a buoy at (2,0,0) pushed by (0,10,0) adds (0,0,20).
                totalTorque += Vector3.Cross(pos, buoyForce);

            }

            // Set every step, so the field caps how fast the structure can rotate.
            m_rigidBody.maxAngularVelocity = maxAngularVelocity;

            // Don't want mass to effect torque or forces.
    		m_rigidBody.AddForce(totalForces); 
    		m_rigidBody.AddTorque(totalTorque);  
        }

		public void SetEnabled( bool enabled )
		{
			// With ForceOn set, requests to disable are ignored, but enabling still goes ahead.
			if( ForceOn && !enabled )
				return;

			// Acts only when the active state would change, so repeated calls with the same value
			// do nothing.
			if( gameObject.activeInHierarchy != enabled )
			{
				gameObject.SetActive( enabled );

				if ( m_matchTransform ) m_matchTransform.gameObject.SetActive( enabled );

				if(enabled)
				{
					Vector3 pos = transform.position;
					// On enabling, the object is placed on the wave height at its x and z and its
					// velocity is cleared, so it does not carry earlier motion.
					pos.y = Ocean.Instance.QueryWaves(pos.x,pos.z);
					transform.position = pos;

					if(m_rigidBody != null)
						m_rigidBody.velocity = Vector3.zero;
				}	
			}
		}

    }


}
