using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;
using UnityEngine.AI;

namespace Game
{
	/// <summary>
	/// Builds a graph of vertices from the nav mesh route, from an octagon around each obstacle and
	/// from sampled off-mesh crossings, then searches it for a route. All storage is static and
	/// shared, so only one path can be built at a time.
	/// </summary>
	public class PathingNetwork
	{
		// These are the maximum number of path nodes we can have.
		private const int MaxPathNodes = 100;
		// This is the maximum number of vertices of all path nodes combined.
		private const int MaxVertices = 8 * MaxPathNodes;
		// These are the maximum number of links between vertices of path nodes.
		private const int MaxLinks = 2 * MaxVertices;

		/// <summary>
		/// These pools are filled by Initialize and reused on every path.
		/// ConstructPathingNetwork writes into them by index without bounds checks, except that the
		/// link pool grows for links between nodes, so a route plus its obstacles and crossings must
		/// fit within MaxPathNodes, MaxVertices and MaxLinks before those links are made.
		/// </summary>
		private static PathingNetwork.Node[] s_nodes;
		private static Vertex[] s_vertices;
		private static Link[] s_links;

		private static List<Vertex> s_openList = new List<Vertex>();
		private static List<Vertex> s_finalPath = new List<Vertex>();
		private static List<Vertex> s_reachableVertices = new List<Vertex>();
		private static int s_nodeCount = 0;
		private static int s_goalNodeIndex = -1;
		private const float MovingPenalty = 2f;
		private const float MovingRightPenalty = 1f;
		private static List<Vector3> s_adjustedRoute = new List<Vector3>();
		private static List<NavMeshInfo.OffMeshLinkInfo> s_adjustedRouteLink = new List<NavMeshInfo.OffMeshLinkInfo>();

		public class Vertex
		{
			public float PathingDistance;
			public Vertex FromVertex;
			public float Penalty;
			public bool IsOpen;
			public bool IsClosed;

			public Vertex()
			{
				Links = new List<Link>();
			}

			public Vector2 Position { get; private set; }
			public List<PathingNetwork.Link> Links { get; private set; }
			public Vector3 NavMeshPosition { get; private set; }
			public bool IsNavMeshLink { get; private set; }

			/// <summary>
			/// Resets every search field along with the position. This lets a pooled vertex be
			/// reused without carrying over links or an open or closed state from the last search.
			/// </summary>
			public void Set(Vector3 navMeshPosition, bool isLink, float penalty)
			{
				NavMeshPosition = navMeshPosition;
				Position = Onyx.Math.ToVector2(navMeshPosition);
				IsNavMeshLink = isLink;
				Penalty = penalty;
				Links.Clear();
				PathingDistance = 0f;
				FromVertex = null;
				IsOpen = false;
				IsClosed = false;
			}
		}

		public class Link
		{
			public Link()
			{
			}
			
			public Vertex Vertex1 { get; private set; }
			public Vertex Vertex2 { get; private set; }
			public float Distance { get; private set; }
			public float DistanceSq { get; private set; }

			/// <summary>
			/// The penalty of vertex2 is added to the distance no matter which end the search
			/// leaves from. For example, a length of 3 and a penalty of 2 give a Distance of 5 and
			/// a DistanceSq of 25.
			/// </summary>
			public void Set(Vertex vertex1, Vertex vertex2)
			{
				Vertex1 = vertex1;
				Vertex2 = vertex2;
				DistanceSq = (vertex2.Position - vertex1.Position).sqrMagnitude;
				Distance = Mathf.Sqrt(DistanceSq);
				if (vertex2.Penalty > 0f)
				{
					Distance += vertex2.Penalty;
					DistanceSq = Distance * Distance;
				}
			}
		}

		//
		// A Node represents a segment or point along the path. Nodes are lines over which the mover should try
		// to stay within. These lines are node boundaries. The mover can go to any vertice (infinitely many) along
		// this boundary. On to these boundary lines, we add an extra line for every obstacle. These are additional
		// node boundaries. We form the approximation of lines by plotting the vertices on a circle and connecting
		// all these vertices together. This set of vertices is the boundary that a mover must go within.
		//
		private class Node
		{
			public const int InvalidIndex = -1;

			public Node()
			{
				Vertices = new List<Vertex>();
			}

			public List<Vertex> Vertices { get; private set; }
			// An index indicating which corner of the path this node represents.
			public int CornerIndex { get; set; }

			public void Clear()
			{
				Vertices.Clear();
				CornerIndex = PathingNetwork.Node.InvalidIndex;
			}
		}

		public PathingNetwork()
		{
		}

		public void Initialize()
		{
			// Allocate and construct all the data structures in the pathfinding network.
			s_nodes = new Node[MaxPathNodes];
			s_vertices = new Vertex[MaxVertices];
			s_links = new Link[MaxLinks];

			for (int index = 0; index < s_nodes.Length; ++index)
			{
				s_nodes[index] = new Node();
			}
			for (int index = 0; index < s_vertices.Length; ++index)
			{
				s_vertices[index] = new Vertex();
			}
			for (int index = 0; index < s_links.Length; ++index)
			{
				s_links[index] = new Link();
			}
		}

