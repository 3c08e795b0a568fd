/*
 * A singleton component that holds the world map render settings asset and lazily caches the
 * camera-control component on the same object. When it wakes, it switches the camera on that
 * object to orthographic transparency sorting.
 */
using UnityEngine;
using Onyx;

namespace Game
{
    /// <summary>
    /// This object holds the render settings for the world map and configures the world map camera.
    /// </summary>
    public class WorldMapRender : SingletonBehavior<WorldMapRender>
    {
        [Tooltip("Reference to a ScriptableObject containing render settings for landmasses.")]
        public WorldMapRenderSettings RenderSettings;

        CameraControl m_cameraControl;
        public CameraControl CameraControl
        {
            get
            {
                // The lookup result is cached after the first access. If the component is absent,
                // the field stays null and GetComponent runs again on every access.
                if (m_cameraControl == null)
                {
                    m_cameraControl = GetComponent<CameraControl>();
                }
                return m_cameraControl;
            }
        }

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            Camera camera = GetComponent<Camera>();
            camera.transparencySortMode = TransparencySortMode.Orthographic;
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
        }
    }
}
