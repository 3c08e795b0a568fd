/*
 * Builds a small graph over the scene's active doors to find whether reaching a destination
 * requires passing through a door first. ConstructPathingNetwork fills a node pool with the
 * mover's position, one node per active door and the goal. It links each ordered pair of nodes
 * that the nav mesh joins with a complete path. ConstructPath then runs a lowest-cost search from
 * the start node over those links and reports the first door on the cheapest route. Initialize
 * must run once before construction, and construction must precede each search because it resets
 * the nodes' search state.
 */
using System.Collections.Generic;
using UnityEngine;
using Onyx;

namespace Game
{
    public class PathingDoorNetwork
    {
        /// <summary>
        /// Initial pool size for start plus doors plus goal; the pool grows during construction
        /// when more active doors exist.
        /// </summary>
        private const int MaxNodes = 20;

        private Node[] m_nodes;
        private int m_goalNodeIndex;
        private List<Node> m_openList = new List<Node>();
        private List<Node> m_closedList = new List<Node>();
        private List<Node> m_finalPath = new List<Node>();
        private List<Door> m_doorList = new List<Door>();

        /// <summary>
        /// One directed edge. m_distance is the straight-line distance between the two nodes'
        /// positions, not the length of the nav mesh path.
        /// </summary>
        class PathLink
        {
            public Node
                m_linkedNode;
            public float
                m_distance;

            public PathLink()
            {
            }

            public void Clear()
            {
                m_linkedNode = null;
                m_distance = 0.0f;
            }
        }

        /// <summary>
        /// A graph vertex reused across builds. Interaction points are where the mover stands, and
        /// a zero second point means the node has only one.
        /// </summary>
        class Node
        {
            public bool
                m_valid;
            /// <summary>
            /// Used for link costs and for the returned route points; for door nodes this is the
            /// door's transform position.
            /// </summary>
            public Vector3
                m_position = Vector3.zero;
            public Vector3
                m_interactionPoint1 = Vector3.zero;
            public Vector3
                m_interactionPoint2 = Vector3.zero;
            public bool
                m_open;
            public bool
                m_closed;
            public bool
                m_interactionObject;
            /// <summary>
            /// Lowest known cost from the start during a search; stays zero for the start node.
            /// </summary>
            public float
                m_pathingDistance;
            /// <summary>
            /// Predecessor on the best route, followed back to node 0 to rebuild the path.
            /// </summary>
            public Node
                m_fromNode;
            public List<PathLink>
                m_pathLinks = new List<PathLink>();
            public Door
                m_door;

            public string
                m_debugName = string.Empty;

            public Node()
            {
            }

            public void Clear()
            {
                m_valid = false;
                m_open = false;
                m_closed = false;
                m_position = Vector3.zero;
                m_interactionPoint1 = Vector3.zero;
                m_interactionPoint2 = Vector3.zero;
                m_pathingDistance = 0.0f;
                m_pathLinks.Clear();
                m_fromNode = null;
                m_door = null;
                m_debugName = string.Empty;
            }
        }

        public PathingDoorNetwork()
        {
        }

        /// <summary>
        /// Creates the pool of 20 reusable nodes. ConstructPathingNetwork uses m_nodes directly, so
        /// this must run first.
        /// </summary>
        public void Initialize()
        {
            m_nodes = new Node[MaxNodes];

            for(int i = 0; i < m_nodes.Length; i++)
            {
                m_nodes[i] = new Node();
            }
        }

