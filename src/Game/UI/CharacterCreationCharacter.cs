/*
 * Holds the player's in-progress character choices during character creation and moves them to and
 * from a live character GameObject. Identity, class levels, base attributes and skills are stored
 * in a CoreData record that most properties read and write through. Appearance choices are held in
 * plain fields: colours, model paths and appearance pieces. GetFrom fills an instance from an
 * existing character's stats, appearance and portrait components. ApplyTo pushes the choices back
 * onto a character and rebuilds only as much of its visuals as the changed value type needs.
 * Default appearance lookup, model folder paths and class and ability bookkeeping support the
 * creation screens around that round trip.
 */
using Game.GameData;
using Onyx;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Game.UI 
{
	public class CharacterCreationCharacter : IHasCharacterClasses, IDisplayName, IGender
	{
		#region Members

		/// <summary>
		/// Backing record for gender, race, subrace, culture, background, speaker, class levels,
		/// attributes and skills. The wrapping properties dereference it without checks, so it must
		/// be assigned (by GetFrom or CopyOf) before any of them is read.
		/// </summary>
		public CharacterStats.CoreData CoreData;

		public string CharacterPortraitLargePath = string.Empty;
		public string CharacterPortraitSmallPath = string.Empty;
		public int PortraitIndex = -1;

        public SkillGameData ActiveSkillSelection;
        public SkillGameData PassiveSkillSelection;
		/// <summary>
		/// Starts with a single empty slot. IsMulticlassCharacter resizes it to one or two entries,
		/// and slot 0 is the primary class.
		/// </summary>
		public CharacterClassGameData[] ClassSelections = new CharacterClassGameData[1];
		public bool HasFacialHair = false;

		public Color SkinColor = Color.white;
		public Color SkinColor2 = Color.white;
		public Color HairColor = Color.white;
		public Color HairColor2 = Color.white;
		public Color MajorColor = Color.white;
		public Color MinorColor = Color.white;

		public string HairModel = string.Empty;
		public string FacialHairModel = string.Empty;
		public string HeadModel = string.Empty;

		public bool HasHead = true;
		public bool HasHair = true;

		public AppearancePiece HairAppearance = new AppearancePiece();
		public AppearancePiece FacialHairAppearance = new AppearancePiece();
		public AppearancePiece HeadAppearance = new AppearancePiece();

        public EquipmentSetData ClassEquipmentSetData = null;

        public string SkinOverride = string.Empty;
        public string NudeModelOverride = string.Empty;

        public int StartingLevel;

        public Race RacialBodyType;

        /// <summary>
        /// Per-class ability picks made on the creation screens. GetSelectedAbilities flattens
        /// them, and RemoveAllAbilitiesByClass drops the entries of one class.
        /// </summary>
        public List<UICharacterCreationManager.AbilitySelectionState> AbilitySelectionStates = new List<UICharacterCreationManager.AbilitySelectionState>();
        /// <summary>
        /// Abilities granted without a player choice. ApplyTo adds them ahead of the selected ones
        /// when it is asked to add abilities.
        /// </summary>
        public List<UnlockableAbility> AutoGrantedAbilities = new List<UnlockableAbility>();

		public string Name = string.Empty;
		public string AnimalName = string.Empty;
        #endregion

		public CharacterCreationCharacter()
		{
            for (int i = 0; CoreData != null && i < BaseStats.Length; ++i)
            {
                BaseStats[i] = ProgressionTableManagerGameData.Instance.CharacterCreationBaseStat;
            }
		}

		#region IGender Functions

		/// <summary>
		/// Explicit interface form that converts the stored gender data object to the Gender enum
		/// by cast. The public Gender property below exposes the data object itself.
		/// </summary>
		Game.GameData.Gender IGender.Gender
		{
			get
			{
				return (Game.GameData.Gender)(CoreData.Gender);
			}
		}

		/// <summary>
		/// This and the following identity properties only forward to CoreData, so they share its
		/// null precondition.
		/// </summary>
		public GenderGameData Gender
		{
            get
            {
                return CoreData.Gender;
            }
            set
            {
                CoreData.Gender = value;
            }
		}

        public RaceGameData Race
        {
            get
            {
                return CoreData.Race;
            }
            set
            {
                CoreData.Race = value;
            }
        }

        public Subrace Subrace
        {
            get
            {
                return CoreData.Subrace;
            }
            set
            {
                CoreData.Subrace = value;
            }
        }

		/// <summary>
		/// The setter replaces the dictionary reference held by CoreData and does not copy it, so
		/// later edits through either reference are visible to both.
		/// </summary>
		public Dictionary<CharacterClass, CharacterClassLevelData> AllClassLevelData
		{
            get
            {
                return CoreData.AllClassLevelData;
            }
            set
            {
                CoreData.AllClassLevelData = value;
            }
		}

		public CultureGameData Culture
		{
            get
            {
                return CoreData.Culture;
            }
            set
            {
                CoreData.Culture = value;
            }
		}

		public BackgroundGameData Background
		{
            get
            {
                return CoreData.Background;
            }
            set
            {
                CoreData.Background = value;
            }
		}

		public SpeakerGameData Speaker
		{
            get
            {
                return CoreData.Speaker;
            }
            set
            {
                CoreData.Speaker = value;
            }
        }
		#endregion

        #region Energetic Shit
        public PersonalityGameData Personality
        {
            get;
            set;
        }
        #endregion

		/// <summary>
		/// Returns CoreData's own array, so writing an element changes CoreData. ApplyTo reads it
		/// as 0 Resolve, 1 Might, 2 Dexterity, 3 Intellect, 4 Constitution, 5 Perception.
		/// </summary>
		public int[] BaseStats
        {
            get
            {
                return CoreData.BaseAttributes;
            }
        }

		public Dictionary<SkillGameData, int> SkillValues
        {
            get
            {
                return CoreData.SkillValues;
            }
        }

		/// <summary>
		/// One list shared by every instance. The getter clears and refills it on each call, so a
		/// caller that keeps the returned list sees it change on the next read from any character.
		/// </summary>
		private static List<CharacterSubClassGameData> s_subclassSelections = new List<CharacterSubClassGameData>();
		public List<CharacterSubClassGameData> SubclassSelections
		{
            get
            {
                s_subclassSelections.Clear();
                // An empty class slot in ClassSelections still goes through GetSubClass. Only
                // results other than CharacterSubClassGameData.Empty are kept, so the list holds 0
                // to 2 entries.
                for (int i = 0; i < ClassSelections.Length; ++i)
                {
                    CharacterSubClassGameData subclass = this.GetSubClass((CharacterClass)ClassSelections[i]);
                    if (subclass != CharacterSubClassGameData.Empty)
                    {
                        s_subclassSelections.Add(subclass);
                    }
                }
                return s_subclassSelections;
            }
		}

        public CharacterClassGameData LastClassSelection
        {
            get;
            set;
        }

        /// <summary>
        /// True exactly when there are two class slots. Setting it to true grows the array to 2 and
        /// adds a null second slot. Setting it to false shrinks it to 1, which drops the secondary
        /// class without touching its level or abilities.
        /// </summary>
        public bool IsMulticlassCharacter
        {
            get
            {
                return ClassSelections.Length > 1;
            }
            set
            {
                var val = value ? 2 : 1;
                // Resizing only when the value changes keeps an existing second selection in place
                // when true is assigned twice.
                if (value != IsMulticlassCharacter)
                {
                    Array.Resize<CharacterClassGameData>(ref ClassSelections, val);
                }
            }
        }

        /// <summary>
        /// Colour types not listed here are ignored and leave every colour unchanged.
        /// </summary>
        public void SetColor(CharacterColorType type, Color color)
        {
            switch (type)
            {
                case CharacterColorType.Major:
                    MajorColor = color;
                    break;
                case CharacterColorType.Minor:
                    MinorColor = color;
                    break;
                case CharacterColorType.Hair:
                    HairColor = color;
                    break;
                case CharacterColorType.Hair2:
                    HairColor2 = color;
                    break;
                case CharacterColorType.Skin:
                    SkinColor = color;
                    break;
                case CharacterColorType.Skin2:
                    SkinColor2 = color;
                    break;
            }
        }

        public Color GetColor(CharacterColorType type)
        {
            switch (type)
            {
                case CharacterColorType.Major:
                    return MajorColor;
                case CharacterColorType.Minor:
                    return MinorColor;
                case CharacterColorType.Hair:
                    return HairColor;
                case CharacterColorType.Hair2:
                    return HairColor2;
                case CharacterColorType.Skin:
                    return SkinColor;
                case CharacterColorType.Skin2:
                    return SkinColor2;
            }
            // Reached for any colour type without its own case, so unknown types read as white.
            return Color.white;
        }

        public Dictionary<CharacterClass, CharacterClassLevelData> GetAllClassLevelData()
        {
            return CoreData.GetAllClassLevelData();
        }

        /// <summary>
        /// Returns the stored model path for hair, facial hair or head. Any other appearance type
        /// gives an empty string.
        /// </summary>
        public string GetModel(UICharacterCreationAppearanceSetter.AppearanceType AppearanceType)
        {
            switch (AppearanceType)
            {
                case UICharacterCreationAppearanceSetter.AppearanceType.FacialHair:
                    return this.FacialHairModel;
                case UICharacterCreationAppearanceSetter.AppearanceType.Hair:
                    return this.HairModel;
                case UICharacterCreationAppearanceSetter.AppearanceType.Head:
                    return this.HeadModel;
            }
            return string.Empty;
        }

		/// <summary>
		/// Builds a new instance with a deep copy of CoreData via Copy, so attribute and class
		/// edits on the copy do not reach the original. The remaining listed fields are plain
		/// assignments, so the skill data objects are shared with the original.
		/// </summary>
		public CharacterCreationCharacter CopyOf()
		{
            CharacterCreationCharacter copy = new CharacterCreationCharacter();

			copy.CoreData = CoreData.Copy();
			copy.Name = String.Copy(Name);
			copy.AnimalName = AnimalName;
			copy.SkinColor = SkinColor;
			copy.SkinColor2 = SkinColor2;
			copy.HairColor = HairColor;
			copy.HairColor2 = HairColor2;
			copy.MajorColor = MajorColor;
			copy.MinorColor = MinorColor;
			copy.CharacterPortraitLargePath = CharacterPortraitLargePath;
			copy.CharacterPortraitSmallPath = CharacterPortraitSmallPath;
			copy.HairModel = HairModel;
			copy.FacialHairModel = FacialHairModel;
			copy.HeadModel = HeadModel;
			copy.SkinOverride = SkinOverride;
			copy.NudeModelOverride = NudeModelOverride;
            copy.StartingLevel = StartingLevel;
            copy.ActiveSkillSelection = ActiveSkillSelection;
            copy.PassiveSkillSelection = PassiveSkillSelection;
			copy.RacialBodyType = RacialBodyType;

			return copy;
		}

		/// <summary>
		/// Requires the GameObject to carry CharacterStats, NPCAppearance and Portrait components,
		/// because each is dereferenced without a null check.
		/// </summary>
		public void GetFrom(GameObject character)
		{
            CharacterStats characterStats = character.GetComponent<CharacterStats>();
            NPCAppearance appearance = character.GetComponent<NPCAppearance>();
			Portrait portrait = character.GetComponent<Portrait>();

			// Takes a copy of the core data, so creation-screen edits do not reach the source
			// character until ApplyTo runs.
			CoreData = characterStats.GetCopyOfCoreData();
			Name = characterStats.GetName();

			SkinColor = appearance.skinColor;
			SkinColor2 = appearance.skinColor2;
			HairColor = appearance.hairColor;
			HairColor2 = appearance.hairColor2;
			MinorColor = appearance.secondaryColor;
			MajorColor = appearance.primaryColor;

			CharacterPortraitSmallPath = portrait.TextureSmallPath;
			CharacterPortraitLargePath = portrait.TextureLargePath;

			HasFacialHair = appearance.hasFacialHair;
			FacialHairAppearance.specialOverride = appearance.facialHairAppearance.specialOverride;
			// The piece type is set explicitly rather than copied, so each stored piece is tagged
			// as facial hair, hair or head whatever the source holds.
			FacialHairAppearance.bodyPiece = AppearancePieceType.FacialHair;
			FacialHairAppearance.modelVisualData = appearance.facialHairAppearance.modelVisualData;
			FacialHairAppearance.UseExactModelName = appearance.facialHairAppearance.UseExactModelName;

			HasHair = appearance.hasHair;
			HairAppearance.specialOverride = appearance.hairAppearance.specialOverride;
			HairAppearance.bodyPiece = AppearancePieceType.Hair;
			HairAppearance.modelVisualData = appearance.hairAppearance.modelVisualData;
			HairAppearance.UseExactModelName = appearance.hairAppearance.UseExactModelName;

			HasHead = appearance.hasHead;
			HeadAppearance.specialOverride = appearance.headAppearance.specialOverride;
			HeadAppearance.bodyPiece = AppearancePieceType.Head;
			HeadAppearance.modelVisualData = appearance.headAppearance.modelVisualData;
			HeadAppearance.UseExactModelName = appearance.headAppearance.UseExactModelName;

			SkinOverride = appearance.skinOverride;
			NudeModelOverride = appearance.nudeModelOverride;

			StartingLevel = characterStats.Level;

            // Skill picks are reset to the empty skill, so an existing character enters creation
            // with no active or passive skill chosen.
            ActiveSkillSelection = SkillGameData.Empty;
            PassiveSkillSelection = SkillGameData.Empty;
            var allClDatas = CoreData.AllClassLevelData;
            int index = 0;
            // Must run before the loop: it sizes ClassSelections to 1 or 2 slots to match the
            // character's multiclass state, and the loop fills those slots.
            IsMulticlassCharacter = CoreData.IsMulticlassed();
            // Walks the class enum from Fighter up to Count in declaration order. The dictionary
            // indexer needs an entry for every class in that range, or a missing key throws.
            for (CharacterClass i = CharacterClass.Fighter; i < CharacterClass.Count; ++i)
            {
                if (allClDatas[i].HasClass())
                {
                    // A character holding more classes than there are slots logs an error and
                    // keeps only the first ones in enum order. For example, three held classes
                    // with two slots fill slots 0 and 1 and stop at the third.
                    if (index >= ClassSelections.Length)
                    {
                        Debug.LogError("CharacterCreation: '" + character.name + "' has too many classes.");
                        break;
                    }
                    ClassSelections[index++] = CustomGameDataLookup.GetCharacterClassGameDataObject(i);
                }
            }

			RacialBodyType = appearance.RacialBodyType;

            Personality = characterStats.PersonalityData;
		}

		/// <summary>
		/// Writes every creation choice onto the character's mutable stats. The type argument names
		/// the value that just changed and decides which visual rebuild steps run. Portrait
		/// textures update only for Portrait or All. Race, BodyType and Gender force a skeleton
		/// rebuild. Color only re-tints. BodyPart, Race, Subrace, All or any reload or rebuild
		/// regenerates the appearance. Requires a CharacterStatsMutable component, while the
		/// appearance, portrait and animation components are optional.
		/// </summary>
		public void ApplyTo(UICharacterCreationManager.CharacterCreationType creationType, GameObject character, bool recreateSkeleton, bool reloadEquipment, bool addAbilities, UICharacterCreationElement.ValueType type)
		{
			CharacterStatsMutable charM = character.GetComponent<CharacterStatsMutable>();
			NPCAppearance appearance = character.GetComponent<NPCAppearance>();
            Portrait portrait = character.GetComponent<Portrait>();

			charM.SetName(Name);
            charM.SetGender((Game.GameData.Gender)Gender);
            charM.SetCharacterRace((Game.GameData.Race)Race);
            charM.SetCharacterSubrace(Subrace);
            charM.CopyClassLevelData(AllClassLevelData);
			charM.SetCulture(Culture);
			charM.SetBackground(Background);

            charM.SetPersonality(Personality);

			charM.SetSpeaker(Speaker);

            // The base attribute array is mapped to attribute types by fixed index. Changing the
            // array layout means changing these six lines.
            charM.SetAttributeValue(AttributeType.Dexterity     , BaseStats[2]);
            charM.SetAttributeValue(AttributeType.Constitution  , BaseStats[4]);
            charM.SetAttributeValue(AttributeType.Intellect     , BaseStats[3]);
            charM.SetAttributeValue(AttributeType.Might         , BaseStats[1]);
            charM.SetAttributeValue(AttributeType.Perception    , BaseStats[5]);
            charM.SetAttributeValue(AttributeType.Resolve       , BaseStats[0]);

            // Adds one rank to each picked skill on top of whatever the character already has, so
            // repeated calls keep adding ranks.
            charM.AddToSkill(ActiveSkillSelection, 1);
            charM.AddToSkill(PassiveSkillSelection, 1);

            // Auto-granted abilities go first, then the player's picks, and each is added with
            // Progression as its source.
            if (addAbilities)
            {
                List<Game.GameData.UnlockableAbility> selectedAbilities = GetSelectedAndGrantedAbilities();
                foreach (var selectedAbility in selectedAbilities)
                {
                    BaseProgressionTableGameData.AddAbilityToCharacter(selectedAbility, charM, AbilitySource.Progression);
                }
            }
            
            if (type == UICharacterCreationElement.ValueType.Portrait ||
                type == UICharacterCreationElement.ValueType.All)
            {
                if ((portrait) != null)
                {
                    portrait.SetTextures(CharacterPortraitSmallPath);
                }
            }

            // A change of race, body type or gender turns the rebuild on even when the caller
            // passed false. The widened value also drives equipment loading and regeneration
            // below.
            recreateSkeleton = recreateSkeleton ||
                type == UICharacterCreationElement.ValueType.Race ||
                type == UICharacterCreationElement.ValueType.BodyType ||
                type == UICharacterCreationElement.ValueType.Gender;

            // Without an NPCAppearance every visual step is skipped, including equipment and
            // animator handling. Only the personality body-type init at the end still runs.
            if (appearance != null)
            {
                appearance.RacialBodyType = RacialBodyType;

                appearance.skinColor = SkinColor;
                appearance.skinColor2 = SkinColor2;
                appearance.hairColor = HairColor;
                appearance.hairColor2 = HairColor2;
                appearance.primaryColor = MajorColor;
                appearance.secondaryColor = MinorColor;

                appearance.facialHairAppearance.bodyPiece = AppearancePieceType.FacialHair;
                appearance.hairAppearance.bodyPiece = AppearancePieceType.Hair;
                appearance.headAppearance.bodyPiece = AppearancePieceType.Head;

                // During level-up the character's existing hair, facial hair and head models are
                // left untouched. Only colours, overrides and the rebuild steps apply.
                if (creationType != UICharacterCreationManager.CharacterCreationType.LevelUp)
                {
                    // An empty model path means the character has none of that piece. Otherwise
                    // the asset is loaded from the item bundle into the local scene and cast to
                    // model visual data, which gives null if the asset has another type.
                    if (String.IsNullOrEmpty(FacialHairModel))
                    {
                        appearance.hasFacialHair = false;
                    }
                    else
                    {
                        appearance.hasFacialHair = true;
                        appearance.facialHairAppearance.modelVisualData = ResourceManager.LoadAsset(FacialHairModel, AssetBundleHint.Items, false, RootObjectContainer.ContainerType.LocalScene) as CharacterModelVisualData;
                    }

                    if (String.IsNullOrEmpty(HairModel))
                    {
                        appearance.hasHair = false;
                    }
                    else
                    {
                        appearance.hasHair = true;
                        appearance.hairAppearance.modelVisualData = ResourceManager.LoadAsset(HairModel, AssetBundleHint.Items, false, RootObjectContainer.ContainerType.LocalScene) as CharacterModelVisualData;
                    }

                    // An empty head path clears the head visual data to null. The hasHead flag is
                    // not changed here.
                    appearance.headAppearance.modelVisualData = String.IsNullOrEmpty(HeadModel) ? null : ResourceManager.LoadAsset(HeadModel, AssetBundleHint.Items, false, RootObjectContainer.ContainerType.LocalScene) as CharacterModelVisualData;
                }

                appearance.skinOverride = SkinOverride;
                appearance.nudeModelOverride = NudeModelOverride;

				// Equipment is loaded here before any skeleton teardown. It is loaded again after
				// regeneration when the same conditions hold.
				if ( ClassEquipmentSetData != null )
				{
					if ( reloadEquipment || recreateSkeleton )
					{
						MirrorCharacterUtils.LoadEquipment( character, ClassEquipmentSetData );
					}
				}

                if (recreateSkeleton)
                {
                    // Nuke the old skeleton
                    Transform oldSkeleton = GameUtilities.FindSkeletonTransform(character);
                    if (oldSkeleton != null)
                    {
                        // The renamed skeleton is destroyed immediately, not at frame end, so a
                        // later skeleton lookup does not find it again during regeneration.
                        oldSkeleton.name = "old_skel";
                        ResourceManager.DestroyGameObjectImmediate(oldSkeleton.gameObject);
                    }

                    //unbind the animator so it will be ganked by the new skeleton.
                    Animator animator = character.GetComponent<Animator>();
                    if (animator)
                    {
                        ResourceManager.DestroyComponentImmediate(animator);
                    }
                }

                // A colour-only change re-tints without regenerating. The tint enumerator is
                // drained in a tight loop so all of it finishes within this call.
                if (type == UICharacterCreationElement.ValueType.Color)
                {
                    IEnumerator it = appearance.ApplyTints();
                    while (it.MoveNext()) ;
                }

                if (reloadEquipment || recreateSkeleton
                    || type == UICharacterCreationElement.ValueType.BodyPart
                    || type == UICharacterCreationElement.ValueType.Race
					|| type == UICharacterCreationElement.ValueType.Subrace
                    || type == UICharacterCreationElement.ValueType.All)
                {
                    appearance.Regenerate();
                }

                // Paperdoll animators update in unscaled time, so the preview keeps animating
                // regardless of Time.timeScale. After a rebuild this may be a new Animator.
                if (Paperdoll.IsObjectPaperdoll(character))
                {
                    Animator animator = character.GetComponent<Animator>();
                    if (animator)
                    {
                        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
                    }
                }

                // Rebinding after regeneration lets the animation controller pick up components
                // that the rebuild replaced.
                AnimationController animController = character.GetComponent<AnimationController>();
                if ((animController) != null)
                {
                    animController.BindComponents();
                }

				// The second equipment load runs after regeneration. That covers a rebuild that
				// replaced what the first load had attached.
				if ( reloadEquipment || recreateSkeleton )
				{
					if ( ClassEquipmentSetData != null )
					{
						MirrorCharacterUtils.LoadEquipment( character, ClassEquipmentSetData );
					}
				}

            }

            // Runs whether or not the character has an appearance component, only for All or
            // Personality changes.
            if (type == UICharacterCreationElement.ValueType.All ||
                type == UICharacterCreationElement.ValueType.Personality)
            {
                AnimationController animController = character.GetComponent<AnimationController>();
                if ((animController) != null)
                {
                    animController.InitBodyType();
                }
            }
		}

        /// <summary>
        /// Chooses the male list for Male and the female list for every other gender, then returns
        /// the first entry whose subrace matches. Null means the settings have no preset for that
        /// pair.
        /// </summary>
        private CharacterCreationAppearanceStructure GetMatchingDefaultAppearance(Subrace subrace, Gender gender)
        {
            CharacterCreationAppearanceStructure[] possibleChoices;
            if (gender == Game.GameData.Gender.Male)
            {
                possibleChoices = CharacterCreationSettingsGameData.Instance.MaleAppearances;
            }
            else
            {
                possibleChoices = CharacterCreationSettingsGameData.Instance.FemaleAppearances;
            }

            foreach (CharacterCreationAppearanceStructure choice in possibleChoices)
            {
                if (choice.Subrace == subrace)
                {
                    return choice;
                }
            }

            return null;
        }

        public void SetDefaultAppearance()
        {
            // The stored gender data object is cast to the Gender enum for the overload below.
            SetDefaultAppearance(Subrace, (Game.GameData.Gender)Gender);
        }

        public void SetDefaultAppearance(Subrace subrace, Gender gender)
        {
			// An Unknown subrace is swapped for the subrace last picked for the character's race,
			// and the call is retried with the character's own gender in place of the gender
			// argument.
			if ( subrace == Subrace.Unknown )
			{
				SetDefaultAppearance(UISingletonHudWindow<UICharacterCreationManager>.Instance.GetLastPickedSubraceForRace((Game.GameData.Race)Race), (Game.GameData.Gender)Gender);
				return;
			}

            // With a preset, all six colours and the three model paths come from it, and the
            // tattoo colour fills SkinColor2. Without one, only skin and hair colours are
            // randomised for the subrace and the model paths keep their current values.
            CharacterCreationAppearanceStructure defaultAppearance = GetMatchingDefaultAppearance(subrace, gender);
            if (defaultAppearance != null)
            {
                MajorColor = ColorUtilities.Color(defaultAppearance.MajorColor);
                MinorColor = ColorUtilities.Color(defaultAppearance.MinorColor);
                HairColor = ColorUtilities.Color(defaultAppearance.HairColor);
                HairColor2 = ColorUtilities.Color(defaultAppearance.Hair2Color);
                SkinColor = ColorUtilities.Color(defaultAppearance.SkinColor);
                SkinColor2 = ColorUtilities.Color(defaultAppearance.TattooColor);
                HeadModel = defaultAppearance.HeadVisualDataPath;
                HairModel = defaultAppearance.HairVisualDataPath;
                FacialHairModel = defaultAppearance.FacialHairVisualDataPath;
            }
            else
            {
                SkinColor = UIColorPairSelector.GetRandomColor(CharacterColorType.Skin, subrace);
                SkinColor2 = UIColorPairSelector.GetRandomColor(CharacterColorType.Skin2, subrace);
                HairColor = UIColorPairSelector.GetRandomColor(CharacterColorType.Hair, subrace);
                // Hair colour 2 draws from the Hair colour set.
                HairColor2 = UIColorPairSelector.GetRandomColor(CharacterColorType.Hair, subrace);
            }

            // Tints are applied to the active paperdoll character, not to any object tied to this
            // instance, so a paperdoll with an NPCAppearance must exist when this runs.
            NPCAppearance npcApp = Paperdoll.ActivePaperdollCharacter.GetComponent<NPCAppearance>();
            IEnumerator it = npcApp.ApplyTints();
            while (it.MoveNext()) ;
        }

        /// <summary>
        /// Maps a race to its model folder code. Races without a case give an empty string, which
        /// leaves an empty segment in the path GetModelPath builds.
        /// </summary>
        private string GetRaceSubfolder(Race race)
        {
            switch (race)
            {
                case Game.GameData.Race.Human:
                    return "HUM";
                case Game.GameData.Race.Aumaua:
                    return "AUM";
                case Game.GameData.Race.Dwarf:
                    return "DWA";
                case Game.GameData.Race.Elf:
                    return "ELF";
                case Game.GameData.Race.Orlan:
                    return "ORL";
                case Game.GameData.Race.Godlike:
                    return "GOD";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only the listed subraces have their own head folder. Every other subrace, including
        /// Unknown, uses Default.
        /// </summary>
        private string GetSubraceSubfolder(Subrace subrace)
        {
            switch (subrace)
            {
                case Subrace.Death_Godlike:
                    return "GODD";
                case Subrace.Fire_Godlike:
                    return "GODF";
                case Subrace.Moon_Godlike:
                    return "GODM";
                case Subrace.Nature_Godlike:
                    return "GODN";
                case Subrace.Wild_Orlan:
                    return "WOR";
                default:
                    return "Default";
            }
        }

        /// <summary>
        /// Builds the model folder from the character path root, the gender text, the body type's
        /// race code and the piece name, with a trailing slash. Heads add a subrace folder: with a
        /// Godlike body type and Death_Godlike subrace, the head path ends in GOD, then the piece
        /// name, then GODD. It uses RacialBodyType for the race folder, not the Race property.
        /// </summary>
        public string GetModelPath(UICharacterCreationAppearanceSetter.AppearanceType appearanceType)
        {
            // Appearance types other than the three handled below fall back to the hair piece
            // folder.
            AppearancePieceType bodyPiece = AppearancePieceType.Hair;
            switch (appearanceType)
            {
                case UICharacterCreationAppearanceSetter.AppearanceType.FacialHair:
                    bodyPiece = AppearancePieceType.FacialHair;
                    break;
                case UICharacterCreationAppearanceSetter.AppearanceType.Hair:
                    bodyPiece = AppearancePieceType.Hair;
                    break;
                case UICharacterCreationAppearanceSetter.AppearanceType.Head:
                    bodyPiece = AppearancePieceType.Head;
                    break;
            }

            if (appearanceType == UICharacterCreationAppearanceSetter.AppearanceType.Head)
            {
                // Heads need their subrace defined
                return string.Format("{0}{1}/{2}/{3}/{4}/",
                  AppearancePiece.CHARACTER_PATH,
                  Gender.ToString(),
                  GetRaceSubfolder(RacialBodyType),
                  bodyPiece,
                  GetSubraceSubfolder(Subrace));
            }
            else
            {
                return string.Format("{0}{1}/{2}/{3}/",
                  AppearancePiece.CHARACTER_PATH,
                  Gender.ToString(),
                  GetRaceSubfolder(RacialBodyType),
                  bodyPiece);
            }
        }

        /// <summary>
        /// Returns a new list each call, with auto-granted abilities first and selected ones after.
        /// Duplicates between the two are kept.
        /// </summary>
        public List<UnlockableAbility> GetSelectedAndGrantedAbilities()
        {
            List<UnlockableAbility> list = new List<UnlockableAbility>();
            list.AddRange(AutoGrantedAbilities);
            list.AddRange(GetSelectedAbilities());
            return list;
        }

        /// <summary>
        /// Null selection states are skipped, and the picks of each remaining state are appended in
        /// list order.
        /// </summary>
        public List<UnlockableAbility> GetSelectedAbilities()
        {
            List<UnlockableAbility> selectedAbilities = new List<UnlockableAbility>();
            foreach (UICharacterCreationManager.AbilitySelectionState abilityState in AbilitySelectionStates)
            {
                if (abilityState != null)
                {
                    foreach (var ability in abilityState.SelectedAbilities)
                    {
                        selectedAbilities.Add(ability);
                    }
                }
            }

            return selectedAbilities;
        }

        /// <summary>
        /// A null or empty class can never be picked. A class the character already holds is always
        /// allowed.
        /// </summary>
        public bool CanSelectClass(CharacterClassGameData characterClass)
        {
            if (DataObject.IsNullOrEmpty(characterClass))
            {
                return false;
            }
            else
            {
                // Otherwise a new class is allowed only while the class count is below MaxClasses.
                // For example, with a maximum of 2 and one class held, a second class passes, and
                // a third does not.
                return this.HasClass(characterClass.Type) ||
                    this.GetClassCount() < CharacterProgressionGameData.Instance.MaxClasses;
            }
        }

        /// <summary>
        /// The index must be non-negative. An index at or past the array length does nothing. A
        /// filled slot is cleared, its class level is decremented and all its abilities are
        /// removed.
        /// </summary>
        public void DeselectClass(int index)
        {
            if (ClassSelections.Length > index)
            {
                CharacterClassGameData old = ClassSelections[index];
                if (!DataObject.IsNullOrEmpty(old))
                {
                    ClassSelections[index] = null;
                    IHasCharacterClassesUtility.DecrementClassLevel(this, (CharacterClass)old);
                    RemoveAllAbilitiesByClass(old);
                }

                // Clearing the primary slot also clears the secondary slot, with the same level
                // and ability cleanup. The array length is kept.
                if (index == 0 && ClassSelections.Length > 1)
                {
                    old = ClassSelections[1];
                    if (!DataObject.IsNullOrEmpty(old))
                    {
                        ClassSelections[1] = null;
                        IHasCharacterClassesUtility.DecrementClassLevel(this, (CharacterClass)old);
                        RemoveAllAbilitiesByClass(old);
                    }
                }
            }
        }

        /// <summary>
        /// Drops ability selection states for the class's type and any auto-granted ability that
        /// reports belonging to that class. Abilities already applied to a character are not
        /// touched.
        /// </summary>
        public void RemoveAllAbilitiesByClass(CharacterClassGameData characterClass)
        {
            AbilitySelectionStates.RemoveAll(x => x.CharacterClass == characterClass.Type);
            AutoGrantedAbilities.RemoveAll(x => x.IsClassAbility(characterClass.Type));
        }

        /// <summary>
        /// The gender argument is ignored, and the stored name is returned for every gender.
        /// </summary>
        public string GetName(Gender gender)
        {
            return Name;
        }
    }
}
