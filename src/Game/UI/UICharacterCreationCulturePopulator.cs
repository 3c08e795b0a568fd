/*
 * Creates one clone per culture that character progression data lists as valid for character
 * creation, and gives each clone's setter its culture by index. Each clone's selection event is
 * subscribed in InitClone and unsubscribed on destroy, and all of them are relayed through this
 * populator's single OnCultureSelect event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Onyx;

namespace Game.UI
{
	public class UICharacterCreationCulturePopulator : UIPopulator
	{
		private static Func<GameObject, UICharacterCreationCultureSetter> s_extractCultureSetter = obj => obj.GetComponent<UICharacterCreationCultureSetter>();
		private static List<UICharacterCreationCultureSetter> s_cultureSetters = new List<UICharacterCreationCultureSetter>(); //< Temp, contains a value only briefly
		/// <summary>
		/// Refills one shared static list from m_clones on every read, including each loop test, so
		/// every read returns that same list; it is only valid until the next read on any instance.
		/// </summary>
		private List<UICharacterCreationCultureSetter> m_cultureSetters
		{
			get
			{
				s_cultureSetters.Clear();
				s_cultureSetters.AddRange( m_clones.Select( s_extractCultureSetter ));
				return s_cultureSetters;
			}
		}

		private OnyxEvent<UICharacterCreationCultureSetter>	m_onCultureSelect = new OnyxEvent<UICharacterCreationCultureSetter>();
		public OnyxEvent<UICharacterCreationCultureSetter>	OnCultureSelect
		{
			get { return m_onCultureSelect; }
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			List<GameData.CultureGameData> validCultures = GameData.CharacterProgressionGameData.Instance.CharacterCreationValidCultures;
			Populate( validCultures.Count );

			// Pairs each clone's setter with the culture at the same index.
			for ( int i = 0; i < m_cultureSetters.Count; i++ )
			{
				m_cultureSetters[i].Culture = validCultures[i];
			}
		}
		
		protected override void OnyxDestroy()
		{
			for ( int i = 0; i < m_cultureSetters.Count; i++ )
			{
				m_cultureSetters[i].OnCultureSelect.UnsubscribeSafe( HandleCultureSelect );
			}

			base.OnyxDestroy();
		}
		
		protected override void InitClone( GameObject clone )
		{
			base.InitClone( clone );
			
			clone.GetComponent<UICharacterCreationCultureSetter>().OnCultureSelect.Subscribe( HandleCultureSelect );
		}
	
		
		/// <summary>
		/// Re-raises the clicked setter, so listeners subscribe once here instead of to every
		/// clone.
		/// </summary>
		private void HandleCultureSelect( UICharacterCreationCultureSetter selectedCultureSetter )
		{
			OnCultureSelect.Trigger( selectedCultureSetter );
		}
	}
}
