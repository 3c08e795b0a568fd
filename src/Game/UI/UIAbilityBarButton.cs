/*
 * Drives one button on the ability bar for the selected character, which may be a submenu, an
 * ability, a quick item, a weapon set, the AI toggle or a utility action. SetAction stores the
 * action kind and target, wraps abilities for tooltips, then SetActionHelper refreshes the hotkey,
 * fan fill, item-mod listener and label tint, and runs one update at once. Each OnyxUpdate then
 * recomputes clickability, overlay tint, radio indicator, count and label text, cooldown fill and
 * the active vfx from live game state. Hover events from the sibling UIMultiSpriteImageButton pass
 * through TriggerHover, which owns the static UIAbilityBar.HoveredButton slot and the tooltips;
 * while hovered, a released key toggles that key's binding to the ability. Left clicks go through
 * OnClick into Trigger, which dispatches on the action kind, and right clicks open inspect or
 * management windows.
 */
using UnityEngine;
using System.Linq;
using Onyx;
using TMPro;

using Game;
using Game.AI;
using Game.GameData;
using UI = Game.UI;

namespace Game.UI
{
	/// <summary>
	/// As a UIParentSelectorListener of CharacterStats, the button reads its character from
	/// ParentSelector.SelectedObject on every refresh rather than caching it, so a selection change
	/// is picked up on the next frame.
	/// </summary>
	public class UIAbilityBarButton : UIParentSelectorListener<CharacterStats>
	{
		/// <summary>
		/// Raw target from SetAction; by action kind it is an ability, an item, a CharacterClass
		/// (class pool submenu) or a ModalGroupGameData (modal group submenu). The typed accessors
		/// below cast with as, so a mismatched kind yields null rather than throwing.
		/// </summary>
		protected object m_target;
		/// <summary>
		/// Preferred over m_target for tooltips: a party-bar GenericAbilityTooltipWrapper for
		/// abilities, otherwise the target itself when it implements IAbilityTooltipContent, else
		/// null.
		/// </summary>
		protected IAbilityTooltipContent m_targetTooltippable;
		/// <summary>
		/// Action kind chosen in SetAction; nearly every branch in update, tooltip and click
		/// handling switches on it.
		/// </summary>
		protected AbilityBarButtonType  m_Action;
		public UISprite                 IconSprite;
		public UITweener                EmpowerGlow;
		public TextMeshPro              Label;
		public UIWidget                 Background;
		public UISprite                 BackgroundMod;
		public UIWidget                 Overlay;
		public TextMeshPro              CountLabel;
		public TextMeshPro              HotkeyLabel;
		public UIWidget                 RadioButtonActive;
		public UIWidget                 RadioButtonPreviousConnector;
		protected UIMultiSpriteImageButton m_button;
		/// <summary>
		/// Overlay tint used when the button looks disabled and no fan fill is showing.
		/// </summary>
		public Color                    DisabledColor    = Color.red;
		public UISprite                 FanFillSprite;
		/// <summary>
		/// Stays -1 until SetAction supplies a value; for SubmenuSpells it is the spell level shown
		/// as a Roman numeral, and for WeaponSet it is the set passed to SelectWeaponSet.
		/// </summary>
		protected int                   m_targetIndex    = -1;
		public UISprite                 LowerBarSprite;

		// Hover data
		public UIAbilityBarButtonSet    Owner            { get; set; }
		public UIAbilityBarButton       InstanceOf       { get; set; }
		/// <summary>
		/// Written only by TriggerHover and cleared in OnyxDisable; OnyxUpdate reads it to decide
		/// whether a released key should rebind a hotkey.
		/// </summary>
		public bool                     Hovered          { get; private set; }

		// Public data
		public object                   DisplayedTarget  { get { if ( this.m_Action == AbilityBarButtonType.RetargetAbility )
				                                                 {
					                                                 // RetargetAbility stores no target: the ability is
					                                                 // read live from the selected character's AI as the
					                                                 // one behind its current attack intro state, so the
					                                                 // tooltip follows whatever attack is winding up.
					                                                 AIController ai = ComponentUtils.GetComponent<AIController>( this.ParentSelector.SelectedObject );
					                                                 return ai != null ? ai.GetCurrentIntroStateAbility() : null;
				                                                 }
				                                                 // The tooltip wrapper wins over the raw target, so
				                                                 // an ability is shown through its party-bar
				                                                 // formatting.
				                                                 return this.m_targetTooltippable != null ? this.m_targetTooltippable : this.m_target; } }
		public Item                     TargetItem       { get { return m_target as Item; } }
		public GenericAbility           TargetAbility    { get { return m_target as GenericAbility; } }
		public int                      TargetIndex      { get { return m_targetIndex; } }
		public AbilityBarButtonType     TargetAction     { get { return m_Action; } }

		// Queries
		public bool IsActionSubmenu()
		{
			// True for the seven submenu kinds. SubmenuSpells has its own earlier branch in
			// OnyxUpdate, so in practice this keeps the remaining submenu kinds clickable.
			return m_Action == AbilityBarButtonType.SubmenuChants || m_Action == AbilityBarButtonType.SubmenuClassPoolAbilities || m_Action == AbilityBarButtonType.SubmenuHotkeys || m_Action == AbilityBarButtonType.SubmenuItems || m_Action == AbilityBarButtonType.SubmenuSpells || m_Action == AbilityBarButtonType.SubmenuWeaponSets || m_Action == AbilityBarButtonType.SubmenuModalGroup;
		}

		// Lifecycle methods
		protected override void OnyxDisable()
		{
			base.OnyxDisable();

			// Clears the global flag raised by TriggerHover, so a button that goes away cannot
			// leave it set.
			UIAbilityTooltip.IgnoreHide = false;

			// Only the button holding the static hovered slot clears it and hides tooltips, so
			// disabling one button does not close a tooltip shown by another.
			if ( UIAbilityBar.HoveredButton == this )
			{
				UIAbilityBar.HoveredButton = null;
				HideTooltip();
			}
			Hovered = false;
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			// OnyxUpdate and Trigger use m_button without checking it, so the sibling
			// UIMultiSpriteImageButton must be present on this object.
			m_button = GetComponent<UIMultiSpriteImageButton>();
			// Hover arrives through the button's OnHoverAlways event rather than through mouse
			// messages on this component.
			m_button.OnHoverAlways.Subscribe( OnHoverAlways );
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			// Held until OnyxDestroy rather than dropped on disable, so a selection change can
			// hide the vfx of an inactive button too.
			PartyManager.OnAnySelectionChanged.Subscribe( OnSelectionChanged );
		}

		protected override void OnyxDestroy()
		{
			// Both subscriptions made in OnyxStart and OnyxAwake are removed before the base
			// teardown runs.
			PartyManager.OnAnySelectionChanged.UnsubscribeSafe( OnSelectionChanged );
			if ( m_button != null )
			{
				m_button.OnHoverAlways.UnsubscribeSafe( OnHoverAlways );
			}
			base.OnyxDestroy();
		}

