/*
 * Drives one page of the character creation or level-up flow, and its ControllerType decides which
 * rules apply. ShouldSkip and IsComplete read the active character from the
 * UICharacterCreationManager singleton to decide whether the page is shown and whether the player
 * may move on. Activate and Deactivate switch the page and its AlsoShow/AlsoHide objects on and
 * off, either through a UITweener or at once. When a tween is used, HandleTweenComplete finishes
 * hiding the page after a reverse play ends. Both paths raise the transition events. Value changes
 * are sent to the manager after the paperdoll override and the description scroll panels are
 * updated.
 */
using Game;
using Game.GameData;
using Game.UI;
using Onyx;
using System;
using System.Linq;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationController : OnyxBehavior
    {
        /// <summary>
        /// ShouldSkip compares the text of these names with the "Cre_" and "LUp_" prefixes.
        /// Renaming a member or changing its prefix changes whether that page is skipped during
        /// creation or level-up.
        /// </summary>
        public enum ControllerType
        {
            None,

            Root,
            Cre_Sex,
            Cre_Race,
            Cre_Subrace,
            Cre_BodyType,
            Cre_MulticlassPrompt,
            Cre_BaseClass1,
            Cre_SubClass1,
            Cre_BaseClass2,
            Cre_SubClass2,
            Cre_AbilitiesClass1,
            Cre_AnimalName,
            LUp_Abilities,
            LUp_Skills,
            Cre_Attributes,
            Cre_Culture,
            Cre_Background,
            WeaponProficiency,
            Cre_Customization,
            Cre_Name,
            Summary,
            Cre_AbilitiesClass2,

            // This is for counter/range purposes, not to be used otherwise
            Count
        }

        /// <summary>
        /// When true, Deactivate leaves the page shown and only raises the transition-end event.
        /// </summary>
        public bool AlwaysVisible = false;
        /// <summary>
        /// GetStageIndex returns this value for normal creation and LevelUpStage for level-up. Both
        /// default to -1.
        /// </summary>
        public int CreationStage = -1;
        public int LevelUpStage = -1;
        public ControllerType Type;
        public UICharacterCreationController SucceededBy;
        
		public UIPanel DescriptionPanel;

        [Tooltip("Default descriptive text to show in the description window before the player selects something.")]
        public DatabaseString DescriptionText = new DatabaseString( StringTableType.Gui );
		public GUIDatabaseString ControllerSubtitle = null;
		[Tooltip("Title that should appear at the top of the window (e.g. 'Class Selection').")]
		public GUIDatabaseString ControllerTitle = null;
        /// <summary>
        /// Filled lazily by DescriptionWindow; it stays null while DescriptionPanel is unset.
        /// </summary>
        private UICharacterCreationDescriptionWindow m_descriptionWindow;

        /// <summary>
        /// Activate turns these on and hides AlsoHide; on hiding, both sets are reversed. Null
        /// entries are skipped each time.
        /// </summary>
        public GameObject[] AlsoShow;
        public GameObject[] AlsoHide;

        /// <summary>
        /// Animated transitions need both the tween and the panel. If either one is missing,
        /// Activate and Deactivate switch objects at once.
        /// </summary>
        [SerializeField] 
        private UITweener m_transitionTween;
        [SerializeField] 
        private UIPanel m_uiPanel;

        /// <summary>
        /// Start fires only when a tween begins. End fires after the tween finishes, or at once
        /// when there is no tween.
        /// </summary>
        private OnyxEvent<UICharacterCreationController, AnimationOrTween.Direction> m_onTransitionStart = new OnyxEvent<UICharacterCreationController, AnimationOrTween.Direction>();
        private OnyxEvent<UICharacterCreationController, AnimationOrTween.Direction> m_onTransitionEnd = new OnyxEvent<UICharacterCreationController, AnimationOrTween.Direction>();

        /// <summary>
        /// Read from the manager singleton on every access, so it always reflects the character
        /// that is active right now.
        /// </summary>
        public CharacterCreationCharacter SelectedObject
        {
            get
            {
                return UICharacterCreationManager.Instance.ActiveCharacter;
            }
        }

        public UICharacterCreationDescriptionWindow DescriptionWindow
        {
            get
            {
				// Searches inactive children as well and takes the first window found. The
				// reference is cached only once a window is found.
				if ( this.m_descriptionWindow == null && this.DescriptionPanel )
					this.m_descriptionWindow = this.DescriptionPanel.GetComponentsInChildren<UICharacterCreationDescriptionWindow>(true)[0];
                return this.m_descriptionWindow;
            }
        }

        public UICharacterCreationSubcontrollerManager SubcontrollerManager;

        public bool ShowAlternatePaperDollModel;

        #region Monobehavior Functions

        /// <summary>
        /// Subscribes to the tween's finish so a reverse play can finish hiding the page.
        /// OnyxDestroy removes the same handler.
        /// </summary>
        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            if (this.m_transitionTween)
            {
                this.m_transitionTween.onFinished += this.HandleTweenComplete;
            }
        }

        protected override void OnyxDestroy()
        {
            if (this.m_transitionTween)
            {
                this.m_transitionTween.onFinished -= this.HandleTweenComplete;
            }

            base.OnyxDestroy();
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();
        }
        #endregion Monobehavior Functions

        #region Members
        /// <summary> 
        /// Handle skip just sets values when skipped.
        /// </summary> 

        public void HandleSkip()
        {
            // For ability pages, raising the Ability change makes listeners refresh even though
            // the page is not shown.
            switch ( this.Type )
            {
                case ControllerType.LUp_Abilities:
                case ControllerType.Cre_AbilitiesClass1:
                case ControllerType.Cre_AbilitiesClass2:
                    this.SignalValueChanged( UICharacterCreationElement.ValueType.Ability );
                    break;
                
                case ControllerType.Cre_Customization:
                    // A pending portrait index of zero or less leaves PortraitIndex unchanged.
                    if ( UICharacterCreationAppearanceSetter.s_pendingPortraitIndex > 0 )
                    {
                        this.SelectedObject.PortraitIndex = UICharacterCreationAppearanceSetter.s_pendingPortraitIndex;
                    }
                    break;
            }
        }

        /// <summary>
        /// The prefix checks run first, so during level-up every "Cre_" page is skipped before any
        /// type-specific rule. Outside level-up, every "LUp_" page is skipped.
        /// </summary>
        public bool ShouldSkip()
        {
            // we want to skip any character creation pages if we're LevelingUp
            if( UICharacterCreationManager.Instance.CreationType == UICharacterCreationManager.CharacterCreationType.LevelUp &&
                this.Type.ToString().StartsWith( "Cre_", StringComparison.OrdinalIgnoreCase ) == true )
            {
                return true;
            }

            // or if we're NOT leveling up we want to skip any level up pages if we're not LevelingUp
            if( UICharacterCreationManager.Instance.CreationType != UICharacterCreationManager.CharacterCreationType.LevelUp &&
                this.Type.ToString().StartsWith( "LUp_", StringComparison.OrdinalIgnoreCase ) == true )
            {
                return true;
            }

            if ( this.Type == ControllerType.Cre_AnimalName )
            {
                // Shown only to a character who has Ranger among its classes and whose Ranger
                // level is at most 1. Any other character skips this page.
                return !this.SelectedObject.ClassSelections.Contains( CharacterClass.Ranger ) || this.SelectedObject.GetClassLevel( CharacterClass.Ranger ) > 1;
            }
            else if ( this.Type == ControllerType.Cre_BodyType )
            {
                // The body type page is shown only for Godlike characters.
                return this.SelectedObject.Race != Race.Godlike;
            }
            else if ( this.Type == ControllerType.Cre_BaseClass2 || this.Type == ControllerType.Cre_SubClass2 )
            {
                return !this.SelectedObject.IsMulticlassCharacter;
            }
            else if ( this.Type == ControllerType.LUp_Abilities )
            {
                //if any non-proficiency abilities have been selected, don't skip
				foreach( UICharacterCreationManager.AbilitySelectionState state in this.SelectedObject.AbilitySelectionStates )
				{
					// The level-up ability page is shown if any custom or general state above
					// character level 1 still grants points.
					if( state.Category.HasAny( BaseProgressionTableGameData.CustomOrGeneralFlags ) && 
		                state.CharacterLevel > 1 && state.Points > 0 )
					{
						return false;
					}
				}
            
				return true;            
            }
            else if( this.Type == ControllerType.Cre_AbilitiesClass1 )
            {
                //if any non-proficiency abilities have been selected, don't skip
				foreach( UICharacterCreationManager.AbilitySelectionState state in this.SelectedObject.AbilitySelectionStates )
				{
					// Creation pages look at level 1 or lower and at any category without the
					// Proficiency flag. Because this loop checks no class, a page for the first
					// class stays visible if any such state has points.
					if( !state.Category.Has( ProgressionCategoryFlag.Proficiency ) && 
					     state.CharacterLevel <= 1 && state.Points > 0 )
					{
						return false;
					}
				}
            
				return true;               
            }
            else if( this.Type == ControllerType.Cre_AbilitiesClass2 )
            {
                // A single-class character always skips the second-class ability page.
                if( this.SelectedObject.IsMulticlassCharacter )
                {
                    //if any non-proficiency abilities have been selected, don't skip
					foreach( UICharacterCreationManager.AbilitySelectionState state in this.SelectedObject.AbilitySelectionStates )
					{
						if( !state.Category.Has( ProgressionCategoryFlag.Proficiency ) && 
				            state.CharacterLevel <= 1 && state.Points > 0 )
						{
							return false;
						}
					}
                }
            
                return true;                         
            }
            else if( this.Type == ControllerType.WeaponProficiency )
            {
                //if any proficiency abilities have been selected, don't skip
				foreach( UICharacterCreationManager.AbilitySelectionState state in this.SelectedObject.AbilitySelectionStates )
				{
					// Shown whenever any proficiency state has points, at any character level.
					if( state.Category.Has( ProgressionCategoryFlag.Proficiency ) &&
						state.Points > 0 )
					{
						return false;
					}
				}
            
				return true;                       
            }

            // Types with no rule above, such as Cre_Race or Cre_Name, are never skipped outside
            // the prefix cases.
            return false;
        }

        /// <summary>
        /// Returns false for every controller type; AdvanceInternal below does nothing.
        /// </summary>
        public bool ShouldAdvanceInternal()
        {
            return false;
        }

		public string GetSubTitle()
		{
			return this.ControllerSubtitle.GetText();
		}

        public void AdvanceInternal()
        {
        }

        /// <summary>
        /// The choice follows the manager's current creation type, so the same controller can sit
        /// at different positions in the two flows.
        /// </summary>
        public int GetStageIndex()
        {
            if( UICharacterCreationManager.Instance.CreationType == UICharacterCreationManager.CharacterCreationType.LevelUp )
            {
                return this.LevelUpStage;
            }

            return this.CreationStage;
        }

        public bool IsComplete()
        {
            // A skipped page always counts as complete, so the per-type checks below run only for
            // pages that are shown.
            if( this.ShouldSkip() )
            {
                return true;
            }

            CharacterCreationCharacter character = this.SelectedObject;
            switch ( this.Type )
            {
                case ControllerType.Cre_Sex:
                    // The sex page requires race, subrace and racial body type to be set, not a
                    // gender.
                    return this.SelectedObject.Race != Race.None
                        && this.SelectedObject.Subrace != Subrace.None
                        && this.SelectedObject.RacialBodyType != Race.None;

                case ControllerType.Cre_BaseClass1:
                    // With no class selections at all, the page counts as complete. Otherwise it
                    // needs a first selection that is not null or empty.
                    return this.SelectedObject.ClassSelections.Length <= 0 ||
                            !DataObject.IsNullOrEmpty( this.SelectedObject.ClassSelections[0] );

                case ControllerType.Cre_BaseClass2:
                    return this.SelectedObject.ClassSelections.Length <= 1 ||
                            !DataObject.IsNullOrEmpty( this.SelectedObject.ClassSelections[1]);

                case ControllerType.Cre_AbilitiesClass1:
                    if ( character.IsMulticlassCharacter )
                    {
                        // For a multiclass character, only states of the first selected class are
                        // counted. For example, a state of the second class that is still
                        // outstanding does not block this page.
                        return !character.AbilitySelectionStates.Any(
                            state => state.CharacterLevel <= 1 &&
                                state.Category.HasAny( BaseProgressionTableGameData.CustomOrGeneralFlags ) &&
                                state.CharacterClass == (CharacterClass)character.ClassSelections[0] &&
                                state.IsOutstanding );
                    }

                    return !character.AbilitySelectionStates.Any(
                        state => state.CharacterLevel <= 1 &&
                            state.Category.HasAny( BaseProgressionTableGameData.CustomOrGeneralFlags ) &&
                            state.IsOutstanding );

                case ControllerType.Cre_AbilitiesClass2:
                    // Complete when there is no second class. Otherwise it is complete when no
                    // level 1 custom or general state of the second class is still outstanding.
                    return character.ClassSelections.Length <= 1 ||!character.AbilitySelectionStates.Any(
                        state => state.CharacterLevel <= 1 &&
                            state.Category.HasAny( BaseProgressionTableGameData.CustomOrGeneralFlags ) &&
                            state.CharacterClass == character.ClassSelections[1].Type &&
                            state.IsOutstanding );

                case ControllerType.LUp_Abilities:
					if( character.ClassSelections.Length > 0 )
					{
						// Complete once no custom or general state above character level 1 is
						// still outstanding.
						return !character.AbilitySelectionStates.Any(
			                state => state.CharacterLevel > 1 &&
			                state.Category.HasAny( BaseProgressionTableGameData.CustomOrGeneralFlags ) &&
			                state.IsOutstanding );
					}

                    // A level-up character without classes logs an error, and the page still
                    // counts as complete.
                    Debug.LogError( "Error: LevelUp: character has no ClassSelections." );
                    return true;

                case ControllerType.LUp_Skills:
                    // Both an active and a passive skill must be chosen.
                    return !DataObject.IsNullOrEmpty( this.SelectedObject.ActiveSkillSelection ) &&
                        !DataObject.IsNullOrEmpty(this.SelectedObject.PassiveSkillSelection);

                case ControllerType.WeaponProficiency:
                    return !character.AbilitySelectionStates.Any(
                        state => state.Category.Has( ProgressionCategoryFlag.Proficiency ) && 
                        state.IsOutstanding );

                case ControllerType.Cre_Race:
                    return this.SelectedObject.Race != Race.None && 
                        this.SelectedObject.Subrace != Subrace.None;

				case ControllerType.Cre_Culture:
					return !DataObject.IsNullOrEmpty( character.Culture );

				case ControllerType.Cre_Background:
                    return !DataObject.IsNullOrEmpty( this.SelectedObject.Background);

				case ControllerType.Cre_Name:
                    return !string.IsNullOrEmpty( this.SelectedObject.Name );

				case ControllerType.Cre_AnimalName:
                    return !string.IsNullOrEmpty( this.SelectedObject.AnimalName );

                case ControllerType.Cre_Customization:
                    return !DataObject.IsNullOrEmpty( character.Personality ) && 
						!string.IsNullOrEmpty( character.HeadModel );

                default:
                    // Pages with no check here, such as Root or Summary, are always complete.
                    return true;
            }
        }
        #endregion Members

        #region External Events
        /// <summary>
        /// The Next button actually triggers, sets all the values
        /// </summary>
        public void OnNextButtonPressed()
        {
            // Type-specific values are committed first, and every child element is told about Next
            // after that.
            switch( this.Type )
            {
                case ControllerType.Cre_Sex:
                    // The sex page raises both Gender and Subrace changes.
                    this.SignalValueChanged( UICharacterCreationElement.ValueType.Gender );
                    this.SignalValueChanged( UICharacterCreationElement.ValueType.Subrace );
                    break;
                
                case ControllerType.Cre_Name:
                    this.SignalValueChanged( UICharacterCreationElement.ValueType.Name );
                    break;
                
                case ControllerType.Cre_AnimalName:
                    this.SignalValueChanged( UICharacterCreationElement.ValueType.AnimalCompanionName );
                    break;
                
                case ControllerType.Cre_Culture:
                    // The pending culture is copied to the character only when it is not null or
                    // empty.
                    if ( DataObject.IsNullOrEmpty( UICharacterCreationEnumSetter.s_PendingCulture ) == false )
                    {
                        this.SelectedObject.Culture = UICharacterCreationEnumSetter.s_PendingCulture;
                    }
                    break;
            }
            
            // Without the includeInactive argument, only active children receive OnNextPressed.
            UICharacterCreationElement[] elements = GetComponentsInChildren<UICharacterCreationElement>();
            foreach ( UICharacterCreationElement element in elements )
            {
                element.OnNextPressed();
            }
       }

        /// <summary>
        /// Do work after another element has changed something; usually updates the UI
        /// </summary>
        public void SignalValueChanged( UICharacterCreationElement.ValueType valueType )
        {
            // The paperdoll update runs before the manager hears of the change. Draggable panels
            // in the description are scrolled back to their start so new text is shown from its
            // top.
            this.HandlePaperDoll();

			if ( this.DescriptionPanel )
			{
				UIDraggablePanel[] draggables = this.DescriptionPanel.GetComponentsInChildren<UIDraggablePanel>();
				foreach ( var draggable in draggables )
				{
					draggable.ResetPosition();
				}
			}

            UICharacterCreationManager.Instance.SignalValueChanged( valueType );
        }

        /// <summary>
        /// Forwarded unchanged to the manager.
        /// </summary>
        public void SignalCustomizationCategoryChanged( UICharacterCreationCustomizationCategory.CustomizationCategory category )
        {
            UICharacterCreationManager.Instance.SignalCustomizationCategoryChanged( category );
        }

        #endregion External Events

        public void Show()
        {
            // The first and second class pages of a multiclass character, and the class page of a
            // single-class character, get their own title and subtitle string ids. Every other
            // page resets the title and subtitle to the defaults.
            if ( this.Type == ControllerType.Cre_BaseClass1 &&
                this.SelectedObject.IsMulticlassCharacter )
            {
                UICharacterCreationManager.Instance.OverrideWindowTitle( StringTableType.Gui, 3704, string.Empty);
                UICharacterCreationManager.Instance.OverrideSubtitles( StringTableType.Gui, 3705);
            }
            else if ( this.Type == ControllerType.Cre_BaseClass2 &&
                this.SelectedObject.IsMulticlassCharacter )
            {
                UICharacterCreationManager.Instance.OverrideWindowTitle( StringTableType.Gui, 3706, string.Empty);
                UICharacterCreationManager.Instance.OverrideSubtitles( StringTableType.Gui, 3707);
            }
            else if( this.Type == ControllerType.Cre_BaseClass1 &&
                !this.SelectedObject.IsMulticlassCharacter )
            {
                UICharacterCreationManager.Instance.OverrideWindowTitle( StringTableType.Gui, 2898, string.Empty);
                UICharacterCreationManager.Instance.OverrideSubtitles( StringTableType.Gui, 3873);
            }
            else
            {
                UICharacterCreationManager.Instance.ResetWindowTitle();
                UICharacterCreationManager.Instance.ResetSubtitles();
            }

            // Enum setters are initialized before the description window is filled with the
            // current selection.
            this.Populate();
            this.SetDescriptionWindowData();
        }

        public void Activate()
        {
            this.gameObject.SetActive( true );

            foreach ( GameObject go in AlsoShow )
            {
				if ( go == null )
					continue;
                go.SetActive( true );
                UIPanel panel = go.GetComponent<UIPanel>();
                // Panels among the shown objects are refreshed after activation so their contents
                // redraw.
                if ( panel )
                {
                    panel.Refresh();
                }
            }

            foreach ( GameObject go in AlsoHide )
            {
                if ( go != null )
                {
                    go.SetActive( false );
                }
            }

            if ( this.m_transitionTween && this.m_uiPanel )
            {
                // Rewinds the tween and sets the panel's alpha to 0 before playing forward, so the
                // page fades in from invisible. The end event comes later from
                // HandleTweenComplete.
                this.m_transitionTween.ResetTo( 0.0f );
                this.m_uiPanel.alpha = 0.0f;
                this.m_transitionTween.Play( true );
                m_onTransitionStart.Trigger( this, AnimationOrTween.Direction.Forward );
            }
            else
            {
                // Without a tween, the page is already fully shown, so the end event fires at
                // once.
                m_onTransitionEnd.Trigger( this, AnimationOrTween.Direction.Forward );
            }

            //Handle Paperdoll
            this.HandlePaperDoll();
        }

        public void Deactivate()
        {
            // Pages marked AlwaysVisible stay on screen, but listeners still get a Reverse end
            // event as if the page had closed.
            if( this.AlwaysVisible == false )
            {
                if ( this.m_transitionTween && this.m_uiPanel )
                {
                    // Only starts the reverse play. The objects are switched off in
                    // HandleTweenComplete when it finishes.
                    this.m_transitionTween.Play( false );
                    m_onTransitionStart.Trigger( this, AnimationOrTween.Direction.Reverse );
                }
                else
                {
                    // Reverses Activate at once: the page and AlsoShow are turned off, and
                    // AlsoHide is turned back on.
                    gameObject.SetActive( false );

                    foreach ( GameObject go in AlsoShow )
                    {
                        if ( go != null )
                        {
                            go.SetActive( false );
                        }
                    }

                    foreach (GameObject go in AlsoHide)
                    {
                        if (go != null)
                        {
                            go.SetActive(true);
                        }
                    }

                    m_onTransitionEnd.Trigger( this,  AnimationOrTween.Direction.Reverse);
                }
            }
            else
            {
                m_onTransitionEnd.Trigger( this,  AnimationOrTween.Direction.Reverse);
            }
        }

        public void SetDescriptionWindowData()
        {
			// Nothing happens when no description window is found. Otherwise the window is cleared
			// first, so a type without a case below leaves it empty.
			if ( this.DescriptionWindow )
			{
				this.DescriptionWindow.Clear();

				switch ( this.Type )
				{
					case ControllerType.Cre_Sex:
						this.DescriptionWindow.Set( this.SelectedObject.Gender );
						break;

					case ControllerType.Cre_Race:
						this.DescriptionWindow.Set( this.SelectedObject.Race );
						break;

					case ControllerType.Cre_Subrace:
						this.DescriptionWindow.Set( CustomGameDataLookup.GetSubraceGameDataObject( this.SelectedObject.Subrace ) );
						break;

					case ControllerType.Cre_SubClass1:
						// Class and subclass pages fill the window only when the matching slot
						// exists, index 0 for the first and index 1 for the second.
						if (this.SelectedObject.SubclassSelections.Count > 0)
						{
							this.DescriptionWindow.Set(this.SelectedObject.SubclassSelections[0]);
						}
						break;

					case ControllerType.Cre_SubClass2:
						if ( this.SelectedObject.SubclassSelections.Count > 1)
						{
							this.DescriptionWindow.Set(this.SelectedObject.SubclassSelections[1]);
						}
						break;

					case ControllerType.Cre_BaseClass1:
                        if ( this.SelectedObject.ClassSelections.Length > 0 )
                        {
                            this.DescriptionWindow.Set(this.SelectedObject.ClassSelections[0]);
                        }
						break;

					case ControllerType.Cre_BaseClass2:
                        if ( this.SelectedObject.ClassSelections.Length > 1 )
                        {
                            this.DescriptionWindow.Set(this.SelectedObject.ClassSelections[1]);
                        }
						break;

					case ControllerType.Cre_Culture:
						// Culture and background fill the window only after a value has been
						// chosen.
						if( !DataObject.IsNullOrEmpty( this.SelectedObject.Culture) )
						{
							this.DescriptionWindow.Set( this.SelectedObject.Culture );
						}
						break;

					case ControllerType.Cre_Background:
						if( !DataObject.IsNullOrEmpty( this.SelectedObject.Background) )
						{
							this.DescriptionWindow.Set( this.SelectedObject.Background );
						}
						break;
				}
			}
        }

        #region Private Functions
        /// <summary>
        /// Acts only when this controller is the manager's current page. The override is read
        /// before and after the change, and a BodyType change is raised only when the reference
        /// differs.
        /// </summary>
        private void HandlePaperDoll()
        {
            if( UICharacterCreationManager.Instance.GetCurrentController() == this )
            {
                CharacterModelVisualData currentOverride = Paperdoll.AppearanceOverride;

                if( this.ShowAlternatePaperDollModel )
                {
                    // The manager chooses the alternate model. Pages without the flag clear the
                    // override.
                    UICharacterCreationManager.Instance.SetAlternatePaperDollModel();
                }
                else
                {
                    Paperdoll.AppearanceOverride = null;
                }

                // Update the paperdoll if our current model has changed.
                if( currentOverride != Paperdoll.AppearanceOverride )
                {
                    UICharacterCreationManager.Instance.SignalValueChanged( UICharacterCreationElement.ValueType.BodyType );
                }
            }
        }

        /// <summary>
        /// Handles showing all the stuff, updates characters sheet, that sort of thing
        /// </summary>
        protected void Populate()
        {
            // Every enum setter under this page is given the active character and Race.None.
            UICharacterCreationPopulateEnumSetters[] enumList =
                this.GetComponentsInChildren<UICharacterCreationPopulateEnumSetters>();

            foreach ( UICharacterCreationPopulateEnumSetters enumSetter in enumList )
            {
                enumSetter.Initialize( this.SelectedObject, Race.None);
            }
        }

        private void HandleTweenComplete( UITweener tween )
        {
            // When a reverse play ends, the page, AlsoShow and AlsoHide are switched the same way
            // as the no-tween path in Deactivate. A forward finish only raises the event.
            if ( tween.direction == AnimationOrTween.Direction.Reverse )
            {
                gameObject.SetActive( false );

                foreach ( GameObject go in AlsoShow )
                {
                    if ( go != null )
                    {
                        go.SetActive( false );
                    }
                }

                foreach ( GameObject go in AlsoHide )
                {
                    if ( go != null )
                    {
                        go.SetActive( true );
                    }
                }
            }

            // Raised for both directions, with the direction the tween just played.
            m_onTransitionEnd.Trigger( this, tween.direction );
        }

        /// <summary>
        /// Listeners subscribe here; Activate and Deactivate raise this event through the private
        /// field.
        /// </summary>
        public OnyxEvent<UICharacterCreationController, AnimationOrTween.Direction> OnTransitionStart
        {
            get
            {
                return m_onTransitionStart;
            }
        }

        /// <summary>
        /// Raised when a transition finishes, whether or not a tween was used.
        /// </summary>
        public OnyxEvent<UICharacterCreationController, AnimationOrTween.Direction> OnTransitionEnd
        {
            get
            {
                return m_onTransitionEnd;
            }
        }
        #endregion Private Functions
    }
}