		public void DrawDebug()
		{
		}

		private static Link GetLink(int index)
		{
			if (index >= s_links.Length)
			{
				int oldLength = s_links.Length;
				Array.Resize(ref s_links, oldLength * 2);
				for (int newIndex = oldLength; newIndex < s_links.Length; ++newIndex)
				{
					s_links[newIndex] = new Link();
				}
			}
			return s_links[index];
		}

		/// <summary>
		/// Expects AdjustNavMeshPath to have succeeded first, because it reads s_adjustedRoute and
		/// s_adjustedRouteLink. Index 0 of both lists must exist. Nodes 0 to route count - 1 are
		/// the route corners, and each holds one vertex that shares its index.
		/// </summary>
		public void ConstructPathingNetwork(Mover pather, List<PathFindingManager.Obstacle> obstacles, NavigationPath navigationPath)
		{
			// The path consists of two points initially: the mover position and the mover's goal position.
			// The first node includes all vertices from the mover to the goal. The second node includes all
			// vertices from the goal through the mover goal destination.

			// Construct the vertex for the mover's position.
			s_vertices[0].Set(pather.transform.position, s_adjustedRouteLink[0] != null, 0f);
			s_nodes[0].Clear();
			s_nodes[0].Vertices.Add(s_vertices[0]);
			s_nodes[0].CornerIndex = 0;

			s_nodeCount = 1;

			NavMeshHit navMeshHit;

			// Construct the vertices for the initial global route.
			for (int vertexIndex = 1; vertexIndex < s_adjustedRoute.Count; ++vertexIndex)
			{
				s_vertices[vertexIndex].Set(s_adjustedRoute[vertexIndex], s_adjustedRouteLink[vertexIndex] != null, 0f);
				s_nodes[vertexIndex].Clear();
				s_nodes[vertexIndex].Vertices.Add(s_vertices[vertexIndex]);
				s_nodes[vertexIndex].CornerIndex = vertexIndex;

				s_nodeCount++;
			}

			// The last route corner is the goal. Obstacle and crossing nodes are appended after
			// it, so the goal index is not the last node index.
			s_goalNodeIndex = s_adjustedRoute.Count - 1;

			Vector2 moverPosition = s_vertices[0].Position;
			Vector2 goalPosition = s_vertices[s_nodeCount - 1].Position;
			Vector2 global = goalPosition - moverPosition;
			global.Normalize();

			// Now construct the rest of the nodes and vertices based off of the global route.
			int nextVerticeIndex = s_nodeCount;
			int nextLinkIndex = 0;

			// Construct nodes for obstacles.
			for (int obstacleIndex = 0; obstacleIndex < obstacles.Count; ++obstacleIndex)
			{
				PathFindingManager.Obstacle obstacle = obstacles[obstacleIndex];

				// Construct an extra node in order to avoid this obstacle.
				PathingNetwork.Node node = s_nodes[s_nodeCount];
				s_nodeCount++;

				node.Clear();

				// Construct geometry for an octagon around the obstacle.
				float length = obstacle.Radius + 0.05f;
				float otherLength = length * 0.4142135f;
				Vector2[] positions = new Vector2[8];
				positions[0] = obstacle.Position + new Vector2(-length, -otherLength);
				positions[1] = obstacle.Position + new Vector2(-length, otherLength);
				positions[2] = obstacle.Position + new Vector2(-otherLength, -length);
				positions[3] = obstacle.Position + new Vector2(-otherLength, length);
				positions[4] = obstacle.Position + new Vector2(otherLength, -length);
				positions[5] = obstacle.Position + new Vector2(otherLength, length);
				positions[6] = obstacle.Position + new Vector2(length, -otherLength);
				positions[7] = obstacle.Position + new Vector2(length, otherLength);
				// Links within one octagon are only made between vertices no farther apart than
				// this squared radius. With a radius of 1, only neighbours 0.87 apart qualify, so
				// the mover goes around the obstacle edge by edge.
				float lengthSq = obstacle.RadiusSq + 0.001f;

				for (int positionIndex = 0; positionIndex < 8; ++positionIndex)
				{
					Vector2 position = positions[positionIndex];

					// The following computations are done through trial and error testing. It may not work as often
					// as wanted, but nothing much can be done at this point. Using these computations will prevent
					// the overwhelming majority of possible collisions. This is a known known shortcoming of this
					// pathfinding system in certain crowded war type battles where obstacles surround an end location.
					// Such situation is almost completely unavoidable without a recomputation of positioning.
					//
					// Determine the weight of the vertex by determining the size of the inside corner it represents.
					// If the obstacle is moving, then adjust the size of the vertex based on the angle between the
					// mover movement direction and the orientation of the vertex to the obstacle.
					float penalty = 0f;
					if (obstacle.Mover.IsMoving)
					{
						Vector2 towards = position-obstacle.Position;
						towards.Normalize();

						float orientation = Vector2.Dot(obstacle.Mover.MovementDirection, towards);
						// Vertices ahead of a moving obstacle cost up to MovingPenalty more, which
						// makes passing behind it cheaper.
						if (orientation > 0f)
						{
							penalty = orientation * MovingPenalty;
						}

						// When the obstacle moves almost head-on against this route, vertices on
						// its trailing side get an extra cost, which pushes this mover to one
						// side.
						if (Vector2.Angle(global, obstacle.Mover.MovementDirection) > 160f)
						{
							if (Vector2.Dot(towards, obstacle.Mover.MovementDirection) <= 0f)
							{
								penalty += MovingRightPenalty;
							}
						}
					}

					// Determine if the position is on the nav mesh. If it is, create a vertex for it.
					Vector3 navMeshPosition;
					// A corner is dropped if it lies inside any obstacle or is not on the nav
					// mesh, so an octagon can have fewer than eight vertices, or none.
					if (!PositionOverlapsObstacle(position, pather, obstacles) &&
						NavMeshUtility.GetPositionOnNavMesh(position, pather, out navMeshPosition))
					{
						PathingNetwork.Vertex vertex = s_vertices[nextVerticeIndex];
						vertex.Set(navMeshPosition, false, penalty);
						node.Vertices.Add(vertex);

						nextVerticeIndex++;
					}
				}

				// Now create links between positions. This generates the visibility graph for each node.
				// Since the node is like a little world of its own, we don't fully compute the visibility graph.
				// Instead, we just determine if the distance between two vertices is less than the idle distance
				// between two vertices. This way, movers will never switch path state if another path state is
				// not possible.
				//
				for (int index1 = 0; index1 < node.Vertices.Count; ++index1)
				{
					for (int index2 = index1 + 1; index2 < node.Vertices.Count; ++index2)
					{
						float distanceSquared = (node.Vertices[index1].Position - node.Vertices[index2].Position).sqrMagnitude;
						if (distanceSquared <= lengthSq)
						{
							PathingNetwork.Link link = s_links[nextLinkIndex];
							link.Set(node.Vertices[index1], node.Vertices[index2]);
							node.Vertices[index1].Links.Add(link);
							node.Vertices[index2].Links.Add(link);

							nextLinkIndex++;
						}
					}
				}
			}

			// Construct nodes for nav mesh links.
			for (int index = 0; index < s_adjustedRoute.Count; ++index)
			{
				// Check if this is a nav mesh link.
				if (s_adjustedRouteLink[index] != null)
				{
					NavMeshInfo.OffMeshAreaInfo info = NavMeshInfo.GetOffMeshAreaInfo(s_adjustedRouteLink[index].AreaIndex);
					if (info != null)
					{
						int direction = 1;
						// Ensure winding order of vertices is counter-clockwise.
						if (s_adjustedRouteLink[index].BiDirectional)
						{
							float distanceToStart = Onyx.Math.Distance2DSquared(s_adjustedRoute[index], s_adjustedRouteLink[index].Start);
							float distanceToEnd = Onyx.Math.Distance2DSquared(s_adjustedRoute[index], s_adjustedRouteLink[index].End);

							if (distanceToEnd < distanceToStart)
							{
								direction = -1;
							}
						}

						Vector3 startLeft;
						Vector3 startRight;
						Vector3 endLeft;
						Vector3 endRight;
						if (direction == 1)
						{
							startLeft = info.StartSideLeft;
							startRight = info.StartSideRight;
							endLeft = info.EndSideLeft;
							endRight = info.EndSideRight;
						}
						else
						{
							startLeft = info.EndSideLeft;
							startRight = info.EndSideRight;
							endLeft = info.StartSideLeft;
							endRight = info.StartSideRight;
						}

						float linkWidth = Onyx.Math.Distance2D(startRight, startLeft);
						// One sample is taken every 0.5 units across the crossing. For example, a
						// width of 2 gives 4 samples at 0, 1/3, 2/3 and 1. A width of 0.5 or less
						// gives one sample at 0.
						int numVertices = Mathf.CeilToInt(linkWidth / 0.5f);

						PathingNetwork.Node node = s_nodes[s_nodeCount];
						node.Clear();
						s_nodeCount++;

						for (int indexSampling = 0; indexSampling < numVertices; ++indexSampling)
						{
							Vector3 leftPosition = startLeft + (startRight - startLeft) * (indexSampling / (float)Mathf.Max(1, numVertices - 1));
							Vector3 rightPosition = endLeft + (endRight - endLeft) * (indexSampling / (float)Mathf.Max(1, numVertices - 1));

							PathingNetwork.Vertex leftVertex = s_vertices[nextVerticeIndex];
							// Only the start-side vertex is flagged as a link vertex. The corner
							// forcing below depends on that flag through Vertices[0].
							leftVertex.Set(leftPosition, true, 0f);
							nextVerticeIndex++;
							PathingNetwork.Vertex rightVertex = s_vertices[nextVerticeIndex];
							rightVertex.Set(rightPosition, false, 0f);
							nextVerticeIndex++;
							node.Vertices.Add(leftVertex);
							node.Vertices.Add(rightVertex);
							PathingNetwork.Link link = s_links[nextLinkIndex];
							link.Set(leftVertex, rightVertex);
							leftVertex.Links.Add(link);
							rightVertex.Links.Add(link);
							nextLinkIndex++;
						}
					}
				}
			}

			// Now create visibility graphs between vertices of nodes. Note that nav mesh link nodes contain
			// more than one vertex.
			for (int nodeIndex = 0; nodeIndex < s_nodeCount; ++nodeIndex)
			{
				Node node = s_nodes[nodeIndex];

				// We don't want to construct a link between path nodes if there is an obstacle at the goal
				// position AND at least one position exactly on the goal position. This causes the pathing
				// algorithm to piviot in an endless loop. If we don't add in links via a small obstacle, then
				// we also ensure that the mover approaches the goal via the large radius portion. This in
				// turn keeps the mover bound by more nodes and prevents forwards dashing through nodes when
				// a hot swap occurs.
				List<PathFindingManager.Obstacle> currentObstacles = obstacles;
				if (nodeIndex == s_goalNodeIndex)
				{
					// This copy keeps the shared obstacle list unchanged for the other nodes.
					currentObstacles = new List<PathFindingManager.Obstacle>(obstacles);
					PathFindingManager.Obstacle goalObstacle = null;
					float closestDistanceSquared = float.MaxValue;
					for (int index = 0; index < currentObstacles.Count; ++index)
					{
						PathFindingManager.Obstacle obstacle = currentObstacles[index];
						Vector2 distance = goalPosition - obstacle.Position;
						float distanceSquared = distance.sqrMagnitude;
						if (distanceSquared <= obstacle.ObstacleRadius * obstacle.ObstacleRadius)
						{
							if (distanceSquared < closestDistanceSquared)
							{
								goalObstacle = obstacle;
								closestDistanceSquared = distanceSquared;
							}
						}
					}
					if (goalObstacle != null)
					{
						currentObstacles.Remove(goalObstacle);
					}
				}

				// Link vertices of this node to nodes that come later. We don't need to create links with
				// nodes that come earlier, since all nodes are bidirectional and we've already constructed all
				// links of any nodes that came earlier.
				for (int otherNodeIndex = nodeIndex + 1; otherNodeIndex < s_nodeCount; ++otherNodeIndex)
				{
					Node otherNode = s_nodes[otherNodeIndex];

					// Handle corners of nav mesh links specifically. The first vertex of any such node corresponds
					// to the only way that a mover can pass through a side. The second vertex creates weird
					// weird pathfinding if another nav mesh link is nearby, so instead force the routing through
					// that same vertex.
					if (node.CornerIndex != PathingNetwork.Node.InvalidIndex &&
						otherNode.CornerIndex != PathingNetwork.Node.InvalidIndex &&
						node.CornerIndex != 0 && otherNode.CornerIndex != 0)
					{
						 if (node.CornerIndex != otherNode.CornerIndex - 1)
						{
							// This better nav mesh link vertex is left, we only go through rights.
							continue;
						}

						if (node.Vertices[0].IsNavMeshLink)
						{
							// Force the link.
							PathingNetwork.Link link = GetLink(nextLinkIndex);
							link.Set(node.Vertices[0], otherNode.Vertices[0]);
							node.Vertices[0].Links.Add(link);
							otherNode.Vertices[0].Links.Add(link);

							nextLinkIndex++;

							continue;
						}
					}

					// Go through all the vertices of this node.
					for (int indexVertex1 = 0; indexVertex1 < node.Vertices.Count; ++indexVertex1)
					{
						// Go through all the vertices of the other node.
						for (int indexVertex2 = 0; indexVertex2 < otherNode.Vertices.Count; ++indexVertex2)
						{
							if (!NavMeshUtility.Raycast(node.Vertices[indexVertex1].NavMeshPosition,
									otherNode.Vertices[indexVertex2].NavMeshPosition, out navMeshHit, pather))
							{
								// There is direct line of sight with between these two vertices.
								if (!IntersectsObstacle(node.Vertices[indexVertex1].Position,
										otherNode.Vertices[indexVertex2].Position, currentObstacles))
								{
									// There is no intersection with obstacles.

									// Create a link between these two vertices and add it to the following data structures:
									// 1. The manager's list of links.
									// 2. The current node's list of links.
									// 3. The other node's list of links.
									PathingNetwork.Link link = GetLink(nextLinkIndex);
									link.Set(node.Vertices[indexVertex1], otherNode.Vertices[indexVertex2]);
									node.Vertices[indexVertex1].Links.Add(link);
									otherNode.Vertices[indexVertex2].Links.Add(link);

									nextLinkIndex++;
								}
							}
						}
					}
				}
			}
		}

