/*
 * Stores a serialized graph of zone objects and answers route queries over it using a precomputed
 * shortest-path table. Each Node keeps a zone object reference, a type and a list of directed
 * NodeLinks with travel distances, and m_solvedPathsGraph holds, for each start node index, the
 * predecessor of every other node. The Guid-based queries convert their ids to strings, resolve
 * them to indices in m_graphNodes, and GetNodePath walks the predecessor chain back from the
 * destination. The two draw methods render the nodes of the active scene and their NavMesh routes,
 * and share one static NavMeshPath buffer.
 */
using System.Collections.Generic;
using UnityEngine;
using Game;
using System;
using UnityEngine.AI;
using Onyx;

namespace Game
{
    [System.Serializable]
    public class ZoneGraph
    {
        /// <summary>
        /// Node order matters: an index here is the same index used for the outer and inner lists
        /// of m_solvedPathsGraph.
        /// </summary>
        [UnityEngine.SerializeField]
        private List<Node> m_graphNodes = new List<Node>();

        /// <summary>
        /// A vertex of the graph; its links are directed, so a link from A to B says nothing about
        /// a route from B to A.
        /// </summary>
        [System.Serializable]
        public class Node
        {
            public NodeType NodeType;
            public ZoneManager.ReferencedZoneObject NodeZoneObject;
            /// <summary>
            /// Outgoing edges only; CreateNodeLink keeps at most one link per target node.
            /// </summary>
            public List<NodeLink> LinkedNodes = new List<NodeLink>();

            public static UnityEngine.Color GetGuiPathColor()
            {
                return UnityEngine.Color.green;
            }

            /// <summary>
            /// Turns the area index into a bit mask, e.g. area index 0 gives 1 &lt;&lt; 0 = 1, so
            /// only that single area is searched.
            /// </summary>
            public static int GetPathFindingNavMeshMask()
            {
                //Want to set this up so we can ignore any nav areas but walkable for now.
                return 1 << NavMesh.GetAreaFromName("Walkable");
            }

            /// <summary>
            /// Path length over the NavMesh, not straight-line distance: the lengths of the
            /// segments between consecutive path corners are summed. For corners (0,0,0), (3,0,4),
            /// (3,0,10) this gives 5 + 6 = 11. When CalculatePath fails the result stays 0, so 0
            /// can mean either no path or the same position.
            /// </summary>
            public static float CalculateDistanceBetweenNodes(Node node1, Node node2)
            {
                float rDistance = 0f;
                NavMeshPath path = new NavMeshPath();
                Vector3 source = node1.GetPathDestinationGameObject().transform.position;
                Vector3 target = node2.GetPathDestinationGameObject().transform.position;
                if (UnityEngine.AI.NavMesh.CalculatePath(source, target, Node.GetPathFindingNavMeshMask(), path))
                {
                    // Stops at Length - 1 because each step reads corner i + 1; with fewer than
                    // two corners nothing is added.
                    for (int i = 0; i < path.corners.Length - 1; i++)
                    {
                        rDistance += Vector3.Distance(path.corners[i], path.corners[i + 1]);
                    }
                }

                return rDistance;
            }

            public GameObject GetNodeGameObject()
            {
                return null;
            }

            /// <summary>
            /// Resolves where a party should actually walk to for this node: for a scene transition
            /// the first party interaction point stands in for the node object itself. Any other
            /// node type, or a transition without usable points, falls back to the node object.
            /// </summary>
            public GameObject GetPathDestinationGameObject()
            {
                GameObject pathToGameObject = GetNodeGameObject();

                if (pathToGameObject && NodeType == NodeType.SceneTransition)
                {
                    SceneTransition sceneTransitionComponent = pathToGameObject.GetComponent<SceneTransition>();
                    if (sceneTransitionComponent)
                    {
                        // Only the first interaction point is used, and only when it is non-null;
                        // a null first entry is treated the same as an empty array.
                        if (sceneTransitionComponent.PartyInteractionPoints.Length > 0 && sceneTransitionComponent.PartyInteractionPoints[0] != null)
                        {
                            pathToGameObject = sceneTransitionComponent.PartyInteractionPoints[0].gameObject;
                        }
                        else if(s_buildingSceneGraph)
                        {
                            s_buildErrors.Add("Scene transition without Party Interaction Points found: " + sceneTransitionComponent.gameObject.name);
                        }
                    }
                }
                return pathToGameObject;
            }

