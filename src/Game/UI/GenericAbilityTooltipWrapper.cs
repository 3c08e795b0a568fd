using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Shows an ability's tooltip with its status effects formatted in the given mode (e.g. for the
	/// party bar) instead of the plain tooltip mode; name, icon and inspection are the ability's.
	/// </summary>
	public class GenericAbilityTooltipWrapper : IAbilityTooltipContent, IDisplayName, IIcon, IInspectable
	{
		public GenericAbility Ability { get; private set; }

		public StatusEffectFormatMode Mode { get; private set; }

		public GenericAbilityTooltipWrapper( GenericAbility ability, StatusEffectFormatMode mode )
		{
			Ability = ability;
			Mode = mode;
		}

		public string GetTooltipContent( GameObject owner, bool advancedMode )
		{
			return Ability.GetTooltipContentHelper( owner, Mode, advancedMode );
		}

		public string GetName( Gender gender )
		{
			return Ability.GetName( gender );
		}

		public SpriteKey GetSpriteIcon()
		{
			return Ability.GetSpriteIcon();
		}

		public string GetStatBlock( GameObject owner )
		{
			return Ability.GetStatBlock( owner );
		}

		public string GetTypeBlock()
		{
			return Ability.GetTypeBlock();
		}

		public string GetFlavorText()
		{
			return Ability.GetFlavorText();
		}

		public StringEffects GetStatBlockEffects( StringEffects stringEffects, GameObject owner )
		{
			return Ability.GetStatBlockEffects( stringEffects, owner );
		}

		public InspectWindowType GetInspectWindowType()
		{
			return Ability.GetInspectWindowType();
		}
	}
}
