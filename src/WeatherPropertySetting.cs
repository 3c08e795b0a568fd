/// <summary>
/// Base for the weather settings: the object Equals casts to T and defers to the typed Equals,
/// giving false for null or any other type, while GetHashCode keeps the default reference-based
/// hash.
/// </summary>
public abstract class WeatherPropertySetting<T>
    where T : class
{
    public abstract bool IsActive
    {
        get;
    }

    public abstract void CopyFrom(T toCopy);
    protected abstract bool Equals(T other);

    protected WeatherPropertySetting() { }

    public override bool Equals(object obj)
    {
        T other = obj as T;
        if (other == null)
        {
            return false;
        }
        return Equals(other);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
