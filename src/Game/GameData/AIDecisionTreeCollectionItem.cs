/*
 * One entry in a list of default AI decision trees. Parse reads just the tree's ID into the
 * reference.
 */
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	/// <summary>
	/// One AI decision tree in a progression table's list of default trees.
	/// </summary>
	public class AIDecisionTreeCollectionItem : GameDataStructure
	{
		public AIDecisionTreeReference AIDecisionTree { get; private set; }

		public AIDecisionTreeCollectionItem()
			: base()
		{
			// Created here so that Parse can set its ID directly; without an AIDecisionTreeID the
			// reference keeps its default ID.
			AIDecisionTree = new AIDecisionTreeReference();
		}

		public override void Parse( JsonTextReader jsonReader )
		{
			while ( jsonReader.Read() )
			{
				if ( jsonReader.TokenType == JsonToken.PropertyName )
				{
					string propertyName = jsonReader.Value as string;

					if ( propertyName.Equals( "AIDecisionTreeID" ) )
					{
						// Malformed GUID text makes the Guid constructor throw.
						AIDecisionTree.ID = new Guid( jsonReader.ReadAsString() );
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
