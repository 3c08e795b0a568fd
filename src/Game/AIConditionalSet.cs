using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// One condition of a custom AI behaviour: a set of conditional scripts from the game data,
	/// optionally negated. Saved with the behaviour as the ID of its game data.
	/// </summary>
	[Serializable]
	public class AIConditionalSet : IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid( "3f0c9d41-7b52-4e8a-9c36-1d2e5a7b8c90" );
		public const int SaveVersion = 1;

		public CustomAIConditionalScriptSetGameData ConditionalSet;
		public bool ShouldNotConditional;

		/// <summary>
		/// A new condition starts from the default condition of the custom AI settings.
		/// </summary>
		public void InitDefault()
		{
			ConditionalSet = CustomAISettingsGameData.Instance.DefaultConditional;
			ShouldNotConditional = false;
		}

		public AIConditionalSet Duplicate()
		{
			AIConditionalSet duplicate = new AIConditionalSet();
			duplicate.ConditionalSet = ConditionalSet;
			duplicate.ShouldNotConditional = ShouldNotConditional;
			return duplicate;
		}

		public bool IsTargeting
		{
			get { return ConditionalSet != null && ConditionalSet.AIConditionalType == CustomAIConditionalScriptType.Targeting; }
		}

		/// <summary>
		/// Evaluates the scripts in the current script context; a negated condition passes when
		/// the scripts fail. A missing condition passes.
		/// </summary>
		public bool DoesConditionalPass()
		{
			if ( DataObject.IsNullOrEmpty( ConditionalSet ) )
				return true;
			bool result = ScriptManager.EvaluateExpression( ConditionalSet.ConditionalScripts );
			return ShouldNotConditional ? !result : result;
		}

		#region IPersistentData Implementation
		public virtual Guid GetTypeID() { return TypeID; }
		public virtual int GetSaveVersion() { return SaveVersion; }
		public virtual void PreSave() {}
		public virtual void PostLoad() {}
		public virtual bool ShouldSave() { return true; }

		public virtual void Save( BinaryWriter writer )
		{
			PersistentUtils.WriteGuid( writer, ( ConditionalSet != null ) ? ConditionalSet.ID : Guid.Empty );
			PersistentUtils.WriteBool( writer, ShouldNotConditional );
		}

		public virtual void SaveJson( StringBuilder writer )
		{
			PersistentUtils.WriteJsonGuid( writer, "ConditionalSet", ( ConditionalSet != null ) ? ConditionalSet.ID : Guid.Empty );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonBool( writer, "ShouldNotConditional", ShouldNotConditional );
		}

		public virtual void Load( BinaryReader reader, int version )
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, version );
			switch ( version )
			{
				case 1:
					ConditionalSet = ResourceManager.GetGameDataObject<CustomAIConditionalScriptSetGameData>( PersistentUtils.ReadGuid( reader ) );
					ShouldNotConditional = PersistentUtils.ReadBool( reader );
					break;
				default:
					throw new Exception( "Invalid version number " + version.ToString() + " passed into AIConditionalSet." );
			}
		}

		public virtual void LoadJson( JsonTextReader jsonReader )
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, SaveVersion );
		}
		#endregion
	}
}
