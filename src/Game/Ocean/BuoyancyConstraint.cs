/*
 * Each physics step, pulls the object's local XZ position back to within range of where it stood
 * when enabled and leaves local Y to the buoyancy component; nothing happens while there is no
 * ocean instance.
 */
using Ceto;
using UnityEngine;

namespace Game.Ocean
{
	[RequireComponent(typeof(Ceto.Buoyancy))]
	public class BuoyancyConstraint : MonoBehaviour
	{
	    public float range = 1.0f;

		private Transform m_transform;
		private Vector2 m_startPosXZ;

	    void OnEnable()
	    {
	        m_transform = transform;
	        m_startPosXZ = new Vector2(m_transform.localPosition.x, m_transform.localPosition.z);
	    }
		
		void FixedUpdate()
		{
		    if(null == Ceto.Ocean.Instance)
		    {
		        return;
		    }

		    // constrain to the range given from start position
		    Vector2 offset = new Vector2(m_transform.localPosition.x, m_transform.localPosition.z) - m_startPosXZ;
		    float sqrOffsetLen = offset.sqrMagnitude;
            if(0.0f != sqrOffsetLen)
            {
                float offsetLen = Mathf.Sqrt(sqrOffsetLen);
                // Example: with start (0,0), offset (3,4) and range 1, the length is 5, so the
                // position becomes (0.6,0.8); inside the range the position is kept as is.
                Vector2 constrainedPos = m_startPosXZ + offset.normalized * Mathf.Min(range, offsetLen);
                m_transform.localPosition = new Vector3(constrainedPos.x, m_transform.localPosition.y, constrainedPos.y);
            }
		}
	}
}