		public bool ConstructPath(Mover pather, NavigationPath navigationPath)
		{
			s_openList.Clear();
			s_finalPath.Clear();
			s_reachableVertices.Clear();

			// Add the initial vertex to the open list, since we always start by searching at the initial vertex.
			// We always know for sure that the initial node has a single vertex.
			Vertex initialVertex = s_nodes[0].Vertices[0];
			s_openList.Add(initialVertex);
			s_reachableVertices.Add(initialVertex);
			initialVertex.IsOpen = true;

			// Keep track of the goal vertex. We know since the node has exactly one vertex.
			Vertex goalVertex = s_nodes[s_goalNodeIndex].Vertices[0];

			// Now iterate via A* dijkstra algorithm
			Vertex currentVertex = null;
			while (s_openList.Count > 0)
			{
				Vertex lastVertex = currentVertex;

				// Find the vertex in the open list with the shortest pathing distance.
				int index = 0;
				int minIndex = 0;
				for (int vertexIndex = 0; vertexIndex < s_openList.Count; ++vertexIndex)
				{
					Vertex vertex = s_openList[vertexIndex];
					
					// Because currentVertex still holds the vertex from the last step, an open
					// vertex only wins if it beats that vertex. When none does, the reset below
					// searches the list again without that reference.
					if (currentVertex == null || vertex.PathingDistance < currentVertex.PathingDistance)
					{
						currentVertex = vertex;
						minIndex = index;
					}

					index++;
				}

				if (lastVertex == currentVertex)
				{
					// No open vertex beat the previous one, so search the open list again on its own.
					currentVertex = null;
					continue;
				}

				if (currentVertex == goalVertex)
				{
					// We found the goal vertex, so construct the path by moving to the from vertices.
					ConstructPath(s_finalPath, currentVertex);

					// Finish by initializing the navigation path directly with the vertices.
					navigationPath.InitializeNavigationPathComplete(s_finalPath);

					// Indicate that the path was found successfully.
					return true;
				}

				// Mark inspected vertex as closed, update open list, and set next current vertex.
				s_openList.RemoveAt(minIndex);
				currentVertex.IsOpen = false;
				currentVertex.IsClosed = true;

				// Go through each link of the current vertex.
				for (int linkIndex = 0; linkIndex < currentVertex.Links.Count; ++linkIndex)
				{
					Link link = currentVertex.Links[linkIndex];

					// Determine the vertex on the other end of the link.
					Vertex nextVertex = link.Vertex2;
					if (link.Vertex2 == currentVertex)
					{
						nextVertex = link.Vertex1;
					}

					// Skip vertices that are closed.
					if (nextVertex.IsClosed == false)
					{
						// Determine the pathing distance of close to A* and dijkstra's algorithms respectively.
						// P_f = P_g + link distance.
						float pathingDistance = currentVertex.PathingDistance + link.Distance;
						// IsClosed and IsOpen come from Vertex.Set, so each search depends on the
						// network having just been rebuilt.
						if (!nextVertex.IsOpen || pathingDistance < nextVertex.PathingDistance)
						{
							nextVertex.FromVertex = currentVertex;
							nextVertex.PathingDistance = pathingDistance;

							if (!nextVertex.IsOpen)
							{
								s_openList.Add(nextVertex);
								s_reachableVertices.Add(nextVertex);
								nextVertex.IsOpen = true;
							}
						}
					}
				}
			}

			// We reach here if the goal was not able to be found.
			// First, we check for reachable partial paths to supplement the incomplete path and still
			// reach a place close to the goal without being stuck. An example scenario is when we
			// try to go to a node goal point that is not on the nav mesh. The closest vertex to the
			// goal node is a better vertex to go towards, even though it is technically not as optimal.

			// First, try for a near goal vertex.
			Vertex replacementGoalVertex = goalVertex;
			for (int nodeIndex = 0; nodeIndex < s_goalNodeIndex; ++nodeIndex)
			{
				Node node = s_nodes[nodeIndex];

				// We know it was not a corner index node but a final node in this case.
				if (node.CornerIndex < 0 || node.Vertices.Count != 1)
				{
					continue;
				}

				Vertex vertex = node.Vertices[0];
				if (vertex.IsOpen == false && vertex.IsClosed == false)
				{
					replacementGoalVertex = vertex;
				}
			}

			// Second, try for an available open list vertex that is the closest to the goal.
			Vertex closestVertex = null;
			float closestDistanceSquared = float.MaxValue;
			// If s_reachableVertices holds only the start vertex, the partial path is just that
			// vertex.
			for (int index = 0; index < s_reachableVertices.Count; ++index)
			{
				Vertex vertex = s_reachableVertices[index];

				float distanceSquared = (vertex.Position - replacementGoalVertex.Position).sqrMagnitude;
				if (distanceSquared < closestDistanceSquared)
				{
					closestVertex = vertex;
					closestDistanceSquared = distanceSquared;
				}
			}

			// Finally, create the complete path and return.
			ConstructPath(s_finalPath, closestVertex);

			// Finish by initializing the navigation path directly with the vertices.
			navigationPath.InitializeNavigationPathPartial(s_finalPath, replacementGoalVertex);

			// Indicate that a partial path was found.
			return true;
		}

