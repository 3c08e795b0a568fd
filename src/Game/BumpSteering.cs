using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Lets a mover pass through friendly characters that stand idle instead of steering around
	/// them: those can be bumped. A bumped mover keeps a tether to where it stood so it can step
	/// back once the way is clear; a new path or a stop drops the tether.
	/// </summary>
	public class BumpSteering
	{
		private Mover m_mover;
		private bool m_hasTether;
		private Vector3 m_tetherPosition;

		public void Initialize( Mover mover )
		{
			m_mover = mover;
			ClearTether();
		}

		/// <summary>
		/// An obstacle can be bumped when it stands still, is not fighting and is not hostile to
		/// this mover.
		/// </summary>
		public bool CanBumpObstacle( Mover obstacle )
		{
			if ( m_mover == null || obstacle == null || obstacle == m_mover || obstacle.IsMoving )
				return false;

			AIController obstacleAI = obstacle.AIController;
			if ( obstacleAI != null && obstacleAI.IsFighting )
				return false;

			Faction faction = m_mover.GetComponent<Faction>();
			Faction obstacleFaction = obstacle.GetComponent<Faction>();
			if ( faction == null || obstacleFaction == null )
				return false;
			return !faction.IsHostile( obstacleFaction );
		}

		public void ClearTether()
		{
			m_hasTether = false;
			m_tetherPosition = Vector3.zero;
		}

		public void Stop()
		{
			ClearTether();
		}
	}
}
