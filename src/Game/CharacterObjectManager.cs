using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Keeps track of the character objects in the scenes and tells listeners when one of them is
	/// destroyed (OnCharacterDestroyed, with the character's object), e.g. so that status effects
	/// tied to it can let go of it.
	/// </summary>
	public class CharacterObjectManager : SingletonBehavior<CharacterObjectManager>
	{
		public readonly OnyxEvent<GameObject> OnCharacterDestroyed = new OnyxEvent<GameObject>();

		private readonly Dictionary<CharacterStats, GameObject> m_characters = new Dictionary<CharacterStats, GameObject>();
		private readonly List<CharacterStats> m_destroyed = new List<CharacterStats>();

		public IEnumerable<GameObject> Characters
		{
			get { return m_characters.Values; }
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			RefreshCharacters();
		}

		/// <summary>
		/// Notes the characters made since the last call and reports those destroyed since then.
		/// </summary>
		public void RefreshCharacters()
		{
			m_destroyed.Clear();
			foreach (KeyValuePair<CharacterStats, GameObject> character in m_characters)
			{
				if (character.Key == null)
				{
					m_destroyed.Add(character.Key);
				}
			}
			for (int i = 0; i < m_destroyed.Count; i++)
			{
				GameObject characterObject = m_characters[m_destroyed[i]];
				m_characters.Remove(m_destroyed[i]);
				OnCharacterDestroyed.Trigger(characterObject);
			}

			CharacterStats[] characters = Object.FindObjectsOfType<CharacterStats>();
			for (int i = 0; i < characters.Length; i++)
			{
				if (!m_characters.ContainsKey(characters[i]))
				{
					m_characters.Add(characters[i], characters[i].gameObject);
				}
			}
		}
	}
}