		// Updates
		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			// character is null when nothing is selected. active drives RadioButtonActive and
			// enabled drives the active vfx; both restart as false every frame.
			CharacterStats character = ParentSelector.SelectedObject;
			bool active  = false;
			bool enabled = false;
			// Clears last frame's forced look, so only this frame's branches (spell levels,
			// must-be-active modals) can set one.
			m_button.ClearAppearEnabled();

			// reset is false here, so a fill whose timer has ended keeps its last alpha; only
			// SetAction's refresh with reset true hides it.
			RefreshFanFill( false );

			// Check hotkeys, if applicable
			if ( Hovered && SingletonBehavior<GameInput>.Instance.LastKeyUp.KeyCode != KeyCode.None && !MappedInput.IsModifierKey( SingletonBehavior<GameInput>.Instance.LastKeyUp.KeyCode ) )
			{
				// A released non-modifier key, with the modifiers of the ShowModifierKeys control
				// stripped from it, toggles that key's binding to the target ability: already
				// bound unbinds it, otherwise binds it.
				KeyControl control = new KeyControl( SingletonBehavior<GameInput>.Instance.LastKeyUp );
				control.RemoveModifiers( GameState.Controls.Controls[(int) MappedControl.ShowModifierKeys] );
				if ( character != null )
				{
					// GetOrAddComponent adds the bindings component on first use, so a character
					// without one still gets a binding.
					CharacterHotkeyBindings bindings = ResourceManager.GetOrAddComponent<CharacterHotkeyBindings>( character.gameObject );
					if ( bindings != null )
					{
						GenericAbility ability = TargetAbility;
						if ( ability != null )
						{
							if ( bindings.IsKeyBoundTo( control, ability ) )
							{
								bindings.UnbindHotkey( control, ability );
							}
							else
							{
								bindings.BindHotkey( control, ability );
							}
							// Returning here skips the rest of the frame's refresh for this
							// button; the next update restores enabled state, tint and labels.
							return;
						}
					}
				}
			}

			if ( m_Action == AbilityBarButtonType.Empower )
			{
				// Empower availability follows the selected character's master when FindMaster
				// finds one, otherwise the character itself; with nothing selected the button is
				// disabled.
				CharacterStats master = ComponentUtils.GetComponent<CharacterStats>( GameUtilities.FindMaster( ComponentUtils.GetGameObject(character), false ) );
				if ( master )
				{
					m_button.enabled = master.CanEmpower;
				}
				else
				{
					m_button.enabled = character && character.CanEmpower;
				}
			}
			else if ( m_Action == AbilityBarButtonType.SubmenuSpells )
			{
				m_button.enabled = true;
				// Spell level buttons stay clickable so the submenu opens, and only look disabled
				// when no casts remain at level m_targetIndex or nothing is selected.
				if ( character == null || !character.HasAnySpellCastsRemainingAtLevel(m_targetIndex) )
				{
					m_button.SetAppearEnabled( false );
				}
			}
			else if ( IsActionSubmenu() )
			{
				m_button.enabled = IsActionSubmenu();
			}
			else if ( m_Action == AbilityBarButtonType.CastAbility )
			{
				// An ability still counts as owned if either the character's ability list or its
				// animal companion's list holds it.
				GameObject companionObject = GameUtilities.FindAnimalCompanion( ComponentUtils.GetGameObject( character ) );
				AbilityList companionAbilityList = ComponentUtils.GetComponent<AbilityList>( companionObject );
				if ( character == null || (!character.AbilityList.HasAbility( TargetAbility ) && (companionAbilityList == null || !companionAbilityList.HasAbility( TargetAbility ))) )
				{ // If the ability is a chant and the character no longer has it (because they just convinced someone to join the party, for example), the button gets disabled
					m_button.enabled = false;
				}
				else if ( GameCursor.CurrentMode == GameCursor.InputMode.Empowering && !TargetAbility.IsEmpowerable )
				{
					// While choosing an ability to empower, only empowerable abilities remain
					// clickable.
					m_button.enabled = false;
				}
				else if ( TargetAbility != null && !TargetAbility.ReadyForUI )
				{
					m_button.enabled = false;
				}
				else if ( TargetAbility != null && !TargetAbility.GenericAbilityData.ModalGroup.IsNullOrEmpty() && TargetAbility.GenericAbilityData.ModalGroup.MustBeActive && TargetAbility.IsActive )
				{
					// A modal whose group must always have one mode active cannot be clicked off
					// while it is the active one, yet it keeps its enabled look.
					m_button.enabled = false;
					m_button.SetAppearEnabled( true );
				}
				else
				{
					m_button.enabled = true;
				}
			}
			else if ( m_Action == AbilityBarButtonType.ReadOnlyAbility )
			{
				// Read-only abilities are shown but never clickable.
				m_button.enabled = false;
			}
			else if ( m_Action == AbilityBarButtonType.QuickItem )
			{
				// Usability comes from Consumable.CanUse, then is vetoed when the consumable's
				// granted ability is not ReadyForUI; a QuickItem target is cast directly to
				// Consumable here.
				m_button.enabled = ((Consumable) TargetItem).CanUse( character );
				if ( ((Consumable) TargetItem).Ability != null && !((Consumable) TargetItem).Ability.ReadyForUI )
				{
					m_button.enabled = false;
				}
			}
			else
			{
				m_button.enabled = true;
			}

			if ( EmpowerGlow )
			{
				// The glow marks only CastAbility buttons that are clickable while the cursor is
				// in empowering mode.
				EmpowerGlow.gameObject.SetActive( GameCursor.CurrentMode == GameCursor.InputMode.Empowering && m_button.enabled && m_Action == AbilityBarButtonType.CastAbility );
			}

			if ( Overlay )
			{
				// DisabledColor is used only when the button looks disabled and no fill is
				// visible, so an ability on cooldown with its fill showing stays white.
				Overlay.color = m_button.AppearDisabled && (FanFillSprite == null || FanFillSprite.alpha <= 0) ? DisabledColor : Color.white;

				// Special case for spell submenus with casts remaining
				if ( m_Action == AbilityBarButtonType.SubmenuSpells )
				{
					// Spell levels from 1 upward take DisabledColor when the character cannot cast
					// spells only while a fill is showing; otherwise they keep the tint set above.
					if ( character != null && m_targetIndex >= 1 && !character.CanCastSpells )
					{
						if ( FanFillSprite != null && FanFillSprite.alpha > 0 )
						{ // If character cannot cast spells and the fill is still active, color it disabled
							Overlay.color = DisabledColor;
						}
					}
					else if ( m_button.AppearDisabled )
					{ // Otherwise only color if still disabled
						Overlay.color = DisabledColor;
					}
					else
					{
						Overlay.color = Color.white;
					}
				}
			}

