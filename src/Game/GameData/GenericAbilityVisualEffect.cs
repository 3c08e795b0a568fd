/*
 * Holds one visual effect entry of an ability: the effect name, plus the event, attach object,
 * attach point, attach mode and mesh type as enums. Parse fills it from the JSON object the reader
 * is currently inside.
 */
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	/// <summary>
	/// A visual effect an ability fires on an event, on its owner or its target.
	/// </summary>
	public class GenericAbilityVisualEffect : GameDataStructure
	{
		public string VisualEffect { get; private set; }
		public AbilityVisualEffectEvent Event { get; private set; }
		public EffectAttachObject AttachObject { get; private set; }
		public EffectAttachType AttachPoint { get; private set; }
		public EffectAttachMode AttachMode { get; private set; }
		public EffectMeshType MeshType { get; private set; }

		public GenericAbilityVisualEffect()
			: base()
		{
			// Only the name gets a starting value. The enum properties start at their zero value
			// and keep it when the data leaves them out.
			VisualEffect = string.Empty;
		}

		public override void Parse( JsonTextReader jsonReader )
		{
			while ( jsonReader.Read() )
			{
				if ( jsonReader.TokenType == JsonToken.PropertyName )
				{
					string propertyName = jsonReader.Value as string;

					// Keys are compared exactly with string.Equals, so a key that differs only in
					// case falls through to the discard branch.
					if ( propertyName.Equals( "VisualEffect" ) )
					{
						VisualEffect = jsonReader.ReadAsString();
					}
					else if ( propertyName.Equals( "Event" ) )
					{
						// Enum.Parse with this overload matches member names case-sensitively and
						// throws ArgumentException on an unknown name. It also accepts a numeric
						// string such as "3", even if no member has that value.
						Event = (AbilityVisualEffectEvent)Enum.Parse( typeof( AbilityVisualEffectEvent ), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "AttachObject" ) )
					{
						AttachObject = (EffectAttachObject)Enum.Parse( typeof( EffectAttachObject ), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "AttachPoint" ) )
					{
						AttachPoint = (EffectAttachType)Enum.Parse( typeof( EffectAttachType ), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "AttachMode" ) )
					{
						AttachMode = (EffectAttachMode)Enum.Parse( typeof( EffectAttachMode ), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "MeshType" ) )
					{
						MeshType = (EffectMeshType)Enum.Parse( typeof( EffectMeshType ), jsonReader.ReadAsString() );
					}
					else
					{
						// A key not listed above is handed to JsonUtilities.DiscardNextBlock and
						// not stored.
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
