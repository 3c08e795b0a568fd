using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The side a character is on. It holds the character's team (which a charm or domination
	/// can change for a while), answers hostility questions through the TeamManager, and gives
	/// quick access to the character's other components for target selection.
	/// </summary>
	public class Faction : OnyxBehavior
	{
		public delegate void SelectionCircleMaterialEvent( Material material );
		public event SelectionCircleMaterialEvent OnSelectionCircleMaterialChanged;

		[SerializeField]
		private Guid m_teamID = Guid.Empty;

		[SerializeField]
		private Guid m_factionID = Guid.Empty;

		private TeamGameData m_team;
		private List<TeamGameData> m_temporaryTeams = new List<TeamGameData>();

		private AIController m_aiController;
		private AIController m_recentAIController;
		private CharacterStats m_characterStats;
		private Health m_health;
		private StatusEffectManager m_statusEffects;

		public AIController AIController { get { return m_aiController; } }

		/// <summary>
		/// The last AIController seen on this object; it stays set while the controller is
		/// swapped or disabled.
		/// </summary>
		public AIController RecentAIController
		{
			get
			{
				if ( m_aiController != null )
					m_recentAIController = m_aiController;
				return m_recentAIController;
			}
		}

		public CharacterStats CharacterStats { get { return m_characterStats; } }
		public Health Health { get { return m_health; } }

		/// <summary>
		/// The team set last by TemporarilyChangeTeam, else the character's own team.
		/// </summary>
		public TeamGameData CurrentTeam
		{
			get
			{
				if ( m_temporaryTeams.Count > 0 )
					return m_temporaryTeams[m_temporaryTeams.Count - 1];
				return BaseTeam;
			}
		}

		/// <summary>
		/// The character's own team, which a temporary team covers without replacing.
		/// </summary>
		public TeamGameData BaseTeam
		{
			get
			{
				if ( m_team == null && m_teamID != Guid.Empty )
					m_team = ResourceManager.GetGameDataObject<TeamGameData>( m_teamID );
				return m_team;
			}
			set
			{
				m_team = value;
				m_teamID = ( value != null ) ? value.ID : Guid.Empty;
			}
		}

		/// <summary>
		/// Dominated while another side's team covers the character's own.
		/// </summary>
		public bool IsDominated
		{
			get { return m_temporaryTeams.Count > 0; }
		}

		public bool IsInPlayerFaction
		{
			get { return TeamManager.Instance != null && CurrentTeam != null && CurrentTeam == TeamManager.Instance.PlayerTeam; }
		}

		/// <summary>
		/// The reputation the player has with this character's faction, if it belongs to one.
		/// </summary>
		public Reputation Reputation
		{
			get
			{
				if ( m_factionID == Guid.Empty || ReputationManager.Instance == null )
					return null;
				FactionGameData factionData = ResourceManager.GetGameDataObject<FactionGameData>( m_factionID );
				return ReputationManager.Instance.GetReputation( factionData );
			}
		}

		public override void CacheComponents()
		{
			base.CacheComponents();
			m_aiController = GetComponent<AIController>();
			m_characterStats = GetComponent<CharacterStats>();
			m_health = GetComponent<Health>();
			m_statusEffects = GetComponent<StatusEffectManager>();
			if ( m_aiController != null )
				m_recentAIController = m_aiController;
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			// Components added after this one were not there when it woke; look again.
			CacheComponents();
		}

		public void TemporarilyChangeTeam( TeamGameData team )
		{
			m_temporaryTeams.Add( team );
		}

		public void PopTemporaryTeam()
		{
			if ( m_temporaryTeams.Count > 0 )
				m_temporaryTeams.RemoveAt( m_temporaryTeams.Count - 1 );
		}

		public void SetToPlayerTeam()
		{
			if ( TeamManager.Instance != null )
				BaseTeam = TeamManager.Instance.PlayerTeam;
		}

		public Relationship GetRelationship( Faction other )
		{
			if ( other == null || TeamManager.Instance == null )
				return Relationship.Neutral;
			return TeamManager.Instance.GetRelationship( CurrentTeam, other.CurrentTeam );
		}

		public Relationship GetRelationshipToPlayer()
		{
			if ( TeamManager.Instance == null )
				return Relationship.Neutral;
			return TeamManager.Instance.GetRelationshipToPlayer( CurrentTeam );
		}

		public bool IsHostile( Faction other )
		{
			return other != null && other != this && GetRelationship( other ) == Relationship.Hostile;
		}

		public bool IsHostile( GameObject other )
		{
			return IsHostile( ComponentUtils.GetComponent<Faction>( other ) );
		}

		/// <summary>
		/// Whether the player can see the character through the fog of war. Party members and
		/// places without fog of war always can.
		/// </summary>
		public static bool IsFowVisible( GameObject obj )
		{
			if ( obj == null )
				return false;
			if ( PartyManager.Instance != null && PartyManager.Instance.IsActivePartyMember( obj ) )
				return true;
			return FogOfWar.Instance == null || FogOfWar.Instance.PointFullyVisible( obj.transform.position );
		}
	}
}
