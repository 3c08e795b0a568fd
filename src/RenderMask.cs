/// <summary>
/// The stencil reference bits that mark what a pixel belongs to, so later passes can pick it out:
/// characters and other moving objects, slowing ground, and the level's stream tiles.
/// </summary>
public enum RenderMask
{
    None = 0,
    Dynamics = 1,
    Slog = 2,
    StreamTile = 4,
}
