using UnityEngine;

/// <summary>
/// A background layer that moves with the camera by its parallax factors: a factor of 0 keeps it
/// in place in the world, 1 keeps it fixed on screen. The camera's ground point is given split
/// along the camera's flattened right and up axes.
/// </summary>
public class ParallaxLayer : MonoBehaviour
{
    public bool StartVisible = true;

    [Range(0.0f, 1.0f)]
    public float HorizontalFactor = 0.5f;
    [Range(0.0f, 1.0f)]
    public float VerticalFactor = 0.5f;

    private Vector3 m_basePosition;
    private bool m_hasBasePosition = false;

    public void UpdatePosition(Vector3 cameraPositionX, Vector3 cameraPositionY)
    {
        if (!m_hasBasePosition)
        {
            m_basePosition = transform.localPosition;
            m_hasBasePosition = true;
        }
        transform.localPosition = m_basePosition + cameraPositionX * HorizontalFactor + cameraPositionY * VerticalFactor;
    }
}