		/// <summary>
		/// Walks FromVertex back to the start vertex, inserting at the front, so the list runs from
		/// start to end. Recursion depth equals path length.
		/// </summary>
		private void ConstructPath(List<Vertex> finalPath, Vertex currentVertex)
		{
			finalPath.Insert(0, currentVertex);

			// If this is the last vertex in the final path, then there is nothing else to do.
			if (currentVertex == s_nodes[0].Vertices[0])
			{
				return;
			}

			// Process the next vertex.
			ConstructPath(finalPath, currentVertex.FromVertex);
		}

		bool PositionOverlapsObstacle(Vector2 position, Mover pather, List<PathFindingManager.Obstacle> obstacles)
		{
			for (int index = 0; index < obstacles.Count; ++index)
			{
				PathFindingManager.Obstacle obstacle = obstacles[index];
				if ((obstacle.Position - position).sqrMagnitude < obstacle.RadiusSq)
				{
					return true;
				}
			}

			return false;
		}

		bool IntersectsObstacle(Vector2 start, Vector2 goal, List<PathFindingManager.Obstacle> obstacles)
		{
			for (int index = 0; index < obstacles.Count; ++index)
			{
				if (IntersectsObstacle(start, goal, obstacles[index]))
				{
					return true;
				}
			}

			return false;
		}

