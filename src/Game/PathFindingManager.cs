using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Plans the paths that the nav mesh alone cannot: in combat a route around the other
	/// characters (the obstacles) through the pathing network, and out of combat a route through
	/// closed doors through the door network. Both networks are built once and reused.
	/// </summary>
	public class PathFindingManager
	{
		/// <summary>
		/// A character standing in the way. Radius is its own radius grown by the pather's, so the
		/// pather can be treated as a point; ObstacleRadius is its own radius.
		/// </summary>
		public class Obstacle
		{
			public Mover Mover;
			public Vector2 Position;
			public float ObstacleRadius;
			public float Radius;
			public float RadiusSq;

			public void Set( Mover mover, Mover pather )
			{
				Mover = mover;
				Position = new Vector2( mover.transform.position.x, mover.transform.position.z );
				ObstacleRadius = mover.Radius;
				Radius = mover.Radius + pather.Radius;
				RadiusSq = Radius * Radius;
			}
		}

		/// <summary>
		/// The size of the shared pool of obstacle clusters that cluster steering fills each
		/// update; one cluster at most per nearby mover.
		/// </summary>
		public const int MaxObstacleClusters = 128;

		private static PathFindingManager s_instance;
		private static Mover.ObstacleCluster[] s_obstacleClusters;

		public static Mover.ObstacleCluster[] ObstacleClusters
		{
			get
			{
				if ( s_obstacleClusters == null )
				{
					s_obstacleClusters = new Mover.ObstacleCluster[MaxObstacleClusters];
					for ( int i = 0; i < s_obstacleClusters.Length; ++i )
					{
						s_obstacleClusters[i] = new Mover.ObstacleCluster();
						s_obstacleClusters[i].Init();
					}
				}
				return s_obstacleClusters;
			}
		}

		public static PathFindingManager Instance
		{
			get
			{
				if ( s_instance == null )
				{
					s_instance = new PathFindingManager();
				}
				return s_instance;
			}
		}

		private PhantomMoverManager m_phantomMoverManager;
		private GameObject m_phantomMoverHolder;
		private PathingNetwork m_pathingNetwork = new PathingNetwork();
		private PathingDoorNetwork m_doorNetwork = new PathingDoorNetwork();
		private List<Mover> m_moverQuery = new List<Mover>();
		private List<Obstacle> m_obstacles = new List<Obstacle>();
		private List<Obstacle> m_obstaclePool = new List<Obstacle>();

		/// <summary>
		/// The pool of phantom movers, invisible movers that hold a spot (such as where a
		/// teleporting character will land) so that others do not path into it. Made on first
		/// use (and again if its holder was destroyed), with an inactive mover as the template.
		/// </summary>
		public PhantomMoverManager PhantomMoverManager
		{
			get
			{
				if ( m_phantomMoverManager == null || m_phantomMoverHolder == null )
				{
					GameObject holder = new GameObject( "Path Finding Manager" );
					m_phantomMoverHolder = holder;
					Object.DontDestroyOnLoad( holder );
					GameObject template = new GameObject( "Phantom Mover" );
					template.SetActive( false );
					template.transform.parent = holder.transform;
					template.AddComponent<Mover>();
					m_phantomMoverManager = new PhantomMoverManager();
					m_phantomMoverManager.Initialize( holder.transform, template );
				}
				return m_phantomMoverManager;
			}
		}

		public PathFindingManager()
		{
			m_pathingNetwork.Initialize();
			m_doorNetwork.Initialize();
		}

		/// <summary>
		/// Finds a route for the pather to its goal around the characters near the way. With
		/// includeMovingObstacles characters on the move count as obstacles too.
		/// </summary>
		public bool CalculateCombatPath( Mover pather, bool includeMovingObstacles, NavigationPath navigationPath )
		{
			if ( !m_pathingNetwork.AdjustNavMeshPath( pather, navigationPath ) )
			{
				return false;
			}

			CollectObstacles( pather, includeMovingObstacles );
			m_pathingNetwork.ConstructPathingNetwork( pather, m_obstacles, navigationPath );
			return m_pathingNetwork.ConstructPath( pather, navigationPath );
		}

		/// <summary>
		/// Finds a route to the destination through doors. The route's points are added to
		/// finalPath; true when the route starts through a door, which is given out.
		/// </summary>
		public bool CalculateDoorPath( Mover mover, Vector3 destination, List<Vector3> finalPath, out Door firstDoor )
		{
			m_doorNetwork.ConstructPathingNetwork( mover, destination );
			return m_doorNetwork.ConstructPath( mover, finalPath, out firstDoor );
		}

		/// <summary>
		/// The characters between the pather and its goal, as obstacles.
		/// </summary>
		private void CollectObstacles( Mover pather, bool includeMovingObstacles )
		{
			m_obstacles.Clear();
			m_moverQuery.Clear();

			Vector3 start = pather.transform.position;
			Vector3 goal = pather.Goal;
			Vector3 middle = ( start + goal ) * 0.5f;
			float halfLength = Onyx.Math.Distance2D( start, goal ) * 0.5f;
			Mover.GetMoversInRange( m_moverQuery, middle, pather.Radius, halfLength, pather );

			for ( int i = 0; i < m_moverQuery.Count; ++i )
			{
				Mover mover = m_moverQuery[i];
				if ( !includeMovingObstacles && mover.IsMoving )
					continue;
				if ( m_obstacles.Count >= m_obstaclePool.Count )
					m_obstaclePool.Add( new Obstacle() );
				Obstacle obstacle = m_obstaclePool[m_obstacles.Count];
				obstacle.Set( mover, pather );
				m_obstacles.Add( obstacle );
			}
		}
	}
}
