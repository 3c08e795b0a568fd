using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Answers how many spells of a level a character may cast, by class and class level, from
	/// the SpellMaxReference table.
	/// </summary>
	public class SpellMax : SingletonBehavior<SpellMax>
	{
		public SpellMaxReference SpellMaxTable;

		/// <summary>
		/// The table's casts for the character's level in the class, plus its bonus casts.
		/// </summary>
		public OnyxInt GetSpellCastMax( CharacterStats character, CharacterClass spellClass, int spellLevel )
		{
			int max = 0;
			SpellMaxData data = GetData( spellClass );
			int classLevel = character.GetClassLevel( spellClass );
			if ( data != null && classLevel > 0 && data.MaxCastByLevel.Length > 0 )
			{
				int[] maxCast = data.MaxCastByLevel[Mathf.Min( classLevel, data.MaxCastByLevel.Length ) - 1].MaxCast;
				if ( spellLevel >= 1 && spellLevel <= maxCast.Length )
				{
					max = maxCast[spellLevel - 1];
				}
			}
			if ( max > 0 )
			{
				max += character.GetBonusSpellCasts( spellClass, spellLevel );
			}
			return max;
		}

		/// <summary>
		/// The highest spell level any of the character's classes can cast.
		/// </summary>
		public int GetMaxSpellLevel( CharacterStats character )
		{
			int maxLevel = 0;
			if ( SpellMaxTable == null || SpellMaxTable.SpellMaxList == null )
			{
				return maxLevel;
			}
			foreach ( SpellMaxData data in SpellMaxTable.SpellMaxList )
			{
				int classLevel = character.GetClassLevel( data.Class );
				if ( classLevel <= 0 || data.MaxCastByLevel.Length == 0 )
				{
					continue;
				}
				int[] maxCast = data.MaxCastByLevel[Mathf.Min( classLevel, data.MaxCastByLevel.Length ) - 1].MaxCast;
				for ( int i = maxCast.Length - 1; i >= 0; --i )
				{
					if ( maxCast[i] > 0 )
					{
						maxLevel = Mathf.Max( maxLevel, i + 1 );
						break;
					}
				}
			}
			return maxLevel;
		}

		private SpellMaxData GetData( CharacterClass spellClass )
		{
			if ( SpellMaxTable == null || SpellMaxTable.SpellMaxList == null )
			{
				return null;
			}
			foreach ( SpellMaxData data in SpellMaxTable.SpellMaxList )
			{
				if ( data.Class == spellClass )
				{
					return data;
				}
			}
			return null;
		}
	}
}
