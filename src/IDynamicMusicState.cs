/// <summary>
/// A music state the dynamic music managers switch to; copies compare equal to their original.
/// </summary>
public interface IDynamicMusicState
{
    IDynamicMusicState CreateCopy();
}
