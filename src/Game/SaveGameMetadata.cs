/*
 * Describes a saved game so it can be listed and checked before loading: player, map, chapter,
 * play times, difficulty, product package, save ID and file-name flags, plus a small screenshot
 * and up to five party portraits. CreateSaveGameMetadata fills the fields from live game state
 * through PreSave and writes them to metadata.sav with SerializeMetadataFile, which writes a
 * layout version int and then calls Save. It then captures the screenshot and portraits as PNG
 * files. ReadSaveGameMetadata reverses this: it reads the version int, lets Load dispatch to the
 * matching layout reader, runs PostLoad to rebuild the timestamp, and for Full style also reads
 * the PNG bytes. Those bytes become textures only when the Screenshot and PartyPortraits getters
 * are first read, and Cleanup destroys the textures.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using Onyx;
using Newtonsoft.Json;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// All persisted values live in one nested PersistentData instance, and the public properties
	/// read and write straight through to it, so Save, Load and the properties always see the same
	/// values.
	/// </summary>
	[System.Serializable]
	public class SaveGameMetadata : IPersistentData, IPersistentDataJson, ISaveGameMetadata
	{
		/// <summary>
		/// Layout version given to the last Load call; it picks which reader runs and is not itself
		/// persisted.
		/// </summary>
		[NonSerialized]
		private int m_loadVersion = 0;

		/// <summary>
		/// Binary layout version written as the first int of metadata.sav and handed back to Load
		/// on read. Load accepts only 1 and 2, so raising this needs a matching case there and a
		/// reader whose field order equals Save.
		/// </summary>
		public const int SaveVersion = 2;

		/// <summary>
		/// File name of the metadata inside each save directory; both the writer and the reader
		/// combine it with the directory path.
		/// </summary>
		public const string SaveHeaderFilename = "metadata.sav";

		/// <summary>
		/// Increment this for each stable save revision, old saves cannot be loaded in
		/// </summary>
		public const int CurrentSaveVersion = 5;

		/// <summary>
		/// Saved games must be greater than or equal to this version to be loaded
		/// </summary>
		public const int MinimumCompatibleSaveVersion = 1;

		/// <summary>
		/// Saved games must be less than or equal to this version to be loaded
		/// </summary>
		public const int MaximumCompatibleSaveVersion = CurrentSaveVersion;
		
		/// <summary>
		/// Returned by GetTypeID to identify this persistent type.
		/// </summary>
		public static readonly Guid TypeID = new Guid( "7c461f3a-3cdc-4840-a65d-a4ee9efd6b4e" );

		/// <summary>
		/// Chooses how much ReadSaveGameMetadata loads: Full also reads the screenshot and portrait
		/// PNG bytes, while DataOnly returns right after the metadata file.
		/// </summary>
		public enum SizeStyle
		{
			Full,
			DataOnly,
		}

		/// <summary>
		/// NonSerialized on every field keeps these values out of attribute-driven serialization;
		/// they reach disk only through the explicit Save and Load methods below.
		/// </summary>
		[Serializable]
		private class PersistentData
		{
			[NonSerialized]
			public string PlayerName = string.Empty;
			[NonSerialized]
			public string MapName = string.Empty;
			[NonSerialized]
			public int SceneTitleID = 0;
			[NonSerialized]
			public int Chapter = 0;
			[NonSerialized]
			public int RealtimePlayDurationSeconds = 0;
			[NonSerialized]
			public int GametimePlayDurationSeconds = 0;
			[NonSerialized]
			public bool TrialOfIron = false;
			[NonSerialized]
			public string RealTimeStampString = string.Empty;
			[NonSerialized]
			public Guid SessionID = new Guid( "00000000-0000-0000-0000-000000000000" );
			[NonSerialized]
			public string FileName = string.Empty;
			/// <summary>
			/// Holds CurrentSaveVersion at save time, which is separate from the layout version
			/// SaveVersion that prefixes the file.
			/// </summary>
			[NonSerialized]
			public int SaveGameVersion = 0;
			[NonSerialized]
			public bool GameComplete = false;
			[NonSerialized]
			public string UserSaveGameName = string.Empty;
			/// <summary>
			/// Has no initializer, so until it is set or loaded it holds the enum's zero value.
			/// </summary>
			[NonSerialized]
			public GameData.GameDifficulty Difficulty;
			[NonSerialized]
			public GameData.ProductPackage ProductPackage = GameData.ProductPackage.BaseGame;
			/// <summary>
			/// Only layout version 2 carries this field; a version 1 file leaves it at this initial
			/// value.
			/// </summary>
			[NonSerialized]
			public Guid SaveGameID = new Guid( "00000000-0000-0000-0000-000000000000" );
		}


		[HideInInspector]
		private PersistentData m_persistentSaveGameMetadata = new PersistentData();

		public SaveGameMetadata() {}

		/// <summary>
		/// Gets the type ID.
		/// </summary>
		/// <returns>The type ID.</returns>
		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		/// <summary>
		/// Gets the save version.
		/// </summary>
		/// <returns>The save version.</returns>
		public virtual int GetSaveVersion()
		{
			// Reports the binary layout version, not CurrentSaveVersion.
			return SaveVersion;
		}

		#region member properties


		/// <summary>
		/// The character's name.
		/// </summary>
		public string PlayerName
		{
			get { return m_persistentSaveGameMetadata.PlayerName; }
			set { m_persistentSaveGameMetadata.PlayerName = value; }
		}

		/// <summary>
		/// The name of the map the save game was created in.
		/// </summary>
		public string MapName
		{
			get { return m_persistentSaveGameMetadata.MapName; }
			set { m_persistentSaveGameMetadata.MapName = value; }
		}

		/// <summary>
		/// Set in PreSave from the current map's DisplayName, and only when a map is loaded.
		/// </summary>
		public int SceneTitleID
		{
			get { return m_persistentSaveGameMetadata.SceneTitleID; }
			set { m_persistentSaveGameMetadata.SceneTitleID = value; }
		}

		/// <summary>
		/// Set in PreSave only when the chapter global variable exists; otherwise it keeps whatever
		/// value it already had.
		/// </summary>
		public int Chapter
		{
			get { return m_persistentSaveGameMetadata.Chapter; }
			set { m_persistentSaveGameMetadata.Chapter = value; }
		}

		/// <summary>
		/// The amount of real-time the user has been playing the game.
		/// </summary>
		public int RealtimePlayDurationSeconds
		{
			get { return m_persistentSaveGameMetadata.RealtimePlayDurationSeconds; }
			set { m_persistentSaveGameMetadata.RealtimePlayDurationSeconds = value; }
		}

		/// <summary>
		/// The amount of game-time the user has been playing the game.
		/// </summary>
		public int GametimePlayDurationSeconds
		{
			get { return m_persistentSaveGameMetadata.GametimePlayDurationSeconds; }
			set { m_persistentSaveGameMetadata.GametimePlayDurationSeconds = value; }
		}

		/// <summary>
		/// Flag if this save game was generated while playing in the iron man mode
		/// </summary>
		public bool TrialOfIron
		{
			get { return m_persistentSaveGameMetadata.TrialOfIron; }
			set { m_persistentSaveGameMetadata.TrialOfIron = value; }
		}

		/// <summary>
		/// Persisted text form of RealTimestamp. PreSave formats it and PostLoad parses it, both
		/// with the invariant culture, so the round trip does not depend on the machine's locale.
		/// </summary>
		public string RealTimeStampString
		{
			get { return m_persistentSaveGameMetadata.RealTimeStampString; }
			set { m_persistentSaveGameMetadata.RealTimeStampString = value; }
		}

		public Guid SessionID
		{
			get { return m_persistentSaveGameMetadata.SessionID; }
			set { m_persistentSaveGameMetadata.SessionID = value; }
		}

		public string FileName
		{
			get { return m_persistentSaveGameMetadata.FileName; }
			set { m_persistentSaveGameMetadata.FileName = value; }
		}

		public int SaveGameVersion
		{
			get { return m_persistentSaveGameMetadata.SaveGameVersion; }
			set { m_persistentSaveGameMetadata.SaveGameVersion = value; }
		}

		public bool GameComplete
		{
			get { return m_persistentSaveGameMetadata.GameComplete; }
			set { m_persistentSaveGameMetadata.GameComplete = value; }
		}

		/// <summary>
		/// The name the user picked to save.
		/// </summary>
		public string UserSaveGameName
		{
			get { return m_persistentSaveGameMetadata.UserSaveGameName; }
			set { m_persistentSaveGameMetadata.UserSaveGameName = value; }
		}

		/// <summary>
		/// The difficulty value of the save game
		/// </summary>
		public GameData.GameDifficulty Difficulty
		{
			get { return m_persistentSaveGameMetadata.Difficulty; }
			set { m_persistentSaveGameMetadata.Difficulty = value; }
		}

		/// <summary>
		/// The product package for which this save game was generated, used for preventing loading of save games created with
		/// package features in a non-packaged build
		/// </summary>
		public GameData.ProductPackage ProductPackage
		{
			get { return m_persistentSaveGameMetadata.ProductPackage; }
			set { m_persistentSaveGameMetadata.ProductPackage = value; }
		}

		/// <summary>
		/// Unique GUID for this save game
		/// </summary>
		public Guid SaveGameID
		{
			get { return m_persistentSaveGameMetadata.SaveGameID; }
			set { m_persistentSaveGameMetadata.SaveGameID = value; }
		}

		#endregion

		/// <summary>
		/// Whether the object should save.
		/// </summary>
		/// <returns><c>true</c>, if should save, <c>false</c> otherwise.</returns>
		public virtual bool ShouldSave() { return true; }

		/// <summary>
		/// Save the specified writer.
		/// </summary>
		/// <param name="writer">Writer.</param>
		public virtual void Save(BinaryWriter writer)
		{
			// The order of these writes is binary layout version 2, and LoadVersion2 reads in the
			// same order. Adding, removing or reordering a write shifts every later read unless
			// LoadVersion2 changes with it.
			PersistentUtils.WriteString( writer, m_persistentSaveGameMetadata.PlayerName );
			PersistentUtils.WriteString( writer, m_persistentSaveGameMetadata.MapName );
			PersistentUtils.WriteInt( writer, m_persistentSaveGameMetadata.SceneTitleID );
			PersistentUtils.WriteInt( writer, m_persistentSaveGameMetadata.Chapter );
			PersistentUtils.WriteInt( writer, m_persistentSaveGameMetadata.RealtimePlayDurationSeconds );
			PersistentUtils.WriteInt( writer, m_persistentSaveGameMetadata.GametimePlayDurationSeconds );
			PersistentUtils.WriteBool( writer, m_persistentSaveGameMetadata.TrialOfIron );
			PersistentUtils.WriteString( writer, m_persistentSaveGameMetadata.RealTimeStampString );
			PersistentUtils.WriteGuid( writer, m_persistentSaveGameMetadata.SessionID );
			PersistentUtils.WriteString( writer, m_persistentSaveGameMetadata.FileName );
			PersistentUtils.WriteInt( writer, m_persistentSaveGameMetadata.SaveGameVersion );
			PersistentUtils.WriteBool( writer, m_persistentSaveGameMetadata.GameComplete );
			PersistentUtils.WriteString( writer, m_persistentSaveGameMetadata.UserSaveGameName );
			PersistentUtils.WriteEnum( writer, m_persistentSaveGameMetadata.Difficulty );
			PersistentUtils.WriteEnum( writer, m_persistentSaveGameMetadata.ProductPackage );
			PersistentUtils.WriteGuid( writer, m_persistentSaveGameMetadata.SaveGameID );
		}

		/// <summary>
		/// Saves the json.
		/// </summary>
		/// <param name="writer">Writer.</param>
		public virtual void SaveJson(StringBuilder writer)
		{
			// Writes name/value pairs with a comma between each pair and none after the last; this
			// method adds no enclosing braces itself.
			PersistentUtils.WriteJsonString( writer, "PlayerName", m_persistentSaveGameMetadata.PlayerName );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonString( writer, "MapName", m_persistentSaveGameMetadata.MapName );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonInt( writer, "SceneTitleID", m_persistentSaveGameMetadata.SceneTitleID );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonInt( writer, "Chapter", m_persistentSaveGameMetadata.Chapter );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonInt( writer, "RealtimePlayDurationSeconds", m_persistentSaveGameMetadata.RealtimePlayDurationSeconds );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonInt( writer, "GametimePlayDurationSeconds", m_persistentSaveGameMetadata.GametimePlayDurationSeconds );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonBool( writer, "TrialOfIron", m_persistentSaveGameMetadata.TrialOfIron );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonString( writer, "RealTimeStampString", m_persistentSaveGameMetadata.RealTimeStampString );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonGuid( writer, "SessionID", m_persistentSaveGameMetadata.SessionID );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonString( writer, "FileName", m_persistentSaveGameMetadata.FileName );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonInt( writer, "SaveGameVersion", m_persistentSaveGameMetadata.SaveGameVersion );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonBool( writer, "GameComplete", m_persistentSaveGameMetadata.GameComplete );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonString( writer, "UserSaveGameName", m_persistentSaveGameMetadata.UserSaveGameName );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonEnum( writer, "Difficulty", m_persistentSaveGameMetadata.Difficulty );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonEnum( writer, "ProductPackage", m_persistentSaveGameMetadata.ProductPackage );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonGuid( writer, "SaveGameID", m_persistentSaveGameMetadata.SaveGameID );
		}

		/// <summary>
		/// Load the specified reader.
		/// </summary>
		/// <param name="reader">Reader.</param>
		public virtual void Load(BinaryReader reader, int version)
		{
			// The version is stored before dispatch. Any version other than 1 or 2, for example 3,
			// throws before a single field is read.
			m_loadVersion = version;
			// Registration happens before the version check, so the object is registered even when
			// the version is then rejected.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, version );

			// switch on the version number
			switch( m_loadVersion )
			{
				case 2:
					LoadVersion2( reader );
					break;
				case 1:
					LoadVersion1( reader );
					break;
				default:
					throw new Exception( "Invalid version number " + version + " passed into SaveGameMetadata." );
			}
		}

		public virtual void LoadJson(JsonTextReader jsonReader)
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, 1 );
		}
		
		/// <summary>
		/// Reads the full layout written by Save, in the same order, ending with SaveGameID.
		/// </summary>
		private void LoadVersion2(BinaryReader reader)
		{
			m_persistentSaveGameMetadata.PlayerName = PersistentUtils.ReadString(reader);
			m_persistentSaveGameMetadata.MapName = PersistentUtils.ReadString(reader);
			m_persistentSaveGameMetadata.SceneTitleID = PersistentUtils.ReadInt( reader );
			m_persistentSaveGameMetadata.Chapter = PersistentUtils.ReadInt( reader );
			m_persistentSaveGameMetadata.RealtimePlayDurationSeconds = PersistentUtils.ReadInt(reader);
			m_persistentSaveGameMetadata.GametimePlayDurationSeconds = PersistentUtils.ReadInt(reader);
			m_persistentSaveGameMetadata.TrialOfIron = PersistentUtils.ReadBool(reader);
			m_persistentSaveGameMetadata.RealTimeStampString = PersistentUtils.ReadString(reader);
			m_persistentSaveGameMetadata.SessionID = PersistentUtils.ReadGuid(reader);
			m_persistentSaveGameMetadata.FileName = PersistentUtils.ReadString(reader);
			m_persistentSaveGameMetadata.SaveGameVersion = PersistentUtils.ReadInt( reader );
			m_persistentSaveGameMetadata.GameComplete = PersistentUtils.ReadBool( reader );
			m_persistentSaveGameMetadata.UserSaveGameName = PersistentUtils.ReadString( reader );
			m_persistentSaveGameMetadata.Difficulty = (GameData.GameDifficulty)PersistentUtils.ReadEnum( reader, typeof(GameData.GameDifficulty) );
			m_persistentSaveGameMetadata.ProductPackage = (GameData.ProductPackage)PersistentUtils.ReadEnum( reader, typeof(GameData.ProductPackage) );
			m_persistentSaveGameMetadata.SaveGameID = PersistentUtils.ReadGuid( reader );
		}

		/// <summary>
		/// Layout version 1 is the version 2 layout without the trailing SaveGameID, so that field
		/// keeps the value it already had.
		/// </summary>
		private void LoadVersion1(BinaryReader reader)
		{
			m_persistentSaveGameMetadata.PlayerName = PersistentUtils.ReadString(reader);
			m_persistentSaveGameMetadata.MapName = PersistentUtils.ReadString(reader);
			m_persistentSaveGameMetadata.SceneTitleID = PersistentUtils.ReadInt( reader );
			m_persistentSaveGameMetadata.Chapter = PersistentUtils.ReadInt( reader );
			m_persistentSaveGameMetadata.RealtimePlayDurationSeconds = PersistentUtils.ReadInt(reader);
			m_persistentSaveGameMetadata.GametimePlayDurationSeconds = PersistentUtils.ReadInt(reader);
			m_persistentSaveGameMetadata.TrialOfIron = PersistentUtils.ReadBool(reader);
			m_persistentSaveGameMetadata.RealTimeStampString = PersistentUtils.ReadString(reader);
			m_persistentSaveGameMetadata.SessionID = PersistentUtils.ReadGuid(reader);
			m_persistentSaveGameMetadata.FileName = PersistentUtils.ReadString(reader);
			m_persistentSaveGameMetadata.SaveGameVersion = PersistentUtils.ReadInt( reader );
			m_persistentSaveGameMetadata.GameComplete = PersistentUtils.ReadBool( reader );
			m_persistentSaveGameMetadata.UserSaveGameName = PersistentUtils.ReadString( reader );
			m_persistentSaveGameMetadata.Difficulty = (GameData.GameDifficulty)PersistentUtils.ReadEnum( reader, typeof(GameData.GameDifficulty) );
			m_persistentSaveGameMetadata.ProductPackage = (GameData.ProductPackage)PersistentUtils.ReadEnum( reader, typeof(GameData.ProductPackage) );
		}

		#region Screenshot

		/// <summary>
		/// Decoded screenshot, created from ScreenshotRawData on first access.
		/// </summary>
		private Texture2D mScreenshot;
		/// <summary>
		/// PNG bytes waiting to be decoded. They are filled by ReadSaveGameMetadata or by the
		/// screenshot capture and cleared once decoded.
		/// </summary>
		private byte[] ScreenshotRawData;

		/// <summary>
		/// One slot per portrait index 0 to 4, matching the files partyMember0.png to
		/// partyMember4.png.
		/// </summary>
		private Texture2D[] mPartyPortraits = new Texture2D[5];
		private byte[][] PartyPortraitsRawData = new byte[5][];

		public Texture2D[] PartyPortraits
		{
			get
			{
				for( int i = 0; i < mPartyPortraits.Length; i++ )
				{
					// Decodes only slots that have bytes and no texture yet. Clearing the bytes
					// afterwards means each slot is decoded at most once, and a slot decoded
					// before Cleanup stays null after it.
					if( mPartyPortraits[i] == null && PartyPortraitsRawData[i] != null )
					{
						// 64/2 by 82/2 gives 32 by 41, only a starting size; LoadImage resizes the
						// texture to the PNG's own dimensions.
						mPartyPortraits[i] = new Texture2D( 64 / 2, 82 / 2 );
						mPartyPortraits[i].name = "SaveGamePortrait";
						mPartyPortraits[i].LoadImage( PartyPortraitsRawData[i] );
						PartyPortraitsRawData[i] = null;
					}
				}
				return mPartyPortraits;
			}
		}

		public Texture2D Screenshot
		{
			get
			{
				// Same one-time decode as the portraits: once decoded, the raw bytes are dropped
				// and only the texture remains.
				if( mScreenshot == null && ScreenshotRawData != null )
				{
					mScreenshot = new Texture2D( 150, 84 );
					mScreenshot.name = "SaveGameScreenshot";
					mScreenshot.LoadImage( ScreenshotRawData );
					ScreenshotRawData = null;
				}
				return mScreenshot;
			}
		}

		#endregion

		public GameTimeInterval GametimePlaytime
		{
			get
			{
				// Builds a new interval from the stored seconds on every read.
				GameTimeInterval gametimePlaytime = new GameTimeInterval( GametimePlayDurationSeconds );

				return gametimePlaytime;
			}
		}

		/// <summary>
		/// Not written by Save; PostLoad rebuilds it from RealTimeStampString.
		/// </summary>
		private DateTime m_RealTimestamp;

		public DateTime RealTimestamp
		{
			get { return m_RealTimestamp; }
			set { m_RealTimestamp = value; }
		}

		public bool IsSaveValidForPackage(GameData.ProductPackage package)
		{
			// Bitwise test that is true when every flag set in the saved package is also set in
			// the given one. With saved bits 01 and given 11, 01 & 11 = 01 equals the saved value,
			// so true; with saved 11 and given 01, the result 01 differs from 11, so false.
			return (ProductPackage & package) == ProductPackage;
		}

		public bool IsSaveValidForCurrentPackage()
		{
			// Tests against the running build's package, the same value PreSave stores when
			// saving.
			return IsSaveValidForPackage( ProductConfiguration.ActivePackage );
		}

		public static SaveGameMetadata CreateSaveGameMetadata( string fileName, string userSaveName, string directoryPath )
		{
			SaveGameMetadata saveGameMetadata = new SaveGameMetadata();

			saveGameMetadata.FileName = fileName;
			saveGameMetadata.UserSaveGameName = userSaveName;

			// SerializeMetadataFile runs PreSave, so every field other than the two names set
			// above is filled from game state at this point, before anything is written.
			SerializeMetadataFile( saveGameMetadata, directoryPath );

			// The save has been successfully created.  Grab the latest screenshot.
			saveGameMetadata.WriteSaveGameScreenshotToDisk();
			// Both image captures write into SaveLoadUtils.WorkingSaveGamePath, not into
			// directoryPath, and they run only after the metadata file has been written.
			saveGameMetadata.SavePartyPortraits();

			// The save has been successfully created.
			return saveGameMetadata;
		}

		public static void SerializeMetadataFile( SaveGameMetadata metadata, string directoryPath )
		{
			string filePath = FileUtility.CombinePath( directoryPath, SaveHeaderFilename );
			using( BinaryWriter writer = new BinaryWriter( new FileStream( filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite ) ) )
			{
				// The layout version goes first because ReadSaveGameMetadata reads it back before
				// calling Load.
				PersistentUtils.WriteInt( writer, SaveVersion );
				
				// Prepare the metadata header for saving and then save.
				metadata.PreSave();
				metadata.Save( writer );
			}
		}

		public static SaveGameMetadata ReadSaveGameMetadata( string directoryPath, SaveGameMetadata.SizeStyle saveGameHeaderStyle )
		{
			// Stays null when metadata.sav does not exist, and the caller then receives null.
			SaveGameMetadata saveGameMetadata = null;

			string metadataFilenamePath = FileUtility.CombinePath( directoryPath, SaveHeaderFilename );
			if( File.Exists( metadataFilenamePath ) == true )
			{
				// The whole file is read into memory first, so the file is closed again before
				// parsing begins.
				using( BinaryReader reader = new BinaryReader( new MemoryStream( File.ReadAllBytes( metadataFilenamePath ) ) ) )
				{
					// Load in the metadata header
					saveGameMetadata = new SaveGameMetadata();
					int version = PersistentUtils.ReadInt( reader );
					saveGameMetadata.Load( reader, version );
					// Must follow Load, because it parses the RealTimeStampString that Load has
					// just filled.
					saveGameMetadata.PostLoad();
				}

				// We're exiting early.  We don't want to accidentally load screenshots and portraits.
				if( saveGameHeaderStyle == SizeStyle.DataOnly )
				{
					return saveGameMetadata;
				}

				{
					// Now load up the screenshot.
					string screenshotFilenamePath = FileUtility.CombinePath( directoryPath, "screenshot.png" );
					if( File.Exists( screenshotFilenamePath ) == true )
					{
						// Only the raw bytes are kept here; decoding waits for the Screenshot
						// getter.
						saveGameMetadata.ScreenshotRawData = File.ReadAllBytes( screenshotFilenamePath );
					}

					// Now load up the portraits.
					for( int i = 0; i < 5; i++ )
					{
						// Files are looked up by index 0 to 4. A missing file leaves its slot
						// null, and later indexes are still checked.
						string portraitFilenamePath = FileUtility.CombinePath( directoryPath, "partyMember" + i.ToStringInvariant() + ".png" );
						if( File.Exists( portraitFilenamePath ) == true )
						{
							saveGameMetadata.PartyPortraitsRawData[i] = File.ReadAllBytes( portraitFilenamePath );
						}
					}
				}
			}

			return saveGameMetadata;
		}

		public void PreSave()
		{
			// We actually use the formatted text rather than just the map name.
			string theMapName = string.Empty;

			Player playerCharacter = GameState.PlayerCharacter;

			// Without a current map, SceneTitleID keeps its previous value.
			if( GameState.Instance.CurrentMap != null )
			{
				theMapName = GameState.Instance.CurrentMap.GetDisplayName();
				SceneTitleID = GameState.Instance.CurrentMap.DisplayName;
			}

			PlayerName = CharacterStatsUtility.Name( playerCharacter.gameObject );
			// MapName is taken from the active scene's name whether or not a map display name was
			// found.
			MapName = SceneLoadManager.Instance.GetActiveSceneName();
			if( string.IsNullOrEmpty( theMapName ) == true)
			{
				theMapName = MapName;
			}
			
			// If the chapter variable is set, then use that.
			// Because it's not built in to every build config we'll do some existence checking
			if( GlobalVariables.IsValid( "n_Pillars2_Act" ) )
			{
				Chapter = GlobalVariables.Instance.GetVariable( "n_Pillars2_Act" );
			}

			// Capture the amount of playtime needed
			GameTimeInterval lPlaytime = WorldTime.Instance.CurrentTime - WorldTime.Instance.AdventureStart;
			// Game-time play duration is the world clock's distance from the adventure start. Real
			// play time is rounded to whole seconds, so 3599.6 becomes 3600.
			GametimePlayDurationSeconds = lPlaytime.TotalSeconds;
			RealtimePlayDurationSeconds = Mathf.RoundToInt( WorldTime.Instance.RealWorldPlayTime );
			TrialOfIron = GameState.Option.TrialOfIron;
			SaveGameVersion = CurrentSaveVersion;
			RealTimestamp = DateTime.Now;
			SessionID = GameState.PlayerCharacter.SessionID;
			GameComplete = GameState.GameComplete;
			Difficulty = GameState.Instance.Difficulty;
			// Records the running build's package; IsSaveValidForPackage later tests a loaded save
			// against a build's package with this value.
			ProductPackage = ProductConfiguration.ActivePackage;
			// Every call makes a new ID, so writing the metadata again for the same directory
			// changes SaveGameID.
			SaveGameID = Guid.NewGuid();

			// Formatted only after RealTimestamp is set, using the invariant culture that PostLoad
			// parses with.
			RealTimeStampString = RealTimestamp.ToString( CultureInfo.InvariantCulture );
			
			// The screenshot is saved separately, as a PNG.
		}

		public void PostLoad()
		{
			DateTime parsedRealTimestamp;
			// On a parse failure the error is logged and RealTimestamp becomes the default
			// DateTime that TryParse leaves in its out value; loading still continues.
			if( DateTime.TryParse( RealTimeStampString, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedRealTimestamp ) == false )
			{
				Debug.LogError( "Failed to parse SaveGameMetadata.RealTimeStampString '" + RealTimeStampString + "'." );
			}
			RealTimestamp = parsedRealTimestamp;
		}

		public bool IsAutoSave()
		{
			// Case-sensitive and needs a space before the word: "slot autosave.savegame" matches,
			// "autosave.savegame" does not.
			return FileName.Contains( " autosave" );
		}

		public bool IsQuickSave()
		{
			// Checks the name without its extension, ignoring case: "slot Quicksave.savegame"
			// becomes "slot Quicksave", which matches.
			return Path.GetFileNameWithoutExtension( FileName ).EndsWith( "quicksave", StringComparison.OrdinalIgnoreCase );
		}

		public bool IsBug()
		{
			// Exact, case-sensitive match of the whole file name.
			return FileName.Equals( "bug.savegame" );
		}
		
		public bool IsPointOfNoReturnSave()
		{
			// Same extension-stripped, case-insensitive suffix test as IsQuickSave.
			return Path.GetFileNameWithoutExtension( FileName ).EndsWith( "noreturnsave", StringComparison.OrdinalIgnoreCase );
		}

		public void RemoveFileNameFlags()
		{
			// Removes the last occurrence of each word wherever it appears in the name, then adds
			// the extension if it is missing. "Slot autosave" becomes "Slot ", which is trimmed to
			// "Slot.savegame"; "Slot quicksave.savegame" becomes "Slot .savegame", which already
			// ends with the extension and is kept as is.
			RemoveFileNameSuffix( "autosave" );
			RemoveFileNameSuffix( "quicksave" );

			if( !FileName.EndsWith( ".savegame", StringComparison.OrdinalIgnoreCase ) )
			{
				FileName = FileName.Trim() + ".savegame";
			}
		}
		#region private functions

		private void WriteSaveGameScreenshotToDisk()
		{
			// These dimensions match the size used when the Screenshot getter decodes the saved
			// PNG.
			int height = 84;
			int width = 150;
			string saveGameScreenshotFilePath = FileUtility.CombinePath( SaveLoadUtils.WorkingSaveGamePath, "screenshot.png" );

			// If the file exists already then delete.
			if( File.Exists( saveGameScreenshotFilePath ) )
			{
				// Any earlier screenshot file is removed before the new capture.
				File.Delete( saveGameScreenshotFilePath );
			}

			//image capture from camera

			Texture2D lScreenshot = null;
			RenderTexture renderTexture = null;

			// Gathers the main camera and every camera under it, inactive ones included, sorted
			// with the game's depth comparer so they render in layer order.
			List<Camera> allCameras = new List<Camera>();
			allCameras.AddRange(Camera.main.GetComponentsInChildren<Camera>(true));
			allCameras.Sort( GameRender.CameraDepthComparer.Instance );

			renderTexture = new RenderTexture( width, height, 24 );
			renderTexture.name = "ScreenshotRT";

			lScreenshot = new Texture2D( width, height, TextureFormat.RGB24, false );
			lScreenshot.name = "GeneratedScreenshot";

			foreach( Camera tmpCamera in allCameras )
			{
				// Only cameras with no target of their own are redirected, and the depth pre-pass
				// camera is left out; cameras that already had a target keep rendering there.
				if( tmpCamera.targetTexture == null && tmpCamera.name != "DepthPrePass" )
				{
					tmpCamera.targetTexture = renderTexture;
				}     
			}

			// The shader flag is set only around the manual renders below and reset to 0 right
			// after them.
			ResourceManager.SetGlobalShaderInt( "_FlipYForRenderTextureUV", 1 );

			foreach( Camera tmpCamera in allCameras )
			{
				// Inactive or disabled cameras are skipped, as are cameras with the names listed
				// below, so none of them draws into the capture.
				if( !tmpCamera.gameObject.activeInHierarchy || !tmpCamera.enabled )
				{
					continue;
				}

				if( tmpCamera.name == "GUI" || tmpCamera.name == "InGameUIPass" || tmpCamera.name == "PostProcess" || tmpCamera.name.Contains( "WatcherFatigueCamera" ) 
					|| tmpCamera.name.Contains( "SoulMemoryCamera" ) || tmpCamera.name.Contains( "GammaCamera" ) )
				{
					continue;
				}
				
				tmpCamera.Render();
			}

			ResourceManager.SetGlobalShaderInt( "_FlipYForRenderTextureUV", 0 );

			// Every camera that was pointed at the render texture goes back to rendering on
			// screen, with its aspect recalculated from the screen.
			foreach( Camera tmpCamera in allCameras )
			{
				if( tmpCamera.targetTexture == renderTexture )
				{
					tmpCamera.targetTexture = null;
					tmpCamera.ResetAspect();
				}
			}

			// ReadPixels copies from the active render texture, so that texture must be active for
			// the read and is cleared right after it.
			RenderTexture.active = renderTexture;
			lScreenshot.ReadPixels( new Rect( 0, 0, width, height ), 0, 0 );
			lScreenshot.Apply();
			RenderTexture.active = null;

			renderTexture.DiscardContents( true, true );
			ResourceManager.DestroyTexture( renderTexture );

			// The PNG bytes are also kept in ScreenshotRawData, so the Screenshot getter can
			// decode them without reading the file back.
			byte[] bytes = lScreenshot.EncodeToPNG();
			ScreenshotRawData = bytes;
			File.WriteAllBytes( saveGameScreenshotFilePath, bytes );
			ResourceManager.DestroyTexture( lScreenshot );
		}

		private void SavePartyPortraits()
		{
			// portraitNumber advances only when a portrait texture exists, so file numbers have no
			// gaps: if the second member has no texture, the third member's portrait is saved as
			// partyMember1.
			int portraitNumber = 0;
			foreach( PartyMember partyMember in PartyManager.Instance.GetActivePrimaryPartyMembers() )
			{
				if( partyMember == null )
				{
					continue;
				}

				// An exception for one member is logged with that member's name, and the loop
				// continues with the next member.
				try
				{
					string portraitFilenamePath = FileUtility.CombinePath( SaveLoadUtils.WorkingSaveGamePath, "partyMember" + portraitNumber.ToStringInvariant() + ".png" );

					Texture2D texture = Portrait.GetTexture( partyMember, Portrait.Style.Small );
					if( texture != null )
					{
						Texture2D lResizedPortrait = GameUtilities.ResizeTexture( texture, 64/2, 82/2 );

						byte[] bytes = lResizedPortrait.EncodeToPNG();
						PartyPortraitsRawData[portraitNumber++] = bytes;
						File.WriteAllBytes( portraitFilenamePath, bytes );
						ResourceManager.DestroyTexture( lResizedPortrait );
					}
					
				}
				catch( Exception e )
				{
					Debug.LogException( e );
					Debug.LogError( "Error saving '" + partyMember.name + "' portrait." );
					continue;
				}
			}
		}

		private bool RemoveFileNameSuffix(string searchString)
		{
			// Ignores case and finds the last occurrence anywhere in the name, not only at its
			// end; the return value tells whether anything was removed.
			int index = FileName.LastIndexOf( searchString, StringComparison.OrdinalIgnoreCase );
			if( index >= 0 && index + searchString.Length <= FileName.Length  )
			{
				FileName = FileName.Remove( index, searchString.Length );
				return true;
			}

			return false;
		}

		public void Cleanup()
		{
			// Destroys decoded textures only. Bytes of slots that were never decoded remain, and
			// those slots can still be decoded later.
			if( mScreenshot != null )
			{
				ResourceManager.DestroyTexture( mScreenshot );
			}
			mScreenshot = null;

			for( int i = 0; i < mPartyPortraits.Length; i++ )
			{
				if( mPartyPortraits[i] != null )
				{
					ResourceManager.DestroyTexture( mPartyPortraits[i] );
				}

				mPartyPortraits[i] = null;
			}
		}

		#endregion

		#region Debugging

		public override string ToString()
		{
			// For debugging output this is just the file name.
			return FileName;
		}

		#endregion
	}
}