			if ( m_Action == AbilityBarButtonType.RetargetAbility )
			{
				AIController ai = ComponentUtils.GetComponent<AIController>( character );
				if ( ai != null )
				{
					GenericAbility stateAbility = ai.GetCurrentIntroStateAbility();

					// The retarget icon is reset every frame from the current intro state ability;
					// a null ability hides the icon through SetVisuals.
					SetVisuals( stateAbility );
				}
			}
			else if ( m_Action == AbilityBarButtonType.CastAbility || m_Action == AbilityBarButtonType.ReadOnlyAbility )
			{
				GenericAbility ability = TargetAbility;
				if ( ability != null )
				{
					// Unclickable abilities switch to the desaturated icon atlas.
					IconSprite.atlas     = !m_button.enabled ? SingletonBehavior<UIAtlasManager>.Instance.AbilityIconsDesat : SingletonBehavior<UIAtlasManager>.Instance.AbilityIcons;
					AIController owner = ComponentUtils.GetComponent<AIController>( ability.Owner );
					if ( ability.GenericAbilityData.IsModal )
					{
						// When the owner has queued some modal of this ability's group, the radio
						// lights only the queued one, not the mode still active.
						if ( owner != null && owner.ModalStack.IsAbilityQueued(ability.GenericAbilityData.ModalGroup) )
						{ // If the party member is waiting to use a different modal in this group, only active if the target is queued
							active = owner.ModalStack.IsAbilityQueued( ability );
						}
						else
						{
							active = ability.IsActive;
						}
					}
					else if ( owner != null && owner.IsAbilityQueued( ability ) )
					{
						// Queued non-modal abilities, or ones active or being cast by that party
						// member, light the active vfx rather than the radio indicator.
						enabled = true;
					}
					else if ( ability.IsActive || (
						GameState.PlayerCharacter != null
						&& GameState.PlayerCharacter.IsCasting( ability.OwnerPartyMember, ability ) ) )
					{
						enabled = true;
					}
				}
			}
			else if ( m_Action == AbilityBarButtonType.QuickItem )
			{
				Item component = TargetItem;
				// Force update the UIAbilityBar when a consumable is moved into the number 1 slot from somewhere else, so we can unequip the previous item, etc.
				if ( component != null && component.StackSize == 0 && UIAbilityBar.Instance )
				{
					// A quick item stack of zero triggers a rebuild of the whole bar.
					UIAbilityBar.Instance.Refresh();
				}
			}
			else if ( m_Action == AbilityBarButtonType.AIToggle )
			{
				PartyMember partyMember = ComponentUtils.GetComponent<PartyMember>( character );
				if ( partyMember )
				{
					// With one selected party member the radio mirrors its auto-attack setting.
					active = partyMember && partyMember.AutoAttackSettings.IsEnabled;
				}
				else if ( ParentMultiselector != null && ParentMultiselector.MultiselectedCharacters != null )
				{
					// With a multiselection the radio is lit only if the selection is non-empty
					// and no selected party member has auto-attack off; entries without a
					// PartyMember are skipped.
					active = ParentMultiselector.MultiselectedCharacters != null && ParentMultiselector.MultiselectedCharacters.Length > 0;
					for ( int i = 0; i < ParentMultiselector.MultiselectedCharacters.Length; i++ )
					{
						partyMember = ComponentUtils.GetComponent<PartyMember>( ParentMultiselector.MultiselectedCharacters[i] );
						if ( partyMember && !partyMember.AutoAttackSettings.IsEnabled )
						{
							active = false;
							break;
						}
					}
				}
			}
			else if ( m_Action == AbilityBarButtonType.SubmenuChants )
			{
				// The chant submenu lights while the character's ChanterTrait is chanting; a
				// character without one leaves it unlit.
				ChanterTrait chant = character ? character.AbilityList.FindAbilityByType<ChanterTrait>() : null;
				if ( chant != null )
				{
					active = chant.IsChanting();
				}
			}
			else if ( m_Action == AbilityBarButtonType.Grimoire )
			{
				Equipment equip = ComponentUtils.GetComponent<Equipment>( character );
				// A grimoire button is active when its item is the one in the GrimoireOrTrinket
				// slot, and is then made unclickable so it cannot be equipped again.
				active        = equip != null && equip.CurrentItems.GrimoireOrTrinket == TargetItem;
				m_button.enabled = !active;
			}

			// Run after the enabled state is final, since the labels do not read it but the vfx
			// below does.
			UpdateCountLabel();
			UpdateLabel();

			if ( RadioButtonActive )
			{
				RadioButtonActive.alpha = active ? 1 : 0;
			}

			if ( enabled )
			{
				// This trail effect will animate smoothly and looks terrible, so the trail must be cut when initially enabled
				if ( m_activeVfx && !m_activeVfx.activeSelf )
				{
					// ResetTrails destroys the vfx, so the block below recreates it fresh within
					// this same frame.
					ResetTrails();
				}

				// Create the vfx on demand
				if ( IconSprite && !m_activeVfx )
				{
					// Placed at the icon's lower-left corner: half the icon's scale is taken from
					// its local position, minus one more unit, at depth -3. For a 40 by 40 icon at
					// (0,0) this gives (-21,-21,-3).
					m_activeVfx = UIAbilityBar.Instance.InstantiateActiveVfx( transform, new Vector3(
						-this.IconSprite.transform.localScale.x / 2 - 1 + this.IconSprite.transform.localPosition.x,
						-this.IconSprite.transform.localScale.y / 2 - 1 + this.IconSprite.transform.localPosition.y,
						-3 ) );
				}
				m_activeVfx.SetActive( true );
			}
			else if ( m_activeVfx )
			{
				m_activeVfx.SetActive( false );
			}
		}

		private void UpdateCountLabel()
		{
			// CountLabel is optional; without it neither the count nor the lower bar is refreshed.
			if ( !this.CountLabel )
			{
				return;
			}

			if ( m_Action == AbilityBarButtonType.QuickItem )
			{
				Item item = TargetItem;
				if ( item != null )
				{
					Consumable consumable = item as Consumable;
					// Stacks over one show as ×N, and consumables with more than one use append
					// the uses left, so a stack of 3 with 2 uses left reads "×3 : 2". A single
					// consumable shows only its uses left, as "×2", and a single non-consumable
					// hides the label.
					if ( item.StackSize > 1 )
					{
						CountLabel.alpha = 1;
						// Consumable's their own stack size independent of Item's

						if ( consumable != null && consumable.UsageCount > 1 )
						{
							CountLabel.text = ( '×' ).ToString() + item.StackSize + " : " + consumable.UsesRemaining;
						}
						else
						{
							CountLabel.text = ( '×' ).ToString() + item.StackSize;
						}
					}
					else if (consumable != null)
					{
						CountLabel.alpha = 1;
						CountLabel.text  = ( '×' ).ToString() + consumable.UsesRemaining;
					}
					else
					{
						CountLabel.alpha = 0;
					}
				}
				else
				{
					CountLabel.alpha = 0;
				}
			}
			else if ( m_Action == AbilityBarButtonType.SubmenuClassPoolAbilities )
			{
				// Expects a selected character and m_target to be the CharacterClass given to
				// SetAction for this kind.
				OnyxInt pointsAvailable = ParentSelector.SelectedObject.GetClassPowerPoolPointsAvailable( (CharacterClass) this.m_target );
				CountLabel.alpha = 1;
				CountLabel.text = pointsAvailable.ToStringLocal();
			}
			else if ( m_Action == AbilityBarButtonType.Empower )
			{
				CountLabel.alpha = 1;
				CharacterStats master = null;
				if ( ParentSelector.SelectedObject != null )
				{
					// Same master rule as the enabled check: the master's points if one is found,
					// else the character's, else 0 when nothing is selected.
					master = ComponentUtils.GetComponent<CharacterStats>( GameUtilities.FindMaster( ParentSelector.SelectedObject.gameObject, false ) );
				}

				if ( master != null )
				{
					CountLabel.text = master.EmpowerPoints.ToStringLocal();
				}
				else
				{
					CountLabel.text = ParentSelector.SelectedObject ? ParentSelector.SelectedObject.EmpowerPoints.ToStringLocal() : IntUtils.ToStringLocal( 0 );
				}
			}
			else if ( m_Action == AbilityBarButtonType.Crafting )
			{
				CountLabel.alpha = 1;
				CountLabel.text = IntUtils.ToStringLocal( UISingletonHudWindow<UICraftingManager>.Instance.GetCraftableCount() );
			}
			else if ( m_Action == AbilityBarButtonType.Enchanting )
			{
				CountLabel.alpha = 1;
				CountLabel.text = IntUtils.ToStringLocal( UISingletonHudWindow<UICraftingManager>.Instance.GetEnchantingCount() );
			}
			else if ( m_Action != AbilityBarButtonType.WeaponSet )
			{
				// Every other kind except WeaponSet falls through to UpdateDisplayedCount; weapon
				// set buttons leave their count label untouched.
				UpdateDisplayedCount();
			}

			RefreshLowerBar();
		}

