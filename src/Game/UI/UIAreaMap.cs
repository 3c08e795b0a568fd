/*
 * Turns pointer positions on an area map widget into world points on the level's background quad
 * and moves the game camera there. Clicks, right-clicks and drags all call FocusCameraOnPointer,
 * and a double click closes the map window through UIAreaMapManager.
 */
using UnityEngine;

namespace Game.UI
{
    public class UIAreaMap : MonoBehaviour
    {
        public void FocusCameraOnPointer()
        {
            if (InGameUIManager.NGUICamera == null)
            {
                return;
            }
            
            // The mouse goes from screen space to NGUI world space, then into this map's local
            // space, so the result is relative to the map's center.
            Vector3 mouseWorldPos = InGameUIManager.NGUICamera.ScreenToWorldPoint(GameInput.MousePosition);
            Vector3 mouseLocalPos = this.transform.worldToLocalMatrix.MultiplyPoint3x4(mouseWorldPos);

            CameraControl cameraControl = CameraControl.Instance;

            LevelInfo levelInfo = LevelInfo.Instance;
            Vector3 from = levelInfo.m_backgroundQuadOrigin;
            Vector3 fromX = levelInfo.m_backgroundQuadAxisX * levelInfo.m_backgroundQuadWidth;
            Vector3 fromY = levelInfo.m_backgroundQuadAxisY * levelInfo.m_backgroundQuadHeight;

            // Each local coordinate is divided by its fill percentage and shifted by 0.5 to give a
            // fraction across the quad; for example, x 0 gives 0.5, the middle of the width, and x
            // equal to half the fill percentage gives 1.0, the far edge.
            Vector3 mapCameraFocalPoint = from + fromX * (mouseLocalPos.x / UIAreaMapManager.Instance.AreaMapWidthFillPercentage + 0.5f) + fromY * (mouseLocalPos.y / UIAreaMapManager.Instance.AreaMapHeightFillPercentage + 0.5f);

            cameraControl.FocusOnPoint(mapCameraFocalPoint);
            // The camera is updated right away, so the view moves in the same frame as the click.
            cameraControl.UpdateCamera();
        }

        void OnClick()
        {
            FocusCameraOnPointer();
        }

        void OnDoubleClick()
        {
            UIAreaMapManager.Instance.HideWindow();
        }

        void OnRightClick()
        {
            FocusCameraOnPointer();
        }

        void OnDrag(object go)
        {
        }

        /// <summary>
        /// The drag delta is ignored; each drag event refocuses on where the pointer is now.
        /// </summary>
        void OnDrag(GameObject go, Vector2 delta)
        {
            OnClick();
        }

        void Start()
        {
            UIEventListener listener = UIEventListener.Get(this.gameObject);
            // This hooks the two-argument OnDrag overload to the listener, so dragging across the
            // map keeps the camera following the pointer.
            listener.onDrag += OnDrag;
        }
    }
}
