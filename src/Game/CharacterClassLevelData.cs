/*
 * Holds a character's level and subclass in one class, makes copies of it, and writes it to saves.
 * Save and Load handle the same three fields in the same order. SaveJson writes them as named JSON
 * values.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A character's standing in one class: its level and its subclass.
	/// </summary>
	[Serializable]
	public class CharacterClassLevelData : IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid( "5d0c7e52-8f1a-4b8e-9a57-2a6a3c1f4e91" );
		public const int SaveVersion = 1;

		public CharacterClass CharacterClass;
		/// <summary>
		/// A new instance starts with CharacterSubClassGameData.Empty, and Load falls back to it.
		/// Clear uses the global NoneSubclass instead.
		/// </summary>
		public CharacterSubClassGameData CharacterSubClass = CharacterSubClassGameData.Empty;
		public int ClassLevel;

		public CharacterClassLevelData()
		{
		}

		public CharacterClassLevelData( CharacterClass characterClass )
		{
			CharacterClass = characterClass;
		}

		public bool HasClass()
		{
			// A level of zero means the character has no levels in this class. A level of 3
			// returns true.
			return ClassLevel > 0;
		}

		public int GetClassLevel()
		{
			return ClassLevel;
		}

		/// <summary>
		/// One power point for each level in the class.
		/// </summary>
		public int GetClassPowerPoints()
		{
			return ClassLevel;
		}

		public void Clear()
		{
			ClassLevel = 0;
			CharacterSubClass = GlobalReferencesGameData.Instance.NoneSubclass;
		}

		public CharacterClassLevelData Copy()
		{
			// All three fields are copied, so changing the copy's level leaves this instance
			// unchanged.
			CharacterClassLevelData copy = new CharacterClassLevelData( CharacterClass );
			copy.CharacterSubClass = CharacterSubClass;
			copy.ClassLevel = ClassLevel;
			return copy;
		}

		#region IPersistentData

		public Guid GetTypeID()
		{
			return TypeID;
		}

		public int GetSaveVersion()
		{
			return SaveVersion;
		}

		public void PreSave()
		{
		}

		public void PostLoad()
		{
		}

		public bool ShouldSave()
		{
			return true;
		}

		public void Save( BinaryWriter writer )
		{
			// Load reads the fields in this order: class, subclass ID, level. A null or empty
			// subclass is written as Guid.Empty.
			PersistentUtils.WriteEnum( writer, CharacterClass );
			PersistentUtils.WriteGuid( writer, DataObject.IsNullOrEmpty( CharacterSubClass ) ? Guid.Empty : CharacterSubClass.ID );
			PersistentUtils.WriteInt( writer, ClassLevel );
		}

		public void Load( BinaryReader reader, int version )
		{
			CharacterClass = (CharacterClass)PersistentUtils.ReadEnum( reader, typeof( CharacterClass ) );
			// If the ID does not resolve to a subclass, the as cast yields null, which is then
			// replaced with Empty.
			CharacterSubClass = ResourceManager.GetGameDataObject( PersistentUtils.ReadGuid( reader ) ) as CharacterSubClassGameData;
			if ( CharacterSubClass == null )
			{
				CharacterSubClass = CharacterSubClassGameData.Empty;
			}
			ClassLevel = PersistentUtils.ReadInt( reader );
		}

		public void SaveJson( StringBuilder writer )
		{
			// The fields are written with the names shown, separated by commas.
			PersistentUtils.WriteJsonEnum( writer, "CharacterClass", CharacterClass );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonGuid( writer, "CharacterSubClass", DataObject.IsNullOrEmpty( CharacterSubClass ) ? Guid.Empty : CharacterSubClass.ID );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonInt( writer, "ClassLevel", ClassLevel );
		}

		public void LoadJson( JsonTextReader jsonReader )
		{
		}

		#endregion
	}
}