		private void UpdateLabel()
		{
			if ( this.Label == null )
			{
				return;
			}
			else if ( m_Action == AbilityBarButtonType.SubmenuWeaponSets )
			{
				Label.alpha = 1;
				Equipment equip = ComponentUtils.GetComponent<Equipment>( ParentSelector.SelectedObject );
				if ( equip != null )
				{
					Label.text = RomanNumeral.Convert( equip.CurrentItems.SelectedWeaponSet + 1 );
				}
			}
			else if ( m_Action == AbilityBarButtonType.SubmenuSpells )
			{
				// The spell level index is shown directly, so level 3 reads III.
				this.Label.text  = RomanNumeral.Convert( this.m_targetIndex );
				this.Label.alpha = 1;
			}
			else if ( m_Action == AbilityBarButtonType.CastAbility || m_Action == AbilityBarButtonType.ReadOnlyAbility )
			{
				Chant chant = TargetAbility as Chant;
				if ( chant != null )
				{
					Label.alpha = 1;
					// Chants are lettered from UiIndex, with negative indices clamped to 0.
					Label.text  = TextUtils.IndexToAlphabet( Mathf.Max( chant.UiIndex, 0 ) );
				}
				else if ( !TargetAbility.IsSpell && TargetAbility.AbilityClass != default( CharacterClass ) && TargetAbility.AbilityLevel > 0 )
				{
					// Non-spell class abilities above level zero hide the label but keep its
					// previous text.
					Label.alpha = 0;
				}
				else
				{
					Label.text  = string.Empty;
					Label.alpha = 0;
				}
			}
			else
			{
				Label.alpha = 0;
			}
		}

		private void UpdateDisplayedCount()
		{
			// Only ability buttons show a count; other kinds and null abilities hide it.
			if ( m_Action == AbilityBarButtonType.CastAbility || m_Action == AbilityBarButtonType.ReadOnlyAbility )
			{
				GenericAbility ability = TargetAbility;
				if ( ability != null )
				{
					// Passive and modal abilities have nothing to count, so the label hides.
					if ( ability.IsPassiveOrModal )
					{
						CountLabel.alpha = 0;
					}
					else if ( ability.GenericAbilityData.UsageType == CooldownType.Spell )
					{
						CharacterClassGameData node = (CharacterClassGameData) ability.GenericAbilityData.AbilityClass;
						// Spell usage shows the class power pool icon as a sprite tag followed by
						// a fixed 1; the icon path is cut to its file name without extension to
						// form the tag.
						CountLabel.text  = TextTagging.CreateSpriteTag( System.IO.Path.GetFileNameWithoutExtension( node.PowerPoolIcon ) ) + IntUtils.ToStringLocal( 1 );
						CountLabel.alpha = 1;
					}
					else if ( ability.GenericAbilityData.UsageType == CooldownType.ClassPowerPool )
					{
						CharacterClassGameData node = (CharacterClassGameData) ability.GenericAbilityData.AbilityClass;
						// Class pool abilities show their UsageValue after the same power pool
						// icon.
						CountLabel.text  = TextTagging.CreateSpriteTag( System.IO.Path.GetFileNameWithoutExtension( node.PowerPoolIcon ) ) + IntUtils.ToStringLocal( ability.UsageValue );
						CountLabel.alpha = 1;
					}
					else if ( ability.GenericAbilityData.UsageType == CooldownType.ClassAccruedResource )
					{
						CharacterClassGameData node = (CharacterClassGameData) ability.GenericAbilityData.AbilityClass;
						// Accrued resource abilities use the class's accrued resource icon with
						// their UsageValue.
						CountLabel.text = TextTagging.CreateSpriteTag( System.IO.Path.GetFileNameWithoutExtension( node.AccruedResourceIcon ) ) + IntUtils.ToStringLocal( ability.UsageValue );
						CountLabel.alpha = 1;
					}
					else
					{
						// Anything else shows uses left, floored at 0 so a negative value reads 0.
						CountLabel.text = OnyxInt.Max( 0, ability.UsesLeft() ).ToStringLocal();
						CountLabel.alpha = 1;
					}
				}
				else
				{
					CountLabel.alpha = 0;
				}
			}
			else
			{
				CountLabel.alpha = 0;
			}
		}

		private void OnSelectionChanged()
		{
			// The next update turns the vfx back on if the newly selected character's ability
			// qualifies.
			if ( m_activeVfx )
			{
				m_activeVfx.SetActive( false );
			}
		}

		// Public functions
		public void SetAlpha( float alpha )
		{
			// Only the alpha of the icon's neutral and moused colours changes; an icon without
			// UIImageButtonRevised is left as is.
			UIImageButtonRevised buttonSwap = ComponentUtils.GetComponent<UIImageButtonRevised>( this.IconSprite );
			if ( buttonSwap )
			{
				Color c = buttonSwap.NeutralColor;
				c.a  = alpha;
				buttonSwap.NeutralColor = c;

				c      = buttonSwap.MousedColor;
				c.a  = alpha;
				buttonSwap.MousedColor = c;
			}
		}

		// Handle the various types of possible visual icons
		public void SetVisuals( object icon, UIInventoryBaseGridItem.GlowType bgGlowType = UIInventoryBaseGridItem.GlowType.None )
		{
			if ( this.IconSprite )
			{
				// IIcon targets go through the HUD icon helper, SpriteKey values copy straight
				// into the sprite, and anything else, null included, hides the icon.
				IIcon theIcon = icon as IIcon;
				if ( theIcon != null )
				{
					IconSprite.gameObject.SetActive( true );
					InGameHUD.SetWidgetIcon( null, IconSprite, theIcon );
				}
				else if ( icon is SpriteKey )
				{
					SpriteKey spriteKey = (SpriteKey) icon;
					IconSprite.gameObject.SetActive( true );
					spriteKey.CopyDataToSprite( IconSprite );
				}
				else
				{
					IconSprite.gameObject.SetActive( false );
				}
			}
		}

