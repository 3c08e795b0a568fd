using UnityEngine;

/// <summary>
/// Blends a weather property from its current setting to a goal over the time the subclass asks
/// for: the start is copied from the current setting, the subclass prepares the blend, and each
/// update hands it the progress from 0 to 1. At the end the current setting takes the goal. A
/// goal equal to the current setting starts nothing.
/// </summary>
public abstract class WeatherPropertyTransition<T>
    where T : WeatherPropertySetting<T>, new()
{
    protected T m_startSetting = new T();
    protected T m_goalSetting = null;
    protected T m_currentSetting = new T();

    private float m_transitionTime = 0.0f;
    private float m_elapsedTime = 0.0f;
    private bool m_isTransitioning = false;
    private bool m_activationChanges = false;

    protected WeatherPropertyTransition() { }

    public T CurrentSetting
    {
        get { return m_currentSetting; }
    }

    public T GoalSetting
    {
        get { return m_goalSetting; }
    }

    public bool IsTransitioning
    {
        get { return m_isTransitioning; }
    }

    /// <summary>
    /// The running transition turns the property on or off (or swaps its kind), so the property
    /// counts as active until it ends.
    /// </summary>
    public bool ActivationChanges
    {
        get { return m_isTransitioning && m_activationChanges; }
    }

    public float TransitionTime
    {
        get { return m_transitionTime; }
    }

    /// <summary>
    /// 0 at the start of the transition, 1 at its end (and when none runs).
    /// </summary>
    public float Progress
    {
        get { return m_isTransitioning && m_transitionTime > 0.0f ? Mathf.Clamp01(m_elapsedTime / m_transitionTime) : 1.0f; }
    }

    /// <summary>
    /// Starts blending from the current setting to the goal.
    /// </summary>
    public void StartTransition(T goal)
    {
        if (goal == null || m_currentSetting.Equals(goal))
        {
            return;
        }

        m_startSetting.CopyFrom(m_currentSetting);
        m_goalSetting = goal;
        m_activationChanges = m_startSetting.IsActive != m_goalSetting.IsActive || DoesActivationChange();
        InitializeTransition();
        m_transitionTime = GetRequiredTransitionTime();
        m_elapsedTime = 0.0f;
        m_isTransitioning = true;

        if (m_transitionTime <= 0.0f)
        {
            FinishTransition();
        }
    }

    /// <summary>
    /// Advances the blend by the time step.
    /// </summary>
    public void Update(float deltaTime)
    {
        if (!m_isTransitioning)
        {
            return;
        }

        m_elapsedTime += deltaTime;
        if (m_elapsedTime >= m_transitionTime)
        {
            FinishTransition();
        }
        else
        {
            UpdateTransition(m_elapsedTime / m_transitionTime);
        }
    }

    private void FinishTransition()
    {
        UpdateTransition(1.0f);
        m_currentSetting.CopyFrom(m_goalSetting);
        m_isTransitioning = false;
    }

    protected abstract void InitializeTransition();
    protected abstract float GetRequiredTransitionTime();
    protected abstract void UpdateTransition(float progress);

    /// <summary>
    /// Whether the transition swaps the kind of the property, beyond turning it on or off.
    /// </summary>
    protected virtual bool DoesActivationChange()
    {
        return false;
    }
}