		bool IntersectsObstacle(Vector2 start, Vector2 goal, PathFindingManager.Obstacle obstacle)
		{
			Vector2 towardsObstacle = obstacle.Position-start;
			Vector2 towardsGoal = goal-start;
			Vector2 towardsObstacleDirection = towardsObstacle;
			Vector2 towardsGoalDirection = towardsGoal;
			towardsObstacleDirection.Normalize();
			towardsGoalDirection.Normalize();
			
			// Both branches reject obstacles too far along or behind the segment before running
			// the perpendicular test. The small tolerance lets a path that only grazes an obstacle
			// count as clear.
			if (Vector2.Dot(towardsGoalDirection, towardsObstacleDirection) > 0f)
			{
				// Obstacle is towards the goal, but obstacle may actually be behind mover.
				if (towardsObstacle.magnitude >= towardsGoal.magnitude + obstacle.ObstacleRadius)
				{
					// Obstacle is behind mover and not in way.
					return false;
				}
			}
			else
			{
				// Obstacle is behind the mover or just runs perpendicular, but the obstacle may intersect before
				// the goal. We need to check in order to handle the case of obstacle and goal being so close
				// that they overlap. This is very common when a sprung mover is stuck to a target.
				
				Vector2 towardsGoalFromObstacle = obstacle.Position-goal;
				if (towardsGoalFromObstacle.magnitude >= towardsGoal.magnitude + obstacle.ObstacleRadius)
				{
					// Obstacle is too far to intersect before goal.
					return false;
				}
			}

			// Determine the point on the path that is closest to this obstacle. The mover must
			// go to this point.
			float scale = Vector2.Dot(towardsGoalDirection, towardsObstacle);
			Vector2 closestPosition = start+towardsGoalDirection*scale;

			if ((obstacle.Position-closestPosition).sqrMagnitude <= obstacle.RadiusSq - 0.001f)
			{
				// Obstacle is intersecting the path from the mover to the goal directly.
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns false and leaves the routes untouched if the nav mesh has no route. A route with
		/// no corners would fail on route[0] below.
		/// </summary>
		public bool AdjustNavMeshPath(Mover pather, NavigationPath navigationPath)
		{
			// Determine a request to find a path which we can then adjust manually for our own usage.
			NavMeshPath navMeshPath = NavMeshUtility.PreallocatedNavMeshPath;
			if ((!pather.NavMeshCalculatePath(pather.transform.position, pather.Goal, navMeshPath)) ||
				(navMeshPath.status == NavMeshPathStatus.PathInvalid))
			{
				return false;
			}

			Vector3[] route = navMeshPath.corners;
			s_adjustedRoute.Clear();
			s_adjustedRouteLink.Clear();

			// Get the off-mesh link info if it exists for each vertice along the original route.
			for (int index = 0; index < route.Length; ++index)
			{
				// The zero placeholders are replaced below. Interior points are moved away from
				// walls, and the ends are moved only when they sit on an edge.
				s_adjustedRoute.Add(Vector3.zero);

				NavMeshInfo.OffMeshLinkInfo info = null;
				// Link info is attached to the corner where a crossing starts, and the last corner
				// never has any.
				if (index < route.Length - 1)
				{
					info = NavMeshInfo.TryGetOffMeshLinkInfo(route[index], route[index + 1]);
				}
				s_adjustedRouteLink.Add(info);
			}

			// First, adjust the middle points of the route away from sides (none at ends, so do those later).
			for (int index = 1; index < route.Length - 1; ++index)
			{
				s_adjustedRoute[index] = AdjustMidpoint(route, index, 0.03f);
			}

			// Now adjust the first and last points to be slightly off of border if they are on hard borders.
			Vector3 firstValidPosition;
			Vector3 lastValidPosition;
			bool changedFirst = IsPositionOnEdgeOfNavMesh(route[0], pather, 0.03f, out firstValidPosition);
			bool changedLast = IsPositionOnEdgeOfNavMesh(route[route.Length-1], pather, 0.03f, out lastValidPosition);
			if (changedFirst == false)
			{
				s_adjustedRoute[0] = route[0];
			}
			if (changedLast == false)
			{
				s_adjustedRoute[route.Length-1] = route[route.Length-1];
			}

			// Second, cut out corners for beginning and end point if first and last points have changed.
			if (changedFirst || changedLast)
			{
				// With three or more corners, each moved end is aimed at from its neighbour. If a
				// wall blocks that line, the neighbour is pulled 0.08 inward, and the end is tried
				// at the corner itself, then shifted 0.03 to each side, before falling back to the
				// raw corner.
				if (route.Length > 2)
				{
					NavMeshHit navMeshHit;

					// The corner needs to be cut out.
					for (int index = 0; index < route.Length; ++index)
					{
						// Check if this point's position was not considered valid when we checked
						// to be sure that it was not on a border.
						if ((index == 0 && changedFirst != false) ||
							(index == route.Length-1 && changedLast != false))
						{
							// If so, we need to move the edge of the path corresponding to this point
							// away from the border, which often involves magnitude of movement
							// greater than the edge offset since it is placed at the center of
							// the mover.

							// Compute where the point should be placed.
							Vector3 desiredPosition = (index != 0) ? lastValidPosition : firstValidPosition;
							int neighborIndex = (index != 0) ? index - 1 : index + 1;
							Vector3 outputRoute = s_adjustedRoute[neighborIndex];
							if (NavMeshUtility.Raycast(outputRoute, desiredPosition, out navMeshHit, pather))
							{
								// Hit a corner. Adjust. Let's move the other end in towards the actual corner border.
								outputRoute = AdjustMidpoint(route, neighborIndex, 0.08f);
								s_adjustedRoute[neighborIndex] = outputRoute;

								// Now determine the direction away from the original route edge toward the border.
								Vector2 towards = (Onyx.Math.ToVector2(outputRoute) -
									Onyx.Math.ToVector2(route[index]));
								Vector2 outside = towards.normalized;
								
								// Put the desired position at a dgionally flush point to the corner.
								Vector3 referencePosition = route[index] +
									Onyx.Math.ToVector3(outside) * 0.08f;

								// Move it left and right by an amount equal to the edge offset. If either side
								// is empty navmesh space, then see if we can use that one if the other one
								// fails.
								Vector2 outsideNormal = new Vector2(outside.y, -outside.x);
								Vector3 leftSide = referencePosition + Onyx.Math.ToVector3(outsideNormal) * 0.03f;
								Vector3 rightSide = referencePosition - Onyx.Math.ToVector3(outsideNormal) * 0.03f;
								if (!NavMeshUtility.Raycast(outputRoute, referencePosition, out navMeshHit, pather))
								{
									// Midpoint Position is fine. The mover may move through the point.
									desiredPosition = referencePosition;
								}
								else if (!NavMeshUtility.Raycast(outputRoute, leftSide, out navMeshHit, pather))
								{
									// Left side is fine. The mover may move through the side.
									desiredPosition = leftSide;
								}
								else if (!NavMeshUtility.Raycast(outputRoute, rightSide, out navMeshHit, pather))
								{
									// Right side is fine. The mover may move through the side.
									desiredPosition = rightSide;
								}
								else
								{
									// There is no point the mover could move through. Still the best to have mover
									// path through at least and move toward the node with no momentum.
									desiredPosition = route[index];
								}
							}

							s_adjustedRoute[index] = desiredPosition;
						}
					}
				}
				else if (changedFirst && changedLast != false)
				{
					NavMeshHit navMeshHit;

					// Check if corners also need to be cut out on the other side.
					if (NavMeshUtility.Raycast(firstValidPosition, lastValidPosition, out navMeshHit, pather))
					{
						Vector3 startValidPosition = route[0];
						Vector3 endValidPosition = route[route.Length-1];

						Vector2 towards = Onyx.Math.ToVector2(endValidPosition) - Onyx.Math.ToVector2(startValidPosition);
						Vector2 outside = towards.normalized;

						firstValidPosition = startValidPosition + Onyx.Math.ToVector3(outside) * 0.08f;
						lastValidPosition = endValidPosition - Onyx.Math.ToVector3(outside) * 0.08f;
					}

					s_adjustedRoute[0] = firstValidPosition;
					s_adjustedRoute[route.Length-1] = lastValidPosition;
				}
				else
				{
					// Else we have only two points along the path. One of the ends of the path
					// needs to path around the corner.
					int first = (changedFirst != false) ? 0 : 1;
					int second = (changedFirst != false) ? 1 : 0;
					Vector3 desiredPosition = (changedFirst != false) ? firstValidPosition : lastValidPosition;
					Vector3 outputRoute = route[second];
					NavMeshHit navMeshHit;
					if (NavMeshUtility.Raycast(outputRoute, desiredPosition, out navMeshHit, pather))
					{
						// Hit a corner. Adjust. Let's move the other end in towards the actual corner border.
						Vector2 towards = (Onyx.Math.ToVector2(outputRoute) - Onyx.Math.ToVector2(route[first]));
						Vector2 outside = towards.normalized;
						desiredPosition = route[first] + Onyx.Math.ToVector3(outside) * 0.08f;
					}
					s_adjustedRoute[first] = desiredPosition;
				}
			}

			// Check for missed collisions and fix them up. Replace with correct position.
			for (int index = 0; index < s_adjustedRoute.Count - 1; ++index)
			{
				if (s_adjustedRouteLink[index] != null)
				{
					continue;
				}

				NavMeshHit hit;
				if (NavMeshUtility.Raycast(s_adjustedRoute[index], s_adjustedRoute[index + 1], out hit, pather))
				{
					bool trim = true;
					Vector3 validPosition = Vector3.zero;

					// Path is bad, try and fix it. See what position the mover is allowed to go to, including the full cross-section of the mover.
					if (NavMeshUtility.GetPositionOnNavMesh(s_adjustedRoute[index], pather, out validPosition))
					{
						// Place at valid position and don't allow movement if bad move still.
						s_adjustedRoute[index] = validPosition;
						if (index > 0)
						{
							if (NavMeshUtility.Raycast(s_adjustedRoute[index - 1], s_adjustedRoute[index], out hit, pather))
							{
								trim = false;
							}
						}
					}
					if (NavMeshUtility.GetPositionOnNavMesh(s_adjustedRoute[index + 1], pather, out validPosition))
					{
						// Place at valid position and don't allow movement if bad move still.
						s_adjustedRoute[index + 1] = validPosition;
					}
					if (NavMeshUtility.Raycast(s_adjustedRoute[index], s_adjustedRoute[index + 1], out hit, pather))
					{
						trim = false;
					}

					// The route is really bad. NavMesh will be updated and breaks the movement.
					// Just keep going and ignore complications.
					if (!trim)
					{
						// When a blocked segment cannot be repaired, the raw nav mesh route is
						// used instead, and false tells the caller the adjusted route was not
						// applied.
						navigationPath.InitializeNavMeshPath(route, s_adjustedRouteLink, navMeshPath.status);
						return false;
					}
				}
			}
	
			// Convert the results into our structures to begin pathfinding.
			navigationPath.InitializeNavMeshPath(s_adjustedRoute, s_adjustedRouteLink, navMeshPath.status);

			return true;
		}

		/// <summary>
		/// Moves corner i by the given distance along the bisector of its two edges, away from
		/// their inside. This pushes it off the wall it turns around. Requires 0 &lt; i &lt;
		/// route.Length - 1.
		/// </summary>
		private Vector3 AdjustMidpoint(Vector3[] route, int i, float adjustmentDistance)
		{
			Vector2 start = Onyx.Math.ToVector2(route[i - 1]);
			Vector2 mid = Onyx.Math.ToVector2(route[i]);
			Vector2 end = Onyx.Math.ToVector2(route[i + 1]);

			Vector2 startDirection = (start - mid).normalized;
			Vector2 endDirection = (end - mid).normalized;
			Vector2 cornerNormal = (startDirection + endDirection).normalized;
			
			return route[i] - Onyx.Math.ToVector3(cornerNormal) * adjustmentDistance;
		}

		/// <summary>
		/// Returns true only when the closest edge is nearer than adjustmentDistance. The output is
		/// then pushed that distance along the edge normal. Otherwise the output is set to the edge
		/// point itself, which callers ignore.
		/// </summary>
		private bool IsPositionOnEdgeOfNavMesh(Vector3 position, Mover pather, float adjustmentDistance, out Vector3 adjustedPosition)
		{
			bool adjusted = false;
			adjustedPosition = position;
			NavMeshHit navMeshHit;
			if (NavMeshUtility.FindClosestEdge(position, out navMeshHit, pather))
			{
				if (Onyx.Math.Subtract2D(navMeshHit.position, position).magnitude < adjustmentDistance)
				{
					// Route is very close to edge, hence cost calculations using Raycast may be innacurate.
					// Slightly adjust start position towards navMeshHit.position where cost calculations
					// are more accurate. Doing this side-steps potential floating-point tolerance issues.
					adjusted = true;
					adjustedPosition = navMeshHit.position + navMeshHit.normal * adjustmentDistance;
				}
				else
				{
					adjustedPosition = navMeshHit.position;
				}
			}

			return adjusted;
		}
	}
}