		public void SetIsRadio( bool first )
		{
			if ( RadioButtonPreviousConnector )
			{
				// The first button of a radio run hides the connector to the button before it.
				RadioButtonPreviousConnector.alpha = first ? 0 : 1;
			}
		}

		public void ShowModItemBackground( UIInventoryBaseGridItem.GlowType bgGlowType )
		{
			if ( this.BackgroundMod != null )
			{
				this.BackgroundMod.spriteName = UIInventoryBaseGridItem.GetGlowSpriteName( bgGlowType );
				// Glow None hides the mod background; any other glow shows it at full alpha.
				this.BackgroundMod.alpha = (int) bgGlowType == (int) InventoryGlowType.None ? 0.0f : 1f;
			}
		}

		public void RefreshHotkey()
		{
			KeyControl hotkey = new KeyControl();
			// Reads the binding without adding a bindings component; with no binding or no ability
			// the empty KeyControl leaves the label blank.
			CharacterHotkeyBindings bindings = ComponentUtils.GetComponent<CharacterHotkeyBindings>( ParentSelector.SelectedObject );
			if ( bindings != null )
			{
				GenericAbility ability = TargetAbility;
				if ( ability != null )
				{
					hotkey = bindings.GetHotkeyFor( ability );
				}
			}

			if ( HotkeyLabel )
			{
				HotkeyLabel.text = hotkey.KeyCode != KeyCode.None ? hotkey.ToString() : string.Empty;
			}

			RefreshLowerBar();
		}

		private void RefreshLowerBar()
		{
		}

		private void OnHoverAlways( GameObject sender, bool over )
		{
			// Every hover change, entering or leaving, cancels the bar's pending selection before
			// hover is handled.
			UIAbilityBar.Instance.CancelSelection();
			TriggerHover( over );
		}

		public virtual void TriggerHover( bool over )
		{
			if ( over )
			{
				UIAbilityBar.HoveredButton = this;
				// Fix for tooltips sometimes not showing as expected on hover
				if ( UIBaseTooltip.WasVisibleRecently )
				{
					// Also raises the global IgnoreHide flag, which this class clears again only
					// in OnyxDisable.
					ShowTooltip();
					UIAbilityTooltip.IgnoreHide = true;
				}
			}
			else
			{
				// Leaving clears the hovered slot only if this button holds it, but hides the
				// tooltips either way.
				if ( UIAbilityBar.HoveredButton == this )
				{
					UIAbilityBar.HoveredButton = null;
				}
				HideTooltip();
			}
			Hovered = over;
		}

		protected void OnTooltip( bool isOver )
		{
			if ( isOver )
			{
				ShowTooltip();
			}
			else
			{
				HideTooltip();
			}
		}

		public void HideTooltip()
		{
			// Both tooltip kinds are hidden since this button may have shown either.
			UIAbilityTooltip.GlobalHide();
			UIActionBarTooltip.GlobalHide();
		}

		public void ShowTooltip()
		{
			// Fixed-text kinds use UIActionBarTooltip with GUI table strings, Empower builds an
			// EmpowerTooltip, Grimoire, RetargetAbility and SubmenuModalGroup show nothing, and
			// every other kind shows DisplayedTarget if it is tooltip content.
			switch ( m_Action )
			{
				case AbilityBarButtonType.Crafting:
				{
					UIActionBarTooltip.GlobalShow( Background, GuiStringTable.GetText( 39 ) );
				}
				break;
				case AbilityBarButtonType.Enchanting:
				{
					UIActionBarTooltip.GlobalShow( Background, GuiStringTable.GetText( 1097 ) );
				}
				break;
				case AbilityBarButtonType.EditChants:
				{
					UIActionBarTooltip.GlobalShow( Background, GuiStringTable.GetText( 1508 ) );
				}
				break;
				case AbilityBarButtonType.Empower:
				{
					UIAbilityTooltip.GlobalShow( Background, new EmpowerTooltip( this.ParentSelector.SelectedObject ) );
				}
				break;
				case AbilityBarButtonType.Grimoire:
				{
				}
				break;
				case AbilityBarButtonType.RetargetAbility:
				{
				}
				break;
				case AbilityBarButtonType.EditGrimoire:
				{
					UIActionBarTooltip.GlobalShow( Background, GuiStringTable.GetText( 1506 ) );
				}
				break;
				case AbilityBarButtonType.TalkTo:
				{
					// The selected character's name follows the fixed text.
					UIActionBarTooltip.GlobalShow( Background, GuiStringTable.GetText( 1098 ) + " " + CharacterStatsUtility.Name( this.ParentSelector.SelectedObject ) );
				}
				break;
				case AbilityBarButtonType.SubmenuModalGroup:
				{
				}
				break;
				case AbilityBarButtonType.TalkToItem:
				{
					// The talking item equipped by the selected character supplies the name;
					// without one no tooltip appears.
					TalkingItem talkingItem = ComponentUtils.GetComponent<TalkingItem>( SingletonBehavior<TalkingItemManager>.Instance.GetTalkingItemEquippedBy( this.ParentSelector.SelectedObject.gameObject ) );
					if ( talkingItem != null )
					{
						UIActionBarTooltip.GlobalShow( Background, GuiStringTable.GetText( 1098 ) + " " + IDisplayNameUtilities.GetName( talkingItem.Item ) );
					}
				}
				break;
				case AbilityBarButtonType.AIToggle:
				{
					string toolTipText;
					PartyMember partyMember = ComponentUtils.GetComponent<PartyMember>( this.ParentSelector.SelectedObject );
					// The single-member text depends on its auto-attack state, and primary party
					// members get the right-click hint, matching OnRightClick, which opens the AI
					// customizer only for them.
					if ( partyMember )
					{
						CharacterStats characterStats = partyMember.GetComponent<CharacterStats>();
						if ( partyMember )
						{
							if ( partyMember.AutoAttackSettings.IsEnabled )
							{
								toolTipText = GuiStringTable.Format( 2109, IDisplayNameUtilities.GetName( characterStats ) );
							}
							else
							{
								toolTipText = GuiStringTable.Format( 2110, IDisplayNameUtilities.GetName( characterStats ) );
							}
						}
						else
						{
							toolTipText = GuiStringTable.GetText( 2113 );
						}
						if ( partyMember.IsPrimaryPartyMember() )
						{
							toolTipText = toolTipText + "\n " + GuiStringTable.RightClickForDetails();
						}

						UIActionBarTooltip.GlobalShow( Background, toolTipText );
					}
					else if ( this.ParentMultiselector != null )
					{
						// The multiselection text uses the same all-enabled test as the radio
						// state in OnyxUpdate, choosing one of two fixed strings.
						bool allEnabled = this.ParentMultiselector.MultiselectedCharacters != null && this.ParentMultiselector.MultiselectedCharacters.Length > 0;
						for ( int index = 0; allEnabled && index < this.ParentMultiselector.MultiselectedCharacters.Length; ++index )
						{
							partyMember = ComponentUtils.GetComponent<PartyMember>( this.ParentMultiselector.MultiselectedCharacters[index] );
							if ( partyMember && !partyMember.AutoAttackSettings.IsEnabled )
							{
								allEnabled = false;
								break;
							}
						}
						UIActionBarTooltip.GlobalShow( Background, !allEnabled ? GuiStringTable.GetText( 2373 ) : GuiStringTable.GetText( 2372 ) );
					}
				}
				break;
				default:
				{
					IAbilityTooltipContent tooltip = this.DisplayedTarget as IAbilityTooltipContent;
					if ( tooltip != null )
					{
						// The selected character's object is passed as owner so the tooltip can
						// describe the ability for it.
						UIAbilityTooltip.GlobalShow( Background, ComponentUtils.GetGameObject( this.ParentSelector.SelectedObject ), tooltip );
					}
				}
				break;
			}
		}

