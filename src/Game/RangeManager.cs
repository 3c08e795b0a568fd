using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
	/// <summary>
	/// Keeps the movers sorted along the x axis, refreshed every frame, so steering can ask for
	/// the movers near a position without looking at all of them: GetMoverRange gives the index
	/// span of the movers whose x lies within the distance (widened by the largest mover radius),
	/// and GetMover reads one of them.
	/// </summary>
	public class RangeManager : SingletonBehavior<RangeManager>
	{
		public struct Data
		{
			public int m_start;
			public int m_end;
		}

		private List<Mover> m_sortedMovers = new List<Mover>();
		private float m_largestRadius;
		private int m_sortedFrame = -1;

		private static int CompareX( Mover a, Mover b )
		{
			return a.transform.position.x.CompareTo( b.transform.position.x );
		}

		/// <summary>
		/// Sorts the current movers by x once a frame.
		/// </summary>
		public void Refresh()
		{
			m_sortedFrame = Time.frameCount;
			m_sortedMovers.Clear();
			m_largestRadius = 0f;
			List<Mover> movers = Mover.Movers;
			for ( int i = 0; i < movers.Count; ++i )
			{
				if ( movers[i] == null )
					continue;
				m_sortedMovers.Add( movers[i] );
				m_largestRadius = Mathf.Max( m_largestRadius, movers[i].Radius );
			}
			m_sortedMovers.Sort( CompareX );
		}

		public Data GetMoverRange( float x, float distance )
		{
			if ( m_sortedFrame != Time.frameCount )
				Refresh();

			float min = x - distance - m_largestRadius;
			float max = x + distance + m_largestRadius;
			Data range;
			range.m_start = LowerBound( min );
			range.m_end = range.m_start;
			while ( range.m_end < m_sortedMovers.Count && ( m_sortedMovers[range.m_end] == null || m_sortedMovers[range.m_end].transform.position.x <= max ) )
				++range.m_end;
			return range;
		}

		public Mover GetMover( int index )
		{
			return ( index >= 0 && index < m_sortedMovers.Count ) ? m_sortedMovers[index] : null;
		}

		/// <summary>
		/// The first index whose mover's x is not below the value.
		/// </summary>
		private int LowerBound( float value )
		{
			int low = 0;
			int high = m_sortedMovers.Count;
			while ( low < high )
			{
				int middle = ( low + high ) / 2;
				Mover mover = m_sortedMovers[middle];
				if ( mover != null && mover.transform.position.x < value )
					low = middle + 1;
				else
					high = middle;
			}
			return low;
		}

		/// <summary>
		/// Once a frame, each mover's cached on-screen and obstacle states (which steering reads)
		/// are brought up to date before the movers are sorted again.
		/// </summary>
		protected override void OnyxLateUpdate()
		{
			base.OnyxLateUpdate();
			List<Mover> movers = Mover.Movers;
			for ( int i = 0; i < movers.Count; ++i )
			{
				if ( movers[i] == null )
					continue;
				movers[i].UpdateCachedOnScreen( Time.deltaTime );
				movers[i].UpdateCachedIsObstacle();
			}
			Refresh();
		}
	}
}
