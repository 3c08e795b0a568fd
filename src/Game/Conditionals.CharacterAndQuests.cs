/*
 * Supplies the boolean condition checks that scripts evaluate: whether an object is the current
 * target, facts about the character in the shared ProgressionTableThis, quest progress, and
 * character stats, identity and abilities. Each method carries a ConditionalScript attribute with
 * a display label and category path, and ScriptParamN attributes giving each parameter's label,
 * description and default. Most stat checks resolve an object Guid to its CharacterStats component
 * and return false when nothing resolves. Otherwise they compare a computed number against a
 * target with CompareInt or CompareFloat, passing the actual value first, then the target, then
 * the Operator. Attribute and skill checks can also push a result notification to the UI for
 * active party members.
 */
using System;
using System.Linq;
using Game;
using Game.GameData;
using Onyx;
using UnityEngine;
using Object = UnityEngine.Object;
using Game.UI;

namespace Game {
  public static partial class Conditionals {

    /// <summary>
    /// Matches by the resolved objects, not the raw Guids, so any Guid that resolves to the same
    /// object as the special Target slot counts as the target.
    /// </summary>
    [ConditionalScript( "Is Target", "Conditionals\\PlayerTargeting" )]
    [ScriptParam0( "Object", "Object to check.", "7d150000-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    public static bool IsTarget( Guid otherGuid ) {
      var targetGuid = SpecialCharacterInstanceID.GetSpecialGUID( SpecialCharacterInstanceID.SpecialCharacterInstance.Target );
      var target = InstanceID.GetObjectByID( targetGuid );
      var other = InstanceID.GetObjectByID( otherGuid );
      // Returns false if either lookup fails. This keeps an unresolved Guid from matching an empty
      // target slot.
      if ( target == null || other == null ) {
        return false;
      }

      return target == other;
    }

    #region Progression Table

    [ConditionalScript( "(Progression Table) Is Player", "Conditionals\\Progression Table" )]
    public static bool ProgressionTableIsPlayer() {
      // Every progression-table check first tests ProgressionTableThis for null, so all of them
      // return false when no character is loaded into it.
      return ProgressionTableThis != null && ProgressionTableThis.IsPlayerCharacter;
    }

    [ConditionalScript( "(Progression Table) Is Class", "Conditionals\\Progression Table" )]
    [ScriptParam0( "Class", "The class to check.", "", "dd0f0db4-e0a9-4767-b8da-9a1a9cfe6cdc", Scripts.BrowserType.GameData )]
    public static bool ProgressionTableIsClass( Guid val ) {
      // The class game data is converted to the CharacterClass enum to index AllClassLevelData,
      // and HasClass on that entry decides the result.
      return ProgressionTableThis != null && ProgressionTableThis.AllClassLevelData[(CharacterClass)Scripts.GetGameDataByGuid<CharacterClassGameData>( val )].HasClass();
    }

    [ConditionalScript( "(Progression Table) Is Race", "Conditionals\\Progression Table" )]
    [ScriptParam0( "Race", "The race to check.", "", "00fef633-262a-46a3-91bd-b4a0d0b84bc3", Scripts.BrowserType.GameData )]
    public static bool ProgressionTableIsRace( Guid val ) {
      // Compares the looked-up race game data with the character's Race. Both sides are plain
      // object references, so this is an identity match.
      return ProgressionTableThis != null && Scripts.GetGameDataByGuid<RaceGameData>( val ) == ProgressionTableThis.Race;
    }

    [ConditionalScript( "(Progression Table) Is Subrace", "Conditionals\\Progression Table" )]
    [ScriptParam0( "Subrace", "The subrace to check.", Subrace.None )]
    public static bool ProgressionTableIsSubrace( Subrace val ) {
      return ProgressionTableThis != null && val == ProgressionTableThis.Subrace;
    }

    [ConditionalScript( "(Progression Table) Is Background", "Conditionals\\Progression Table" )]
    [ScriptParam0( "Background", "The background to check.", "", "ee60e785-dd39-48ee-a8b1-a63c6a6be146", Scripts.BrowserType.GameData )]
    public static bool ProgressionTableIsBackground( Guid val ) {
      // Background here is a game data object. The RPG-section IsBackground compares a Background
      // enum instead.
      return ProgressionTableThis != null && Scripts.GetGameDataByGuid<BackgroundGameData>( val ) == ProgressionTableThis.Background;
    }

    [ConditionalScript( "(Progression Table) Is Subclass", "Conditionals\\Progression Table" )]
    [ScriptParam0( "Subclass", "The subclass to check.", "", "d69bc336-5696-4b7d-8f09-02df82cf9164", Scripts.BrowserType.GameData )]
    public static bool ProgressionTableIsSubclass( Guid subclassId ) {
      if ( ProgressionTableThis != null ) {
        // Walks every class entry, key and value pairs, and returns true at the first one whose
        // CharacterSubClass is the requested subclass.
        foreach ( var value in ProgressionTableThis.AllClassLevelData ) {
          var subclass = ResourceManager.GetGameDataObject<CharacterSubClassGameData>( subclassId );
          // If the Guid names no subclass, no entry can match and the method falls through to
          // false.
          if ( subclass != null ) {
            if ( value.Value.CharacterSubClass == subclass ) {
              return true;
            }
          }
        }
      }
      return false;
    }

    [ConditionalScript( "(Progression Table) Has Ability", "Conditionals\\Progression Table" )]
    [ScriptParam0( "Ability", "The ability to check for.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", Scripts.BrowserType.GameData )]
    public static bool ProgressionTableHasAbility( Guid abilityId ) {
      // Matches on the ID of each known unlockable; an empty KnownUnlockables list gives false.
      return ProgressionTableThis != null && ProgressionTableThis.KnownUnlockables.Any( obj => obj.ID == abilityId );
    }

    [ConditionalScript( "(Progression Table) Is Attribute Score", "Conditionals\\Progression Table" )]
    [ScriptParam0( "Attribute", "The atrribute to check against.", AttributeType.Resolve )]
    [ScriptParam1( "Operator", "The operator to use in the check.", Operator.GreaterThan )]
    [ScriptParam2( "Value", "The value to check against.", 0 )]
    public static bool ProgressionTableIsAttribute( AttributeType attr, Operator op, int target) {
      // Reads the base attribute array indexed by the enum's integer value, not a calculated
      // score. For example, base 12 with GreaterThan and target 10 gives CompareInt(12, 10,
      // GreaterThan), which is true.
      return ProgressionTableThis != null && CompareInt( ProgressionTableThis.BaseAttributes[(int)attr], target, op );
    }

    [ConditionalScript( "(Progression Table) Is Culture", "Conditionals\\Progression Table" )]
    [ScriptParam0( "Culture", "The culture to check.", "", "f825c334-8f97-44a2-bb5e-da1178af67c1", Scripts.BrowserType.GameData )]
    public static bool ProgressionTableIsCulture( Guid val) {
      return ProgressionTableThis != null && Scripts.GetGameDataByGuid<CultureGameData>( val ) == ProgressionTableThis.Culture;
    }

    [ConditionalScript( "(Progression Table) Is Party Member", "Conditionals\\Progression Table" )]
    public static bool ProgressionTableIsPartyMember() {
      // Returns the character's own party-member flag; the party manager is not consulted.
      return ProgressionTableThis != null && ProgressionTableThis.IsPartyMember;
    }

    #endregion

    [ConditionalScript( "Is Quest On Node", "Conditionals\\Quests" )]
    [ScriptParam0("Quest Name", "Name of the quest.", "", Scripts.BrowserType.Quest )]
    [ScriptParam1("Quest Node ID", "Quest node ID.", 0 )]
    public static bool IsQuestOnNode( Guid questID, int nodeID ) {
      // Passes the quest Guid and node ID straight to the quest manager, which decides whether
      // that node is currently active.
      return QuestManagerInstance.IsQuestStateActive( questID, nodeID );
    }

    [ConditionalScript( "Is Quest Event Triggered", "Conditionals\\Quests" ), QuestEvent]
    [ScriptParam0( "Quest Name", "Name of the quest.", "", Scripts.BrowserType.Quest )]
    [ScriptParam1( "Quest Event ID", "Quest event ID.", "" )]
    public static bool IsQuestEventTriggered( Guid questID, int questEventID ) {
      // The extra QuestEvent attribute tags this check alongside ConditionalScript; the quest
      // manager answers whether the event fired.
      return QuestManagerInstance.IsEventTriggered( questID, questEventID );
    }

    [ConditionalScript( "Is Quest Addendum Triggered", "Conditionals\\Quests" )]
    [ScriptParam0( "Quest Name", "Name of the quest.", "", Scripts.BrowserType.Quest )]
    [ScriptParam1( "Addendum ID", "Addendum ID to test.", 0 )]
    public static bool IsQuestAddendumTriggered( Guid questID, int addendumtID ) {
      // Delegates to the quest manager with the quest Guid and addendum ID.
      return QuestManagerInstance.IsAddendumTriggered( questID, addendumtID );
    }

    [ConditionalScript( "Is Quest End State Triggered", "Conditionals\\Quests" )]
    [ScriptParam0( "Quest Name", "Name of the quest.", "", Scripts.BrowserType.Quest )]
    [ScriptParam1( "End State ID", "End State ID to test.", 0 )]
    public static bool IsQuestEndStateTriggered( Guid questID, int endStateID ) {
      // Delegates to the quest manager with the quest Guid and end state ID.
      return QuestManagerInstance.IsEndStateTriggered( questID, endStateID );
    }

    [ConditionalScript( "Is Quest Failed", "Conditionals\\Quests" )]
    [ScriptParam0( "Quest Name", "Name of the quest.", "", Scripts.BrowserType.Quest )]
    public static bool IsQuestFailed( Guid questID ) {
      return QuestManagerInstance.IsQuestFailed( questID );
    }

    [ConditionalScript( "Has Quest Started", "Conditionals\\Quests" ),
    ScriptParam0("Quest", "The quest to start.", "", Scripts.BrowserType.Quest )]
    public static bool HasQuestStarted(Guid questID) {
      // The last three quest checks reach the quest manager through the Onyx singleton instance
      // rather than QuestManagerInstance.
      return Onyx.SingletonBehavior<QuestManager>.Instance.HasQuestStarted( questID );
    }

    [ConditionalScript( "Is Quest Completed", "Conditionals\\Quests" ),
    ScriptParam0("Quest", "The quest to check.", "", Scripts.BrowserType.Quest)]
    public static bool IsQuestCompleted( Guid questID) {
      return Onyx.SingletonBehavior<QuestManager>.Instance.IsQuestCompleted( questID );
    }

    [ConditionalScript( "Is Quest Active", "Conditionals\\Quests" ),
    ScriptParam0("Quest", "The quest to check.", "", Scripts.BrowserType.Quest)]
    public static bool IsQuestActive(Guid questID) {
      return Onyx.SingletonBehavior<QuestManager>.Instance.IsQuestActive( questID );
    }

    [ConditionalScript( "Is Attribute Value", "Conditionals\\RPG" )]
    [StatRequirement( "attributeScore", "comparisonOperator", "attributeValue", "objectGuid", false, "" )]
    [ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Attribute", "Attribute to test.", AttributeType.Resolve )]
    [ScriptParam2( "Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo )]
    [ScriptParam3( "Value", "Compare the object's attribute score against this value.", 0 )]
    [ScriptParam4( "Hide Notification If Failure", "If true, will hide the failure notification in scripted interactions. Otherwise ignored.", false )]
    public static bool IsAttributeScoreValue( Guid objectGuid, AttributeType attributeScore, Operator comparisonOperator, int attributeValue, bool hideNotificationIfFailure )
    {
      // Resolves the object to its stats component. An unresolved Guid leaves component unset, and
      // the method returns false below.
      CharacterStats component = Scripts.TryGetComponentByGuid<CharacterStats>( objectGuid );
      // Uses the component's implicit bool conversion as the null check.
      if ( component )
      {
        // The same breakdown object is passed to CalculateAttribute and later to the notification,
        // so the notification shows whatever the calculation recorded in it.
        StatBreakdown statBreakdown = new StatBreakdown( CustomGameDataLookup.GetAttributeGameDataObject( attributeScore ) );
        bool condition = CompareInt( component.CalculateAttribute( attributeScore, statBreakdown ), attributeValue, comparisonOperator );
        // A failed check is reported only when hiding is off; a passed check is always reported.
        // For example, a failed check with hideNotificationIfFailure true shows nothing, while the
        // same failure with it false is reported.
        if ( condition || !hideNotificationIfFailure )
        {
          // Notifications are limited to active party members, so checks on other characters stay
          // silent even when they pass.
          if ( SingletonBehavior<PartyManager>.Instance.IsActivePartyMember( component ) )
          {
            UIScriptedInteractionSuccessNotification.ReportAttributeCheck( component, attributeScore, attributeValue, statBreakdown, comparisonOperator );
          }
        }
        // The return value is the comparison result alone; whether a notification was shown does
        // not change it.
        return condition;
      }
      return false;
    }

    [ConditionalScript( "Is Defense Value", "Conditionals\\RPG" ),
    StatRequirement("defenseType", "comparisonOperator", "defenseValue", "objectGuid", false, "" )]
    [ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1("Defense Type", "Defense to test.", DefenseType.Deflect )]
    [ScriptParam2("Operator", "Comparison operator.", Operator.EqualTo )]
    [ScriptParam3("Value", "Compare the object's defense against this value.", 0 )]
    public static bool IsDefenseValue( Guid objectGuid, DefenseType defenseType, Operator comparisonOperator, int defenseValue) {
      CharacterStats component = Scripts.TryGetComponentByGuid<CharacterStats>( objectGuid );
      // Returns false when the object has no stats component. Otherwise the calculated defense of
      // the given type is compared with the target value.
      return component && CompareInt( component.CalculateDefense( defenseType ), defenseValue, comparisonOperator );
    }

    [ConditionalScript( "Is Armor Rating", "Conditionals\\RPG" ),
    ScriptParam0("Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid)]
    [ScriptParam1("Damage Type", "Damage type to test.", DamageType.All )]
    [ScriptParam2("Operator", "Comparison operator.", Operator.EqualTo )]
    [ScriptParam3("Value", "Compare the object's armor rating against this value.", 0 )]
    public static bool IsArmorRating( Guid objectGuid, DamageType damageType, Operator comparisonOperator, float damageValue) {
      CharacterStats component = Scripts.TryGetComponentByGuid<CharacterStats>( objectGuid );
      // Passes null for the three extra arguments of CalculateArmorRating. The rating is a float,
      // so CompareFloat is used with the float target.
      return component && CompareFloat( component.CalculateArmorRating( damageType, null, null, null ), damageValue, comparisonOperator );
    }

    [ConditionalScript( "Is Skill Value", "Conditionals\\RPG" )]
    [StatRequirement("skillGuid", "comparisonOperator", "skillValue", "objectGuid", false, "isAssisted" )]
    [ScriptParam0("Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid)]
    [ScriptParam1("Skill Type", "Skill to test.", "", "90b913bb-960f-4f6c-8394-d01796148367", Scripts.BrowserType.GameData )]
    [ScriptParam2("Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo )]
    [ScriptParam3("Value", "Compare the object's skill against this value.", 0 )]
    [ScriptParam4("Is Assisted", "Indicates if the skill value is assisted by party members.", true )]
    [ScriptParam5("Hide Notification If Failure", "If true, will hide the failure notification in scripted interactions. Otherwise ignored.", false)]
    public static bool IsSkillValue( Guid objectGuid, Guid skillGuid, Operator comparisonOperator, int skillValue, bool isAssisted, bool hideNotificationIfFailure )
    {
      // Forwards whatever TryGetComponentByGuid returns to the overload that takes the stats
      // component, which does the calculation and any notification.
      return IsSkillValue( Scripts.TryGetComponentByGuid<CharacterStats>( objectGuid ), skillGuid, comparisonOperator, skillValue, isAssisted, hideNotificationIfFailure );
    }

    [ConditionalScript( "Is Skill Value (Scaled)", "Conditionals\\RPG" )]
    [StatRequirement( "skillGuid", "comparisonOperator", "skillValue", "objectGuid", false, "isAssisted" )]
    [ScriptParam0( "Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Skill Type", "Skill to test.", "", "90b913bb-960f-4f6c-8394-d01796148367", Scripts.BrowserType.GameData )]
    [ScriptParam2( "Operator", "Comparison operator.", Operator.GreaterThanOrEqualTo )]
    [ScriptParam3( "Value", "Compare the object's skill against this value.", 0 )]
    [ScriptParam4( "Is Assisted", "Indicates if the skill value is assisted by other party members.", true )]
    [ScriptParam5( "Scaler", "Scaler to use, if the player has enabled it.", DifficultyScaler.NONE )]
    [ScriptParam6( "Hide Notification If Failure", "If true, will hide the failure notification in scripted interactions. Otherwise ignored.", false )]
    public static bool IsSkillValueScaled( Guid objectGuid, Guid skillGuid, Operator comparisonOperator, int skillValue, bool isAssisted, DifficultyScaler scaler, bool hideNotificationIfFailure )
    {
      // Scales the required value before checking it. The target is multiplied by the scaler's
      // SkillCheckMult and rounded up with CeilToInt. For example, a value of 5 with multiplier
      // 1.3 gives 6.5, which becomes 7, and 5 with multiplier 1.0 stays 5. The object lookup then
      // happens in the Guid overload.
      return Conditionals.IsSkillValue( objectGuid, skillGuid, comparisonOperator, Mathf.CeilToInt( (float) skillValue * DifficultyScaling.Instance.GetScaleMultiplicative( scaler, (Func<DifficultyScaling.ScaleData, float>) (sd => sd.SkillCheckMult) ) ), isAssisted, hideNotificationIfFailure );
    }

    [ConditionalScript( "Is Party Skill Value Count", "Conditionals\\RPG" )]
    [ScriptParam0( "Skill Type", "Skill to test.", "", "90b913bb-960f-4f6c-8394-d01796148367", Scripts.BrowserType.GameData )]
    [ScriptParam1( "Skill Operator", "Comparison operator.", Operator.EqualTo )]
    [ScriptParam2( "Skill Value", "Compare the object's skill against this value.", 0 )]
    [ScriptParam3( "Party Operator", "Compare the party count with this operator.", Operator.EqualTo )]
    [ScriptParam4( "Party Value", "Compare how many party members pass.", 0 )]
    [ScriptParam5( "Hide Notification If Failure", "If true, will hide the failure notification in scripted interactions. Otherwise ignored.", false )]
    public static bool IsPartySkillValueCount( Guid skillGuid, Operator comparisonOperator, int skillValue, Operator partyOperator, int partyValue, bool hideNotificationIfFailure )
    {
      // Counts the active primary party members who pass the skill check, then compares that
      // count, not any skill value, with partyValue.
      var instance = Onyx.SingletonBehavior<PartyManager>.Instance;
      int passedCount = 0;
      foreach( var primaryPartyMember in instance.GetActivePrimaryPartyMembers() ) {
        // Members without a stats component are skipped and never counted.
        var memberStats = ComponentUtils.GetComponent<CharacterStats>( primaryPartyMember );
        // isAssisted is forced to false so each member is judged on their own skill. Each member's
        // check may also raise its own notification under the same hide rule.
        if ( memberStats != null && Conditionals.IsSkillValue( memberStats, skillGuid, comparisonOperator, skillValue, false, hideNotificationIfFailure ) ) {
          ++passedCount;
        }
      }
      // For example, four members with two passing, partyOperator GreaterThanOrEqualTo and
      // partyValue 2 gives CompareInt(2, 2, ...), which is true. With partyValue 3 the result is
      // false.
      return CompareInt(passedCount, partyValue, partyOperator);
    }

    [ConditionalScript( "Is Character Using S.I.", "Conditionals\\RPG" )]
    [ScriptParam0( "Character", "Character to test.", "", Scripts.BrowserType.ObjectGuid )]
    public static bool IsCharacterUsingSI( Guid character) {
      // Tests the last user for null first. If the character Guid resolves to null, it would
      // otherwise equal an empty last-user value and report true.
      return GameState.LastPersonToUseScriptedInteraction != null && InstanceID.GetObjectByID( character ) == GameState.LastPersonToUseScriptedInteraction;
    }

    [ConditionalScript( "Is Player Character Skill Check X", "Conditionals\\RPG\\SkillCheck" )]
    [ScriptParam0( "Skill Check", "Skill check index to test.", 0 )]
    public static bool IsPlayerCharacterSkillCheckX( int check)
    {
      // Compares the player's Guid with the Guid stored in skill check slot check, and matches by
      // the objects they resolve to.
      return AreGuidsSameObject( SpecialCharacterInstanceID.PlayerGuid, SpecialCharacterInstanceID.GetSkillCheckGuid( check ) );
    }

    [ConditionalScript( "Is Party Slot Skill Check X", "Conditionals\\RPG\\SkillCheck" )]
    [ScriptParam0( "Slot", "Slot to test.", 0 )]
    [ScriptParam1( "Skill Check", "Skill check index to test.", 0 )]
    public static bool IsPartySlotSkillCheckX( int slot, int check ) {
      // slot must be a valid index into PartySlotGuids. The slot's special ID is turned into a
      // Guid before it is compared with the skill check slot.
      return AreGuidsSameObject( SpecialCharacterInstanceID.GetSpecialGUID(SpecialCharacterInstanceID.PartySlotGuids[slot]), SpecialCharacterInstanceID.GetSkillCheckGuid( check ) );
    }

    [ConditionalScript( "Is Character Skill Check X", "Conditionals\\RPG\\SkillCheck" )]
    [ScriptParam0( "Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Skill Check", "Skill check index to test.", 0 )]
    public static bool IsCharacterSkillCheckX( Guid objectGuid, int check) {
      // Same comparison as the player variant, but with any object Guid supplied by the script.
      return AreGuidsSameObject( objectGuid, SpecialCharacterInstanceID.GetSkillCheckGuid( check ) );
    }

    [ConditionalScript( "Is Skill Check Token Count", "Conditionals\\RPG" )]
    [ScriptParam0( "Operator", "Comparison operator.", Operator.EqualTo )]
    [ScriptParam1( "Value", "Compare the number of set Skill Check tokens against this valid.", 0 )]
    public static bool IsSkillCheckTokenCount( Operator op, int target) {
      // Compares how many skill check tokens are set with the target using the chosen operator.
      return CompareInt( SpecialCharacterInstanceID.GetSkillCheckSetTokenCount(), target, op);
    }

    [ConditionalScript( "Has Class", "Conditionals\\RPG" )]
    [StatRequirement( "characterClass", "objectGuid" )]
    [ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Class", "Class to test.", CharacterClass.Fighter )]
    public static bool HasClass( Guid objectGuid, CharacterClass characterClass )
    {
      CharacterStats component = Scripts.TryGetComponentByGuid<CharacterStats>( objectGuid );
      // Class membership is decided by IHasCharacterClassesUtility on the stats component; a
      // missing component gives false.
      return component && IHasCharacterClassesUtility.HasClass( component, characterClass );
    }

    [ConditionalScript( "Has SubClass", "Conditionals\\RPG" )]
    [StatRequirement( "characterSubClass", "objectGuid" )]
    [ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "SubClass", "SubClass to test.", "", "d69bc336-5696-4b7d-8f09-02df82cf9164", Scripts.BrowserType.GameData )]
    public static bool HasSubClass( Guid objectGuid, Guid characterSubClass )
    {
      CharacterStats component = Scripts.TryGetComponentByGuid<CharacterStats>( objectGuid );
      // The subclass is looked up before the component check, and the looked-up value, possibly
      // null, goes to HasSubClass.
      CharacterSubClassGameData gameDataByGuid = Scripts.GetGameDataByGuid<CharacterSubClassGameData>( characterSubClass );
      return component && component.HasSubClass( gameDataByGuid );
    }

    [ConditionalScript( "Is Race", "Conditionals\\RPG" )]
    [StatRequirement( "characterRace", "objectGuid" )]
    [ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Race", "Race to test.", Race.Human )]
    public static bool IsRace( Guid objectGuid, Race characterRace) {
      // Compares the Race enum returned by GetRace for the object with the requested race.
      return GetRace( objectGuid) == characterRace;
    }

    [ConditionalScript( "Is Kith Race", "Conditionals\\RPG" ), ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    public static bool IsKith(Guid objectGuid){
      // Kith status is derived from the object's race by GameUtilities.IsKithRace rather than
      // stored on the character.
      return GameUtilities.IsKithRace( GetRace( objectGuid ) );
    }

    [ConditionalScript( "Is Subrace", "Conditionals\\RPG" )]
    [StatRequirement( "characterSubrace", "objectGuid" )]
    [ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Subrace", "Subrace to test.", Subrace.Meadow_Human )]
    public static bool IsSubrace( Guid objectGuid, Subrace characterSubrace )
    {
      // Compares the Subrace enum from GetSubrace with the requested value.
      return GetSubrace( objectGuid ) == characterSubrace;
    }

    [ConditionalScript( "Is Gender", "Conditionals\\RPG" )]
    [ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Gender", "Gender to test.", Gender.Male )]
    public static bool IsGender( Guid objectGuid, Gender gender) {
      // Compares the Gender returned by GetGender for the object with the requested gender.
      return GetGender( objectGuid ) == gender;
    }

    [ConditionalScript( "Has Ability, Talent, or Phrase", "Conditionals\\RPG" )]
    [ScriptParam0( "Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Unlockable", "The ability, talent, or phrase to check for.", "", "bf97c0f4-15e6-4e2d-bdd8-cf1e213f2d00", Scripts.BrowserType.GameData )]
    public static bool HasAbility( Guid objectGuid, Guid abilityGuid)
    {
      ProgressionUnlockableGameData gameDataByGuid = Scripts.GetGameDataByGuid<ProgressionUnlockableGameData>(abilityGuid);
      CharacterStats component = Scripts.TryGetComponentByGuid<CharacterStats>(objectGuid);
      // Ownership of the ability, talent or phrase is decided by
      // BaseProgressionTableGameData.CharacterHasAbility for this stats component.
      return component && BaseProgressionTableGameData.CharacterHasAbility(gameDataByGuid, component);
    }

    [ConditionalScript( "Is Deity", "Conditionals\\RPG" )]
    [StatRequirement( "deityId", "objectGuid" )]
    [ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Deity", "Deity to test.", "", "be41c6c3-8071-4008-995c-2f0b117b8979", Scripts.BrowserType.GameData )]
    public static bool IsDeity( Guid objectGuid, Guid deityId) {
      // Calls Equals on the object's deity with the untyped game data object looked up from
      // deityId.
      return GetDeity( objectGuid ).Equals(ResourceManager.GetGameDataObject( deityId ));
    }

    [ConditionalScript( "Is Paladin Order", "Conditionals\\RPG" )]
    [StatRequirement( "paladinOrderId", "objectGuid" )]
    [ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Paladin Order", "Paladin order to test.", "", "f72d034d-2e70-408f-99dd-d1091dbf9cb4", Scripts.BrowserType.GameData )]
    public static bool IsPaladinOrder( Guid objectGuid, Guid paladinOrderId) {
      // Same pattern as IsDeity, comparing the object's paladin order with the looked-up game
      // data.
      return GetPaladinOrder( objectGuid).Equals(ResourceManager.GetGameDataObject( paladinOrderId ));
    }

    [ConditionalScript( "Is Culture", "Conditionals\\RPG" )]
    [StatRequirement( "culture", "objectGuid" )]
    [ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Culture", "Culture to test.", "", "f825c334-8f97-44a2-bb5e-da1178af67c1", Scripts.BrowserType.GameData )]
    public static bool IsCulture( Guid objectGuid, Guid culture)
    {
      // Compares culture game data by reference with the result of GetCulture.
      return GetCulture( objectGuid ) == Scripts.GetGameDataByGuid<CultureGameData>(culture);
    }

    [ConditionalScript( "Is Background", "Conditionals\\RPG" )]
    [StatRequirement( "background", "objectGuid" )]
    [ScriptParam0( "Object", "Object to test.", "b1a8e901-0000-0000-0000-000000000000", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Background", "Background to test.", Background.None )]
    public static bool IsBackground( Guid objectGuid, Background background)
    {
      // Uses the Background enum, unlike the progression-table check, which compares background
      // game data.
      return GetBackground( objectGuid ) == background;
    }

    [ConditionalScript( "Can Use Ability", "Conditionals\\RPG" )]
    [AbilityRequirement( "abilityGuid" )]
    [ScriptParam0( "Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Ability", "The ability to check.", "", "07e64617-1712-4cc0-b72a-d513a5dbcfae", Scripts.BrowserType.GameData )]
    public static bool CanUseAbility( Guid objectGuid, Guid abilityGuid)
    {
      var ability = Scripts.GetGameDataByGuid<GenericAbilityGameData>( abilityGuid );
      var component = Scripts.TryGetComponentByGuid<CharacterStats>( objectGuid);
      // Uses an explicit null comparison and then asks the component whether the ability can be
      // used from a script.
      return component != null && component.CanUseAbilityForScript( ability );
    }

    [ConditionalScript( "Can Use Phrase", "Conditionals\\RPG" )]
    [AbilityRequirement( "phraseGuid" )]
    [ScriptParam0( "Object", "Object to test.", "", Scripts.BrowserType.ObjectGuid )]
    [ScriptParam1( "Phrase", "The phrase to check.", "", "a25d164c-20bc-4381-ab3f-bb11219d67f4", Scripts.BrowserType.GameData )]
    public static bool CanUsePhrase( Guid objectGuid, Guid phraseGuid)
    {
      var phrase = Scripts.GetGameDataByGuid<PhraseGameData>( phraseGuid );
      var component = Scripts.TryGetComponentByGuid<CharacterStats>( objectGuid );
      // Phrases go through the same CanUseAbilityForScript call as abilities, so the same
      // usability rules apply to them.
      return component != null && component.CanUseAbilityForScript( phrase );
    }

    [ConditionalScript( "Party Has Ability, Talent, or Phrase", "Conditionals\\RPG" )]
    [AbilityRequirement( "abilityGuid" )]
    [ScriptParam0( "Unlockable", "The ability, talent, or phrase to check.", "", "bf97c0f4-15e6-4e2d-bdd8-cf1e213f2d00", Scripts.BrowserType.GameData )]
    public static bool PartyHasAbility( Guid abilityGuid )
    {
      // Checks the whole party through PartyManager rather than a single object, so no object Guid
      // is taken.
      return Onyx.SingletonBehavior<PartyManager>.Instance.PartyHasAbility( Scripts.GetGameDataByGuid<ProgressionUnlockableGameData>( abilityGuid ) );
    }

  }
}
