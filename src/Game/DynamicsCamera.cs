/*
 * Keeps one DynamicsCamera bound to the camera on the object named MainPass under the main camera
 * and flips single layers in its culling mask. ToggleVisibleCameraLayer finds or creates that
 * instance on demand, then toggles the layer and reports whether it is now visible.
 */
using UnityEngine;

namespace Game
{
    public class DynamicsCamera : MonoBehaviour
    {
        const string DYNAMIC_CAMERA_OBJECT_NAME = "MainPass";

        static DynamicsCamera s_instance = null;

        Camera m_dynamicsCamera;

        void Awake()
        {
            // A second instance removes itself, so only the first stays registered.
            if (s_instance != null && s_instance != this)
            {
				ResourceManager.DestroyComponent(this);
                return;
            }

            m_dynamicsCamera = GetComponent<Camera>();
            // Registered only when a Camera is present, since ToggleVisibleLayer works on it.
            if (m_dynamicsCamera != null)
            {
                s_instance = this;
            }
        }

        public static bool ToggleVisibleCameraLayer(int layerMaskBitShift)
        {
            if (!s_instance)
            {
                FindDynamicsCamera();
            }

            return s_instance != null && s_instance.ToggleVisibleLayer(layerMaskBitShift);
        }

        public static void FindDynamicsCamera()
        {
            if (s_instance != null)
            {
                //  Nothing to do.
                return;
            }

            Camera mainCamera = Camera.main;
            // Searches inactive children too, and stops at the first object with the matching
            // name.
            Camera[] cameras = mainCamera.gameObject.GetComponentsInChildren<Camera>(true);
            for (int i = 0; i < cameras.Length; ++i)
            {
                if (cameras[i].gameObject.name == DYNAMIC_CAMERA_OBJECT_NAME)
                {
                    s_instance = cameras[i].gameObject.AddComponent<DynamicsCamera>();
                    break;
                }
            }
        }

        bool ToggleVisibleLayer(int layerMaskBitShift)
        {
            int layerMask = m_dynamicsCamera.cullingMask;
            // For shift 5 the bit is 32; XOR flips it, and the result is true when that layer is
            // now rendered.
            int bitMask = 1 << layerMaskBitShift;
            layerMask ^= bitMask;
            m_dynamicsCamera.cullingMask = layerMask;

            return (layerMask & bitMask) != 0;
        }
    }
}
