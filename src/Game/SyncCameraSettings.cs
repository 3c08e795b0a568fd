/*
 * Base for components that keep a group of child cameras in step, where subclasses supply zoom
 * reading and setting and may override whole-level focus and a position offset; RefreshCameras
 * rebuilds the shared camera list that they work on.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public abstract class SyncCameraSettings : MonoBehaviour
    {
        protected List<Camera> m_syncCameras = new List<Camera>();

        public abstract void SetZoomLevelDelta(float zoomLevelDelta);
        public abstract float GetZoomLevel();
        public abstract void SetZoomLevel(float zoomLevel, bool force);

        public virtual void FocusOnEntireLevel() { }
        public virtual Vector3 GetPositionOffset() { return Vector3.zero; }

        public void RefreshCameras()
        {
            // The true argument includes inactive children, so disabled cameras are still
            // collected; the list is cleared and rebuilt on each call, with cameras named
            // DynamicShadowBuffer or UICamera left out.
            Camera[] cameras = gameObject.GetComponentsInChildren<Camera>(true);
            m_syncCameras.Clear();
            foreach (Camera camera in cameras)
            {
                if (camera.name != "DynamicShadowBuffer" && camera.name != "UICamera")
                {
                    m_syncCameras.Add(camera);
                }
            }
        }
    }
}
