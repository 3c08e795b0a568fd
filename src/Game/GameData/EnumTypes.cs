namespace Game.GameData
{
    public enum AnimationEventFunctions
    {
        None = 0,
        /// <summary>
        /// The Description text is only the readable label shown in editing tools. The integer
        /// value is what identifies the event, so a label can be reworded without changing stored
        /// values.
        /// </summary>
        [System.ComponentModel.Description("Anim Event Hit")] AnimEventHit = 1,
        [System.ComponentModel.Description("Anim Event Footstep")] AnimEventFootstep = 2,
        [System.ComponentModel.Description("Anim Event Audio")] AnimEventAudio = 3,
        [System.ComponentModel.Description("Anim Event Jostle")] AnimEventJostle = 4,
        [System.ComponentModel.Description("Anim Event Hit React")] AnimEventHitReact = 5,
        [System.ComponentModel.Description("Anim Event Cancel Start")] AnimEventCancelStart = 6,
        [System.ComponentModel.Description("Anim Event Cancel End")] AnimEventCancelEnd = 7,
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
        /// Count is one past the highest event value (38 + 1). It is a sentinel for sizing or
        /// bounds checks, not an event. Keep it last and bump it when an event is added.
        /// </summary>
        Count = 39
    };
    /// <summary>
    /// None is 0, so an unset field plays no animation type.
    /// </summary>
    public enum AnimationType
    {
        None = 0,
        Attack = 1,
        Reload = 2,
        Ambient = 3,
    }
    /// <summary>
    /// None is 0 and the real pieces start at 1, so a default value names no piece.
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
    public enum AreaRestType
    {
        /// <summary>
        /// Default is 0 and sits apart from CanRest and CantRest. An area left unset uses Default
        /// rather than either explicit choice.
        /// </summary>
        Default = 0,
        [System.ComponentModel.Description("Can Rest")] CanRest = 1,
        [System.ComponentModel.Description("Cant Rest")] CantRest = 2,
    }
    public enum ArmorCategory
    {
        /// <summary>
        /// Light is 0 and there is no None entry. An unset category therefore reads as Light.
        /// </summary>
        Light = 0,
        Medium = 1,
        Heavy = 2,
    }
    /// <summary>
    /// Material numbers are separate from ArmorType numbers even where the names match. For
    /// example, Cloth is 2 here but 1 in ArmorType, so the two must never be cast into each other.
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
    /// ArmorType has its own numbering, with Plate at 8 here but 7 in ArmorMaterial. Convert
    /// between the two only by name.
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
    /// None is 0, so an unset field forces no target.
    /// </summary>
    public enum AttackForcedTarget
    {
        None = 0,
        Self = 1,
        [System.ComponentModel.Description("Animal Companion")] AnimalCompanion = 2,
        [System.ComponentModel.Description("Animal Companion Master")] AnimalCompanionMaster = 3,
    }
    /// <summary>
    /// None is 0, so an unset field means no origin category.
    /// </summary>
    public enum AttackOriginCategory
    {
        None = 0,
        Weapon = 1,
        [System.ComponentModel.Description("Two Handed Weapon")] TwoHandedWeapon = 2,
        [System.ComponentModel.Description("Proficient Weapon")] ProficientWeapon = 3,
        [System.ComponentModel.Description("Non-Proficient Weapon")] NonproficientWeapon = 4,
        Spell = 5,
        [System.ComponentModel.Description("Non Spell Ability")] NonSpellAbility = 6,
        [System.ComponentModel.Description("Parent Equippable")] ParentEquippable = 7,
    }
    /// <summary>
    /// None is 0, so an unset attack is neither melee nor ranged.
    /// </summary>
    public enum AttackRangeCategory
    {
        None = 0,
        Melee = 1,
        Ranged = 2,
    }
    public enum AttackVisualEffectEvent
    {
        /// <summary>
        /// OnStart is 0, so an unset field fires at the start of the attack.
        /// </summary>
        [System.ComponentModel.Description("On Start")] OnStart = 0,
        [System.ComponentModel.Description("On Launch")] OnLaunch = 1,
        [System.ComponentModel.Description("On Disengage")] OnDisengage = 2,
        [System.ComponentModel.Description("On Impact Pre Delay")] OnImpactPreDelay = 3,
        [System.ComponentModel.Description("On Impact")] OnImpact = 4,
        [System.ComponentModel.Description("On Hit")] OnHit = 5,
        [System.ComponentModel.Description("On Miss")] OnMiss = 6,
        [System.ComponentModel.Description("On Anim Event")] OnAnimEvent = 7,
    }
    public enum AttributeType
    {
        /// <summary>
        /// Resolve is 0, not None. There is no empty attribute, so a default-initialised field
        /// reads as Resolve.
        /// </summary>
        Resolve = 0,
        Might = 1,
        Dexterity = 2,
        Intellect = 3,
        Constitution = 4,
        Perception = 5,
        /// <summary>
        /// Count equals the number of attributes (six, numbered 0 to 5). It is a sentinel and must
        /// stay last, one past Perception.
        /// </summary>
        Count = 6,
    }
    public enum AutoAttackType
    {
        Passive = 0,
        [System.ComponentModel.Description("Defend Self")] DefendSelf = 1,
        Defensive = 2,
        Aggressive = 3,
    }
    public enum AutoTargetingType
    {
        /// <summary>
        /// Hostile is 0, so a field that was never set targets hostiles by default.
        /// </summary>
        Hostile = 0,
        [System.ComponentModel.Description("Ally Not Self")] AllyNotSelf = 1,
        Self = 2,
        Ally = 3,
        /// <summary>
        /// Count is one past Ally. It is a sentinel and not a targeting choice.
        /// </summary>
        Count = 4,
    }
    /// <summary>
    /// Neither member has an explicit value, so Positive is 0 and Negative is 1. Here the default
    /// is Positive.
    /// </summary>
    public enum Axis
    {
        Positive,
        Negative
    }
    /// <summary>
    /// Neutral comes first so that the default value 0 means no direction. Positive is 1 and
    /// Negative is 2, which differs from the numbering in Axis.
    /// </summary>
    public enum AxisNeutral
    {
        Neutral,
        Positive,
        Negative
    }
    /// <summary>
    /// Only None has a fixed value. Every other background is numbered by its position, so
    /// Aristocrat is 1 and Marksman is 25. Add new entries at the end to keep the existing numbers.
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
    /// Override (3) is not a size. It sits after Large so that the size values 0 to 2 stay in
    /// order.
    /// </summary>
    public enum BlastSize
    {
        Small = 0,
        Medium = 1,
        Large = 2,
        Override = 3,
    }
    /// <summary>
    /// Down is 0, so a default event reads as a press.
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
    /// Classes are numbered by their position, so Fighter is 1 and Chanter is 11. Count is then 12,
    /// which is the number of real classes plus the None slot.
    /// </summary>
    public enum CharacterClass
    {
        None = 0,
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
        /// Count is a sentinel, not a class. It tracks the end of the list only while new classes
        /// are added above it.
        /// </summary>
        Count,
    }
    /// <summary>
    /// Skin is 0, so a default channel is Skin.
    /// </summary>
    public enum CharacterColorChannel
    {
        Skin = 0,
        Tattoo = 1,
    }
    /// <summary>
    /// Members after the first take no explicit value, so each one's number is its position in this
    /// list. Barbarian_Berserker is 0, Barbarian_CorpseEater is 1, and so on. Inserting or
    /// reordering a line renumbers everything after it, so any integer already stored for a later
    /// subclass would then name a different one.
    /// </summary>
    public enum CharacterSubClassEnum
    {
        [System.ComponentModel.Description("Barbarian - Berserker")] Barbarian_Berserker = 0,
        [System.ComponentModel.Description("Barbarian - Corpse Eater")] Barbarian_CorpseEater,
        [System.ComponentModel.Description("Barbarian - Mage Slayer")] Barbarian_MageSlayer,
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
        /// Invalid is numbered one past the last real subclass. It moves up by one whenever a
        /// subclass is added above it.
        /// </summary>
        Invalid
    }
    /// <summary>
    /// Values 1 to 3 name the extension meshes, and None (0) is used for any mesh without a named
    /// type.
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
    /// These values line up one-for-one with the matching names in ChatterEventType, but the
    /// numbers differ. For example, AbilityCast is 1 here and 0 there. Convert between the two
    /// enums by name or by an explicit mapping, never by casting the integer.
    /// </summary>
    public enum ChatterAbilityVocalization
    {
        /// <summary>
        /// NoVocalization is 0, so an unset field produces no chatter.
        /// </summary>
        [System.ComponentModel.Description("No Vocalization")] NoVocalization = 0,
        [System.ComponentModel.Description("Ability Cast")] AbilityCast = 1,
        [System.ComponentModel.Description("Barbarian Shout")] BarbarianShout = 2,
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
        [System.ComponentModel.Description("Generic Spell Cast1")] GenericSpellCast1 = 20,
        [System.ComponentModel.Description("Generic Spell Cast2")] GenericSpellCast2 = 21,
        [System.ComponentModel.Description("Generic Spell Cast3")] GenericSpellCast3 = 22,
        [System.ComponentModel.Description("Generic Spell Cast4")] GenericSpellCast4 = 23,
        [System.ComponentModel.Description("Generic Spell Cast5")] GenericSpellCast5 = 24,
    }
    /// <summary>
    /// Values run without gaps from 0 to 89. New event types should take the next free number
    /// rather than being slotted between related entries.
    /// </summary>
    public enum ChatterEventType
    {
        [System.ComponentModel.Description("Ability Cast")] AbilityCast = 0,
        [System.ComponentModel.Description("Ability or Cast Interrupted")] AbilityCastInterrupted = 1,
        [System.ComponentModel.Description("Attack Grunt")] AttackGrunt = 2,
        [System.ComponentModel.Description("Attack Issued")] AttackIssued = 3,
        [System.ComponentModel.Description("Barbarian Shout")] BarbarianShout = 4,
        Battlecry = 5,
        [System.ComponentModel.Description("Can Do")] CanDo = 6,
        [System.ComponentModel.Description("Cannot Do")] CannotDo = 7,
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
        /// This entry has no Description, so an editing tool falls back to showing the member name.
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
    /// Levels are listed from broadest (All, 0) to narrowest (Character, 3).
    /// </summary>
    public enum ChatterLevel
    {
        All = 0,
        [System.ComponentModel.Description("Event Type")] EventType = 1,
        Group = 2,
        Character = 3,
    }
    /// <summary>
    /// None is 0, so by default no introduction plays. The Once and Always variants differ only in
    /// whether the introduction repeats on later visits.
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
    /// Town is 0, so an unset field reads as a town.
    /// </summary>
    public enum CityType
    {
        Town = 0,
        City = 1,
    }
    /// <summary>
    /// MatchWindSpeed is 0, so by default cloud speed follows the wind. Custom comes last.
    /// </summary>
    public enum CloudSpeedType
    {
        [System.ComponentModel.Description("Match Wind Speed")] MatchWindSpeed = 0,
        /// <summary>
        /// Zero is the named value 1 and is not the default. The default, 0, is MatchWindSpeed.
        /// </summary>
        Zero = 1,
        Light = 2,
        Moderate = 3,
        Heavy = 4,
        Custom = 5,
    }
    /// <summary>
    /// InCombat is 0, so an unset behaviour counts as in combat. The last two entries defer to
    /// another combat state instead of fixing one.
    /// </summary>
    public enum CombatBehaviorType
    {
        [System.ComponentModel.Description("In Combat")] InCombat = 0,
        [System.ComponentModel.Description("Not In Combat")] NotInCombat = 1,
        [System.ComponentModel.Description("Use Global Combat State")] UseGlobalCombatState = 2,
        [System.ComponentModel.Description("Use Behavior Combat State")] UseBehaviorCombatState = 3,
    }
    /// <summary>
    /// The numbering lists the four cardinal directions first and then the diagonals, rather than
    /// going around the compass. Code should not derive neighbouring directions from these numbers.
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
    /// Food is 0 and there is no None entry, so an unset consumable reads as Food.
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
    /// Fixed is 0. The other two values match the numbers of PerEncounter and PerRest in
    /// CooldownType.
    /// </summary>
    public enum ConsumableUsageType
    {
        Fixed = 0,
        [System.ComponentModel.Description("Per Encounter")] PerEncounter = 1,
        [System.ComponentModel.Description("Per Rest")] PerRest = 2,
    }
    /// <summary>
    /// PerEncounter and PerRest share their numbers (1 and 2) with ConsumableUsageType. Values from
    /// 3 upward exist only here.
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
    /// X, Y and Z are 0, 1 and 2, matching the usual component index order of a vector.
    /// </summary>
    public enum CoordinateAxis
    {
        X = 0,
        Y = 1,
        Z = 2,
    }
    /// <summary>
    /// None is 0, and the only real location is 1.
    /// </summary>
    public enum CraftingLocation
    {
        None = 0,
        [System.ComponentModel.Description("Lle A Rhemen")] LleARhemen = 1,
    }
}