		/// <summary>
		/// Configures the button; until it is called m_target is null and m_targetIndex is -1.
		/// </summary>
		public void SetAction( AbilityBarButtonType type, object target, int targetIndex )
		{
			// Set variables
			this.m_Action = type;
			this.m_target = target;
			if(m_target is GenericAbility)
			{
				// Abilities are wrapped for party-bar status effect formatting, with a new wrapper
				// on each call.
				m_targetTooltippable = new GenericAbilityTooltipWrapper( (GenericAbility) this.m_target, StatusEffectFormatMode.PartyBar );
			}
			else
			{
				m_targetTooltippable = target as IAbilityTooltipContent;
			}
			this.m_targetIndex = targetIndex;

			SetActionHelper();
		}

		protected virtual void SetActionHelper()
		{
			// Update other visuals
			RefreshHotkey();
			// reset true hides a fill left over from the previous target.
			RefreshFanFill( true );
			SetTargetItem();

			if ( this.Label )
			{
				// Setting color also replaces alpha, so alpha is saved and restored; visibility
				// stays under UpdateLabel's control.
				float originalAlpha = this.Label.alpha;
				if ( this.m_target is CharacterClass )
				{
					CharacterClassGameData node = CustomGameDataLookup.GetCharacterClassGameDataObject( (CharacterClass) this.m_target );
					// Class targets tint the label with the class's light colour; everything else
					// is white.
					this.Label.color = node.LightColor.Color();
				}
				else
				{
					this.Label.color = Color.white;
				}

				this.Label.alpha = originalAlpha;
			}

			// Invoke these immediately to initialize all visuals etc before the first frame is rendered
			OnyxUpdate();
		}

		private void SetTargetItem()
		{
			// Any previous mods subscription is dropped first, then the button listens only when
			// the new target is Equippable.
			UnsubscribeInventoryItemModsChanged();
			Equippable equippable = TargetItem as Equippable;
			if ( equippable != null )
			{
				SubscribeInventoryItemModsChanged( equippable );
			}
		}

		private void SubscribeInventoryItemModsChanged( Equippable equippable )
		{
			if ( equippable == m_ListenedEquipItem )
			{
				return;
			}

			if ( m_ListenedEquipItem != null )
			{
				m_ListenedEquipItem.OnItemModsChanged.Unsubscribe( OnItemModsChanged );
			}

			m_ListenedEquipItem = equippable;

			if ( m_ListenedEquipItem != null )
			{
				m_ListenedEquipItem.OnItemModsChanged.Subscribe( OnItemModsChanged );
				// Called once at once so the mod background matches current mods without waiting
				// for a change.
				OnItemModsChanged( m_ListenedEquipItem );
			}
		}

		private void UnsubscribeInventoryItemModsChanged()
		{
			if ( m_ListenedEquipItem != null )
			{
				m_ListenedEquipItem.OnItemModsChanged.UnsubscribeSafe( OnItemModsChanged );
			}
			m_ListenedEquipItem = null;
		}

		private void OnItemModsChanged( Equippable equipComp )
		{
			// Events from an item no longer listened to are ignored.
			if ( equipComp == m_ListenedEquipItem )
			{
				ShowModItemBackground( UIInventoryBaseGridItem.GetGlowType( equipComp ) );
			}
		}

		private void RefreshFanFill( bool reset )
		{
			// The first matching timer wins: retarget wind-up, modal recovery, cooldown, granted
			// status effect, grimoire cooldown, then combat-time prerequisite. A cooldown timer of
			// 3 over a duration of 12 fills 0.25; a status effect with 5 of 20 left fills 0.75; 4
			// of 10 required combat seconds fills 0.6.
			if ( !FanFillSprite )
			{
				return;
			}

			GenericAbility ability = TargetAbility;
			CharacterStats character = ParentSelector.SelectedObject;
			if ( m_Action == AbilityBarButtonType.RetargetAbility )
			{
				float totalHitTime = 0;
				AIController ai = ComponentUtils.GetComponent<AIController>( character );
				// Fills only when the current behavior state is an AttackIntroState, as its
				// animation timer over the current attack's hit time.
				AttackIntroState introState = ai ? ai.BehaviorStack.CurrentBehavior.CurrentState as AttackIntroState : null;
				if ( introState != null )
				{
					ActionParams attackParams = introState.Params as ActionParams;
					if ( attackParams != null && attackParams.CurrentAttack != null )
					{
						totalHitTime = attackParams.CurrentAttack.GetAnimationHitTime();
					}
					FanFillSprite.alpha = 1;
					FanFillSprite.fillAmount = Mathf.Clamp01( introState.AnimationTimer / totalHitTime );
				}
				else if ( reset )
				{
					// With reset false a finished wind-up keeps its last fill; reset true hides
					// it.
					FanFillSprite.alpha = 0;
				}
			}
			else if ( m_Action == AbilityBarButtonType.SubmenuModalGroup && character != null )
			{
				FanFillSprite.alpha = 1;
				// m_target must be the ModalGroupGameData for this kind; recovery is measured
				// against the global modal recovery time.
				FanFillSprite.fillAmount = Mathf.Clamp01( character.GetModalRecovery( (ModalGroupGameData) m_target ) / GlobalGameSettingsGameData.Instance.ModalRecoveryTime );
			}
			else if ( ability != null && ability.CooldownDuration > 0 )
			{
				FanFillSprite.alpha = 1;
				FanFillSprite.fillAmount = Mathf.Clamp01( ability.CooldownTimer / ability.CooldownDuration );
			}
			else if ( ability != null && ability.StatusEffectGrantingAbility != null )
			{
				FanFillSprite.alpha = 1;
				FanFillSprite.fillAmount = 1 - Mathf.Clamp01( ability.StatusEffectGrantingAbility.DurationLeft / ability.StatusEffectGrantingAbility.TotalDuration );
			}
			else if ( character && ( (ability != null && ability.IsSpell && ability.RespectGrimoireCooldown) || m_Action == AbilityBarButtonType.SubmenuSpells ) && character.CurrentGrimoireCooldown > 0.0f )
			{
				FanFillSprite.alpha = 1;
				// Applies to spells that respect the grimoire cooldown and to spell level
				// submenus, in proportion to the character's full grimoire cooldown.
				FanFillSprite.fillAmount = Mathf.Clamp01( character.CurrentGrimoireCooldown / character.GetGrimoireCooldown() );
			}
			else if ( ability != null && ability.HasActivationPrerequisite() )
			{
				FanFillSprite.alpha = 1;
				FanFillSprite.fillAmount = 1 - Mathf.Clamp01( GameState.InCombatDuration / ability.RequiresCombatTimeAtLeast() );
			}
			else if ( reset )
			{
				FanFillSprite.alpha = 0;
			}
		}

