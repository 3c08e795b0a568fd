using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	/// <summary>
	/// How one status effect type works: the operator that combines its values into a stat, and
	/// the parameters (value, damage type, class, attack filter...) it uses.
	/// </summary>
	public class StatusEffectTypeData : GameDataStructure
	{
		public StatusEffectType StatusEffectType { get; private set; }
		public StatusEffectStatModOperatorType OperatorType { get; private set; }
		public StatusEffectDataType DataType { get; private set; }

		/// <summary>
		/// The type's name in the status effects string table.
		/// </summary>
		public int DisplayString { get; private set; }

		/// <summary>
		/// The name used for the type when it applies to anything (all damage types, all
		/// classes...); -1 when there is none.
		/// </summary>
		public int WildcardString { get; private set; }

		public StatusEffectTypeData()
			: base()
		{
			DisplayString = -1;
			WildcardString = -1;
		}

		public string GetDisplayString()
		{
			return StringTableManager.GetText( StringTableType.StatusEffects, DisplayString );
		}

		public string GetWildcardString()
		{
			return StringTableManager.GetText( StringTableType.StatusEffects, WildcardString );
		}

		public override void Parse( JsonTextReader jsonReader )
		{
			while ( jsonReader.Read() )
			{
				if ( jsonReader.TokenType == JsonToken.PropertyName )
				{
					string propertyName = jsonReader.Value as string;

					if ( propertyName.Equals( "StatusEffectType" ) )
					{
						StatusEffectType = (StatusEffectType)Enum.Parse( typeof( StatusEffectType ), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "OperatorType" ) )
					{
						OperatorType = (StatusEffectStatModOperatorType)Enum.Parse( typeof( StatusEffectStatModOperatorType ), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "DataType" ) )
					{
						// Flags are written as a comma separated list of names.
						DataType = (StatusEffectDataType)Enum.Parse( typeof( StatusEffectDataType ), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "DisplayString" ) )
					{
						DisplayString = jsonReader.ReadAsInt32().Value;
					}
					else if ( propertyName.Equals( "WildcardString" ) )
					{
						WildcardString = jsonReader.ReadAsInt32().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock( jsonReader );
					}
				}
				else if ( jsonReader.TokenType == JsonToken.EndObject )
				{
					return;
				}
			}
		}
	}
}
