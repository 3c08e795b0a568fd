/*
 * Holds the result of one path query as two corner lists, the raw nav mesh corners and the final
 * navigation corners, each paired with a parallel list of flags marking link corners.
 * InitializeNavMeshPath fills the raw list; one of the three InitializeNavigationPath methods then
 * fills the navigation list and sets Status, either from pathing-network vertices or by copying
 * the raw corners. Every Initialize method appends rather than replaces, so Clear must run before
 * an instance is reused.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;

namespace Game
{
    public class NavigationPath
    {
        private List<Vector3> m_navMeshCorners = new List<Vector3>();
        private List<bool> m_navMeshCornersLink = new List<bool>();

        private List<Vector3> m_navigationCorners = new List<Vector3>();
        private List<bool> m_navigationCornersLink = new List<bool>();

        private NavMeshPathStatus m_navigationPathStatus;
        private Vector2 m_closestUnreachablePosition;
        private float m_closestPossibleDistance;

        /// <summary>
        /// Calling Clear here starts every new path with Status PathInvalid and empty lists.
        /// </summary>
        public NavigationPath()
        {
            Clear();
        }       

        public NavMeshPathStatus Status
        {
            get { return m_navigationPathStatus; }
        }

        public Vector2 ClosestUnreachablePosition
        {
            get { return m_closestUnreachablePosition; }
        }

        public float ClosestPossibleDistance
        {
            get { return m_closestPossibleDistance; }
        }

        public void Clear()
        {            
            m_navMeshCorners.Clear();
            m_navMeshCornersLink.Clear();

            m_navigationCorners.Clear();
            m_navigationCornersLink.Clear();

            m_navigationPathStatus = NavMeshPathStatus.PathInvalid;
            m_closestPossibleDistance = 0f;
            // Vector3.zero converts implicitly to the Vector2 field.
            m_closestUnreachablePosition = Vector3.zero;
        }

        public void InitializeNavMeshPath(IEnumerable<Vector3> corners, IEnumerable<NavMeshInfo.OffMeshLinkInfo> cornersLink, NavMeshPathStatus status)
        {
            m_navMeshCorners.AddRange(corners);

            foreach (var link in cornersLink)
            {
                // Only whether each link entry is non-null is kept, giving one flag per entry in
                // cornersLink.
                m_navMeshCornersLink.Add(link != null);
            }
        }

        public void InitializeNavigationPathComplete(List<PathingNetwork.Vertex> corners)
        {
            for (int i=0; i < corners.Count; ++i)
            {
                m_navigationCorners.Add(corners[i].NavMeshPosition);
                m_navigationCornersLink.Add(corners[i].IsNavMeshLink);
            }

            m_navigationPathStatus = NavMeshPathStatus.PathComplete;
        }
        
        public void InitializeNavigationPathPartial(List<PathingNetwork.Vertex> corners, PathingNetwork.Vertex closestUnreachableVertex)
        {
            int i;
            for (i = 0; i < corners.Count; ++i)
            {
                m_navigationCorners.Add(corners[i].NavMeshPosition);
                m_navigationCornersLink.Add(corners[i].IsNavMeshLink);
            }

			// Mark location we reached as position.
			m_closestUnreachablePosition = closestUnreachableVertex.Position;

            // Get path distance calculation from last path point to the closestUnreachablePosition.
            Vector2 lastVector = corners[corners.Count - 1].Position;

            // Straight-line gap between the last reached vertex and the unreachable one, using
            // their 2D Position rather than NavMeshPosition; for example (0,0) to (3,4) gives 5.
            // corners must hold at least one vertex, or reading the last one throws.
            m_closestPossibleDistance = (lastVector - closestUnreachableVertex.Position).magnitude;

			m_navigationPathStatus = NavMeshPathStatus.PathPartial;
        }

        public void InitializeNavigationPathClear()
        {
            // Copies the raw corners and link flags as they are, so both navigation lists stay
            // index-aligned, and reports the path as complete.
            m_navigationCorners.AddRange(m_navMeshCorners);
            m_navigationCornersLink.AddRange(m_navMeshCornersLink);

            m_navigationPathStatus = NavMeshPathStatus.PathComplete;
        }

        public void DrawDebug()
        {            
            // Starting at 1 draws one arrow per consecutive pair of corners, so fewer than two
            // corners draw nothing.
            for (int i = 1; i < m_navigationCorners.Count; ++i)
            {
                GUIHelper.DrawArrow(m_navigationCorners[i - 1], m_navigationCorners[i], Color.white);
            }
        }
    }
}
