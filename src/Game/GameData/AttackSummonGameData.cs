/*
 * Holds the data for a summoning attack, adding summon settings from an attached summon component
 * to the base attack data. AssignComponentLinks must run before any summon property is read,
 * because every one of them reads through AttackSummonComponent. From there, GetAdjustedDuration
 * feeds GetDurationString. GetSummonListString feeds AddSummonEffects, which GetAdditionalEffects
 * calls to build the tooltip text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

using Onyx;

namespace Game.GameData
{
	public class AttackSummonGameData : AttackBaseGameData
	{		
		public const string			DataTypeID = "1f464e63-6f1a-4c61-9690-1bb097a59c73";
		public const string			BundleName = "attacks";
		
		/// <summary>
		/// Backing field for Empty; it stays null until Empty is first read.
		/// </summary>
		static AttackSummonGameData s_empty;
		
		public AttackSummonGameData()
		{
		}

		public static new AttackSummonGameData Empty
		{
			get
			{
				// Built once on first access, so every caller shares this one instance and must
				// not change it.
				if( s_empty == null )
				{
					s_empty = new AttackSummonGameData();
					s_empty.InitEmptyGameDataObject();
				}
				
				return s_empty;
			}
		}

		public new AttackSummonComponent		AttackSummonComponent{ get; private set; }

		
		public AISummonType					SummonType{ get{ return AttackSummonComponent.SummonType; } }
		public SummonPath[]					SummonFileList{ get{ return AttackSummonComponent.SummonFileList; } }
		public CharacterDatabaseString[]	SummonDisplayStrings{ get{ return AttackSummonComponent.SummonDisplayStrings; } }
		public string						OnSummonVisualEffect{ get{ return AttackSummonComponent.OnSummonVisualEffect; } }
		public string						OnDesummonVisualEffect{ get{ return AttackSummonComponent.OnDesummonVisualEffect; } }
		public SummonTeam					TeamType{ get{ return AttackSummonComponent.TeamType; } }
		public bool							SummonCopyOfSelf{ get{ return AttackSummonComponent.SummonCopyOfSelf; } }
		public float						Duration{ get{ return AttackSummonComponent.Duration; } }
		public bool							HasLoot{ get{ return AttackSummonComponent.HasLoot; } }
		
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			
			// If no summon component is attached, the shared empty component is used instead, so
			// the property getters never hit null.
			AttackSummonComponent = GetComponent(typeof(AttackSummonComponent)) as AttackSummonComponent;
			
			if( AttackSummonComponent == null )
				AttackSummonComponent = Game.GameData.AttackSummonComponent.Empty;
		}

		public bool ForceIntoOwnerGroup
		{
			get
			{
				// True for every team setting except PrefabTeam.
				return (TeamType != SummonTeam.PrefabTeam);
			}
		}


		public AdjustedValue GetAdjustedDuration( AttackBase instance, StatBreakdown breakdown = null )
		{
			// The ability origin adjusts only the base value, then the owner's stats adjust the
			// whole value; breakdown may be null.
			AdjustedValue value = StatBreakdown.SetBaseValue( breakdown, Duration );

			if( instance.AbilityOrigin != null )
			{
				value.BaseValue = instance.AbilityOrigin.AdjustDuration( value.BaseValue, instance.AbilityOrigin.Owner, instance.Empowered, breakdown );
			}

			CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>( instance.Owner );
			if( stats != null )
			{
				value = stats.AdjustDuration( value, breakdown );
			}

			return value;
		}

		public override string GetDurationString( AttackBase instance, GameObject character, StatBlockUtils.StringKeyColors color )
		{
			string str = base.GetDurationString( instance, character, color );

			// A zero or negative Duration adds no line, and a null instance shows the unadjusted
			// Duration.
			if( Duration > 0 )
			{
				// If we have a valid instance, use the adjusted duration
				float durationTime = ( instance == null ) ? Duration : (float)GetAdjustedDuration( instance ) ;
				string durationString = StatBlockUtils.FormatWC( GuiStringTable.GetText( 1634 ), StatBlockUtils.StringKeyColors.Default, GuiStringTable.Seconds( durationTime ) );
				str = TextUtils.Join( "\n", str, durationString );
			}

			return str;
		}

		public string GetSummonListString( GameObject character )
		{
			// A copy-of-self summon shows the character's name and skips the list.
			if( SummonCopyOfSelf )
			{
				return GuiStringTable.Format( 1373, CharacterStatsUtility.Name(character) );
			}
			
			StringBuilder summonList = new StringBuilder();
			
			// Counts repeated names, so "Wolf", "Wolf", "Bear" gives "2 Wolf" and "Bear", each
			// wrapped in xg tags. Empty names are skipped.
			Dictionary< string, int > summonCounts = new Dictionary<string, int>();
			for( int i = 0; i < SummonDisplayStrings.Length; ++ i )
			{
				string summonName = SummonDisplayStrings[i].GetString();
				
				if( string.IsNullOrEmpty( summonName ) )
					continue;
				
				if( summonCounts.ContainsKey( summonName ) )
					++summonCounts[ summonName ];
				else
					summonCounts[ summonName ] = 1;
			}

			foreach( KeyValuePair<string, int> summonCount in summonCounts )
			{
				if( summonCount.Value > 1 )
				{
					summonList.Append( summonCount.Value );
					summonList.Append( ' ' );
				}
				
				summonList.Append( "<xg>" );
				summonList.Append( summonCount.Key );
				summonList.Append( "</xg>" );
				summonList.Append( GuiStringTable.Comma() );
			}

			// Drops the separator after the last entry; with no entries the result is an empty
			// string.
			if( summonList.Length >= GuiStringTable.Comma().Length )
				summonList = StringBuilderExtender.Remove( summonList, summonList.Length - GuiStringTable.Comma().Length );
			
			return summonList.ToString();
		}

		public virtual void AddSummonEffects( AttackBase instance, StringEffects stringEffects, GameObject character )
		{
			AddStringEffect( GuiStringTable.GetText( 1539 ), GetSummonListString( character ), false, stringEffects );

		}

		public override void GetAdditionalEffects( AttackBase instance, StringEffects stringEffects, GameObject character )
		{
			// The summon line is added ahead of the base attack's effects.
			AddSummonEffects( instance, stringEffects, character );
			base.GetAdditionalEffects( instance, stringEffects, character );
		}
	}
}
