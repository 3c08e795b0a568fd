using Game;
using UnityEngine;

/// <summary>
/// One property of the weather (wind, clouds, colour levels ...): it holds the current setting
/// through a transition that blends it to each new goal, and hands the current setting to the
/// scene's effects in Update.
/// </summary>
public abstract class DynamicWeatherProperty<TSetting, TTransition>
    where TSetting : WeatherPropertySetting<TSetting>, new()
    where TTransition : WeatherPropertyTransition<TSetting>, new()
{
    protected TTransition m_transition = new TTransition();

    protected DynamicWeatherProperty()
    {
        InitializeSettings();
    }

    /// <summary>
    /// The current (blended) setting.
    /// </summary>
    protected TSetting m_settings
    {
        get { return m_transition.CurrentSetting; }
    }

    public TTransition Transition
    {
        get { return m_transition; }
    }

    /// <summary>
    /// Active while the setting is, and for the whole of a transition that turns it on or off.
    /// </summary>
    public bool IsActive
    {
        get { return m_transition.ActivationChanges || m_transition.CurrentSetting.IsActive; }
    }

    public bool IsTransitioning
    {
        get { return m_transition.IsTransitioning; }
    }

    /// <summary>
    /// Blends to the setting over its transition time.
    /// </summary>
    public void SetGoal(TSetting goal)
    {
        m_transition.StartTransition(goal);
    }

    /// <summary>
    /// Advances the transition and hands the result to the effects.
    /// </summary>
    public void UpdateProperty(float deltaTime)
    {
        m_transition.Update(deltaTime);
        Update();
    }

    protected abstract void InitializeSettings();
    public abstract void InitializeEffects(WeatherEffects weatherEffects);
    public abstract void Update();
    protected abstract string GetActiveDebugInfo();
}
