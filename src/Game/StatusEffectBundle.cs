using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Game.GameData;
using Onyx;

namespace Game
{
	// A collection of a status effect and all associated status effects that are applied with them
	public class StatusEffectBundle : IAbilityTooltipContent, IKeywordSource, IDisplayName, IIcon
	{
		/// <summary>
		/// The first entry acts as the bundle's parent. Origin, IsInjury, IsHostile,
		/// IsRelevantOnRest, the name, the icon and CanRecieve all read index 0.
		/// </summary>
		private List<StatusEffectInstance> m_statusEffects = new List<StatusEffectInstance>();
		private ReadOnlyCollection<StatusEffectInstance> m_readonlyStatusEffects = null;
		
		public StatusEffectBundle()
		{
		}
		
		public IStatusEffectOrigin Origin
		{
			get
			{
				if ( m_statusEffects.Count <= 0 )
				{
					return null;
				}
				
				return m_statusEffects[0].Origin;
			}
		}
		
		public ReadOnlyCollection<StatusEffectInstance> StatusEffects
		{
			get
			{
				if (m_readonlyStatusEffects == null)
				{
					// The read-only wrapper is built once around the live list, so later adds and
					// removes show through it.
					m_readonlyStatusEffects = new ReadOnlyCollection<StatusEffectInstance>(m_statusEffects);
				}
				
				return m_readonlyStatusEffects;
			}
		}
		
		public bool IsEmpty
		{
			get
			{
				return m_statusEffects.Count == 0;
			}
		}
		
		public bool IsInjury
		{
			get
			{
				return !IsEmpty && IKeywordSourceUtility.HasKeyword(m_statusEffects[0], GlobalReferencesGameData.Instance.InjuryKeywords);
			}
		}
		
		public bool IsHostile
		{
			get
			{
				return !IsEmpty && m_statusEffects[0].GameData.IsHostile;
			}
		}
		
		public bool IsRelevantOnRest
		{
			get
			{
				return !IsEmpty && (m_statusEffects[0].GameData.ClearOnRest || m_statusEffects[0].GameData.ClearOnFoodRest);
			}
		}
		
		/// <summary>
		/// Only timed effects count. Returns 0 when the bundle is empty or holds no timed
		/// effect, for example durations 3 and 7 give 7.
		/// </summary>
		public float GetMaxDurationLeft()
		{
			float returnVal = 0.0f;
			
			for (int i = 0; i < m_statusEffects.Count; ++i)
			{
				if (m_statusEffects[i].DurationType == StatusEffectDurationType.UseDurationTime)
				{
					returnVal = UnityEngine.Mathf.Max(returnVal, m_statusEffects[i].DurationLeft);
				}
			}
			
			return returnVal;
		}
		
		// Determines if the given parent can apply to the group
		public bool CanRecieve(StatusEffectInstance statusEffect)
		{
			// We can receive any status effect if we are empty
			if (IsEmpty)
			{
				return true;
			}
			
			StatusEffectInstance parent = m_statusEffects[0];
			
			// We can receive any child and group affects of this status effect
			for (int i = 0; i < m_statusEffects.Count; ++i)
			{
				// Children of any effect already in the bundle are accepted before the origin and
				// bundle ID checks.
				if (m_statusEffects[i] == statusEffect.ParentEffect)
				{
					return true;
				}
			}
			
			// Is the origins null on either of the groups
			if (statusEffect.Origin == null || parent.Origin != statusEffect.Origin)
			{
				// Is the origins the same game data, but not the same game data instance
				if (!DataObject.IsNullOrEmpty(statusEffect.CachedGameDataOrigin) && 
					statusEffect.CachedGameDataOrigin == parent.CachedGameDataOrigin)
				{
					return true;
				}
				
				// If either of the origins is null then exit
				return false;
			}

			// Does the bundle id match
			if (parent.BundleId != statusEffect.BundleId)
			{
				return false;
			}
						
			// All checks have past that the bundle can receive the status effect group
			return true;
		}
		
		// Adds a status effect instance to the bundle, will return false if the
		// bundle can not receive the effect.
		public bool AddEffect(StatusEffectInstance statusEffect)
		{
			if (CanRecieve(statusEffect))
			{
				m_statusEffects.Add(statusEffect);
				// This back-reference is what RemoveEffect checks before clearing it.
				statusEffect.Bundle = this;
				
				return true;
			}
			
			return false;
		}
		
		// Removes a status effect
		public bool RemoveEffect(StatusEffectInstance statusEffect)
		{
			// The back-reference is cleared only if it points here, so a bundle does not detach an
			// effect another bundle owns.
			if (statusEffect.Bundle == this)
			{
				statusEffect.Bundle = null;
			}
			
			return m_statusEffects.Remove(statusEffect);
		}
		
		// Gets if this bundle will get shown in the ui
		public bool GetShowInUI(StatusEffectFormatMode mode, bool advancedMode)
		{
			for (int i = 0; i < StatusEffects.Count; ++i)
			{
				if (StatusEffects[i].GetShowInUI(mode, advancedMode))
				{
					return true;
				}
			}
			
			return false;
		}
		
		// IDisplayName
		public string GetName(Gender gender)
		{
			if (IsEmpty)
			{
				return string.Empty;
			}
			
			string name = m_statusEffects[0].GetBundleName(gender);
			
			// The concentration suffix is appended at most once, however many concentration
			// effects the bundle holds.
			for (int i = 0; i < StatusEffects.Count; ++i)
			{
				if (StatusEffects[i].StatusEffectType == StatusEffectType.Concentration)
				{
					name += TextTagging.ColorizeText(GuiStringTable.Format(1731, GuiStringTable.GetText(1217)),
						UIGlobalColor.Instance.Get(PresetColor.Concentration));
					break;
				}
			}
			
			return name;
		}
		
		// IIcon
		public SpriteKey GetSpriteIcon()
		{
			if (IsEmpty)
			{
				return SpriteKey.Empty;
			}
		
			return m_statusEffects[0].GetBundleSpriteIcon();
		}
		
		// IAbilityTooltipContent
		public string GetTooltipContent(UnityEngine.GameObject owner, bool advancedMode)
		{
			return StatusEffectTextUtility.ListToString(new StatusEffectListFormatProvider(StatusEffectFormatMode.PartyBar, Origin, advancedMode, new StatusEffectFormatProvider(Origin)), m_statusEffects);
		}
		
		// IKeywordSource
		public bool HasKeyword(KeywordGameData keyword)
		{
			for (int i = 0; i < m_statusEffects.Count; ++i)
			{
				if (m_statusEffects[i].HasKeyword(keyword))
				{
					return true;
				}
			}
			
			return false;
		}
		
		public IEnumerable<KeywordGameData> GetKeywords()
		{
			// Keywords are yielded per effect in order, so a keyword shared by several effects
			// appears more than once.
			for (int i = 0; i < m_statusEffects.Count; ++i)
			{
				foreach (KeywordGameData keyword in m_statusEffects[i].GetKeywords())
				{
					yield return keyword;
				}
			}
		}
		
		public override string ToString()
		{
			if (IsEmpty)
			{
				return "Empty";
			}
			
			StatusEffectInstance data = m_statusEffects[0];
			
			if (data.IsTypedAffliction == true)
			{
				return data.AfflictionType.DebugName;
			}
			else if (data.Origin is IGameDataInstance)
			{
				return GameDataUtility.GetDebugName(data.Origin as IGameDataInstance);
			}
			else
			{
				return GameDataUtility.GetDebugName(data);
			}
		}
	}
}
