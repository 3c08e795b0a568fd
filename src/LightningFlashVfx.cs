/*
 * Drives a light's intensity through a flash: a linear ramp up over the intro time, a hold at the
 * peak, then a linear fade to zero over the exit time. Enabling the object restarts the timer, and
 * Initialize picks a random yaw and a distance-based peak intensity.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightningFlashVfx : MonoBehaviour
{
    [SerializeField] float m_minIntensity;
    [SerializeField] float m_maxIntensity;
    [SerializeField] float m_introTime;
    [SerializeField] float m_peakTime;

    [SerializeField] float m_quickExitTime;

    Light _light;

    float _timer;
    float _intensity;
    float _exitTime;

    void Awake()
    {
        _light = GetComponent<Light>();

        Initialize(0f);
    }

    void OnEnable()
    {
        _light.intensity = 0f;
        _timer = 0f;
    }

    void Update()
    {
        _timer += Time.deltaTime;

        if(_timer < m_introTime)
        {
            // For example, with an intro of 0.1 s and a timer of 0.05 s, the light is at half of
            // the target intensity.
            _light.intensity = Mathf.Lerp(0f, _intensity, _timer / m_introTime);
        } 
        else if(_timer < m_introTime + m_peakTime)
        {
            _light.intensity = _intensity;
        }
        else if(_timer < m_introTime + m_peakTime + _exitTime)
        {
            _light.intensity = Mathf.Lerp(_intensity, 0f, (_timer - m_introTime - m_peakTime) / _exitTime);
        }
        else
        {
            _light.intensity = 0f;
        }
    }

    public void Initialize(float distance)
    {
        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, Random.Range(0, 360), transform.eulerAngles.z);

        // Lerp clamps distance to the 0 to 1 range. A distance of 0 gives the maximum intensity
        // and 1 gives the minimum.
        _intensity = Mathf.Lerp(m_maxIntensity, m_minIntensity, distance);

        _exitTime = m_quickExitTime;
    }
}
