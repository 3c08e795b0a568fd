/*
 * A rule holds condition sets and an ordered list of action sets, plus a cooldown and a movement
 * rule that it copies into every action set whenever they change. Rules are built from preset data
 * by the data constructor or start blank through Init. At run time DoConditionalsPass gates the
 * rule and GetActionToCall picks the first action with a ready ability. Binary saving writes the
 * rule's own fields, then each child prefixed by its save version and type ID. Load rebuilds the
 * children from those IDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// One rule of a custom AI behaviour: when all its conditions pass, the character uses the
	/// first of its actions that it can use now. The rule's cooldown and engagement setting are
	/// handed to its actions. Saved with its conditions and actions inside the behaviour's file.
	/// </summary>
	[Serializable]
	public class AIConditionalActionSet : IPersistentData, IPersistentDataJson
	{
		/// <summary>
		/// Identifies this class in save streams; changing it makes saved rules unreadable.
		/// </summary>
		public static readonly Guid TypeID = new Guid( "c6a1f3e2-9d47-4b05-8e2a-4f7c1b3d6e58" );
		/// <summary>
		/// Load accepts only version 1.
		/// </summary>
		public const int SaveVersion = 1;

		public string Name = string.Empty;
		public List<AIConditionalSet> ConditionalSets = new List<AIConditionalSet>();
		public List<AIActionSet> ActionSets = new List<AIActionSet>();
		public float Cooldown;
		public AllowedMovementToTargetType AllowedMovementToTarget = AllowedMovementToTargetType.BreakEngagement;

		/// <summary>
		/// The parent is not saved. After loading, SetParentBehavior sets it on the rule and on
		/// every action set.
		/// </summary>
		[NonSerialized]
		private CustomAIBehavior m_parentBehavior;

		public CustomAIBehavior ParentBehavior { get { return m_parentBehavior; } }

		public AIConditionalActionSet()
		{
		}

		/// <summary>
		/// Copies a rule of a preset behaviour from the game data.
		/// </summary>
		public AIConditionalActionSet( CustomAIBehavior parentBehavior, CustomAIConditionalActionSet data )
		{
			// Expects data and both of its arrays to be non-null, since their Length is read
			// directly.
			m_parentBehavior = parentBehavior;
			// The rule's cooldown and movement rule are written into each action below; preset
			// action data supplies only the ability and targeting.
			Cooldown = data.Cooldown;
			AllowedMovementToTarget = data.AllowedMovementToTarget;

			for ( int i = 0; i < data.ConditionalSets.Length; ++i )
			{
				AIConditionalSet conditionalSet = new AIConditionalSet();
				// Conditions are copied by reference to the same game data.
				conditionalSet.ConditionalSet = data.ConditionalSets[i].ConditionalSet;
				conditionalSet.ShouldNotConditional = data.ConditionalSets[i].ShouldNotConditional;
				ConditionalSets.Add( conditionalSet );
			}

			for ( int i = 0; i < data.ActionSets.Length; ++i )
			{
				AIActionSet actionSet = new AIActionSet();
				actionSet.SetParentBehavior( parentBehavior );
				// Fields are set directly, not through SetAbility, so preset actions skip
				// ValidateTargetingData and are not registered with the parent.
				actionSet.AbilityReference = data.ActionSets[i].AbilityReference;
				actionSet.AbilityPackageReference = data.ActionSets[i].AbilityPackageReference;
				actionSet.TargetingFilter = data.ActionSets[i].TargetingFilter;
				actionSet.TargetingPreference = data.ActionSets[i].TargetingPreference;
				actionSet.Cooldown = Cooldown;
				actionSet.AllowedMovementToTarget = AllowedMovementToTarget;
				ActionSets.Add( actionSet );
			}

			// The name is taken after the conditions exist, because it comes from the first one.
			Name = GetDefaultName();
		}

		/// <summary>
		/// A new rule: the default condition and one action with no ability chosen yet.
		/// </summary>
		public void Init( CustomAIBehavior parentBehavior )
		{
			m_parentBehavior = parentBehavior;

			// Init appends to the lists, so it is meant for a freshly built rule; on a filled rule
			// it adds one more condition and action.
			AIConditionalSet conditionalSet = new AIConditionalSet();
			conditionalSet.InitDefault();
			ConditionalSets.Add( conditionalSet );

			AIActionSet actionSet = new AIActionSet();
			actionSet.SetParentBehavior( parentBehavior );
			actionSet.Cooldown = Cooldown;
			actionSet.AllowedMovementToTarget = AllowedMovementToTarget;
			ActionSets.Add( actionSet );

			Name = GetDefaultName();
		}

		/// <summary>
		/// The name of the rule's first condition.
		/// </summary>
		private string GetDefaultName()
		{
			// Returns an empty name when there are no conditions or the first one has no data.
			if ( ConditionalSets.Count > 0 && !DataObject.IsNullOrEmpty( ConditionalSets[0].ConditionalSet ) )
				return ConditionalSets[0].ConditionalSet.GetDisplayName();
			return string.Empty;
		}

		public void SetParentBehavior( CustomAIBehavior parentBehavior )
		{
			m_parentBehavior = parentBehavior;
			// The parent is pushed into each action set so that later ability changes register
			// with the same behaviour.
			for ( int i = 0; i < ActionSets.Count; ++i )
				ActionSets[i].SetParentBehavior( parentBehavior );
		}

		public void SetCooldown( float cooldown )
		{
			Cooldown = cooldown;
			// Actions always carry the rule's cooldown; setting it on one action directly is
			// overwritten the next time this runs.
			for ( int i = 0; i < ActionSets.Count; ++i )
				ActionSets[i].Cooldown = cooldown;
		}

		public void SetAllowedMovementToTarget( AllowedMovementToTargetType allowedMovementToTarget )
		{
			AllowedMovementToTarget = allowedMovementToTarget;
			for ( int i = 0; i < ActionSets.Count; ++i )
				ActionSets[i].AllowedMovementToTarget = allowedMovementToTarget;
		}

		/// <summary>
		/// True when every condition that is not about targeting passes; targeting conditions are
		/// tested per target later.
		/// </summary>
		public bool DoConditionalsPass()
		{
			for ( int i = 0; i < ConditionalSets.Count; ++i )
			{
				// Targeting conditions are skipped here, so a rule with only targeting conditions,
				// or none at all, passes.
				if ( ConditionalSets[i].IsTargeting )
					continue;
				if ( !ConditionalSets[i].DoesConditionalPass() )
					return false;
			}
			return true;
		}

		/// <summary>
		/// The first action, in order, whose ability the character has ready.
		/// </summary>
		public AIActionSet GetActionToCall( CharacterStats characterStats )
		{
			// List order is priority: an earlier action that is ready always beats a later one.
			// The result is null when none is ready, including when characterStats is null.
			for ( int i = 0; i < ActionSets.Count; ++i )
			{
				if ( ActionSets[i].GetReadyAbility( characterStats ) != null )
					return ActionSets[i];
			}
			return null;
		}

		public AIConditionalActionSet Duplicate( CustomAIBehavior parentBehavior )
		{
			AIConditionalActionSet duplicate = new AIConditionalActionSet();
			duplicate.m_parentBehavior = parentBehavior;
			duplicate.Name = Name;
			duplicate.Cooldown = Cooldown;
			duplicate.AllowedMovementToTarget = AllowedMovementToTarget;
			for ( int i = 0; i < ConditionalSets.Count; ++i )
				duplicate.ConditionalSets.Add( ConditionalSets[i].Duplicate() );
			for ( int i = 0; i < ActionSets.Count; ++i )
				duplicate.ActionSets.Add( ActionSets[i].Duplicate( parentBehavior ) );
			return duplicate;
		}

		#region IPersistentData Implementation
		public virtual Guid GetTypeID() { return TypeID; }
		public virtual int GetSaveVersion() { return SaveVersion; }
		public virtual void PreSave() {}
		public virtual void PostLoad() {}
		public virtual bool ShouldSave() { return true; }

		public virtual void Save( BinaryWriter writer )
		{
			PersistentUtils.WriteString( writer, Name );
			PersistentUtils.WriteFloat( writer, Cooldown );
			PersistentUtils.WriteEnum( writer, AllowedMovementToTarget );

			// Each count comes before its children so Load knows how many to read.
			PersistentUtils.WriteInt( writer, ConditionalSets.Count );
			for ( int i = 0; i < ConditionalSets.Count; ++i )
				SaveChild( writer, ConditionalSets[i] );

			PersistentUtils.WriteInt( writer, ActionSets.Count );
			for ( int i = 0; i < ActionSets.Count; ++i )
				SaveChild( writer, ActionSets[i] );
		}

		/// <summary>
		/// Each child is written after its save version and type ID, as the behaviour writes its
		/// rules.
		/// </summary>
		private static void SaveChild( BinaryWriter writer, IPersistentData child )
		{
			// Version first, then type ID: LoadChild reads them in this order to create the right
			// class before loading it. PreSave runs just before the child's data is written.
			PersistentUtils.WriteInt( writer, child.GetSaveVersion() );
			PersistentUtils.WriteGuid( writer, child.GetTypeID() );
			child.PreSave();
			child.Save( writer );
		}

		public virtual void SaveJson( StringBuilder writer )
		{
			PersistentUtils.WriteJsonString( writer, "Name", Name );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonFloat( writer, "Cooldown", Cooldown );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonEnum( writer, "AllowedMovementToTarget", AllowedMovementToTarget );

			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonArrayBegin( writer, "ConditionalSets" );
			for ( int i = 0; i < ConditionalSets.Count; ++i )
			{
				// The comma is written only between elements, never before the first.
				if ( i != 0 )
					PersistentUtils.WriteJsonComma( writer );
				PersistentUtils.WriteJsonObjectBegin( writer );
				ConditionalSets[i].SaveJson( writer );
				PersistentUtils.WriteJsonObjectEnd( writer );
			}
			PersistentUtils.WriteJsonArrayEnd( writer );

			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonArrayBegin( writer, "ActionSets" );
			for ( int i = 0; i < ActionSets.Count; ++i )
			{
				if ( i != 0 )
					PersistentUtils.WriteJsonComma( writer );
				PersistentUtils.WriteJsonObjectBegin( writer );
				ActionSets[i].SaveJson( writer );
				PersistentUtils.WriteJsonObjectEnd( writer );
			}
			PersistentUtils.WriteJsonArrayEnd( writer );
		}

		public virtual void Load( BinaryReader reader, int version )
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, version );
			switch ( version )
			{
				case 1:
					Name = PersistentUtils.ReadString( reader );
					Cooldown = PersistentUtils.ReadFloat( reader );
					AllowedMovementToTarget = (AllowedMovementToTargetType)PersistentUtils.ReadEnum( reader, typeof( AllowedMovementToTargetType ) );

					// Both lists are cleared first, so loading replaces the rule's contents rather
					// than adding to them.
					ConditionalSets.Clear();
					int conditionalCount = PersistentUtils.ReadInt( reader );
					for ( int i = 0; i < conditionalCount; ++i )
						ConditionalSets.Add( LoadChild( reader ) as AIConditionalSet );

					ActionSets.Clear();
					int actionCount = PersistentUtils.ReadInt( reader );
					for ( int i = 0; i < actionCount; ++i )
						ActionSets.Add( LoadChild( reader ) as AIActionSet );
					break;
				default:
					throw new Exception( "Invalid version number " + version.ToString() + " passed into AIConditionalActionSet." );
			}
		}

		private static IPersistentData LoadChild( BinaryReader reader )
		{
			int saveVersion = PersistentUtils.ReadInt( reader );
			// The class comes from the type-ID registry, is built with its parameterless
			// constructor and then loads with its own saved version. Loaded actions have no parent
			// until SetParentBehavior is called.
			Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid( PersistentUtils.ReadGuid( reader ) );
			IPersistentData child = Activator.CreateInstance( type ) as IPersistentData;
			child.Load( reader, saveVersion );
			return child;
		}

		public virtual void LoadJson( JsonTextReader jsonReader )
		{
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, SaveVersion );
		}
		#endregion
	}
}
