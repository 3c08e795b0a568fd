/*
 * Groups interaction stat checks and shows each group as an icon with a tooltip. A collection
 * starts with one check and takes its name, icon and success state from that first check, while
 * its tooltip joins the text of every check. The icon component tints a failed group with the
 * global failed-check colour and a passed one black. Each of the three check subclasses adds one
 * enum key to equality and hashing and looks up its name and icon through CustomGameDataLookup.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Game.GameData;

namespace Game.UI
{
	public class InteractionStatCheckCollection : IAbilityTooltipContent
	{
		public List<InteractionStatCheck> StatChecks = new List<InteractionStatCheck>();
		/// <summary>
		/// The getters read StatChecks[0], which this constructor supplies; further checks can be
		/// appended to the public list.
		/// </summary>
		public InteractionStatCheckCollection(InteractionStatCheck check)
		{
			StatChecks.Add(check);
		}
		#region IDisplayName
		public string GetName(Gender gender)
		{
			return StatChecks[0].GetName(gender);
		}
		#endregion
		#region IIcon
		public SpriteKey GetSpriteIcon()
		{
			return StatChecks[0].GetSpriteIcon();
		}
		#endregion
		public bool IsSuccess
		{
			get { return StatChecks[0].IsSuccess; }
		}
		#region IAbilityTooltipContent
		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			// With two checks the result is the first check's text, a newline, the second's text
			// and a trailing newline, because AppendLine adds one after each.
			for(int i = 0; i < StatChecks.Count; ++i)
			{
				builder.AppendLine(StatChecks[i].GetTooltipContent(owner, advancedMode));
			}
			return builder.ToString();
		}
		#endregion
	}
	[RequireComponent(typeof(UISprite))]
	public class UIScriptedInteractionStatIcon : MonoBehaviour
	{
		UISprite m_sprite;
		InteractionStatCheckCollection m_checkData;
		public void Set(InteractionStatCheckCollection checks)
		{
			m_checkData = checks;
			if(m_sprite == null)
			{
				m_sprite = GetComponent<UISprite>();
			}
			InGameHUD.SetWidgetIcon(null, m_sprite, checks);

			// A group counts as failed or passed by its first check alone.
			m_sprite.color = (checks.IsSuccess == false) ? UIGlobalColor.Instance.FailedCheck : Color.black;
			m_sprite.MakePixelPerfect();
		}
		/// <summary>
		/// When over is true the shared tooltip opens at this sprite with the stored collection;
		/// when false it is hidden.
		/// </summary>
		void OnTooltip(bool over)
		{
			if(over)
			{
				UIAbilityTooltip.GlobalShow(m_sprite, m_checkData);
			}
			else
			{
				UIAbilityTooltip.GlobalHide();
			}
		}
	}
	public class InteractionShipAttributeCheck : InteractionStatCheck
	{
		public ShipAttributeType Attribute;
		public override string GetName(Gender gender)
		{
			return CustomGameDataLookup.GetShipAttributeGameDataObject(Attribute).GetDisplayName(gender);
		}
		public override SpriteKey GetSpriteIcon()
		{
			return CustomGameDataLookup.GetShipAttributeGameDataObject(Attribute).GetSpriteIcon();
		}
		public override bool Equals(object obj)
		{
			InteractionShipAttributeCheck check = obj as InteractionShipAttributeCheck;
			if(check != null)
			{
				// The Attribute values and the base equality must both match; an object that is
				// not an InteractionShipAttributeCheck is never equal.
				return check.Attribute == Attribute && base.Equals(obj);
			}
			return false;
		}
		public override int GetHashCode()
		{
			// Base hash plus 123 times the key hash, for example base 10 and key hash 2 give 10 +
			// 246 = 256.
			return base.GetHashCode() + 123 * Attribute.GetHashCode();
		}
	}
	public class InteractionShipCrewRanksCheck : InteractionStatCheck
	{
		public ShipCrewJobType JobType;
		public override string GetName(Gender gender)
		{
			return CustomGameDataLookup.GetShipCrewJobDataObject(JobType).GetName(gender);
		}
		public override SpriteKey GetSpriteIcon()
		{
			return CustomGameDataLookup.GetShipCrewJobDataObject(JobType).GetSpriteIcon();
		}
		public override bool Equals(object obj)
		{
			InteractionShipCrewRanksCheck check = obj as InteractionShipCrewRanksCheck;
			if(check != null)
			{
				// Same rule as the ship attribute check, keyed on JobType.
				return check.JobType == JobType && base.Equals(obj);
			}
			return false;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode() + 123 * JobType.GetHashCode();
		}
	}
	public class InteractionAttributeCheck : InteractionStatCheck
	{
		public AttributeType Attribute;
		public override string GetName(Gender gender)
		{
			return CustomGameDataLookup.GetAttributeGameDataObject(Attribute).GetDisplayName(gender);
		}
		public override SpriteKey GetSpriteIcon()
		{
			return CustomGameDataLookup.GetAttributeGameDataObject(Attribute).GetSpriteIcon();
		}
		public override bool Equals(object obj)
		{
			InteractionAttributeCheck check = obj as InteractionAttributeCheck;
			if(check != null)
			{
				// Same rule again, keyed on the character AttributeType.
				return check.Attribute == Attribute && base.Equals(obj);
			}
			return false;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode() + 123 * Attribute.GetHashCode();
		}
	}
}
