/*
 * Defines the int-backed enumerations that game data uses for abilities, combat, characters,
 * items, ships, weather and the interface. Most members get implicit values that count up from 0
 * in declaration order, so a member's position is its number; other enums write every value out.
 * Several enums have a Count member one past the value before it, and some give one value several
 * names. Description attributes add a spaced label without changing a member's name or value. The
 * three enums marked Flags hold powers of two that are combined bitwise.
 */
namespace Game.GameData
{
    /// <summary>
    /// None is 0 and the seven modifiers take 1 to 7 in the order listed, from AdditionalUse (1) to
    /// AddAttackStatusEffects (7). A modifier inserted anywhere but the end renumbers every
    /// modifier after it, and any value held as a number would then name a different modifier.
    /// </summary>
    public enum AbilityModType
    {
        None,
        /// <summary>
        /// The Description attribute only attaches the label "Additional Use". Enum.ToString and
        /// Enum.GetName still return the member name AdditionalUse; only a reflection lookup of the
        /// attribute returns the spaced text.
        /// </summary>
        [System.ComponentModel.Description("Additional Use")] AdditionalUse,
        [System.ComponentModel.Description("Attack Speed Multiplier")] AttackSpeedMultiplier,
        [System.ComponentModel.Description("Finishing Blow Damage Percent Adjustment")] FinishingBlowDamagePercentAdjustment,
        [System.ComponentModel.Description("Negative Religious Trait Multiplier")] NegativeReligiousTraitMultiplier,
        [System.ComponentModel.Description("Replace Particle FX")] ReplaceParticleFX,
        [System.ComponentModel.Description("Add Ability Status Effects")] AddAbilityStatusEffects,
        [System.ComponentModel.Description("Add Attack Status Effects")] AddAttackStatusEffects,
    }
    /// <summary>
    /// Where a character got an ability. Ability is 0, the plain default.
    /// </summary>
    public enum AbilitySource
    {
        Ability,
        Native,
        Racial,
        Talent,
        Progression,
        Attribute,
        Grimoire,
        /// <summary>
        /// WeaponOrShield is 7, the last source, and it is the only AbilitySource member with a
        /// Description. An attribute lookup on any other source returns no attribute, so code that
        /// shows labels has to fall back to the member name.
        /// </summary>
        [System.ComponentModel.Description("Weapon Or Shield")] WeaponOrShield,
    }
    /// <summary>
    /// None is 0: the ability belongs to no set whose members replace one another.
    /// </summary>
    public enum AbilityUniqueSetType
    {
        None,
        /// <summary>
        /// Walls is 1 and Storms 2. Each names a whole set, so two abilities that carry the same
        /// one of these values belong to the same set.
        /// </summary>
        Walls,
        Storms,
    }
    /// <summary>
    /// Unlockable is 0, so an unlock style that is never set is Unlockable rather than AutoGranted
    /// (1).
    /// </summary>
    public enum AbilityUnlockStyle
    {
        Unlockable,
        [System.ComponentModel.Description("Auto Granted")] AutoGranted,
    }
    /// <summary>
    /// Primary is 0; FullAttack uses both hands.
    /// </summary>
    public enum AbilityWeaponType
    {
        Primary,
        /// <summary>
        /// OnHand is 1, between Primary (0) and FullAttack (2). OverrideAttackValue numbers its
        /// FullAttack 3, so the two enums cannot be converted by number.
        /// </summary>
        [System.ComponentModel.Description("On Hand")] OnHand,
        [System.ComponentModel.Description("Full Attack")] FullAttack,
    }
    /// <summary>
    /// None is 0 and the behaviors run from Idle (1) to WaitForDialogueToEnd (11) in the order
    /// listed. A behavior inserted in the middle shifts the numbers of every behavior after it.
    /// </summary>
    public enum AIBehaviorType
    {
        None,
        Idle,
        Move,
        Attack,
        Cast,
        Patrol,
        [System.ComponentModel.Description("Preparing To Act")] PreparingToAct,
        [System.ComponentModel.Description("Queued Action")] QueuedAction,
        [System.ComponentModel.Description("Pushed Back")] PushedBack,
        /// <summary>
        /// Standup is 9. Unlike its spaced neighbours it has no Description, so an attribute lookup
        /// on it returns nothing.
        /// </summary>
        Standup,
        [System.ComponentModel.Description("Wait For Clear Path")] WaitForClearPath,
        [System.ComponentModel.Description("Wait For Dialogue To End")] WaitForDialogueToEnd,
    }
    /// <summary>
    /// RandomOrder is 0, so an unset progression table picks its decision trees in random order.
    /// </summary>
    public enum AIDecisionTreeSelectionType
    {
        [System.ComponentModel.Description("Random Order")] RandomOrder,
        /// <summary>
        /// InOrder is 1, so it only applies where it is set explicitly.
        /// </summary>
        [System.ComponentModel.Description("In Order")] InOrder,
    }
    /// <summary>
    /// None is 0: a character that nobody summoned.
    /// </summary>
    public enum AISummonType
    {
        None,
        Summoned,
        /// <summary>
        /// AnimalCompanion is 2 and is its own value beside Summoned (1). A test for "was summoned"
        /// that compares against Summoned alone does not match an animal companion.
        /// </summary>
        [System.ComponentModel.Description("Animal Companion")] AnimalCompanion,
    }
    /// <summary>
    /// IfNotEngaged is 0 and so the default. The four choices take 0 to 3 in the order listed,
    /// ending with WillNotMove (3).
    /// </summary>
    public enum AllowedMovementToTargetType
    {
        [System.ComponentModel.Description("If Not Engaged")] IfNotEngaged,
        [System.ComponentModel.Description("Break Engagement")] BreakEngagement,
        [System.ComponentModel.Description("Must Stay In Engagement")] MustStayInEngagement,
        [System.ComponentModel.Description("Will Not Move")] WillNotMove,
    }
    /// <summary>
    /// Used as a dictionary key and named in audio data; None is 0.
    /// </summary>
    public enum AnimationAIAudioEventType
    {
        None,
        /// <summary>
        /// Idle is 1 and Combat 2. Because None holds 0, an unset event stays apart from the idle
        /// one.
        /// </summary>
        Idle,
        Combat,
        Death,
        Knockdown,
        Stun,
    }
    /// <summary>
    /// Every value is written out, from None (0) to AnimEventTargetableOff (38), with no gaps.
    /// Count (39) is therefore the number of members before it, and an array of Count entries has
    /// one slot per event, with slot 0 for None. Because the numbers are explicit, moving a line
    /// changes nothing, but a new event has to take 39 and Count has to move to 40.
    /// </summary>
    public enum AnimationEventFunctions
    {
        None = 0,
        [System.ComponentModel.Description("Anim Event Hit")] AnimEventHit = 1,
        [System.ComponentModel.Description("Anim Event Footstep")] AnimEventFootstep = 2,
        [System.ComponentModel.Description("Anim Event Audio")] AnimEventAudio = 3,
        [System.ComponentModel.Description("Anim Event Jostle")] AnimEventJostle = 4,
        [System.ComponentModel.Description("Anim Event Hit React")] AnimEventHitReact = 5,
        /// <summary>
        /// AnimEventCancelStart (6) and AnimEventCancelEnd (7) are adjacent start and end values.
        /// Other pairs are adjacent in the same way: ShowSlot and HideSlot (10, 11), Sheathe and
        /// Unsheathe (12, 13), GoVisible and GoInvisible (17, 18), and AttachTarget and
        /// DetachTarget (19, 20).
        /// </summary>
        [System.ComponentModel.Description("Anim Event Cancel Start")] AnimEventCancelStart = 6,
        [System.ComponentModel.Description("Anim Event Cancel End")] AnimEventCancelEnd = 7,
        /// <summary>
        /// AnimEventTargetableToggle (8) is a separate value from the later AnimEventTargetableOn
        /// (37) and AnimEventTargetableOff (38). Handling one of the three does not cover the
        /// others.
        /// </summary>
        [System.ComponentModel.Description("Anim Event Targetable Toggle")] AnimEventTargetableToggle = 8,
        [System.ComponentModel.Description("Anim Event Play FX")] AnimEventPlayFX = 9,
        [System.ComponentModel.Description("Anim Event Show Slot")] AnimEventShowSlot = 10,
        [System.ComponentModel.Description("Anim Event Hide Slot")] AnimEventHideSlot = 11,
        [System.ComponentModel.Description("Anim Event Sheathe")] AnimEventSheathe = 12,
        [System.ComponentModel.Description("Anim Event Unsheathe")] AnimEventUnsheathe = 13,
        [System.ComponentModel.Description("Anim Event Screen Shake")] AnimEventScreenShake = 14,
        [System.ComponentModel.Description("Anim Event Incoming Attack")] AnimEventIncomingAttack = 15,
        [System.ComponentModel.Description("Anim Event Exit Controller")] AnimEventExitController = 16,
        [System.ComponentModel.Description("Anim Event Go Visible")] AnimEventGoVisible = 17,
        [System.ComponentModel.Description("Anim Event Go Invisible")] AnimEventGoInvisible = 18,
        [System.ComponentModel.Description("Anim Event Attach Target")] AnimEventAttachTarget = 19,
        [System.ComponentModel.Description("Anim Event Detach Target")] AnimEventDetachTarget = 20,
        /// <summary>
        /// Each effect event has a clearing partner one value higher: AnimEventVFX 21 with
        /// AnimEventClearVFX 22, AnimEventPropVFX 26 with 27, and AnimEventOVSVFX 33 with 34.
        /// </summary>
        [System.ComponentModel.Description("Anim Event VFX")] AnimEventVFX = 21,
        [System.ComponentModel.Description("Anim Event Clear VFX")] AnimEventClearVFX = 22,
        [System.ComponentModel.Description("Anim Event Parry")] AnimEventParry = 23,
        [System.ComponentModel.Description("Anim Event Toggle Occlusion")] AnimEventToggleOcclusion = 24,
        [System.ComponentModel.Description("Anim Event Equip Props")] AnimEventEquipProps = 25,
        [System.ComponentModel.Description("Anim Event Prop VFX")] AnimEventPropVFX = 26,
        [System.ComponentModel.Description("Anim Event Clear Prop VFX")] AnimEventClearPropVFX = 27,
        [System.ComponentModel.Description("Anim Event Global Script")] AnimEventGlobalScript = 28,
        [System.ComponentModel.Description("Anim Event Trigger Script")] AnimEventTriggerScript = 29,
        [System.ComponentModel.Description("Anim Event Jump Start")] AnimEventJumpStart = 30,
        [System.ComponentModel.Description("Anim Event Override Teleport")] AnimEventOverrideTeleport = 31,
        [System.ComponentModel.Description("Anim Event Grapple Hit")] AnimEventGrappleHit = 32,
        [System.ComponentModel.Description("Anim Event OVS VFX")] AnimEventOVSVFX = 33,
        [System.ComponentModel.Description("Anim Event Clear OVS VFX")] AnimEventClearOVSVFX = 34,
        [System.ComponentModel.Description("Anim Event Toggle Mesh")] AnimEventToggleMesh = 35,
        [System.ComponentModel.Description("Anim Event OVS Animation Complete")] AnimEventOVSAnimationComplete = 36,
        [System.ComponentModel.Description("Anim Event Targetable On")] AnimEventTargetableOn = 37,
        [System.ComponentModel.Description("Anim Event Targetable Off")] AnimEventTargetableOff = 38,
        /// <summary>
        /// Count is 39, one past AnimEventTargetableOff, and is not an event. Adding an event
        /// before it raises Count by one.
        /// </summary>
        Count = 39
    };
    /// <summary>
    /// Values are written out from None (0) to Ambient (3). None, the default, is no animation
    /// kind.
    /// </summary>
    public enum AnimationType
    {
        None = 0,
        Attack = 1,
        Reload = 2,
        Ambient = 3,
    }
    /// <summary>
    /// Pieces take 0 to 8 with no Count member. An array indexed by piece needs 9 slots, 0 through
    /// FacialHair (8).
    /// </summary>
    public enum AppearancePieceType
    {
        None = 0,
        Body = 1,
        Boots = 2,
        Cape = 3,
        Gloves = 4,
        Helm = 5,
        Hair = 6,
        Head = 7,
        [System.ComponentModel.Description("Facial Hair")] FacialHair = 8,
    }
    /// <summary>
    /// Default is 0, so an area whose rest type is never set is neither CanRest (1) nor CantRest
    /// (2). JumpType uses the same pattern of 0, 1 and 2.
    /// </summary>
    public enum AreaRestType
    {
        Default = 0,
        [System.ComponentModel.Description("Can Rest")] CanRest = 1,
        [System.ComponentModel.Description("Cant Rest")] CantRest = 2,
    }
    /// <summary>
    /// Light 0, Medium 1 and Heavy 2 rise in order, so a test such as &gt;= Medium selects medium
    /// and heavy armor. There is no None, so an unset category reads as Light.
    /// </summary>
    public enum ArmorCategory
    {
        Light = 0,
        Medium = 1,
        Heavy = 2,
    }
    /// <summary>
    /// ArmorMaterial and ArmorType share several names but number them differently. Cloth is 2 here
    /// and 1 in ArmorType, and Mail is 5 here and 6 there, so converting one enum to the other
    /// through the number gives the wrong member.
    /// </summary>
    public enum ArmorMaterial
    {
        None = 0,
        Brigadine = 1,
        Cloth = 2,
        Leather = 3,
        Hide = 4,
        Mail = 5,
        Padded = 6,
        Plate = 7,
        Scale = 8,
        Flesh = 9,
        Bone = 10,
    }
    /// <summary>
    /// The order differs from ArmorMaterial, and BreastPlate (9) has no namesake there.
    /// </summary>
    public enum ArmorType
    {
        None = 0,
        Cloth = 1,
        Padded = 2,
        Hide = 3,
        Leather = 4,
        Scale = 5,
        Mail = 6,
        Brigandine = 7,
        Plate = 8,
        [System.ComponentModel.Description("Breast Plate")] BreastPlate = 9,
    }
    /// <summary>
    /// None (0) forces no target. The other three values fix the target as the attacker itself (1),
    /// its animal companion (2) or that companion's master (3).
    /// </summary>
    public enum AttackForcedTarget
    {
        None = 0,
        Self = 1,
        [System.ComponentModel.Description("Animal Companion")] AnimalCompanion = 2,
        [System.ComponentModel.Description("Animal Companion Master")] AnimalCompanionMaster = 3,
    }
    public enum AttackOriginCategory
    {
        None = 0,
        /// <summary>
        /// Weapon (1), TwoHandedWeapon (2), ProficientWeapon (3) and NonproficientWeapon (4) are
        /// plain values, not flags. A single field of this type holds only one of them.
        /// </summary>
        Weapon = 1,
        [System.ComponentModel.Description("Two Handed Weapon")] TwoHandedWeapon = 2,
        [System.ComponentModel.Description("Proficient Weapon")] ProficientWeapon = 3,
        /// <summary>
        /// The label adds the hyphen of "Non-Proficient", which the member name NonproficientWeapon
        /// cannot contain.
        /// </summary>
        [System.ComponentModel.Description("Non-Proficient Weapon")] NonproficientWeapon = 4,
        Spell = 5,
        [System.ComponentModel.Description("Non Spell Ability")] NonSpellAbility = 6,
        [System.ComponentModel.Description("Parent Equippable")] ParentEquippable = 7,
    }
    /// <summary>
    /// None is 0, so an attack whose range category is never set is None rather than Melee (1).
    /// </summary>
    public enum AttackRangeCategory
    {
        None = 0,
        Melee = 1,
        Ranged = 2,
    }
    public enum AttackVisualEffectEvent
    {
        [System.ComponentModel.Description("On Start")] OnStart = 0,
        [System.ComponentModel.Description("On Launch")] OnLaunch = 1,
        [System.ComponentModel.Description("On Disengage")] OnDisengage = 2,
        /// <summary>
        /// OnImpactPreDelay (3) is numbered just before OnImpact (4). OnStart (0) is the default
        /// for an unset event.
        /// </summary>
        [System.ComponentModel.Description("On Impact Pre Delay")] OnImpactPreDelay = 3,
        [System.ComponentModel.Description("On Impact")] OnImpact = 4,
        [System.ComponentModel.Description("On Hit")] OnHit = 5,
        [System.ComponentModel.Description("On Miss")] OnMiss = 6,
        /// <summary>
        /// OnAnimEvent is 7 here. VisualStateEffectEvent also has an OnAnimEvent, but numbers it 2,
        /// so the two enums' values cannot be exchanged by number.
        /// </summary>
        [System.ComponentModel.Description("On Anim Event")] OnAnimEvent = 7,
    }
    /// <summary>
    /// Resolve is 0 and Perception 5, so the six attributes index an array of Count (6) entries.
    /// The order is neither alphabetical nor that of IndexableStat, which lists Might first and
    /// Resolve last.
    /// </summary>
    public enum AttributeType
    {
        Resolve = 0,
        Might = 1,
        Dexterity = 2,
        Intellect = 3,
        Constitution = 4,
        Perception = 5,
        /// <summary>
        /// Count (6) is not an attribute. A loop from Resolve up to below Count visits all six, and
        /// a default-constructed AttributeType reads as Resolve.
        /// </summary>
        Count = 6,
    }
    /// <summary>
    /// Passive is 0 and so the default for an unset field. DefendSelf is 1, Defensive 2 and
    /// Aggressive 3.
    /// </summary>
    public enum AutoAttackType
    {
        Passive = 0,
        [System.ComponentModel.Description("Defend Self")] DefendSelf = 1,
        Defensive = 2,
        Aggressive = 3,
    }
    /// <summary>
    /// Hostile is 0 and Ally 3, and Count (4) is one past the last. TargetType also has an
    /// AllyNotSelf, but numbers it 4 rather than 1, so the two enums do not share values.
    /// </summary>
    public enum AutoTargetingType
    {
        Hostile = 0,
        [System.ComponentModel.Description("Ally Not Self")] AllyNotSelf = 1,
        Self = 2,
        Ally = 3,
        Count = 4,
    }
    /// <summary>
    /// Positive is 0 and Negative 1. AxisNeutral puts Neutral first, which moves its Positive and
    /// Negative to 1 and 2, so a cast between the two enums mismatches them.
    /// </summary>
    public enum Axis
    {
        Positive,
        Negative
    }
    public enum AxisNeutral
    {
        /// <summary>
        /// Neutral is 0, the value an unset AxisNeutral takes.
        /// </summary>
        Neutral,
        Positive,
        Negative
    }
    /// <summary>
    /// Only None has an explicit value. The backgrounds follow from Aristocrat (1) to Marksman (25)
    /// in the order listed.
    /// </summary>
    public enum Background
    {
        None = 0,
        Aristocrat,
        Artist,
        Colonist,
        Dissident,
        Drifter,
        Explorer,
        Hunter,
        Laborer,
        Mercenary,
        Merchant,
        Mystic,
        Philosopher,
        /// <summary>
        /// From Clergy (13) on, the list is no longer alphabetical. Putting a new background at its
        /// alphabetical place instead of after Marksman (25) would renumber every background that
        /// follows it.
        /// </summary>
        Clergy,
        Raider,
        Slave,
        Scholar,
        Scientist,
        Farmer,
        Soldier,
        Midwife,
        Gentry,
        Trapper,
        Missionary,
        Apprentice,
        Marksman,
    }
    /// <summary>
    /// Small 0, Medium 1 and Large 2 rise in size. Override (3) comes after them, so a test such as
    /// &lt; Override selects only the three sizes.
    /// </summary>
    public enum BlastSize
    {
        Small = 0,
        Medium = 1,
        Large = 2,
        Override = 3,
    }
    /// <summary>
    /// Down is 0 and so the default event. Check (3) and Uncheck (4) are the adjacent toggle pair.
    /// </summary>
    public enum ButtonEventType
    {
        Down = 0,
        Up = 1,
        Hover = 2,
        Check = 3,
        Uncheck = 4,
        Select = 5,
    }
    /// <summary>
    /// Five names share 0 (None, NONE, Empty, Invalid and Universal) and four share 12 (Count,
    /// Total, LastClass and Num). When names share a value, ToString and Enum.GetName may return
    /// any one of them, so code that compares names rather than values can fail on 0 and 12.
    /// </summary>
    public enum CharacterClass
    {
        None = 0,
        /// <summary>
        /// Another name for None, which some checks use.
        /// </summary>
        NONE = None,
        /// <summary>
        /// Empty and Invalid name an unset class; Universal, in filters, matches any class. All
        /// are the None value.
        /// </summary>
        Empty = None,
        Invalid = None,
        Universal = None,
        /// <summary>
        /// Fighter is 1 because the member before it, Universal, is 0. The classes then count up to
        /// Chanter (11).
        /// </summary>
        Fighter,
        Rogue,
        Priest,
        Wizard,
        Barbarian,
        Ranger,
        Druid,
        Paladin,
        Monk,
        Cipher,
        Chanter,
        /// <summary>
        /// Count is 12, one past Chanter. That is not the number of classes (11): an array of Count
        /// entries has its slot 0 for None, and slots 1 to 11 for the classes.
        /// </summary>
        Count,
        /// <summary>
        /// Other names for Count that loops over the classes use as their end.
        /// </summary>
        Total = Count,
        LastClass = Count,
        Num = Count,
    }
    /// <summary>
    /// Skin is 0 and Tattoo 1. There is no None, so an unset channel is Skin.
    /// </summary>
    public enum CharacterColorChannel
    {
        Skin = 0,
        Tattoo = 1,
    }
    /// <summary>
    /// Which palette a colour picker offers: Major and Minor share the major palette, Hair and
    /// Hair2 the subrace's hair colours, Skin and Skin2 the subrace's skin colours.
    /// </summary>
    public enum CharacterColorType
    {
        /// <summary>
        /// Major is 0 and so the default. The values run to Hair2 (5), and within each pair the
        /// second colour is one more than the first: Skin 2 and Skin2 3, Hair 4 and Hair2 5.
        /// </summary>
        Major,
        Minor,
        Skin,
        Skin2,
        Hair,
        Hair2,
    }
    /// <summary>
    /// Barbarian_Berserker is set to 0 and the rest follow in order, grouped by class with the
    /// classes alphabetical. That puts the Barbarian subclasses at 0 to 2 and Wizard_Transmuter at
    /// 48. An unset field therefore reads as Barbarian_Berserker, not Invalid. The class order
    /// differs from CharacterClass, where Barbarian is 5, so a subclass number cannot be worked out
    /// from a class number by arithmetic.
    /// </summary>
    public enum CharacterSubClassEnum
    {
        [System.ComponentModel.Description("Barbarian - Berserker")] Barbarian_Berserker = 0,
        [System.ComponentModel.Description("Barbarian - Corpse Eater")] Barbarian_CorpseEater,
        [System.ComponentModel.Description("Barbarian - Mage Slayer")] Barbarian_MageSlayer,
        /// <summary>
        /// The Chanter subclasses are 3 to 6. Stormspeaker (6) comes after Troubadour, out of
        /// alphabetical order, just as Druid_Animist (15) follows Druid_WaterShaper (14).
        /// </summary>
        [System.ComponentModel.Description("Chanter - Beckoner")] Chanter_Beckoner,
        [System.ComponentModel.Description("Chanter - Skald")] Chanter_Skald,
        [System.ComponentModel.Description("Chanter - Troubadour")] Chanter_Troubadour,
        [System.ComponentModel.Description("Chanter - Stormspeaker")] Chanter_Stormspeaker,
        [System.ComponentModel.Description("Cipher - Ascendant")] Cipher_Ascendant,
        [System.ComponentModel.Description("Cipher - Beguiler")] Cipher_Beguiler,
        [System.ComponentModel.Description("Cipher - Soul Blade")] Cipher_SoulBlade,
        [System.ComponentModel.Description("Cipher - Wild Mind")] Cipher_WildMind,
        [System.ComponentModel.Description("Druid - Fury")] Druid_Fury,
        [System.ComponentModel.Description("Druid - Lifegiver")] Druid_Lifegiver,
        [System.ComponentModel.Description("Druid - Shifter")] Druid_Shifter,
        [System.ComponentModel.Description("Druid - Water Shaper")] Druid_WaterShaper,
        [System.ComponentModel.Description("Druid - Animist")] Druid_Animist,
        [System.ComponentModel.Description("Fighter - Black Jacket")] Fighter_BlackJacket,
        [System.ComponentModel.Description("Fighter - Devoted")] Fighter_Devoted,
        [System.ComponentModel.Description("Fighter - Unbroken")] Fighter_Unbroken,
        [System.ComponentModel.Description("Monk - Helwawlker")] Monk_Helwawlker,
        [System.ComponentModel.Description("Monk - Napazca")] Monk_Napazca,
        [System.ComponentModel.Description("Monk - Shattered Pillar")] Monk_ShatteredPillar,
        [System.ComponentModel.Description("Monk - Sister Of The Reaping Moon")] Monk_SisterOfTheReapingMoon,
        /// <summary>
        /// The Paladin subclasses run 23 to 29 and the Priest subclasses 30 to 36, seven values
        /// each.
        /// </summary>
        [System.ComponentModel.Description("Paladin - Bleak Walkers")] Paladin_BleakWalkers,
        [System.ComponentModel.Description("Paladin - Darcozzi Paladini")] Paladin_DarcozziPaladini,
        [System.ComponentModel.Description("Paladin - Frermas Mes Canc Suolias")] Paladin_FrermasMesCancSuolias,
        [System.ComponentModel.Description("Paladin - Goldpact Knights")] Paladin_GoldpactKnights,
        [System.ComponentModel.Description("Paladin - Kind Wayfarers")] Paladin_KindWayfarers,
        [System.ComponentModel.Description("Paladin - The Shield Bearers Of St Elcga")] Paladin_TheShieldBearersOfStElcga,
        [System.ComponentModel.Description("Paladin - The Steel Garrote")] Paladin_TheSteelGarrote,
        [System.ComponentModel.Description("Priest - Berath")] Priest_Berath,
        [System.ComponentModel.Description("Priest - Eothas")] Priest_Eothas,
        [System.ComponentModel.Description("Priest - Harvester Of Guan")] Priest_HarvesterOfGuan,
        [System.ComponentModel.Description("Priest - Magran")] Priest_Magran,
        [System.ComponentModel.Description("Priest - Skaen")] Priest_Skaen,
        [System.ComponentModel.Description("Priest - Wael")] Priest_Wael,
        [System.ComponentModel.Description("Priest - Woedica")] Priest_Woedica,
        [System.ComponentModel.Description("Ranger - Ghost Heart ")] Ranger_GhostHeart,
        [System.ComponentModel.Description("Ranger - Gunhawk")] Ranger_Gunhawk,
        [System.ComponentModel.Description("Ranger - Sharpshooter Lodge")] Ranger_SharpshooterLodge,
        [System.ComponentModel.Description("Ranger - Stalker")] Ranger_Stalker,
        [System.ComponentModel.Description("Rogue - Assassin")] Rogue_Assassin,
        [System.ComponentModel.Description("Rogue - Streetfighter")] Rogue_Streetfighter,
        [System.ComponentModel.Description("Rogue - Trickster")] Rogue_Trickster,
        [System.ComponentModel.Description("Wizard - Conjurer")] Wizard_Conjurer,
        [System.ComponentModel.Description("Wizard - Enchanter")] Wizard_Enchanter,
        [System.ComponentModel.Description("Wizard - Evoker")] Wizard_Evoker,
        [System.ComponentModel.Description("Wizard - Illusionist")] Wizard_Illusionist,
        [System.ComponentModel.Description("Wizard - Transmuter")] Wizard_Transmuter,
        /// <summary>
        /// Invalid is 49, one past Wizard_Transmuter, so its value equals the number of subclasses.
        /// It is not 0, so a field that was never set is not Invalid.
        /// </summary>
        Invalid
    }
    /// <summary>
    /// Values are written out from None (0) to FacialHair (3). AppearancePieceType also has a
    /// FacialHair, but numbers it 8.
    /// </summary>
    public enum CharacterSubMeshType
    {
                /// <summary>
        /// Not a named mesh type.
        /// </summary>
        None = 0,
        /// <summary>
        /// Mesh is an ear extenion.
        /// </summary>
        Ear = 1,
        /// <summary>
        /// Mesh is a hair extension.
        /// </summary>
        Hair = 2,
        /// <summary>
        /// Mesh is a facial hair extension.
        /// </summary>
        [System.ComponentModel.Description("Facial Hair")] FacialHair = 3,
    }
    /// <summary>
    /// NoVocalization is 0, the default. Every other member has a namesake in ChatterEventType, but
    /// with a different number: AbilityCast is 1 here and 0 there, and GenericSpellCast1 is 20 here
    /// and 64 there. Converting between the two enums therefore has to go by name, not by number.
    /// </summary>
    public enum ChatterAbilityVocalization
    {
        [System.ComponentModel.Description("No Vocalization")] NoVocalization = 0,
        [System.ComponentModel.Description("Ability Cast")] AbilityCast = 1,
        [System.ComponentModel.Description("Barbarian Shout")] BarbarianShout = 2,
        /// <summary>
        /// ChanterChant1 to 5 are 3 to 7, ChanterInvocation1 to 5 are 8 to 12, and
        /// CipherMindWhisper1 to 5 are 13 to 17. The n-th member of a series is its first value
        /// plus n minus 1; for example, ChanterChant4 is 3 + 3 = 6.
        /// </summary>
        [System.ComponentModel.Description("Chanter Chant1")] ChanterChant1 = 3,
        [System.ComponentModel.Description("Chanter Chant2")] ChanterChant2 = 4,
        [System.ComponentModel.Description("Chanter Chant3")] ChanterChant3 = 5,
        [System.ComponentModel.Description("Chanter Chant4")] ChanterChant4 = 6,
        [System.ComponentModel.Description("Chanter Chant5")] ChanterChant5 = 7,
        [System.ComponentModel.Description("Chanter Invocation1")] ChanterInvocation1 = 8,
        [System.ComponentModel.Description("Chanter Invocation2")] ChanterInvocation2 = 9,
        [System.ComponentModel.Description("Chanter Invocation3")] ChanterInvocation3 = 10,
        [System.ComponentModel.Description("Chanter Invocation4")] ChanterInvocation4 = 11,
        [System.ComponentModel.Description("Chanter Invocation5")] ChanterInvocation5 = 12,
        [System.ComponentModel.Description("Cipher Mind Whisper1")] CipherMindWhisper1 = 13,
        [System.ComponentModel.Description("Cipher Mind Whisper2")] CipherMindWhisper2 = 14,
        [System.ComponentModel.Description("Cipher Mind Whisper3")] CipherMindWhisper3 = 15,
        [System.ComponentModel.Description("Cipher Mind Whisper4")] CipherMindWhisper4 = 16,
        [System.ComponentModel.Description("Cipher Mind Whisper5")] CipherMindWhisper5 = 17,
        [System.ComponentModel.Description("Paladin Command Allied")] PaladinCommandAllied = 18,
        [System.ComponentModel.Description("Paladin Command Enemy")] PaladinCommandEnemy = 19,
        /// <summary>
        /// GenericSpellCast1 to 5 are 20 to 24, the last values.
        /// </summary>
        [System.ComponentModel.Description("Generic Spell Cast1")] GenericSpellCast1 = 20,
        [System.ComponentModel.Description("Generic Spell Cast2")] GenericSpellCast2 = 21,
        [System.ComponentModel.Description("Generic Spell Cast3")] GenericSpellCast3 = 22,
        [System.ComponentModel.Description("Generic Spell Cast4")] GenericSpellCast4 = 23,
        [System.ComponentModel.Description("Generic Spell Cast5")] GenericSpellCast5 = 24,
    }
    /// <summary>
    /// All ninety values from 0 to 89 are written out and contiguous. There is no None, so an unset
    /// field reads as AbilityCast (0).
    /// </summary>
    public enum ChatterEventType
    {
        [System.ComponentModel.Description("Ability Cast")] AbilityCast = 0,
        /// <summary>
        /// The label "Ability or Cast Interrupted" says more than the member name
        /// AbilityCastInterrupted.
        /// </summary>
        [System.ComponentModel.Description("Ability or Cast Interrupted")] AbilityCastInterrupted = 1,
        [System.ComponentModel.Description("Attack Grunt")] AttackGrunt = 2,
        [System.ComponentModel.Description("Attack Issued")] AttackIssued = 3,
        [System.ComponentModel.Description("Barbarian Shout")] BarbarianShout = 4,
        Battlecry = 5,
        [System.ComponentModel.Description("Can Do")] CanDo = 6,
        [System.ComponentModel.Description("Cannot Do")] CannotDo = 7,
        /// <summary>
        /// ChanterChant1 to 5 are 8 to 12, ChanterInvocation1 to 5 are 13 to 17, and
        /// CipherMindWhisper1 to 5 are 18 to 22. Each series is contiguous, so its n-th member is
        /// its first value plus n minus 1; for example, CipherMindWhisper3 is 18 + 2 = 20.
        /// </summary>
        [System.ComponentModel.Description("Chanter Chant1")] ChanterChant1 = 8,
        [System.ComponentModel.Description("Chanter Chant2")] ChanterChant2 = 9,
        [System.ComponentModel.Description("Chanter Chant3")] ChanterChant3 = 10,
        [System.ComponentModel.Description("Chanter Chant4")] ChanterChant4 = 11,
        [System.ComponentModel.Description("Chanter Chant5")] ChanterChant5 = 12,
        [System.ComponentModel.Description("Chanter Invocation1")] ChanterInvocation1 = 13,
        [System.ComponentModel.Description("Chanter Invocation2")] ChanterInvocation2 = 14,
        [System.ComponentModel.Description("Chanter Invocation3")] ChanterInvocation3 = 15,
        [System.ComponentModel.Description("Chanter Invocation4")] ChanterInvocation4 = 16,
        [System.ComponentModel.Description("Chanter Invocation5")] ChanterInvocation5 = 17,
        [System.ComponentModel.Description("Cipher Mind Whisper1")] CipherMindWhisper1 = 18,
        [System.ComponentModel.Description("Cipher Mind Whisper2")] CipherMindWhisper2 = 19,
        [System.ComponentModel.Description("Cipher Mind Whisper3")] CipherMindWhisper3 = 20,
        [System.ComponentModel.Description("Cipher Mind Whisper4")] CipherMindWhisper4 = 21,
        [System.ComponentModel.Description("Cipher Mind Whisper5")] CipherMindWhisper5 = 22,
        Confirm = 23,
        Cower = 24,
        [System.ComponentModel.Description("Critical Hit")] CriticalHit = 25,
        [System.ComponentModel.Description("Critical Miss")] CriticalMiss = 26,
        [System.ComponentModel.Description("Damaged Grunt")] DamagedGrunt = 27,
        Death = 28,
        [System.ComponentModel.Description("Detectable Found")] DetectableFound = 29,
        /// <summary>
        /// DismissedFromParty (30) has no Description, although its neighbours do, so an attribute
        /// lookup on it returns nothing.
        /// </summary>
        DismissedFromParty = 30,
        [System.ComponentModel.Description("Enemy Spotted")] EnemySpotted = 31,
        [System.ComponentModel.Description("Enemy Spotted In Stealth")] EnemySpottedInStealth = 32,
        Flee = 33,
        [System.ComponentModel.Description("Hit By Friendly Fire")] HitByFriendlyFire = 34,
        [System.ComponentModel.Description("Humor Selected")] HumorSelected = 35,
        Idle = 36,
        Immobilized = 37,
        Injured = 38,
        [System.ComponentModel.Description("Inventory Full")] InventoryFull = 39,
        Investigate = 40,
        [System.ComponentModel.Description("Joins Party")] JoinsParty = 41,
        [System.ComponentModel.Description("Knocked Out")] KnockedOut = 42,
        Leading = 43,
        [System.ComponentModel.Description("Lets Chat")] LetsChat = 44,
        [System.ComponentModel.Description("Lock Pick")] LockPick = 45,
        [System.ComponentModel.Description("Low Health")] LowHealth = 46,
        [System.ComponentModel.Description("NPC Talk Group")] NPCTalkGroup = 47,
        [System.ComponentModel.Description("NPC Talk Standard")] NPCTalkStandard = 48,
        [System.ComponentModel.Description("Paladin Command Allied")] PaladinCommandAllied = 49,
        [System.ComponentModel.Description("Paladin Command Enemy")] PaladinCommandEnemy = 50,
        [System.ComponentModel.Description("Party Member Spotted")] PartyMemberSpotted = 51,
        Poisoned = 52,
        Rest = 53,
        Scouting = 54,
        Selected = 55,
        Stealing = 56,
        [System.ComponentModel.Description("Target Immune")] TargetImmune = 57,
        [System.ComponentModel.Description("Task Complete")] TaskComplete = 58,
        Trespassing = 59,
        [System.ComponentModel.Description("Weather Changed")] WeatherChanged = 60,
        /// <summary>
        /// AllyDeathGeneric, PartyAllyDeath and PartyAllyKnockOut (61 to 63) are values separate
        /// from Death (28) and KnockedOut (42). Handling one group does not cover the other.
        /// </summary>
        [System.ComponentModel.Description("Ally Death Generic")] AllyDeathGeneric = 61,
        [System.ComponentModel.Description("Party Ally Death")] PartyAllyDeath = 62,
        [System.ComponentModel.Description("Party Ally Knock Out")] PartyAllyKnockOut = 63,
        [System.ComponentModel.Description("Generic Spell Cast1")] GenericSpellCast1 = 64,
        [System.ComponentModel.Description("Generic Spell Cast2")] GenericSpellCast2 = 65,
        [System.ComponentModel.Description("Generic Spell Cast3")] GenericSpellCast3 = 66,
        [System.ComponentModel.Description("Generic Spell Cast4")] GenericSpellCast4 = 67,
        [System.ComponentModel.Description("Generic Spell Cast5")] GenericSpellCast5 = 68,
        Kill = 69,
        [System.ComponentModel.Description("Saw Attack On Friendly")] SawAttackOnFriendly = 70,
        [System.ComponentModel.Description("Item Looted Standard")] ItemLootedStandard = 71,
        [System.ComponentModel.Description("Item Looted Unique")] ItemLootedUnique = 72,
        [System.ComponentModel.Description("Item Equipped Unique")] ItemEquippedUnique = 73,
        [System.ComponentModel.Description("Item Purchased Unique")] ItemPurchasedUnique = 74,
        /// <summary>
        /// The ship events, ShipRam to ShipBraceForImpact, take 75 to 89, fifteen values. A new
        /// chatter event takes 90 if every earlier number is to stay the same.
        /// </summary>
        [System.ComponentModel.Description("Ship Ram")] ShipRam = 75,
        [System.ComponentModel.Description("Ship Full Sail")] ShipFullSail = 76,
        [System.ComponentModel.Description("Ship Half Sail")] ShipHalfSail = 77,
        [System.ComponentModel.Description("Ship Board")] ShipBoard = 78,
        [System.ComponentModel.Description("Ship Hold")] ShipHold = 79,
        [System.ComponentModel.Description("Ship Port")] ShipPort = 80,
        [System.ComponentModel.Description("Ship Starboard")] ShipStarboard = 81,
        [System.ComponentModel.Description("Ship Jibe")] ShipJibe = 82,
        [System.ComponentModel.Description("Ship Fire Forward")] ShipFireForward = 83,
        [System.ComponentModel.Description("Ship Fire Aft")] ShipFireAft = 84,
        [System.ComponentModel.Description("Ship Fire Port")] ShipFirePort = 85,
        [System.ComponentModel.Description("Ship Fire Starboard")] ShipFireStarboard = 86,
        [System.ComponentModel.Description("Ship Report")] ShipReport = 87,
        [System.ComponentModel.Description("Ship Dive")] ShipDive = 88,
        [System.ComponentModel.Description("Ship Brace For Impact")] ShipBraceForImpact = 89,
    }
    /// <summary>
    /// All is 0 and the default. EventType is 1, Group 2 and Character 3.
    /// </summary>
    public enum ChatterLevel
    {
        All = 0,
        [System.ComponentModel.Description("Event Type")] EventType = 1,
        Group = 2,
        Character = 3,
    }
    /// <summary>
    /// PanOnce is 1, PanOnceThenJustTextAlways 2, JustTextOnce 3, JustTextAlways 4 and PanAlways 5.
    /// The values are not grouped by pan or text, so no numeric range selects all the pan modes.
    /// </summary>
    public enum CinematicIntroductionPlayMode
    {
        None = 0,
        [System.ComponentModel.Description("Pan Once")] PanOnce = 1,
        [System.ComponentModel.Description("Pan Once Then Just Text Always")] PanOnceThenJustTextAlways = 2,
        [System.ComponentModel.Description("Just Text Once")] JustTextOnce = 3,
        [System.ComponentModel.Description("Just Text Always")] JustTextAlways = 4,
        [System.ComponentModel.Description("Pan Always")] PanAlways = 5,
    }
    /// <summary>
    /// Town is 0 and the default. MapType also has a Town, but numbers it 3.
    /// </summary>
    public enum CityType
    {
        Town = 0,
        City = 1,
    }
    /// <summary>
    /// MatchWindSpeed is 0 and the default. Zero (1), Light (2), Moderate (3) and Heavy (4) rise in
    /// order, and Custom (5) comes last.
    /// </summary>
    public enum CloudSpeedType
    {
        [System.ComponentModel.Description("Match Wind Speed")] MatchWindSpeed = 0,
        Zero = 1,
        Light = 2,
        Moderate = 3,
        Heavy = 4,
        Custom = 5,
    }
    /// <summary>
    /// InCombat is 0, so an unset value means InCombat rather than UseGlobalCombatState (2) or
    /// UseBehaviorCombatState (3).
    /// </summary>
    public enum CombatBehaviorType
    {
        [System.ComponentModel.Description("In Combat")] InCombat = 0,
        [System.ComponentModel.Description("Not In Combat")] NotInCombat = 1,
        [System.ComponentModel.Description("Use Global Combat State")] UseGlobalCombatState = 2,
        [System.ComponentModel.Description("Use Behavior Combat State")] UseBehaviorCombatState = 3,
    }
    /// <summary>
    /// None is 0, then North, South, East and West take 1 to 4 and the diagonals 5 to 8. The order
    /// is not clockwise: adding one to North gives South, not Northeast or East.
    /// </summary>
    public enum CompassDirection
    {
        None = 0,
        North = 1,
        South = 2,
        East = 3,
        West = 4,
        Northeast = 5,
        Northwest = 6,
        Southeast = 7,
        Southwest = 8,
    }
    /// <summary>
    /// Food is 0 and the default; there is no None. Drink is 7 here, while ItemType numbers Food 4
    /// and Drink 5, so the two enums do not match by number.
    /// </summary>
    public enum ConsumableType
    {
        Food = 0,
        Scroll = 1,
        Figurine = 2,
        Trap = 3,
        Potion = 4,
        Drug = 5,
        Explosive = 6,
        Drink = 7,
    }
    /// <summary>
    /// Fixed is 0 and the default. PerEncounter (1) and PerRest (2) carry the same numbers as in
    /// CooldownType, where 0 is None instead.
    /// </summary>
    public enum ConsumableUsageType
    {
        Fixed = 0,
        [System.ComponentModel.Description("Per Encounter")] PerEncounter = 1,
        [System.ComponentModel.Description("Per Rest")] PerRest = 2,
    }
    /// <summary>
    /// Values are written out, so reordering lines changes nothing. A new cooldown type needs the
    /// next free number, 8.
    /// </summary>
    public enum CooldownType
    {
        None = 0,
        [System.ComponentModel.Description("Per Encounter")] PerEncounter = 1,
        [System.ComponentModel.Description("Per Rest")] PerRest = 2,
        Charged = 3,
        [System.ComponentModel.Description("Per Stronghold Turn")] PerStrongholdTurn = 4,
        Spell = 5,
        [System.ComponentModel.Description("Class Power Pool")] ClassPowerPool = 6,
        [System.ComponentModel.Description("Class Accrued Resource")] ClassAccruedResource = 7,
    }
    /// <summary>
    /// X 0, Y 1 and Z 2 match the positions of x, y and z in an (x, y, z) triple.
    /// </summary>
    public enum CoordinateAxis
    {
        X = 0,
        Y = 1,
        Z = 2,
    }
    /// <summary>
    /// None is 0 and the default; LleARhemen (1) is the only named location.
    /// </summary>
    public enum CraftingLocation
    {
        None = 0,
        [System.ComponentModel.Description("Lle A Rhemen")] LleARhemen = 1,
    }
    /// <summary>
    /// The crafting screen's sounds: a crafted item of each kind, and an enchantment.
    /// </summary>
    public enum CraftingUIAudioEventType
    {
        /// <summary>
        /// ItemCrafted is 0 and the default. The kind-specific sounds run from ItemCraftedPotion
        /// (1) to ItemCraftedPoison (7), and ItemEnchanted is 8.
        /// </summary>
        [System.ComponentModel.Description("Item Crafted")] ItemCrafted,
        [System.ComponentModel.Description("Item Crafted Potion")] ItemCraftedPotion,
        [System.ComponentModel.Description("Item Crafted Scroll")] ItemCraftedScroll,
        [System.ComponentModel.Description("Item Crafted Drug")] ItemCraftedDrug,
        [System.ComponentModel.Description("Item Crafted Antidote")] ItemCraftedAntidote,
        [System.ComponentModel.Description("Item Crafted Explosive")] ItemCraftedExplosive,
        [System.ComponentModel.Description("Item Crafted Food")] ItemCraftedFood,
        [System.ComponentModel.Description("Item Crafted Poison")] ItemCraftedPoison,
        [System.ComponentModel.Description("Item Enchanted")] ItemEnchanted,
    }
    /// <summary>
    /// What a custom AI condition is for: Conditional sets decide whether an action runs,
    /// Targeting sets filter its targets.
    /// </summary>
    public enum CustomAIConditionalScriptType
    {
        /// <summary>
        /// Conditional is 0, so an unset script type is Conditional.
        /// </summary>
        Conditional,
        Targeting,
    }
    /// <summary>
    /// Food is 0, Drink 1 and Wages 2, with no None or Count. ConsumableType also puts Food at 0
    /// but Drink at 7.
    /// </summary>
    public enum DailyResourceType
    {
        Food,
        Drink,
        Wages,
    }
    /// <summary>
    /// None is 0 and the seven normal types run from Slash (1) to Corrode (7), in the order the armor
        /// switches list them. All is 8: loops run from Slash up to All, and the bestiary's
        /// ArmorRatingsKnown (8 bits) is indexed by the normal types. MAX and NONE are other names for All
        /// and None that some loops and checks use. Raw is after All, so it is not a normal type.
    /// </summary>
    public enum DamageType
    {
        None = 0,
        Slash = 1,
        Crush = 2,
        Pierce = 3,
        Burn = 4,
        Freeze = 5,
        Shock = 6,
        Corrode = 7,
        All = 8,
        /// <summary>
        /// An array sized by All (8) has slots 0 to 7: None and the seven normal types. Raw (9) has
        /// no slot in it.
        /// </summary>
        Raw = 9,
        /// <summary>
        /// MAX shares 8 with All and NONE shares 0 with None, so ToString on 8 or 0 may give either
        /// name.
        /// </summary>
        MAX = All,
        NONE = None,
    }
    /// <summary>
    /// Alive is 0 and the default. Unconscious is 1 and Dead 2, so a test such as &gt; Alive covers
    /// both.
    /// </summary>
    public enum DeathState
    {
        Alive,
        Unconscious,
        Dead,
    }
    /// <summary>
    /// Deflect to Will are 0 to 3: DefensesKnown (4 bits) and the bool[4] defense lists are indexed
        /// by them, and Count (4) follows them. Count in an ability's DefendedBy means "use the
        /// weapon's own defense". Normal is the weapon attack's usual defense, deflection, so it is the
        /// same value as Deflect. None comes after Count.
    /// </summary>
    public enum DefenseType
    {
        Deflect = 0,
        Fortitude = 1,
        Reflex = 2,
        Will = 3,
        Count = 4,
        /// <summary>
        /// None is 5, not 0. An unset DefenseType field is Deflect, and None lies outside any array
        /// of Count (4) entries.
        /// </summary>
        None = 5,
        /// <summary>
        /// Because Normal equals Deflect, ToString on 0 may return either name.
        /// </summary>
        Normal = Deflect,
    }
    /// <summary>
    /// Attach is 0 and the default; Position is 1.
    /// </summary>
    public enum EffectAttachMode
    {
        Attach,
        Position,
    }
    /// <summary>
    /// Owner is 0, Caster 1 and Target 2, so an unset attach object is Owner.
    /// </summary>
    public enum EffectAttachObject
    {
        Owner,
        Caster,
        Target,
    }
    /// <summary>
    /// Root is 0: effects attach at the object root unless data names a point.
    /// </summary>
    public enum EffectAttachType
    {
        Root,
        Ground,
        Head,
        Chest,
        Hand,
        Weapon,
    }
    public enum EffectMeshType
    {
        None,
    }
    public enum EnchantCategory
    {
        None,
        Quality,
    }
    /// <summary>
    /// The standard slots run from Head (0) to GrimoireOrTrinket and end at NumStandardSlots, which
        /// sizes the LockedSlots array; only they can be locked, and loops run from Head up to it. The
        /// weapon slots are standard (they can be locked); PrimaryWeapon is directly followed by
        /// SecondaryWeapon, which loops rely on. The values past NumStandardSlots are alternate weapon
        /// sets, summoned weapons, props and combined slot choices.
    /// </summary>
    public enum EquipmentSlot
    {
        /// <summary>
        /// Head is 0 and the standard slots take 0 to 12. That makes NumStandardSlots 13, so the
        /// LockedSlots array has 13 entries.
        /// </summary>
        Head,
        Neck,
        Armor,
        Waist,
        Feet,
        Hands,
        [System.ComponentModel.Description("Left Ring")] LeftRing,
        [System.ComponentModel.Description("Right Ring")] RightRing,
        Cape,
        Pet,
        /// <summary>
        /// PrimaryWeapon is 10 and SecondaryWeapon 11. The same pairing holds past the standard
        /// slots: PrimaryWeapon2 14 and SecondaryWeapon2 15, PrimaryWeaponSummoned 16 and
        /// SecondaryWeaponSummoned 17, and PrimaryProp 18 and SecondaryProp 19. In each pair the
        /// secondary slot is the primary plus one.
        /// </summary>
        [System.ComponentModel.Description("Primary Weapon")] PrimaryWeapon,
        [System.ComponentModel.Description("Secondary Weapon")] SecondaryWeapon,
        [System.ComponentModel.Description("Grimoire Or Trinket")] GrimoireOrTrinket,
        [System.ComponentModel.Description("Num Standard Slots")] NumStandardSlots,
        [System.ComponentModel.Description("Primary Weapon2")] PrimaryWeapon2,
        [System.ComponentModel.Description("Secondary Weapon2")] SecondaryWeapon2,
        [System.ComponentModel.Description("Primary Weapon Summoned")] PrimaryWeaponSummoned,
        [System.ComponentModel.Description("Secondary Weapon Summoned")] SecondaryWeaponSummoned,
        [System.ComponentModel.Description("Primary Prop")] PrimaryProp,
        [System.ComponentModel.Description("Secondary Prop")] SecondaryProp,
        /// <summary>
        /// BothPrimaryAndSecondary (20), PrimaryWeaponOnly (21), SecondaryWeaponOnly (22) and
        /// AnyWeapon (23) are plain values, not bit combinations. BothPrimaryAndSecondary is not
        /// PrimaryWeapon | SecondaryWeapon, which would be 10 | 11 = 11.
        /// </summary>
        [System.ComponentModel.Description("Both Primary And Secondary")] BothPrimaryAndSecondary,
        [System.ComponentModel.Description("Primary Weapon Only")] PrimaryWeaponOnly,
        [System.ComponentModel.Description("Secondary Weapon Only")] SecondaryWeaponOnly,
        [System.ComponentModel.Description("Any Weapon")] AnyWeapon,
        /// <summary>
        /// None is 24, the last value, not 0. An unset EquipmentSlot field is Head, and None lies
        /// past every slot.
        /// </summary>
        None,
    }
    /// <summary>
    /// None 0 to Critical 3 rise in order, so &gt;= Major covers Major and Critical.
    /// </summary>
    public enum FatigueLevel
    {
        None,
        Minor,
        Major,
        Critical,
    }
    /// <summary>
    /// Ordered from easiest to hardest.
    /// </summary>
    public enum GameDifficulty
    {
        /// <summary>
        /// StoryTime is 0 and so the default for an unset difficulty. Hard is 4 and PathOfTheDamned
        /// 5, so &gt;= Hard selects the two hardest.
        /// </summary>
        [System.ComponentModel.Description("Story Time")] StoryTime,
        Beginner,
        Easy,
        Normal,
        Hard,
        [System.ComponentModel.Description("Path Of The Damned")] PathOfTheDamned,
    }
    /// <summary>
    /// Male is 0, Female 1, Neuter 2; character creation casts its stored gender number to this enum.
    /// </summary>
    public enum Gender
    {
        Male,
        Female,
        /// <summary>
        /// Neuter is 2, the last value. Casting a stored number above 2 to Gender raises no error
        /// and yields a value with no name.
        /// </summary>
        Neuter,
    }
    /// <summary>
    /// None 0, Small 1, Medium 2 and Large 3 carry the same numbers as in ScreenShakeType;
    /// Knockdown (4) exists only here.
    /// </summary>
    public enum HitReactType
    {
        None,
        Small,
        Medium,
        Large,
        Knockdown,
    }
    /// <summary>
    /// Ordered from worst to best result; None is 0 for no roll.
    /// </summary>
    public enum HitType
    {
        None,
        Miss,
        /// <summary>
        /// Graze is 2 and Hit 3, so a test such as &gt;= Graze counts grazes, hits and crits but
        /// not misses or None.
        /// </summary>
        Graze,
        Hit,
        Crit,
    }
    /// <summary>
    /// None 0, Hostile 1, NonHostile 2 and All 3. The enum is not marked Flags, so All is a value
    /// of its own, even though 1 | 2 also gives 3.
    /// </summary>
    public enum HostilityType
    {
        None,
        Hostile,
        [System.ComponentModel.Description("Non Hostile")] NonHostile,
        All,
    }
    /// <summary>
    /// Sequential from 0: the bestiary formatter takes the enum's names in order and casts the
        /// index of a matching name back to this enum.
    /// </summary>
    public enum IndexableStat
    {
        None,
        Name,
        Description,
        Picture,
        Level,
        Race,
        Health,
        Accuracy,
        /// <summary>
        /// Deflection to Will (8 to 11) list the defenses in DefenseType's order, offset by 8:
        /// Reflexes is 10 here and Reflex is 2 there. The names also differ, so neither the number
        /// nor the name carries over directly.
        /// </summary>
        Deflection,
        Fortitude,
        Reflexes,
        Will,
        /// <summary>
        /// Enum.GetNames returns ArmorRating, not the label "Armor Rating". Matching names in order
        /// works on member names, and the labels play no part in it.
        /// </summary>
        [System.ComponentModel.Description("Armor Rating")] ArmorRating,
        [System.ComponentModel.Description("Special Armor Ratings")] SpecialArmorRatings,
        Immunities,
        /// <summary>
        /// Might (15) to Resolve (20) follow their own order. AttributeType puts Resolve at 0, so
        /// the two enums cannot be converted by number.
        /// </summary>
        Might,
        Constitution,
        Dexterity,
        Perception,
        Intellect,
        Resolve,
        [System.ComponentModel.Description("Primary Damage")] PrimaryDamage,
        [System.ComponentModel.Description("Secondary Damage")] SecondaryDamage,
        Abilities,
        Kills,
    }
    public enum InterruptType
    {
        None,
        Interrupt,
        Ignore,
    }
    /// <summary>
    /// Bit flags: stash and inventory filters combine them with |. None is 0.
    /// </summary>
    [System.Flags]
    public enum ItemFilter
    {
        None = 0,
        /// <summary>
        /// Each filter is one bit, from Weapons (1) to ShipCrew (32768, bit 15). Weapons | Armor is
        /// 3, and a filter is tested with (filter &amp; Armor) != 0 or with HasFlag.
        /// </summary>
        Weapons = 1 << 0,
        Armor = 1 << 1,
        Clothing = 1 << 2,
        Consumables = 1 << 3,
        [System.ComponentModel.Description("Food Or Drink")] FoodOrDrink = 1 << 4,
        Ingredients = 1 << 5,
        Quest = 1 << 6,
        Misc = 1 << 7,
        Artifact = 1 << 8,
        /// <summary>
        /// The ship filters take bits 9 to 15. With all sixteen bits set the value is 65535, which
        /// has no single name, so ToString prints it as a comma-separated list of member names.
        /// </summary>
        [System.ComponentModel.Description("Ship Hulls")] ShipHulls = 1 << 9,
        [System.ComponentModel.Description("Ship Sails")] ShipSails = 1 << 10,
        [System.ComponentModel.Description("Ship Cannons")] ShipCannons = 1 << 11,
        [System.ComponentModel.Description("Ship Flags")] ShipFlags = 1 << 12,
        [System.ComponentModel.Description("Ship Upgrades")] ShipUpgrades = 1 << 13,
        [System.ComponentModel.Description("Ship Permanent Upgrades")] ShipPermanentUpgrades = 1 << 14,
        [System.ComponentModel.Description("Ship Crew")] ShipCrew = 1 << 15,
    }
    /// <summary>
    /// None is 0: an item with no particular kind.
    /// </summary>
    public enum ItemType
    {
        None,
        Weapon,
        Consumable,
        Ingredient,
        Food,
        Drink,
        /// <summary>
        /// Ship (6) to ShipUpgrade (9) are the ship kinds. ItemType numbers ShipCrew 7, while
        /// ItemFilter makes it a bit, so the two enums are not interchangeable.
        /// </summary>
        Ship,
        [System.ComponentModel.Description("Ship Crew")] ShipCrew,
        [System.ComponentModel.Description("Ship Supply")] ShipSupply,
        [System.ComponentModel.Description("Ship Upgrade")] ShipUpgrade,
    }
    /// <summary>
    /// Default is 0: the map decides whether jumping is allowed.
    /// </summary>
    public enum JumpType
    {
        Default,
        /// <summary>
        /// CanJump (1) and CantJump (2) follow the same 0, 1 and 2 pattern as AreaRestType's
        /// Default, CanRest and CantRest.
        /// </summary>
        [System.ComponentModel.Description("Can Jump")] CanJump,
        [System.ComponentModel.Description("Cant Jump")] CantJump,
    }
    /// <summary>
    /// None is 0 and the default; Map is 1 and WorldMap 2, then Town 3, Harbor 4 and Encounter 5.
    /// </summary>
    public enum MapType
    {
        None,
        Map,
        [System.ComponentModel.Description("World Map")] WorldMap,
        Town,
        Harbor,
        Encounter,
    }
    public enum MovementType
    {
        None,
        Walk,
        Run,
    }
    /// <summary>
    /// The movie a rest plays; None plays none.
    /// </summary>
    public enum MovieType
    {
        None,
    }
    /// <summary>
    /// Primary is 1, Secondary 2 and FullAttack 3. AbilityWeaponType numbers its FullAttack 2, with
    /// Primary at 0, so the values of the two enums do not line up.
    /// </summary>
    public enum OverrideAttackValue
    {
        None,
        Primary,
        Secondary,
        [System.ComponentModel.Description("Full Attack")] FullAttack,
    }
    /// <summary>
    /// NotInParty is 0, so a status that is never set means out of the party. Active is 1,
    /// ActiveNotControllable 2, and the two inactive states are 3 and 4.
    /// </summary>
    public enum PartyMemberStatus
    {
        [System.ComponentModel.Description("Not In Party")] NotInParty,
        Active,
        [System.ComponentModel.Description("Active Not Controllable")] ActiveNotControllable,
        [System.ComponentModel.Description("Inactive Available")] InactiveAvailable,
        [System.ComponentModel.Description("Inactive On Adventure")] InactiveOnAdventure,
    }
    /// <summary>
    /// Undefined is 0 and the default; Primary is 1 and Summon 2.
    /// </summary>
    public enum PartyMemberType
    {
        Undefined,
        Primary,
        Summon,
    }
    /// <summary>
    /// None is 0: the character perceives as its stats say.
    /// </summary>
    public enum PerceptionAdjustment
    {
        None,
    }
    /// <summary>
    /// Default is 1, not 0, so an unset point of interest is None.
    /// </summary>
    public enum PointOfInterestType
    {
        None,
        Default,
    }
    public enum PrecipitationType
    {
        None,
        Rain,
        Snow,
        Hail,
    }
    /// <summary>
    /// Bit flags: each package is the bit at its ProductConfiguration.PackageIndex position, so
        /// ActivePackage holds a set of packages and HasPackage tests bits.
    /// </summary>
    [System.Flags]
    public enum ProductPackage
    {
        /// <summary>
        /// BaseGame is bit 0 (value 1) and BackerBeta bit 1 (2). No member is 0, so an empty
        /// package set has no name and ToString on it gives "0".
        /// </summary>
        [System.ComponentModel.Description("Base Game")] BaseGame = 1 << 0,
        [System.ComponentModel.Description("Backer Beta")] BackerBeta = 1 << 1,
        /// <summary>
        /// LAX1 to LAX4 are bits 2 to 5 (4 to 32), LAXA to LAXD are bits 6 to 9 (64 to 512), and
        /// LAXE is bit 11 (2048). For example, BaseGame | LAX1 is 1 + 4 = 5.
        /// </summary>
        LAX1 = 1 << 2,
        LAX2 = 1 << 3,
        LAX3 = 1 << 4,
        LAX4 = 1 << 5,
        LAXA = 1 << 6,
        LAXB = 1 << 7,
        LAXC = 1 << 8,
        LAXD = 1 << 9,
        Unused = 1 << 10,
        LAXE = 1 << 11,
    }
    /// <summary>
    /// Bit flags: an ability unlock names the categories it counts against, and a category name is
    /// found by testing its flag.
    /// </summary>
    [System.Flags]
    public enum ProgressionCategoryFlag
    {
        None = 0,
        /// <summary>
        /// General is 1, Proficiency 2 and Custom1 4, so an unlock that counts against General and
        /// Proficiency carries 3. HasFlag(None) returns true for every value, so testing for None
        /// has to compare with 0 instead.
        /// </summary>
        General = 1 << 0,
        Proficiency = 1 << 1,
        Custom1 = 1 << 2,
    }
    public enum QueueType
    {
        None,
        Queue,
        Discard,
    }
    /// <summary>
    /// None is 0; Universal (last) matches any race in filters.
    /// </summary>
    public enum Race
    {
        None,
        Human,
        Elf,
        Dwarf,
        Godlike,
        Orlan,
        Aumaua,
        /// <summary>
        /// Universal is 7, one past Aumaua (6). The real races are 1 to 6, from Human to Aumaua.
        /// </summary>
        Universal,
    }
    public enum RegionEnum
    {
        None,
    }
    /// <summary>
    /// VeryNegative is 0 and VeryPositive 4, with Neutral in the middle at 2. The default for an
    /// unset threshold is therefore VeryNegative, not Neutral.
    /// </summary>
    public enum RelationshipThreshold
    {
        [System.ComponentModel.Description("Very Negative")] VeryNegative,
        Negative,
        Neutral,
        Positive,
        [System.ComponentModel.Description("Very Positive")] VeryPositive,
    }
    /// <summary>
    /// Where the party rests: in camp (where the map allows it) or at an inn.
    /// </summary>
    public enum RestMode
    {
        Camp,
        Inn,
    }
    public enum ScreenShakeType
    {
        None,
        Small,
        Medium,
        Large,
    }
    public enum ScriptedBehaviorType
    {
        None,
        [System.ComponentModel.Description("Use Scripted Object")] UseScriptedObject,
    }
    /// <summary>
    /// None 0, Allies 1 and Enemies 2 are not flags, so one value cannot name both allies and
    /// enemies.
    /// </summary>
    public enum ShareTargetTypes
    {
        None,
        Allies,
        Enemies,
    }
    public enum ShipAttributeType
    {
        None,
        [System.ComponentModel.Description("Combat Speed")] CombatSpeed,
    }
    /// <summary>
    /// Fore 0, Starboard 1, Aft 2 and Port 3 go round the ship clockwise when seen from above, so
    /// (bearing + 2) % 4 gives the opposite side: Fore gives Aft, and Starboard gives Port.
    /// ShipUpgradeSlotType puts CannonsPort at 2 and CannonsFore at 4, so no fixed offset maps a
    /// bearing to its cannon slot.
    /// </summary>
    public enum ShipCombatRelativeBearing
    {
        Fore,
        Starboard,
        Aft,
        Port,
    }
    public enum ShipCrewAttribute
    {
        None,
    }
    /// <summary>
    /// Invalid (-1) is no job at all and None (0) an unassigned crew member. Captain to Deckhand are
        /// the jobs; Count follows them, and Reserve and Unassigned come after it.
    /// </summary>
    public enum ShipCrewJobType
    {
        Invalid = -1,
        None = 0,
        /// <summary>
        /// Captain is 1 because None is 0. The eight jobs run 1 to 8, ending at Deckhand, so Count
        /// is 9 and an array of Count entries keeps slot 0 for None.
        /// </summary>
        Captain,
        Boatswain,
        Helmsman,
        Navigator,
        Surgeon,
        Cook,
        Cannoneer,
        Deckhand,
        Count,
        /// <summary>
        /// Reserve (10) and Unassigned (11) lie past Count and so outside such an array, as Invalid
        /// (-1) lies below it.
        /// </summary>
        Reserve,
        Unassigned,
    }
    /// <summary>
    /// None is 0, Damaged 1 and Sinking 2, so &gt;= Damaged also covers a sinking ship.
    /// </summary>
    public enum ShipDamageState
    {
        None,
        Damaged,
        Sinking,
    }
    /// <summary>
    /// None is 0, then Close 1, Medium 2 and Far 3, so comparing values compares distances, with
    /// None below Close.
    /// </summary>
    public enum ShipDistance
    {
        None,
        Close,
        Medium,
        Far,
    }
    /// <summary>
    /// Hold is 0 and so the default action. SailHalf is 1 and SailFull 2, the three turns take 3 to
    /// 5, and FireCannons is 6.
    /// </summary>
    public enum ShipDuelActionType
    {
        Hold,
        [System.ComponentModel.Description("Sail Half")] SailHalf,
        [System.ComponentModel.Description("Sail Full")] SailFull,
        [System.ComponentModel.Description("Turn Port")] TurnPort,
        [System.ComponentModel.Description("Turn Starboard")] TurnStarboard,
        [System.ComponentModel.Description("Turn Reverse")] TurnReverse,
        [System.ComponentModel.Description("Fire Cannons")] FireCannons,
    }
    /// <summary>
    /// Hull is 0 and Sail 1, then AnyCrew 2, AboveDeckCrew 3 and BelowDeckCrew 4. ShipDuelEventType
    /// lists HullDamage to BelowDeckCrewDamage as 0 to 4 in the same order, so these five numbers
    /// coincide between the two enums.
    /// </summary>
    public enum ShipDuelDamageType
    {
        Hull,
        Sail,
        [System.ComponentModel.Description("Any Crew")] AnyCrew,
        [System.ComponentModel.Description("Above Deck Crew")] AboveDeckCrew,
        [System.ComponentModel.Description("Below Deck Crew")] BelowDeckCrew,
    }
    public enum ShipDuelEventType
    {
        [System.ComponentModel.Description("Hull Damage")] HullDamage,
        [System.ComponentModel.Description("Sail Damage")] SailDamage,
        [System.ComponentModel.Description("Crew Damage")] CrewDamage,
        [System.ComponentModel.Description("Above Deck Crew Damage")] AboveDeckCrewDamage,
        [System.ComponentModel.Description("Below Deck Crew Damage")] BelowDeckCrewDamage,
        [System.ComponentModel.Description("Lose Resource")] LoseResource,
        [System.ComponentModel.Description("Lose Repair Supplies")] LoseRepairSupplies,
        [System.ComponentModel.Description("Multiply Combat Speed")] MultiplyCombatSpeed,
        [System.ComponentModel.Description("Sink Clock")] SinkClock,
    }
    /// <summary>
    /// None is 0, AboveDeck 1 and BelowDeck 2. ShipDuelDamageType uses 3 and 4 for its above-deck
    /// and below-deck crew.
    /// </summary>
    public enum ShipLocation
    {
        None,
        [System.ComponentModel.Description("Above Deck")] AboveDeck,
        [System.ComponentModel.Description("Below Deck")] BelowDeck,
    }
    public enum ShipMovementType
    {
        None,
        Sail,
        Drift,
    }
    /// <summary>
    /// Always is 0 and so the default; Player is 1, Encounter 2 and Override 3.
    /// </summary>
    public enum ShipSpawnType
    {
        Always,
        Player,
        Encounter,
        Override,
    }
    /// <summary>
    /// Ammunition is 0 and Repair 1. There is no None, so an unset supply type is Ammunition.
    /// </summary>
    public enum ShipSupplyType
    {
        Ammunition,
        Repair,
    }
    public enum ShipType
    {
        None,
    }
    /// <summary>
    /// Hull is 0, Sails 1, the four cannon slots 2 to 5 and Flag 6, which makes seven slots with no
    /// Count. An array with one entry per slot needs seven entries.
    /// </summary>
    public enum ShipUpgradeSlotType
    {
        Hull,
        Sails,
        [System.ComponentModel.Description("Cannons Port")] CannonsPort,
        [System.ComponentModel.Description("Cannons Starboard")] CannonsStarboard,
        [System.ComponentModel.Description("Cannons Fore")] CannonsFore,
        [System.ComponentModel.Description("Cannons Aft")] CannonsAft,
        Flag,
    }
    /// <summary>
    /// None is 0: a plain special ability. The others name the ability class that runs it.
    /// </summary>
    public enum SpecialGenericAbilityType
    {
        None,
        /// <summary>
        /// Blast is 1 and Wildstrike 21. Apart from None, the names are in alphabetical order, so a
        /// new type placed at its alphabetical position would renumber every type after it.
        /// </summary>
        Blast,
        BorrowedInstinct,
        ChanterTrait,
        CripplingGuard,
        CrucibleOfSuffering,
        DeepWounds,
        Frenzy,
        GenericAbilityWithPositionSwap,
        GrimoireSlam,
        ImmediateReloadAbility,
        Opportunist,
        PartyAbility,
        PsychicBacklashTrait,
        RootingPain,
        SoulMirror,
        StunningShots,
        SwornEnemy,
        TacticalMeld,
        TriggeredOnDeathAbility,
        TriggeredOnKillAbility,
        Wildstrike,
    }
    /// <summary>
    /// StackIfAlreadyApplied is 0, so an unset apply behavior is StackIfAlreadyApplied. The other
    /// five take 1 to 5.
    /// </summary>
    public enum StatusEffectApplyBehavior
    {
        [System.ComponentModel.Description("Stack If Already Applied")] StackIfAlreadyApplied,
        [System.ComponentModel.Description("Dont Apply If Already Applied")] DontApplyIfAlreadyApplied,
        [System.ComponentModel.Description("Remove Existing If Already Applied")] RemoveExistingIfAlreadyApplied,
        [System.ComponentModel.Description("Use Longer Duration If Already Applied")] UseLongerDurationIfAlreadyApplied,
        [System.ComponentModel.Description("Add Duration If Already Applied")] AddDurationIfAlreadyApplied,
        [System.ComponentModel.Description("Make It Last Longer")] MakeItLastLonger,
    }
    /// <summary>
    /// ApplyOnTick is 0 and the default; ApplyOverTime is 1, ApplyAtStart 2 and ApplyAtEnd 3.
    /// </summary>
    public enum StatusEffectApplyType
    {
        [System.ComponentModel.Description("Apply On Tick")] ApplyOnTick,
        [System.ComponentModel.Description("Apply Over Time")] ApplyOverTime,
        [System.ComponentModel.Description("Apply At Start")] ApplyAtStart,
        [System.ComponentModel.Description("Apply At End")] ApplyAtEnd,
    }
    public enum StatusEffectChildUsageType
    {
        None,
        Child,
        [System.ComponentModel.Description("Triggered Child")] TriggeredChild,
        Transfer,
    }
    /// <summary>
    /// UseDurationTime is 0 and the default; Instant is 1, Infinite 2, Temporary 3 and OneHitUse 4.
    /// </summary>
    public enum StatusEffectDurationType
    {
        [System.ComponentModel.Description("Use Duration Time")] UseDurationTime,
        Instant,
        Infinite,
        Temporary,
        [System.ComponentModel.Description("One Hit Use")] OneHitUse,
    }
    /// <summary>
    /// Add is 0, so an unset operator is Add; Multiply is 1 and MultiplySquareRoot 2.
    /// </summary>
    public enum StatusEffectStatModOperatorType
    {
        Add,
        Multiply,
        [System.ComponentModel.Description("Multiply Square Root")] MultiplySquareRoot,
    }
    /// <summary>
    /// None is 0; the rest are named by status effect data.
    /// </summary>
    public enum StatusEffectType
    {
        None = 0,
        /// <summary>
        /// AOEDamageMultiplier is 1, and the types follow in case-sensitive alphabetical order up
        /// to Will (185). A type inserted at its alphabetical place renumbers every type after it.
        /// </summary>
        [System.ComponentModel.Description("AOEDamage Multiplier")] AOEDamageMultiplier,
        AOEDefense,
        [System.ComponentModel.Description("Ability Power Pool Maximum")] AbilityPowerPoolMaximum,
        [System.ComponentModel.Description("Add Empower Points")] AddEmpowerPoints,
        [System.ComponentModel.Description("Add Focus")] AddFocus,
        [System.ComponentModel.Description("Add Phrases")] AddPhrases,
        [System.ComponentModel.Description("Add Resource")] AddResource,
        [System.ComponentModel.Description("Add Wounds")] AddWounds,
        [System.ComponentModel.Description("Adjust Duration Of Beneficial Effects")] AdjustDurationOfBeneficialEffects,
        [System.ComponentModel.Description("Adjust Duration Of Hostile Effects")] AdjustDurationOfHostileEffects,
        [System.ComponentModel.Description("Adjust Max Empower Points")] AdjustMaxEmpowerPoints,
        [System.ComponentModel.Description("Adjust Soulbind Progress")] AdjustSoulbindProgress,
        [System.ComponentModel.Description("Affliction Immunity")] AfflictionImmunity,
        [System.ComponentModel.Description("Affliction Resistance")] AfflictionResistance,
        [System.ComponentModel.Description("Affliction Type Duration Adjustment")] AfflictionTypeDurationAdjustment,
        [System.ComponentModel.Description("Affliction Type Duration Mult")] AfflictionTypeDurationMult,
        [System.ComponentModel.Description("All Accuracy")] AllAccuracy,
        [System.ComponentModel.Description("All Defense")] AllDefense,
        [System.ComponentModel.Description("All Defense Except Deflection")] AllDefenseExceptDeflection,
        [System.ComponentModel.Description("Ao EMult")] AoEMult,
        [System.ComponentModel.Description("Apply Status Effect On Event")] ApplyStatusEffectOnEvent,
        [System.ComponentModel.Description("Apply Status Effect On Event With Chance")] ApplyStatusEffectOnEventWithChance,
        [System.ComponentModel.Description("Apply Status Effect To Enemy By Damage Dealt")] ApplyStatusEffectToEnemyByDamageDealt,
        [System.ComponentModel.Description("Apply Status Effect To Enemy By Damage Recieved")] ApplyStatusEffectToEnemyByDamageRecieved,
        [System.ComponentModel.Description("Apply Status Effect To Enemy By Damage Type")] ApplyStatusEffectToEnemyByDamageType,
        [System.ComponentModel.Description("Apply Status Effect To Enemy On Event")] ApplyStatusEffectToEnemyOnEvent,
        [System.ComponentModel.Description("Apply Status Effect To Enemy On Event With Chance")] ApplyStatusEffectToEnemyOnEventWithChance,
        [System.ComponentModel.Description("Apply Status Effect To Enemy With Damage Burst")] ApplyStatusEffectToEnemyWithDamageBurst,
        [System.ComponentModel.Description("Apply Status Effect To Self By Damage Dealt")] ApplyStatusEffectToSelfByDamageDealt,
        [System.ComponentModel.Description("Apply Status Effect To Self By Damage Recieved")] ApplyStatusEffectToSelfByDamageRecieved,
        [System.ComponentModel.Description("Armor Rating")] ArmorRating,
        [System.ComponentModel.Description("Armor Speed Factor Adj")] ArmorSpeedFactorAdj,
        [System.ComponentModel.Description("Attack Enemy On Event With Chance")] AttackEnemyOnEventWithChance,
        [System.ComponentModel.Description("Attack Resistance")] AttackResistance,
        [System.ComponentModel.Description("Attack Speed Multiplier")] AttackSpeedMultiplier,
        [System.ComponentModel.Description("Attack Target On Event")] AttackTargetOnEvent,
        [System.ComponentModel.Description("Attacks Target All")] AttacksTargetAll,
        [System.ComponentModel.Description("Backstab Accuracy")] BackstabAccuracy,
        [System.ComponentModel.Description("Beneficial Effect Duration Multiplier")] BeneficialEffectDurationMultiplier,
        [System.ComponentModel.Description("Bonus Accuracy For Nearest Ally On Same Enemy")] BonusAccuracyForNearestAllyOnSameEnemy,
        [System.ComponentModel.Description("Bonus Crit To Hit Chance")] BonusCritToHitChance,
        [System.ComponentModel.Description("Bonus Damage Proc")] BonusDamageProc,
        [System.ComponentModel.Description("Bonus Graze To Hit Chance")] BonusGrazeToHitChance,
        [System.ComponentModel.Description("Bonus Graze To Hit Chance Melee One Hand")] BonusGrazeToHitChanceMeleeOneHand,
        [System.ComponentModel.Description("Bonus Graze To Miss Chance")] BonusGrazeToMissChance,
        [System.ComponentModel.Description("Bonus Healing Given Mult")] BonusHealingGivenMult,
        [System.ComponentModel.Description("Bonus Hit To Crit Chance")] BonusHitToCritChance,
        [System.ComponentModel.Description("Bonus Hit To Crit Chance Enemy Distance")] BonusHitToCritChanceEnemyDistance,
        [System.ComponentModel.Description("Bonus Hit To Crit Chance Enemy Health")] BonusHitToCritChanceEnemyHealth,
        [System.ComponentModel.Description("Bonus Hit To Graze Chance")] BonusHitToGrazeChance,
        [System.ComponentModel.Description("Bonus Miss To Graze Chance")] BonusMissToGrazeChance,
        [System.ComponentModel.Description("Bonus Quick Slots")] BonusQuickSlots,
        [System.ComponentModel.Description("Bonus Ranged Weapon Close Enemy Damage Mult")] BonusRangedWeaponCloseEnemyDamageMult,
        [System.ComponentModel.Description("Bonus Shield Deflection")] BonusShieldDeflection,
        [System.ComponentModel.Description("Bonus Weapon Sets")] BonusWeaponSets,
        [System.ComponentModel.Description("Break All Engagement")] BreakAllEngagement,
        [System.ComponentModel.Description("Break Engagement")] BreakEngagement,
        [System.ComponentModel.Description("Cannot Equip Offhand")] CannotEquipOffhand,
        [System.ComponentModel.Description("Cannot Equip Shields")] CannotEquipShields,
        [System.ComponentModel.Description("Cannot Move")] CannotMove,
        [System.ComponentModel.Description("Cannot Use Potions")] CannotUsePotions,
        [System.ComponentModel.Description("Cannot Use Scrolls")] CannotUseScrolls,
        [System.ComponentModel.Description("Cant Use Food Drink Drugs")] CantUseFoodDrinkDrugs,
        /// <summary>
        /// Another name for CantUseFoodDrinkDrugs: consumables check this name, effects register under that one.
        /// </summary>
        CannotUseFoodDrinkDrugs = CantUseFoodDrinkDrugs,
        [System.ComponentModel.Description("Change Form")] ChangeForm,
        [System.ComponentModel.Description("Chanter Phrase Ao EMult")] ChanterPhraseAoEMult,
        Concentration,
        Constitution,
        [System.ComponentModel.Description("Convert Damage To Healing")] ConvertDamageToHealing,
        [System.ComponentModel.Description("Critical Damage Multiplier")] CriticalDamageMultiplier,
        [System.ComponentModel.Description("DOTTick Mult")] DOTTickMult,
        Damage,
        [System.ComponentModel.Description("Damage And Apply Status")] DamageAndApplyStatus,
        [System.ComponentModel.Description("Damage Minimum")] DamageMinimum,
        [System.ComponentModel.Description("Damage Plus Status Effect")] DamagePlusStatusEffect,
        Deflection,
        Destroy,
        Dexterity,
        [System.ComponentModel.Description("Disable Active Abilities")] DisableActiveAbilities,
        [System.ComponentModel.Description("Disable Hostile Abilities")] DisableHostileAbilities,
        [System.ComponentModel.Description("Disable Keyword Abilities")] DisableKeywordAbilities,
        [System.ComponentModel.Description("Disable Modal Abilities")] DisableModalAbilities,
        [System.ComponentModel.Description("Disable Spellcasting")] DisableSpellcasting,
        [System.ComponentModel.Description("Disengagement Accuracy")] DisengagementAccuracy,
        [System.ComponentModel.Description("Disengagement Damage")] DisengagementDamage,
        [System.ComponentModel.Description("Disengagement Defense")] DisengagementDefense,
        [System.ComponentModel.Description("Distant Enemy Bonus")] DistantEnemyBonus,
        [System.ComponentModel.Description("Distant Enemy Weapon Accuracy Bonus")] DistantEnemyWeaponAccuracyBonus,
        [System.ComponentModel.Description("Dual Wield Weapon Recovery Multiplier")] DualWieldWeaponRecoveryMultiplier,
        [System.ComponentModel.Description("Enemies Needed To Flank Adj")] EnemiesNeededToFlankAdj,
        [System.ComponentModel.Description("Enemy Crit To Hit Chance")] EnemyCritToHitChance,
        [System.ComponentModel.Description("Enemy Critical Damage Multiplier")] EnemyCriticalDamageMultiplier,
        [System.ComponentModel.Description("Enemy Deflect Reflex Hit To Graze Chance")] EnemyDeflectReflexHitToGrazeChance,
        [System.ComponentModel.Description("Enemy Fortitude Will Hit To Graze Chance")] EnemyFortitudeWillHitToGrazeChance,
        [System.ComponentModel.Description("Enemy Graze To Miss Chance")] EnemyGrazeToMissChance,
        [System.ComponentModel.Description("Enemy Hit To Crit Chance")] EnemyHitToCritChance,
        [System.ComponentModel.Description("Enemy Hit To Graze Chance")] EnemyHitToGrazeChance,
        [System.ComponentModel.Description("Enemy Reflex Graze To Miss Chance")] EnemyReflexGrazeToMissChance,
        [System.ComponentModel.Description("Engagement Limit")] EngagementLimit,
        [System.ComponentModel.Description("Extra Straight Bounces")] ExtraStraightBounces,
        [System.ComponentModel.Description("Finishing Blow Damage Mult")] FinishingBlowDamageMult,
        [System.ComponentModel.Description("Force Walk")] ForceWalk,
        Fortitude,
        [System.ComponentModel.Description("Grimoire Cooldown Bonus")] GrimoireCooldownBonus,
        Health,
        [System.ComponentModel.Description("Health Multiplier")] HealthMultiplier,
        [System.ComponentModel.Description("Health Recharge Rate")] HealthRechargeRate,
        [System.ComponentModel.Description("Health Recharge Rate Multiplier")] HealthRechargeRateMultiplier,
        [System.ComponentModel.Description("Hides Health")] HidesHealth,
        [System.ComponentModel.Description("Hostile Effect Duration Multiplier")] HostileEffectDurationMultiplier,
        Immunity,
        Injury,
        [System.ComponentModel.Description("Injury Max Health Multiplier")] InjuryMaxHealthMultiplier,
        Intellect,
        [System.ComponentModel.Description("Inverse Keyword Immunity")] InverseKeywordImmunity,
        Invisible,
        [System.ComponentModel.Description("Knocked Down")] KnockedDown,
        [System.ComponentModel.Description("Marked Prey")] MarkedPrey,
        [System.ComponentModel.Description("Max Health")] MaxHealth,
        [System.ComponentModel.Description("Max Health Multiplier")] MaxHealthMultiplier,
        [System.ComponentModel.Description("Melee Accuracy")] MeleeAccuracy,
        [System.ComponentModel.Description("Melee Attack Distance Multiplier")] MeleeAttackDistanceMultiplier,
        [System.ComponentModel.Description("Melee Weapon Recovery Multiplier")] MeleeWeaponRecoveryMultiplier,
        /// <summary>
        /// Might is 123 here but 1 in AttributeType, and the other attribute names differ in the
        /// same way. The two enums cannot be converted by number.
        /// </summary>
        Might,
        [System.ComponentModel.Description("Minimum Weapon Damage Multiplier")] MinimumWeaponDamageMultiplier,
        [System.ComponentModel.Description("Modify Resource Cost")] ModifyResourceCost,
        [System.ComponentModel.Description("Modify Resource Cost Mult")] ModifyResourceCostMult,
        [System.ComponentModel.Description("Movement Rate")] MovementRate,
        [System.ComponentModel.Description("Movement Rate Mult")] MovementRateMult,
        [System.ComponentModel.Description("Neg Move Tick Mult")] NegMoveTickMult,
        [System.ComponentModel.Description("Negate Next Recovery")] NegateNextRecovery,
        [System.ComponentModel.Description("Non Engageable")] NonEngageable,
        [System.ComponentModel.Description("Non Engageable By Lower Level")] NonEngageableByLowerLevel,
        [System.ComponentModel.Description("Non Targetable")] NonTargetable,
        [System.ComponentModel.Description("Outgoing Affliction Type Duration Mult")] OutgoingAfflictionTypeDurationMult,
        Paralyzed,
        [System.ComponentModel.Description("Penetration Mult")] PenetrationMult,
        [System.ComponentModel.Description("Penetration Rating")] PenetrationRating,
        Perception,
        [System.ComponentModel.Description("Power Level")] PowerLevel,
        [System.ComponentModel.Description("Prevent Interrupts")] PreventInterrupts,
        [System.ComponentModel.Description("Projectile Count Mult")] ProjectileCountMult,
        Push,
        [System.ComponentModel.Description("Push Defense")] PushDefense,
        [System.ComponentModel.Description("Quick Item Recovery Mult")] QuickItemRecoveryMult,
        [System.ComponentModel.Description("Ranged Accuracy")] RangedAccuracy,
        [System.ComponentModel.Description("Ranged Attack Distance Multiplier")] RangedAttackDistanceMultiplier,
        [System.ComponentModel.Description("Ranged Moving Recovery Speed Multiplier")] RangedMovingRecoverySpeedMultiplier,
        [System.ComponentModel.Description("Ranged Weapon Recovery Multiplier")] RangedWeaponRecoveryMultiplier,
        [System.ComponentModel.Description("Recovery Time Multiplier")] RecoveryTimeMultiplier,
        Reflect,
        Reflex,
        [System.ComponentModel.Description("Reset Max Focus")] ResetMaxFocus,
        Resolve,
        [System.ComponentModel.Description("Retaliate On Event")] RetaliateOnEvent,
        [System.ComponentModel.Description("Revive And Add Health")] ReviveAndAddHealth,
        [System.ComponentModel.Description("Scale Multiplier")] ScaleMultiplier,
        [System.ComponentModel.Description("Script Event")] ScriptEvent,
        [System.ComponentModel.Description("Set Animation Status")] SetAnimationStatus,
        [System.ComponentModel.Description("Shared Defense")] SharedDefense,
        [System.ComponentModel.Description("Shield Deflection Extend To Reflex")] ShieldDeflectionExtendToReflex,
        [System.ComponentModel.Description("Single Weapon Recovery Multiplier")] SingleWeaponRecoveryMultiplier,
        Skill,
        [System.ComponentModel.Description("Skill All")] SkillAll,
        [System.ComponentModel.Description("Spell Cast Bonus")] SpellCastBonus,
        [System.ComponentModel.Description("Spell Steal")] SpellSteal,
        [System.ComponentModel.Description("Status Effect Defense")] StatusEffectDefense,
        [System.ComponentModel.Description("Status Effect Duration Adjustment")] StatusEffectDurationAdjustment,
        [System.ComponentModel.Description("Status Effect Duration Multiplier")] StatusEffectDurationMultiplier,
        Stunned,
        [System.ComponentModel.Description("Summon Consumable")] SummonConsumable,
        [System.ComponentModel.Description("Summon Weapon Primary Slot")] SummonWeaponPrimarySlot,
        [System.ComponentModel.Description("Summon Weapon Secondary Slot")] SummonWeaponSecondarySlot,
        [System.ComponentModel.Description("Suspend Beneficial Effects")] SuspendBeneficialEffects,
        [System.ComponentModel.Description("Suspend Hostile Effects")] SuspendHostileEffects,
        [System.ComponentModel.Description("Take Control")] TakeControl,
        [System.ComponentModel.Description("Transfer Damage To Owner")] TransferDamageToOwner,
        [System.ComponentModel.Description("Transition OVS")] TransitionOVS,
        [System.ComponentModel.Description("Two Handed Deflection Bonus")] TwoHandedDeflectionBonus,
        [System.ComponentModel.Description("Unarmed Accuracy")] UnarmedAccuracy,
        [System.ComponentModel.Description("Veil Deflection")] VeilDeflection,
        [System.ComponentModel.Description("Weapon Proficiency")] WeaponProficiency,
        [System.ComponentModel.Description("Weapon Switch Cooldown Bonus")] WeaponSwitchCooldownBonus,
        [System.ComponentModel.Description("While Knocked Down Defense")] WhileKnockedDownDefense,
        [System.ComponentModel.Description("While Stunned Defense")] WhileStunnedDefense,
        Will,
    }
    /// <summary>
    /// None is 0, then twelve kinds from Health (1) to SecondaryWeapon (12). PrimaryWeapon is 11
    /// here but 10 in EquipmentSlot.
    /// </summary>
    public enum StatusEffectValueType
    {
        None,
        Health,
        Focus,
        Phrases,
        [System.ComponentModel.Description("Power Pool")] PowerPool,
        Wounds,
        [System.ComponentModel.Description("Engaged Targets")] EngagedTargets,
        [System.ComponentModel.Description("Threatened Targets")] ThreatenedTargets,
        [System.ComponentModel.Description("Skill Value")] SkillValue,
        Deity,
        [System.ComponentModel.Description("Paladin Order")] PaladinOrder,
        [System.ComponentModel.Description("Primary Weapon")] PrimaryWeapon,
        [System.ComponentModel.Description("Secondary Weapon")] SecondaryWeapon,
    }
    /// <summary>
    /// None is 0 and is not a real subrace (colour lists skip index 0). Unknown marks a subrace not
        /// yet picked.
    /// </summary>
    public enum Subrace
    {
        None,
        /// <summary>
        /// Subraces are grouped by race in Race's order: human 1 to 3, elf 4 and 5, dwarf 6 and 7,
        /// godlike 8 to 11, orlan 12 and 13, and aumaua 14 and 15. Avian_Godlike (16) sits after
        /// all of them, away from the other godlike subraces.
        /// </summary>
        [System.ComponentModel.Description("Meadow Human")] Meadow_Human,
        [System.ComponentModel.Description("Ocean Human")] Ocean_Human,
        [System.ComponentModel.Description("Savannah Human")] Savannah_Human,
        [System.ComponentModel.Description("Wood Elf")] Wood_Elf,
        [System.ComponentModel.Description("Snow Elf")] Snow_Elf,
        [System.ComponentModel.Description("Mountain Dwarf")] Mountain_Dwarf,
        [System.ComponentModel.Description("Boreal Dwarf")] Boreal_Dwarf,
        [System.ComponentModel.Description("Death Godlike")] Death_Godlike,
        [System.ComponentModel.Description("Fire Godlike")] Fire_Godlike,
        [System.ComponentModel.Description("Nature Godlike")] Nature_Godlike,
        [System.ComponentModel.Description("Moon Godlike")] Moon_Godlike,
        [System.ComponentModel.Description("Hearth Orlan")] Hearth_Orlan,
        [System.ComponentModel.Description("Wild Orlan")] Wild_Orlan,
        [System.ComponentModel.Description("Coastal Aumaua")] Coastal_Aumaua,
        [System.ComponentModel.Description("Island Aumaua")] Island_Aumaua,
        [System.ComponentModel.Description("Avian Godlike")] Avian_Godlike,
        /// <summary>
        /// Unknown is 17, past every real subrace, while a field that was never set is None (0).
        /// </summary>
        Unknown,
    }
    /// <summary>
    /// PrefabTeam keeps the team set on the summoned prefab.
    /// </summary>
    public enum SummonTeam
    {
        [System.ComponentModel.Description("Prefab Team")] PrefabTeam,
        /// <summary>
        /// SummonerTeam is 1. PrefabTeam, at 0, is what an unset value gives.
        /// </summary>
        [System.ComponentModel.Description("Summoner Team")] SummonerTeam,
    }
    /// <summary>
    /// None is 0, General 1 and Class 2. ProgressionCategoryFlag also has a General equal to 1, but
    /// its 2 is Proficiency.
    /// </summary>
    public enum TalentCategory
    {
        None,
        General,
        Class,
    }
    public enum TargetStyle
    {
        Object,
        Location,
    }
    public enum TargetType
    {
        None,
        All,
        Self,
        [System.ComponentModel.Description("Not Self")] NotSelf,
        [System.ComponentModel.Description("Ally Not Self")] AllyNotSelf,
        /// <summary>
        /// AllyNotSelfOrHostile (5) is a value of its own, not AllyNotSelf (4) combined with
        /// anything, because the enum is not marked Flags.
        /// </summary>
        [System.ComponentModel.Description("Ally Not Self Or Hostile")] AllyNotSelfOrHostile,
        [System.ComponentModel.Description("All Hostiles")] All_Hostiles,
    }
    public enum TeamType
    {
        None,
    }
    /// <summary>
    /// None is 0: a tutorial listed under no category (the journal lists those last).
    /// </summary>
    public enum TutorialCategoryEnum
    {
        None,
        /// <summary>
        /// Basic is 1 and UI 6, the last; ShipManagement (4) and ShipCombat (5) sit together just
        /// before UI.
        /// </summary>
        Basic,
        Combat,
        [System.ComponentModel.Description("Game Systems")] GameSystems,
        [System.ComponentModel.Description("Ship Management")] ShipManagement,
        [System.ComponentModel.Description("Ship Combat")] ShipCombat,
        UI,
    }
    public enum VisualStateEffectEvent
    {
        [System.ComponentModel.Description("On Enter")] OnEnter,
        [System.ComponentModel.Description("On Exit")] OnExit,
        /// <summary>
        /// OnEnter is 0 and the default, and OnAnimEvent is 2, whereas AttackVisualEffectEvent
        /// numbers its OnAnimEvent 7.
        /// </summary>
        [System.ComponentModel.Description("On Anim Event")] OnAnimEvent,
    }
    /// <summary>
    /// None is 0; Universal (last) matches any weapon in filters.
    /// </summary>
    public enum WeaponType
    {
        None,
        Unarmed,
        [System.ComponentModel.Description("Hunting Bow")] HuntingBow,
        [System.ComponentModel.Description("War Bow")] WarBow,
        /// <summary>
        /// Universal is 4. A weapon type inserted before it would make Universal 5 and shift any
        /// value held as a number.
        /// </summary>
        Universal,
    }
    /// <summary>
    /// The strength a weather preset is for; the presets of a setting are listed in this order,
    /// which is the order of WeatherStrengthType (less Custom), so they are indexed by it.
    /// </summary>
    public enum WeatherSettingsStrengthType
    {
        /// <summary>
        /// Inactive 0 to Extreme 4 give five strengths, so presets indexed by this enum take
        /// positions 0 to 4.
        /// </summary>
        Inactive,
        Light,
        Moderate,
        Heavy,
        Extreme,
    }
    /// <summary>
    /// None is 0, then Cold 1, Mild 2 and Hot 3 rise from coldest to hottest.
    /// </summary>
    public enum WeatherSettingsTemperatureType
    {
        None,
        Cold,
        Mild,
        Hot,
    }
    public enum WindowEventType
    {
        Open,
        Close,
    }
    /// <summary>
    /// None is 0 and the default; Inventory is 1, AreaMap 2 and WorldMapOverview 3.
    /// </summary>
    public enum WindowType
    {
        None,
        Inventory,
        [System.ComponentModel.Description("Area Map")] AreaMap,
        [System.ComponentModel.Description("World Map Overview")] WorldMapOverview,
    }
}
