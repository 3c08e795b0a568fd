/*
 * Wraps a Unity NavMeshPath and keeps a per-corner flag telling whether the segment from that
 * corner to the next is an off-mesh link, as judged by NavMeshInfo.IsOffMeshLink. Initialize must
 * run before any other call, and Update must run again whenever the path's corners change so the
 * flags match them.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Game
{
    /// <summary>
    /// 导航meshpath
    /// </summary>
    public class NavMeshPathInfo
    {
        #region Member
        private NavMeshPath m_path;
        private Vector3[] m_corners;
        private bool[] m_cornersLink;
        #endregion

        #region Property
        public NavMeshPath NavMeshPath { get { return m_path; } }
        public Vector3[] corners { get { return m_path.corners; } }
        public bool[] cornersLink { get { return m_cornersLink; } }
        public NavMeshPathStatus status { get { return m_path.status; } }
        #endregion

        #region Constructor
        public NavMeshPathInfo() 
        {             
        }
        #endregion

        #region Public
        public void ClearCorners()
        {
            m_path.ClearCorners();

            Update();
        }

        /// <summary>
        /// The constructor leaves m_path null, so the other methods and properties need this call
        /// first.
        /// </summary>
        public void Initialize()
        {
            m_path = new NavMeshPath();

            Update();
        }
        /// <summary>
        /// For example, three corners give flags [link(0,1), link(1,2), false].
        /// </summary>
        public void Update()
        {
            m_corners = m_path.corners;
            m_cornersLink = new bool[m_corners.Length];

            for (int i = 0; i < m_corners.Length; ++i)
            {
                bool curCornerLink = false;
                // The last corner has no following segment, so its flag stays false.
                if (i < m_corners.Length - 1)
                {
                    curCornerLink = NavMeshInfo.IsOffMeshLink(m_corners[i], m_corners[i + 1]);
                }

                m_cornersLink[i] = curCornerLink;
            }
        }

        /// <summary>
        /// 判断该条路径中是否包含跳点
        /// </summary>
        public bool ContainsOffMeshLink()
        {
            // An empty path has no flags and returns false.
            for (int i = 0; i < m_cornersLink.Length; ++i) 
            {
                if (m_cornersLink[i] == true)
                    return true;
            }

            return false;
        }
        #endregion
    }
}
