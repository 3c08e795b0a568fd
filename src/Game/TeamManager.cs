/*
 * Stores how pairs of teams stand toward each other in a nested dictionary keyed by team. Each
 * pair is written under both teams, so a lookup works from either side. SetRelationship fills both
 * inner maps through GetRelationships, which creates an inner map the first time a team needs one.
 * GetRelationship reads the maps and falls back to Neutral. The player team is saved as an ID and
 * turned into its game data the first time it is read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Keeps how the teams stand toward each other. A relationship is set for a pair of teams and
	/// holds both ways; a team is never hostile to itself, and pairs that were never set are
	/// neutral. It also tells the status effects when every member of a team is down.
	/// </summary>
	public class TeamManager : SingletonBehavior<TeamManager>
	{
		public delegate void TeamDeathEvent( GameObject sender, TeamGameData team );
		public event TeamDeathEvent OnTeamDeath;

		/// <summary>
		/// The ID is the serialized form; m_playerTeam only caches the data object loaded from it.
		/// </summary>
		[SerializeField]
		private Guid m_playerTeamID = Guid.Empty;

		private TeamGameData m_playerTeam;
		private Dictionary<TeamGameData, Dictionary<TeamGameData, Relationship>> m_relationships = new Dictionary<TeamGameData, Dictionary<TeamGameData, Relationship>>();

		public TeamGameData PlayerTeam
		{
			get
			{
				// The team is loaded only when nothing is cached and the ID is set, so an empty ID
				// keeps returning null.
				if ( m_playerTeam == null && m_playerTeamID != Guid.Empty )
					m_playerTeam = ResourceManager.GetGameDataObject<TeamGameData>( m_playerTeamID );
				return m_playerTeam;
			}
			set
			{
				m_playerTeam = value;
				// Keeping the ID in step means that setting null clears it, and a later read does
				// not reload the old team.
				m_playerTeamID = ( value != null ) ? value.ID : Guid.Empty;
			}
		}

		public void SetRelationship( TeamGameData teamA, TeamGameData teamB, Relationship relationship )
		{
			if ( teamA == null || teamB == null || teamA == teamB )
				return;
			// Both directions are written so that (a, b) and (b, a) always agree; pairs of one
			// team with itself are skipped above.
			GetRelationships( teamA )[teamB] = relationship;
			GetRelationships( teamB )[teamA] = relationship;
		}

		public Relationship GetRelationship( TeamGameData teamA, TeamGameData teamB )
		{
			if ( teamA == null || teamB == null || teamA == teamB )
				return Relationship.Neutral;
			Dictionary<TeamGameData, Relationship> relationships;
			Relationship relationship;
			// Example: after SetRelationship(x, y, r), this call with (y, x) finds x in y's map
			// and returns r; a pair that was never set falls through to Neutral.
			if ( m_relationships.TryGetValue( teamA, out relationships ) && relationships.TryGetValue( teamB, out relationship ) )
				return relationship;
			return Relationship.Neutral;
		}

		public Relationship GetRelationshipToPlayer( TeamGameData team )
		{
			// If no player team is set, PlayerTeam is null and the result is Neutral.
			return GetRelationship( team, PlayerTeam );
		}

		public string GetTeamDebugInfo( TeamGameData team )
		{
			if ( team == null )
				return "No team";
			StringBuilder sb = new StringBuilder();
			sb.Append( team.ToString() );
			Dictionary<TeamGameData, Relationship> relationships;
			if ( m_relationships.TryGetValue( team, out relationships ) )
			{
				foreach ( KeyValuePair<TeamGameData, Relationship> pair in relationships )
				{
					sb.Append( "\n  " ).Append( pair.Key.ToString() ).Append( " - " ).Append( pair.Value.ToString() );
				}
			}
			return sb.ToString();
		}

		private Dictionary<TeamGameData, Relationship> GetRelationships( TeamGameData team )
		{
			Dictionary<TeamGameData, Relationship> relationships;
			if ( !m_relationships.TryGetValue( team, out relationships ) )
			{
				relationships = new Dictionary<TeamGameData, Relationship>();
				// Inner maps are created only when a relationship is written; reads use
				// TryGetValue so they add no entries.
				m_relationships.Add( team, relationships );
			}
			return relationships;
		}
	}
}