		private void ResetTrails()
		{
			if ( m_activeVfx )
			{
				// Destroys rather than hides, so the trail restarts at its spawn point when
				// recreated.
				ResourceManager.DestroyGameObject( m_activeVfx );
				m_activeVfx = null;
			}
		}

		/// <summary>
		/// Created on demand by OnyxUpdate from UIAbilityBar.Instance, shown while the ability is
		/// active or queued, and hidden on selection change.
		/// </summary>
		private GameObject m_activeVfx;
		/// <summary>
		/// The one Equippable whose mods event is subscribed; null when none.
		/// </summary>
		private Equippable m_ListenedEquipItem;

		// Input handlers
		private void OnRightClick()
		{
			GameInput.HandleAllClicks();

			// Crafting opens the crafting window outside enchant mode. AIToggle opens the AI
			// customizer for the selected primary party member, or, when this selector has none,
			// for the first member selected in the party manager. Other kinds inspect the
			// displayed target, falling back to the raw target.
			switch ( m_Action )
			{
				case AbilityBarButtonType.Crafting:
				{
					UISingletonHudWindow<UICraftingManager>.Instance.EnchantMode = false;
					UISingletonHudWindow<UICraftingManager>.Instance.ShowWindow();
				}
				break;
				case AbilityBarButtonType.Enchanting:
				{
				}
				break;
				case AbilityBarButtonType.AIToggle:
				{
					PartyMember partyMember = ComponentUtils.GetComponent<PartyMember>( ParentSelector.SelectedObject );
					if ( partyMember != null )
					{
						if ( partyMember.IsPrimaryPartyMember() )
						{
							UISingletonHudWindow<UIAiCustomizerManager>.Instance.SelectedObject = ParentSelector.SelectedObject;
							UISingletonHudWindow<UIAiCustomizerManager>.Instance.ShowWindow();
						}
					}
					else
					{
						PartyMember selected = ComponentUtils.GetComponent<PartyMember>( SingletonBehavior<PartyManager>.Instance.GetSelectedPartyMemberGameObjects().FirstOrDefault() );
						if ( selected && selected.IsPrimaryPartyMember() )
						{
							UISingletonHudWindow<UIAiCustomizerManager>.Instance.SelectedObject = ComponentUtils.GetComponent<CharacterStats>( selected );
							UISingletonHudWindow<UIAiCustomizerManager>.Instance.ShowWindow();
						}
					}
				}
				break;
				default:
				{
					if ( DisplayedTarget is IInspectable )
					{
						UIItemInspectManager.Examine( DisplayedTarget as IInspectable, ComponentUtils.GetGameObject( ParentSelector.SelectedObject ), false );
					}
					else if ( m_target is IInspectable )
					{
						UIItemInspectManager.Examine( m_target as IInspectable, ComponentUtils.GetGameObject( ParentSelector.SelectedObject ), false );
					}
				}
				break;
			}
		}

		private void OnClick()
		{
			GameInput.HandleAllClicks();
			// A click cancels any pending bar selection before triggering, just as hovering does.
			UIAbilityBar.Instance.CancelSelection();
			Trigger();
		}