        public void ConstructPathingNetwork(Mover mover, Vector3 destination)
        {
            int nodeCount = 0;

            // Clear all the nodes.
            for(int i = 0; i < m_nodes.Length; i++)
            {
                m_nodes[i].Clear();
            }

            CollectDoors();

            // Start plus goal plus every active door: with 25 doors the pool grows from 20 to 27.
            // New slots get fresh nodes, and the existing ones stay cleared.
            int requiredNodes = m_doorList.Count + 2;
            if(m_nodes.Length < requiredNodes)
            {
                int oldLength = m_nodes.Length;
                System.Array.Resize(ref m_nodes, requiredNodes);
                for(int i = oldLength; i < m_nodes.Length; i++)
                {
                    m_nodes[i] = new Node();
                }
            }

            // 1 node for the starting position.
            Node startNode = m_nodes[0];
            // Node 0 is always the start, and both the search and the path rebuild rely on that
            // index.
            startNode.m_valid = true;
            startNode.m_position = mover.transform.position;
            startNode.m_interactionPoint1 = mover.transform.position;
            startNode.m_debugName = mover.name;
            nodeCount++;

            // Add a node for each object that can be interacted with.
            for(int i = 0; i < m_doorList.Count; i++)
            {
                // Activity is checked again here, so only active doors take pool slots and
                // nodeCount stays within the pool.
                Door door = m_doorList[i];

                // Skip any objects that aren't active.
                if(!door.gameObject.activeInHierarchy)
                {
                    continue;
                }

                Node objectNode = m_nodes[nodeCount];
                objectNode.m_valid = true;
                objectNode.m_position = door.transform.position;
                objectNode.m_interactionPoint1 = door.GetSafePointFront();
                objectNode.m_interactionPoint2 = door.GetSafePointBack();
                objectNode.m_interactionObject = true;
                objectNode.m_door = door;
                objectNode.m_debugName = door.name;
                nodeCount++;
            }

            // 1 node for the destination.
            Node goalNode = m_nodes[nodeCount];
            // The goal takes the slot after the last door, so its index depends on the door count
            // and is stored for the search.
            goalNode.m_valid = true;
            goalNode.m_position = destination;
            goalNode.m_interactionPoint1 = destination;
            goalNode.m_debugName = "goal";
            m_goalNodeIndex = nodeCount;
            nodeCount++;

            // Each ordered pair is tested separately, so a link from A to B does not imply one
            // from B to A. With 12 nodes that makes 132 tests of up to four nav mesh queries each.
            for(int i = 0; i < nodeCount; i++)
            {
                Node node1 = m_nodes[i];

                for(int j = 0; j < nodeCount; j++)
                {
                    Node node2 = m_nodes[j];

                    if(node1 == node2)
                    {
                        continue;
                    }

                    if(CanPathToNode(mover, node1, node2))
                    {
                        PathLink link = new PathLink();
                        link.m_linkedNode = node2;
                        link.m_distance = (node2.m_position - node1.m_position).magnitude;
                        node1.m_pathLinks.Add(link);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when a route to the goal exists and its second node is a door. A
        /// direct route to the goal, or no route at all, returns false with firstDoor left null.
        /// Route positions from start through goal are appended to finalPath, which is not cleared
        /// here.
        /// </summary>
        public bool ConstructPath(Mover mover, List<Vector3> finalPath, out Door firstDoor)
        {
            firstDoor = null;
            m_openList.Clear();
            m_closedList.Clear();
            m_finalPath.Clear();

            Node startNode = m_nodes[0];
            m_openList.Add(startNode);
            startNode.m_open = true;

            Node goalNode = m_nodes[m_goalNodeIndex];
            Node bestNode = null;

            // Expands the open node with the lowest accumulated distance, as in Dijkstra's
            // algorithm with no heuristic.
            while(m_openList.Count > 0)
            {
                Node prevBestNode = bestNode;
                int bestIndex = 0;
                int nodeIndex = 0;

                for(int i = 0; i < m_openList.Count; i++)
                {
                    Node node = m_openList[i];

                    if(bestNode == null || node.m_pathingDistance < bestNode.m_pathingDistance)
                    {
                        bestNode = node;
                        bestIndex = nodeIndex;
                    }

                    nodeIndex++;
                }

                // Same node as last loop.
                if(prevBestNode == bestNode)
                {
                    // Scan the open list again from scratch.
                    bestNode = null;
                    continue;
                }

                if(bestNode == goalNode)
                {
                    ConstructPath(m_finalPath, bestNode);

                    for(int i = 0; i < m_finalPath.Count; i++)
                    {
                        finalPath.Add(m_finalPath[i].m_position);
                    }

                    // The route holds at least the start and the goal, so index 1 exists and is
                    // the first step after the start.
                    firstDoor = m_finalPath[1].m_door;

                    return firstDoor != null;
                }

                // An expanded node is closed and is never reopened.
                m_openList.RemoveAt(bestIndex);
                m_closedList.Add(bestNode);
                bestNode.m_open = false;
                bestNode.m_closed = true;

                for(int i = 0; i < bestNode.m_pathLinks.Count; i++)
                {
                    PathLink link = bestNode.m_pathLinks[i];
                    Node linkedNode = link.m_linkedNode;

                    if(linkedNode.m_closed)
                    {
                        continue;
                    }

                    float distance = bestNode.m_pathingDistance + link.m_distance;

                    // A neighbor's cost drops only when this link gives a cheaper route, and the
                    // expanded node becomes its predecessor.
                    if(!linkedNode.m_open || distance < linkedNode.m_pathingDistance)
                    {
                        linkedNode.m_pathingDistance = distance;
                        linkedNode.m_fromNode = bestNode;

                        if(!linkedNode.m_open)
                        {
                            m_openList.Add(linkedNode);
                            linkedNode.m_open = true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Recursively prepends nodes from the goal back along m_fromNode until node 0. For
        /// example, start to door A to goal yields [start, A, goal].
        /// </summary>
        private void ConstructPath(List<Node> finalPath, Node currentNode)
        {
            finalPath.Insert(0, currentNode);

            if(currentNode == m_nodes[0])
            {
                return;
            }

            ConstructPath(finalPath, currentNode.m_fromNode);
        }

        /// <summary>
        /// Tries up to four pairings of the two nodes' interaction points, skipping zero second
        /// points, and accepts the first complete nav mesh path; partial paths do not count. One
        /// preallocated NavMeshPath is reused, so no result is kept between calls.
        /// </summary>
        private bool CanPathToNode(Mover mover, Node node1, Node node2)
        {
            UnityEngine.AI.NavMeshPath path = NavMeshUtility.PreallocatedNavMeshPath;

            if(mover.NavMeshCalculatePath(node1.m_interactionPoint1, node2.m_interactionPoint1, path) && 
                path.status != UnityEngine.AI.NavMeshPathStatus.PathPartial)
            {
                return true;
            }

            if(node2.m_interactionPoint2 != Vector3.zero &&
                mover.NavMeshCalculatePath(node1.m_interactionPoint1, node2.m_interactionPoint2, path) &&
                path.status != UnityEngine.AI.NavMeshPathStatus.PathPartial)
            {
                return true;
            }

            if(node1.m_interactionPoint2 != Vector3.zero)
            {
                if(mover.NavMeshCalculatePath(node1.m_interactionPoint2, node2.m_interactionPoint1, path) &&
                    path.status != UnityEngine.AI.NavMeshPathStatus.PathPartial)
                {
                    return true;
                }

                if(node2.m_interactionPoint2 != Vector3.zero &&
                    mover.NavMeshCalculatePath(node1.m_interactionPoint2, node2.m_interactionPoint2, path) &&
                    path.status != UnityEngine.AI.NavMeshPathStatus.PathPartial)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the active doors from the global Door list into m_doorList, replacing its
        /// previous contents.
        /// </summary>
        private void CollectDoors()
        {
            m_doorList.Clear();

            for(int i = 0; i < Door.DoorList.Count; i++)
            {
                Door door = Door.DoorList[i];

                if(!door.gameObject.activeInHierarchy)
                {
                    continue;
                }

                m_doorList.Add(door);
            }
        }
    }
}
