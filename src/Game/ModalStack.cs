using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Modal abilities a character waits to switch on, in the order they were asked for. Each
	/// update the first one is activated as soon as it is ready; one that is already active is
	/// dropped.
	/// </summary>
	public class ModalStack
	{
		private AIController m_owner;
		private List<GenericAbility> m_abilities = new List<GenericAbility>();

		public ModalStack( AIController owner )
		{
			m_owner = owner;
		}

		public int Count { get { return m_abilities.Count; } }

		public void Push( GenericAbility ability )
		{
			if ( ability != null && !m_abilities.Contains( ability ) )
				m_abilities.Add( ability );
		}

		public void Clear()
		{
			m_abilities.Clear();
		}

		public bool IsAbilityQueued( GenericAbility ability )
		{
			return ability != null && m_abilities.Contains( ability );
		}

		/// <summary>
		/// True when any queued ability belongs to this modal group.
		/// </summary>
		public bool IsAbilityQueued( ModalGroupGameData modalGroup )
		{
			for ( int i = 0; i < m_abilities.Count; ++i )
			{
				if ( m_abilities[i] != null && m_abilities[i].GenericAbilityData.ModalGroup == modalGroup )
					return true;
			}
			return false;
		}

		public void Update()
		{
			if ( m_abilities.Count == 0 )
				return;
			GenericAbility ability = m_abilities[0];
			if ( ability == null || ability.IsActive )
			{
				m_abilities.RemoveAt( 0 );
				return;
			}
			if ( ability.Ready )
			{
				m_abilities.RemoveAt( 0 );
				ability.Activate( m_owner.gameObject );
			}
		}
	}
}