		/// <summary>
		/// Public and virtual so the action can also fire without a click. Clickable buttons
		/// dispatch on action kind; unclickable QuickItem buttons print the consumable's reason to
		/// the console instead.
		/// </summary>
		public virtual void Trigger()
		{
			if (m_button.enabled)
			{
				switch ( m_Action )
				{
					case AbilityBarButtonType.CastAbility:
					{
						TargetAbility.TriggerFromUi( GameCursor.CurrentMode == GameCursor.InputMode.Empowering );
						// Empowering mode is read before triggering and ends after one ability is
						// used.
						if ( GameCursor.CurrentMode == GameCursor.InputMode.Empowering )
						{
							GameCursor.CurrentMode = GameCursor.InputMode.Default;
						}
					}
					break;
					case AbilityBarButtonType.QuickItem:
					{
						Consumable item = TargetItem as Consumable;
						if ( item != null )
						{
							// The consumable's ability is set up for the selected character right
							// before it is triggered.
							item.SetUpAbility( ComponentUtils.GetGameObject( ParentSelector.SelectedObject ) );
							item.Ability.TriggerFromUi( false );
						}
					}
					break;
					case AbilityBarButtonType.TalkTo:
					{
						NPCInteraction conversation = ComponentUtils.GetComponent<NPCInteraction>( ParentSelector.SelectedObject );
						if ( conversation != null )
						{
							// Selects only the player character, makes it interact with the
							// selected character's NPCInteraction and moves the camera onto that
							// character.
							SingletonBehavior<PartyManager>.Instance.ExclusiveSelectPartyMember( GameState.PlayerCharacter.GetComponent<PartyMember>(),false );
							GameState.PlayerCharacter.ObjectClicked( conversation );
							SingletonBehavior<CameraControl>.Instance.FocusOnObject( conversation.gameObject, 0.5f );
						}
					}
					break;
					case AbilityBarButtonType.EditGrimoire:
					{
						Grimoire grimoire = Grimoire.Find( ParentSelector.SelectedObject.gameObject );
						if ( grimoire != null )
						{
							// The grimoire window opens for the selected character together with
							// the item its grimoire is attached to.
							UISingletonHudWindow<UIGrimoireManager>.Instance.ShowWindow( ParentSelector.SelectedObject, grimoire.AttachedItem );
						}
					}
					break;
					case AbilityBarButtonType.Grimoire:
					{
						Item item = TargetItem;
						if ( item is Equippable )
						{
							CharacterStats entity     = ParentSelector.SelectedObject;
							Equipment      equipment  = entity.GetComponent<Equipment>();
							if ( equipment && entity && entity.HasClass( CharacterClass.Wizard ) )
							{
								QuickbarInventory quickInven = entity.GetComponent<QuickbarInventory>();
								if ( quickInven.Contains( item ) )
								{
									// Equips a wizard's grimoire from the quickbar; the slot is
									// read before removal so the old grimoire, if any, can take
									// the new one's place.
									var grimSlot = quickInven.GetUiSlotFor( item );
									Equippable removedGrim = equipment.UnEquip( EquipmentSlot.GrimoireOrTrinket );

									Equippable newEquipment;
									// From a stack of 3 one copy is split off and 2 stay on the
									// quickbar; a single item is removed outright.
									if ( item.StackSize > 1 )
									{
										newEquipment = item.SplitStack( 1 ) as Equippable;
									}
									else
									{
										newEquipment = quickInven.RemoveItem( item ) as Equippable;
									}

									if ( removedGrim != null )
									{
										quickInven.AddItem( removedGrim, grimSlot );
									}

									if ( newEquipment != null )
									{
										Item unequippedItem = equipment.Equip( newEquipment );
										// AddItem returns what it could not place; anything left
										// over is logged and destroyed.
										unequippedItem = quickInven.AddItem( unequippedItem );
										if ( unequippedItem != null )
										{
											Debug.LogError( "Item was lost when equipping from Quickbar ('" + unequippedItem.ItemData.DebugName + "')." );
											unequippedItem.Destroy();
										}

										
									}
									// The bar is rebuilt since quickbar contents changed.
									UIAbilityBar.Instance.Refresh();
								}
							}
						}
					}
					break;
					case AbilityBarButtonType.WeaponSet:
					{
						Equipment equipment = ComponentUtils.GetComponent<Equipment>( ParentSelector.SelectedObject );
						if ( equipment != null )
						{
							// The party member's state is updated only when its object is active
							// in the hierarchy.
							equipment.SelectWeaponSet( m_targetIndex, true );
							PartyMember partyMember = equipment.GetComponent<PartyMember>();
							if ( partyMember != null && partyMember.gameObject.activeInHierarchy )
							{
								partyMember.UpdateStateAfterWeaponSetChange(false, true);
							}
						}
					}
					break;
					case AbilityBarButtonType.AIToggle:
					{
						PartyMember partyMember = ComponentUtils.GetComponent<PartyMember>( ParentSelector.SelectedObject );
						if ( partyMember )
						{
							partyMember.AutoAttackSettings.IsEnabled = !partyMember.AutoAttackSettings.IsEnabled;
							// Summoned creatures are updated to follow the member's new
							// auto-attack setting.
							partyMember.AIController.UpdateAutoAttackOfSummonedCreatures( true );
						}
						else if ( ParentMultiselector != null && ParentMultiselector.MultiselectedCharacters != null )
						{
							// For a multiselection, if every selected party member has auto-attack
							// on, all are turned off; otherwise all are turned on, so two on and
							// one off gives three on.
							bool allEnabled = this.ParentMultiselector.MultiselectedCharacters != null && this.ParentMultiselector.MultiselectedCharacters.Length > 0;
							for ( int index = 0; index < this.ParentMultiselector.MultiselectedCharacters.Length; ++index )
							{
								partyMember = ComponentUtils.GetComponent<PartyMember>( this.ParentMultiselector.MultiselectedCharacters[index] );
								if ( partyMember && !partyMember.AutoAttackSettings.IsEnabled )
								{
									allEnabled = false;
									break;
								}
							}

							for ( int index = 0; index < this.ParentMultiselector.MultiselectedCharacters.Length; ++index )
							{
								partyMember = ComponentUtils.GetComponent<PartyMember>( this.ParentMultiselector.MultiselectedCharacters[index] );
								if ( partyMember )
								{
									partyMember.AutoAttackSettings.IsEnabled = !allEnabled;
								}
							}
						}
					}
					break;
					case AbilityBarButtonType.RetargetAbility:
					{
						// Hands over to the player character's retargeting input for the selected
						// party member.
						GameState.PlayerCharacter.StartRetargetingInput( ComponentUtils.GetComponent<PartyMember>( ParentSelector.SelectedObject ) );
					}
					break;
					case AbilityBarButtonType.TalkToItem:
					{
						TalkingItem talkingItem = ComponentUtils.GetComponent<TalkingItem>( SingletonBehavior<TalkingItemManager>.Instance.GetTalkingItemEquippedBy( this.ParentSelector.SelectedObject.gameObject ) );
						if ( talkingItem != null )
						{
							// Selects only the selected character, starts the talking item's
							// conversation and moves the camera onto that character.
							SingletonBehavior<PartyManager>.Instance.ExclusiveSelectPartyMember( this.ParentSelector.SelectedObject.GetComponent<PartyMember>(), false );
							talkingItem.StartConversation( this.ParentSelector.SelectedObject.gameObject );
							SingletonBehavior<CameraControl>.Instance.FocusOnObject( this.ParentSelector.SelectedObject.gameObject, 0.5f );
						}
					}
					break;
					case AbilityBarButtonType.EditChants:
					{
						UISingletonHudWindow<UIChantEditor>.Instance.ShowWindow();
						UISingletonHudWindow<UIChantEditor>.Instance.SelectedObject = ParentSelector.SelectedObject;
					}
					break;
					case AbilityBarButtonType.Empower:
					{
						// Enters empowering mode and stores the character; the next CastAbility
						// trigger empowers and leaves the mode.
						GameCursor.CurrentMode       = GameCursor.InputMode.Empowering;
						GameCursor.CachedEmpowerCharacter = ParentSelector.SelectedObject;
					}
					break;
					case AbilityBarButtonType.Enchanting:
					{
					}
					break;
					case AbilityBarButtonType.Crafting:
					{
						UISingletonHudWindow<UICraftingManager>.Instance.EnchantMode = false;
						UISingletonHudWindow<UICraftingManager>.Instance.ShowWindow();
					}
					break;
					default:
					{
						// Any other kind shows its tooltip on click.
						OnTooltip( true );
					}
					break;
				}
			}
			else
			{
				switch ( m_Action )
				{
					case AbilityBarButtonType.QuickItem:
					{
						Consumable item = TargetItem as Consumable;
						if ( item != null )
						{
							// Only a non-empty reason is printed.
							string reason = item.WhyCannotUse( ParentSelector.SelectedObject );
							if ( !string.IsNullOrEmpty( reason ) )
							{
								Console.AddMessage( reason );
							}
						}
					}
					break;
				}
			}
		}

		// Utilities
		private static bool IsSubspellActive( CharacterStats character, int spellLevel )
		{
			bool isActive = false;
			if ( character != null )
			{
				PartyMember partyMember = character.GetComponent<PartyMember>();
				foreach ( GenericAbility ability in character.AbilityList.Abilities )
				{
					if ( !ability.IsSpell )
					{
						continue;
					}
					if ( spellLevel > 0 && ability.IsSpell && ability.AbilityLevel != spellLevel )
					{
						continue;
					}

					if ( partyMember.AIController.GetCurrentAbility() == ability )
					{
						isActive = true;
						break;
					}
				}
			}
			return isActive;
		}

		/// <summary>
		/// Tooltip, name and icon content for an empty hotkey slot: the text comes from fixed GUI
		/// table entries whatever owner, mode or gender is passed, and the icon is SpriteKey.Empty.
		/// </summary>
		public class EmptyHotkey : IAbilityTooltipContent, IDisplayName, IIcon
		{
			public string GetTooltipContent( GameObject owner, bool advancedMode )
			{
				return GuiStringTable.GetText( 1664 );
			}

			public string GetName( Gender gender )
			{
				return GuiStringTable.GetText( 1663 );
			}

			public SpriteKey GetSpriteIcon()
			{
				return SpriteKey.Empty;
			}
		}
	}
}