            /// <summary>
            /// Matches by reference, not by instance id, so a different Node object describing the
            /// same zone object is not found. Returns the first match or null.
            /// </summary>
            public NodeLink GetNodeLink(Node otherNode)
            {
                for (int i = 0; i < LinkedNodes.Count; ++i)
                {
                    if (LinkedNodes[i].NodeLinkedTo == otherNode)
                    {
                        return LinkedNodes[i];
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns null, not the existing link, when a link to otherNode is already present,
            /// and the existing TravelDistance is left unchanged. Only this node gains the link;
            /// the reverse direction needs its own call.
            /// </summary>
            public NodeLink CreateNodeLink(Node otherNode, float travelDistance)
            {
                NodeLink existing = GetNodeLink(otherNode);
                if (existing != null)
                {
                    return null;
                }
                NodeLink link = new NodeLink();
                link.NodeLinkedTo = otherNode;
                link.TravelDistance = travelDistance;
                LinkedNodes.Add(link);
                return link;
            }

            public Node()
            {}

            /// <summary>
            /// WayPoint and any unlisted value both draw cyan, so a new NodeType shows cyan until
            /// it gets its own case.
            /// </summary>
            public UnityEngine.Color GetGuiDrawColor()
            {
                switch (NodeType)
                {
                    case NodeType.SceneTransition:
                        return UnityEngine.Color.red;
                    case NodeType.StartPoint:
                        return UnityEngine.Color.blue;
                    case NodeType.WayPoint:
                        return UnityEngine.Color.cyan;
                    default:
                        return UnityEngine.Color.cyan;
                }
            }

            /// <summary>
            /// Uses the scene name plus object name when the node object resolves, otherwise a
            /// fixed placeholder text.
            /// </summary>
            public override string ToString()
            {
                GameObject gameObject = GetNodeGameObject();
                if (gameObject)
                {
                    return (gameObject.scene.name + " - " + gameObject.name);
                }

                return "Zone Object - No Matching GameObject Found";
            }
        }

        [System.Serializable]
        public class NodeLink
        {
            /// <summary>
            /// Target of this directed edge.
            /// </summary>
            public Node NodeLinkedTo;
            /// <summary>
            /// Stored cost of the edge, returned as is by GetDistanceBetweenPathObjects.
            /// </summary>
            public float TravelDistance;
        }

        /// <summary>
        /// One row of the solved table for a single start node; shortestPaths is indexed by
        /// destination node index.
        /// </summary>
        [System.Serializable]
        public class ShortPathToNode
        {
            public List<SolvedGraphNode> shortestPaths = new List<SolvedGraphNode>();
        }

        /// <summary>
        /// Entry of the solved table: FromNode is the node reached just before this one on the
        /// shortest route from the row's start node.
        /// </summary>
        [System.Serializable]
        public class SolvedGraphNode
        {
            public SolvedGraphNode()
            {
                FromNode = null;
                // Infinity marks a node not yet reached; FromNode stays null in that case, which
                // GetNodePath cannot walk past.
                MinimumDistance = float.PositiveInfinity;
            }
            public Node FromNode;
            public float MinimumDistance;
        }

        public enum NodeType
        {
            SceneTransition = 0,
            StartPoint,
            WayPoint
        }

        /// <summary>
        /// Indexed as m_solvedPathsGraph[start].shortestPaths[destination], both in m_graphNodes
        /// order; must stay in step with m_graphNodes or GetNodePath reads the wrong predecessors.
        /// </summary>
        [SerializeField]
        private List<ShortPathToNode> m_solvedPathsGraph = new List<ShortPathToNode>();
        /// <summary>
        /// Created lazily and reused by both draw methods, so each CalculatePath call overwrites
        /// the corners of the previous one.
        /// </summary>
        static UnityEngine.AI.NavMeshPath s_debugNaveMeshPath;
        
        /// <summary>
        /// Compares squared straight-line distances, which keeps the ordering of real distances
        /// without a square root. Only nodes on the given map are considered. The first candidate
        /// is accepted through the null check, so the -1 start value is never compared. On a tie
        /// the earlier node in the list wins. With no node on that map the result is Guid.Empty.
        /// </summary>
        public System.Guid GetClosestPathObject(GameData.MapType map, Vector3 position)
        {
            ZoneManager.ReferencedZoneObject nodeObject = null;
            float closetDistance = -1f;
            for (int i = 0; i < m_graphNodes.Count; ++i)
            {
                if (m_graphNodes[i].NodeZoneObject.MapLocation == map)
                {
                    float nextDistance = Vector3.SqrMagnitude(m_graphNodes[i].NodeZoneObject.Position - position);
                    if (nodeObject == null || nextDistance < closetDistance)
                    {
                        nodeObject = m_graphNodes[i].NodeZoneObject;
                        closetDistance = nextDistance;
                    }
                }
            }
            if (nodeObject != null)
            {
                // Parsing throws if the stored id string is not a valid Guid.
                return new System.Guid(nodeObject.InstanceIDGuidString);
            }

            return System.Guid.Empty;
        }

        /// <summary>
        /// Given a starting zone object, returns the next destination game object a party member must reach before reaching this zone object.  
        /// </summary>
        public System.Guid GetNextPathObject(System.Guid instanceIDFrom, System.Guid instanceIDTo)
        {
            // Handled up front because GetNodePath(Guid, Guid) cannot resolve an equal start and
            // end: its else-if leaves the end index at -1.
            if (instanceIDFrom == instanceIDTo)
            {
                return instanceIDTo;
            }

            List<Node> path = GetNodePath(instanceIDFrom, instanceIDTo);

            if (path != null)
            {
                // A non-null path always has at least two entries here, start and end, because the
                // indices differ. Index 1 is the first hop. In the error fallback path [end, end]
                // this is the destination itself.
                return new System.Guid(path[1].NodeZoneObject.InstanceIDGuidString);
            }
            else
            {
                return System.Guid.Empty;
            }
        }

        /// <summary>
        /// Given a starting zone object, returns the travel distance to the next zone object on the path to the destination zone object.  </summary>
        /// <returns>Returns the travel distance of that link.  -1 if path not found.</returns>
        public float GetDistanceBetweenPathObjects(System.Guid instanceIDFrom, System.Guid instanceIDTo)
        {
            if (instanceIDFrom == instanceIDTo)
            {
                return 0;
            }

            List<Node> path = GetNodePath(instanceIDFrom, instanceIDTo);

            if (path != null)
            {
                // Finds the link from the first node to the first hop by id string. In the [end,
                // end] fallback it looks for a link from the destination to itself, which normally
                // yields -1.
                for (int i = 0; i < path[0].LinkedNodes.Count; i++)
                {
                    if (path[0].LinkedNodes[i].NodeLinkedTo.NodeZoneObject.InstanceIDGuidString == path[1].NodeZoneObject.InstanceIDGuidString)
                    {
                        return path[0].LinkedNodes[i].TravelDistance;
                    }
                }
            }

            return -1f;
        }

        /// <summary>
        /// Linear search; the first node with a matching id wins, and MapType.None is returned when
        /// nothing matches.
        /// </summary>
        public GameData.MapType GetMapTypeOfPathObject(string instanceID)
        {
            for (int i = 0; i < m_graphNodes.Count; ++i)
            {
                if (m_graphNodes[i].NodeZoneObject.InstanceIDGuidString == instanceID)
                {
                    return m_graphNodes[i].NodeZoneObject.MapLocation;
                }
            }

            return GameData.MapType.None;
        }

        /// <summary>
        /// Same search as GetMapTypeOfPathObject, returning the cached debug name, or an empty
        /// string when no node matches.
        /// </summary>
        public string GetNameOfPathObject(string instanceID)
        {
            for (int i = 0; i < m_graphNodes.Count; ++i)
            {
                if (m_graphNodes[i].NodeZoneObject.InstanceIDGuidString == instanceID)
                {
                    return m_graphNodes[i].NodeZoneObject.CachedDebugName;
                }
            }

            return string.Empty;
        }

        public List<Node> GetNodePath(System.Guid instanceIDStringStart, System.Guid instanceIDStringEnd)
        {
            // Guid.ToString() gives the lowercase hyphenated form, and the string comparisons
            // below are exact, so stored id strings must use that same form to match.
            string instanceIDStart = instanceIDStringStart.ToString();
            string instanceIDEnd = instanceIDStringEnd.ToString();

            int start = -1;
            int end = -1;
            // A node that matches the start is never tested against the end. When several nodes
            // share an id, the last match sets the index.
            for (int i = 0; i < m_graphNodes.Count; i++)
            {
                if (m_graphNodes[i].NodeZoneObject.InstanceIDGuidString == instanceIDStart)
                {
                    start = i;
                }
                else if (m_graphNodes[i].NodeZoneObject.InstanceIDGuidString == instanceIDEnd)
                {
                    end = i;
                }
            }
            return GetNodePath(start, end);
        }

        /// <summary>
        /// Rebuilds a route from the predecessor table by walking backward from endIndex until
        /// startIndex is reached. Example: start 0, end 3, with predecessors 3 from 2 and 2 from 0:
        /// it adds n3, moves to 2, adds n2, moves to 0, stops, appends n0, and reverses to [n0, n2,
        /// n3]. Returns null when either index is -1.
        /// </summary>
        public List<Node> GetNodePath( int startIndex, int endIndex )
        {
            if (startIndex == -1 || endIndex == -1)
            {
                return null;
            }

            int currentIndex = endIndex;
            List<Node> result = new List<Node>();
            Node startNode = m_graphNodes[startIndex];

            Node destinationNode = m_graphNodes[endIndex];

            // The start node is never added inside the loop; the check after it appends the start.
            while (startIndex != currentIndex)
            {
                try
                {
                    result.Add(destinationNode);
                    // Predecessor of the current node in the start node's row of the table.
                    Node fromNode = m_solvedPathsGraph[startIndex].shortestPaths[currentIndex].FromNode;

                    // A node recorded as its own predecessor would loop forever, so the walk gives
                    // up and returns the destination twice. That keeps callers that read path[0]
                    // and path[1] working.
                    if (fromNode == destinationNode)
                    {
                        //this is bad and should be avoided, but instead of crashing, lets return the end node.  it's better than crashing.
                        UIDebug.LogOnceOnlyWarning("Zone Graph Error: Could not find path from node: " + m_graphNodes[startIndex].NodeZoneObject.CachedDebugName + " to node: " + m_graphNodes[endIndex].NodeZoneObject.CachedDebugName + ". Returning destination node.",
                                                   UIDebug.Department.Design, 10.0f);
                        result.Clear();
                        result.Add(m_graphNodes[endIndex]);
                        result.Add(m_graphNodes[endIndex]);
                        return result;
                    }

                    destinationNode = fromNode;

                    // The predecessor's index is found by id string rather than by reference. If
                    // no id matches, currentIndex keeps its old value and the next lookup repeats
                    // the same predecessor.
                    for (int i = 0; i < m_graphNodes.Count; i++)
                    {
                        if (m_graphNodes[i].NodeZoneObject.InstanceIDGuidString == destinationNode.NodeZoneObject.InstanceIDGuidString)
                        {
                            currentIndex = i;
                            break;
                        }
                    }
                }
                catch (Exception e) 
                {
                    UnityEngine.Debug.Log(e);
                    break;
                }
            }

            // Needed because the loop exits on reaching startIndex before adding that node.
            if (!result.Contains(startNode))
            {
                result.Add(startNode);
            }

            // Nodes were collected end-first; reversing puts the start at index 0 and the
            // destination last.
            result.Reverse();
            return result;
        }
        
        public System.Collections.IEnumerator CalculateZoneGraph(GameData.ZoneGameData zoneData, List<ZoneManager.ReferencedZoneObject> ReferencedZoneObjects)
        {
            yield break;
        }

        private Node CreateNode(GameObject nodeSource)
        {
            Node newNode = new Node();
            newNode.NodeZoneObject = new ZoneManager.ReferencedZoneObject();
            newNode.NodeZoneObject.InstanceIDGuidString = nodeSource.GetComponent<InstanceID>().GetUniqueIDString();

            newNode.NodeZoneObject.MapLocation = RootObjectContainer.GetParentRootObjectContainer(nodeSource).GetRootMapType();
            newNode.NodeZoneObject.CachedDebugName = nodeSource.gameObject.name;
            newNode.NodeZoneObject.Position = nodeSource.transform.position;

            if (nodeSource.GetComponent<SceneTransition>())
            {
                newNode.NodeType = NodeType.SceneTransition;
            }
            else if(nodeSource.GetComponent<StartPoint>())
            {
                newNode.NodeType = NodeType.StartPoint;
            }
            else
            {
                newNode.NodeType = NodeType.WayPoint;
            }

            m_graphNodes.Add(newNode);

            return newNode;
        }

        static bool s_buildingSceneGraph = false;
        static List<string> s_buildErrors = new List<string>();

        private Node GetNode(GameObject nodeSource)
        {
            for (int i = 0; i < m_graphNodes.Count; i++)
            {
                if (m_graphNodes[i].NodeZoneObject.InstanceIDGuidString == nodeSource.GetComponent<InstanceID>().GetUniqueIDString())
                {
                    return m_graphNodes[i];
                }
            }

            return CreateNode(nodeSource);
        }

        /// <summary>
        /// Draws a circle per node on the active local scene's map and, for non-transition nodes,
        /// the NavMesh route of each outgoing link. Nodes whose destination object does not resolve
        /// are logged and skipped.
        /// </summary>
        public void DrawInGameDebug()
        {
            if (s_debugNaveMeshPath == null)
            {
                s_debugNaveMeshPath = new NavMeshPath();
            }
            GameData.MapType activeScene = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.LocalScene).GetRootMapType();
            for (int i = 0; i < m_graphNodes.Count; ++i)
            {
                Node currentNode = m_graphNodes[i];
                // Nodes on other maps are skipped, so only the loaded scene's part of the graph is
                // drawn.
                if (currentNode.NodeZoneObject.MapLocation != activeScene)
                {
                    continue;
                }
                GameObject sourceNode = currentNode.GetPathDestinationGameObject();
                if (!sourceNode)
                {
                    Debug.LogError("No Matching Game Object found for Zone Object: " + currentNode.NodeZoneObject.CachedDebugName + " in scene: " +
                                currentNode.NodeZoneObject.MapLocation.ToString() + " with Guid: " + currentNode.NodeZoneObject.InstanceIDGuidString);
                    continue;
                }
                GUIHelper.DrawCircle(sourceNode.transform.position, 1f, currentNode.GetGuiDrawColor());

                // Scene transition nodes get their circle only; their outgoing links are not
                // drawn.
                if (currentNode.NodeType != NodeType.SceneTransition)
                {
                    for (int j = 0; j < currentNode.LinkedNodes.Count; ++j)
                    {

                        //Attempt to map our path using the NavMesh.
                        if (NavMesh.CalculatePath(sourceNode.transform.position, 
                                                  currentNode.LinkedNodes[j].NodeLinkedTo.GetPathDestinationGameObject().transform.position,
                                                  Node.GetPathFindingNavMeshMask(),
                                                  s_debugNaveMeshPath))
                        {
                            // The first segment runs from the node to the first corner. The loop
                            // below then draws corners 1..Length-2, and the arrow marks the last
                            // segment. With 4 corners that is source to c0, c1 to c0, c2 to c1,
                            // then an arrow c2 to c3.
                            GUIHelper.DrawLine(sourceNode.transform.position, s_debugNaveMeshPath.corners[0], Node.GetGuiPathColor());

                            for (int k = 1; k < s_debugNaveMeshPath.corners.Length - 1; k++)
                            {
                                GUIHelper.DrawLine(s_debugNaveMeshPath.corners[k], s_debugNaveMeshPath.corners[k - 1], Node.GetGuiPathColor());
                            }
                            GUIHelper.DrawArrow(s_debugNaveMeshPath.corners[s_debugNaveMeshPath.corners.Length - 2], s_debugNaveMeshPath.corners[s_debugNaveMeshPath.corners.Length - 1], Node.GetGuiPathColor());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gizmo version of DrawInGameDebug. It also labels every linked target with its name in
        /// that target's type color.
        /// </summary>
        public void DrawEditorDebug()
        {
            // Nothing is drawn while the scene graph is being built.
            if (s_buildingSceneGraph)
            {
                return;
            }

            if (s_debugNaveMeshPath == null)
            {
                s_debugNaveMeshPath = new NavMeshPath();
            }
            // The original gizmo color is restored in the finally block, so a throw during drawing
            // does not leave later gizmos tinted.
            Color origColor = Gizmos.color;
            try
            {
                GameData.MapType activeScene = RootObjectContainer.GetRootObjectContainer(RootObjectContainer.ContainerType.LocalScene).GetRootMapType();
                for (int i = 0; i < m_graphNodes.Count; ++i)
                {
                    Node currentNode = m_graphNodes[i];
                    if (currentNode.NodeZoneObject.MapLocation != activeScene)
                    {
                        continue;
                    }
                    GameObject sourceNode = currentNode.GetPathDestinationGameObject();
                    if (!sourceNode)
                    {
                        Debug.LogError("No Matching Game Object found for Zone Object: " + currentNode.NodeZoneObject.CachedDebugName + " in scene: " +
                                    currentNode.NodeZoneObject.MapLocation.ToString() + " with Guid: " + currentNode.NodeZoneObject.InstanceIDGuidString);
                        continue;
                    }

                    Gizmos.color = currentNode.GetGuiDrawColor();
                    GameObject visNode = currentNode.GetNodeGameObject();
                    // The circle is placed on the node object itself, while routes start from the
                    // path destination object, which differs for scene transitions.
                    if (visNode)
                    {
                        GUIHelper.GizmoDrawCircle(visNode.transform.position, 1f);
                    }

                    if (currentNode.NodeType != NodeType.SceneTransition)
                    {
                        for (int j = 0; j < currentNode.LinkedNodes.Count; ++j)
                        {
                            // Links whose target has no destination object are skipped before
                            // CalculatePath reads its transform.
                            GameObject sceneTransitionDestination = currentNode.LinkedNodes[j].NodeLinkedTo.GetPathDestinationGameObject();
                            if (!sceneTransitionDestination)
                            {
                                continue;
                            }
                            Gizmos.color = Node.GetGuiPathColor();
                            if (NavMesh.CalculatePath(sourceNode.transform.position,
                                                    currentNode.LinkedNodes[j].NodeLinkedTo.GetPathDestinationGameObject().transform.position,
                                                    Node.GetPathFindingNavMeshMask(),
                                                    s_debugNaveMeshPath))
                            {
                                Gizmos.DrawLine(sourceNode.transform.position, s_debugNaveMeshPath.corners[0]);

                                for (int k = 1; k < s_debugNaveMeshPath.corners.Length - 1; k++)
                                {
                                    Gizmos.DrawLine(s_debugNaveMeshPath.corners[k], s_debugNaveMeshPath.corners[k - 1]);
                                }
                                // Same corner walk as the in-game version, ending with a plain
                                // line instead of an arrow.
                                Gizmos.DrawLine(s_debugNaveMeshPath.corners[s_debugNaveMeshPath.corners.Length - 2], s_debugNaveMeshPath.corners[s_debugNaveMeshPath.corners.Length - 1]);
                            }

                            //draw the destination name of everything painted
                            GameObject linkedVisNode = currentNode.LinkedNodes[j].NodeLinkedTo.GetNodeGameObject();
                            // The label is drawn even when no NavMesh route was found, so
                            // unreachable links still show their target name.
                            if (linkedVisNode)
                            {
                                Gizmos.color = currentNode.LinkedNodes[j].NodeLinkedTo.GetGuiDrawColor();
                                GUIHelper.GizmoDrawTextShadowed(linkedVisNode.transform.position, linkedVisNode.name, UnityEngine.Color.black);
                            }
                        }
                    }
                } 
            }
            finally
            {
                Gizmos.color = origColor;
            }
        }
    }
}
