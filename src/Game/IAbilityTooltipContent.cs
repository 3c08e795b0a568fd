using UnityEngine;

namespace Game
{
	/// <summary>
	/// Whatever can fill an ability-style tooltip: a name, an icon and its text.
	/// </summary>
	public interface IAbilityTooltipContent : IDisplayName
	{
		string GetTooltipContent( GameObject owner, bool advancedMode );

		SpriteKey GetSpriteIcon();
	}
}
