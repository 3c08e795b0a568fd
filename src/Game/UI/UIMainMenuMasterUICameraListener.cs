/*
 * Watches the UI camera's pixel rect each frame and, whenever it changes, repositions the attached
 * container layout in LateUpdate on each of the next NUM_FRAMES frames.
 */
using UnityEngine;

namespace Game.UI
{
	public class UIMainMenuMasterUICameraListener : MonoBehaviour {
		Rect m_lastRect;
		Camera m_camera;
		UIContainerLayout m_container;

		const int NUM_FRAMES = 2;
		int m_frameCount;

		void Awake()
		{
			m_camera = UICamera.currentCamera;
			m_container = GetComponent<UIContainerLayout>();
		}

		void Update()
		{
			// Retried each frame because the camera may not exist yet when Awake runs.
			if( m_camera == null ) m_camera = UICamera.currentCamera;

			if( m_camera != null )
			{
				Rect newRect = m_camera.pixelRect;

				if( newRect != m_lastRect )
				{
					m_lastRect = newRect;
					m_frameCount = NUM_FRAMES;
				}
			}
		}

		void LateUpdate()
		{
			if( m_frameCount > 0 )
			{
				--m_frameCount;
				m_container.Reposition();
			}
		}
	}
}
