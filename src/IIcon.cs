using Game;

/// <summary>
/// Anything shown with an icon.
/// </summary>
public interface IIcon
{
	SpriteKey GetSpriteIcon();
}
