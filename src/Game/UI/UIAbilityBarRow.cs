/*
 * One row of the ability bar. It fills itself with button sets for the character that
 * ParentSelector has selected, and each frame it slides sideways to sit under whatever anchors it.
 * The anchor is the pointer sprite of its portrait or submenu button, or else the background of
 * the row one level up, and the row is kept inside the screen width. Each Add method activates
 * fresh sets through ActivateSet and fills them with buttons. Sets mirrors those clones by index.
 * Hide requests made through WantsHide are carried out in LateUpdate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;
using Game;
using Game.GameData;

namespace Game.UI
{
	public class UIAbilityBarRow : UIParentSelectorListenerPopulator<CharacterStats>
	{
  /// <summary>
  /// Submenu button that opens this window. Can be null if this is the first submenu in the chain.
  /// </summary>
		public UIAbilityBarSubmenuButton SubrowOwner { get; set; }

  /// <summary>
  /// Portrait that this row is associated with.
  /// </summary>
		public UIPartyPortrait PortraitOwner { get; set; }

		/// <summary>
		/// Found once in OnyxAwake by searching this object and its ancestors for a UIGrid.
		/// </summary>
		public UIGrid ParentGrid { get; private set; }

  /// <summary>
  /// The number of indirections we are from the top of the submenu chain.
  /// </summary>
		public int SubLevel { get; set; }

		public UIAbilityBarRowBg Background;
		public GameObject LabelTab;
		public TextMeshPro Label;


  /// <summary>
  /// Screen position of our bottom-left corner.
  /// </summary>
		public Vector2 ScreenPos { get; private set; }

  /// <summary>
  /// If true, we are a submenu that has been hovered at some point. We will go inactive after the pointer leaves.
  /// </summary>
		public bool Hovered {
			// && binds tighter than ||, so this is true when the owning submenu button exists and
			// is hovered, or when the ability bar's raycast reports the pointer over the subrow at
			// SubLevel.
			get { return SubrowOwner && SubrowOwner.Hovered || UIAbilityBar.Instance.RaycastSubrow (SubLevel); }
		}

  /// <summary>
  /// If true, we are locked (pinned) in our position rather than updating based on cursor motion.
  /// </summary>
		public bool Locked {
			get;
			set;
		}

  /// <summary>
  /// If true, we want to hide but are currently locked (i.e. someone is hovering one of our submenu items). 
  /// </summary>
		public bool WantsHide { get; set; }

		/// <summary>
		/// Indexed by clone index. ActivateClone pads missing slots with null, so readers must skip
		/// null entries.
		/// </summary>
		[HideInInspector]
		public List<UIAbilityBarButtonSet> Sets = new List<UIAbilityBarButtonSet > ();

		/// <summary>
		/// Optional. When set, the usable screen width is divided by its X scale before the row is
		/// clamped.
		/// </summary>
		public UIResolutionScaler MatchScale;

		protected override void OnyxAwake ()
		{
			base.OnyxAwake ();
			
			ParentGrid = GetComponentInParent<UIGrid> ();
		}

		protected override void OnyxDisable ()
		{
			// The owning submenu button is told before the base disable runs, so it learns that
			// its subrow has closed.
			if (SubrowOwner != null)
				SubrowOwner.NotifySubrowHidden ();

			base.OnyxDisable ();
		}

		protected override void OnyxUpdate ()
		{
			base.OnyxUpdate ();

			// The bounds of the child widgets in this transform's own space. Their extents and
			// size are used below to center and clamp the row.
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds (transform);
			
			// outX picks the alignment. 0 centers the row on the anchor, because pos = anchor.x -
			// extents.x. -1 puts the row's left edge at the anchor, because pos = anchor.x. For
			// example, with extents 100 and an anchor at 50, pos is -50 or 50.
			int outX;
			Transform attachTo = null;
			if (PortraitOwner != null)
			{
				attachTo = PortraitOwner.PointerSprite.transform;
				outX = 0;
			} 
			else if (SubrowOwner != null)
			{
				attachTo = SubrowOwner.PointerSprite.transform;
				outX = 0;
			}
			else
			{
				// With no portrait or submenu owner, the row anchors to the background of the row
				// at SubLevel - 1. If no background comes back, attachTo stays null.
				UIAbilityBarRowBg background = UIAbilityBar.Instance.GetRowBackground (SubLevel - 1);
				attachTo = background ? background.transform : null;
				outX = -1;
			}

			// With nothing to anchor to, or no parent space to convert into, only x is reset to 0.
			// The current y and z are kept.
			if (attachTo == null || transform.parent == null)
			{
				transform.localPosition = new Vector3 (0, transform.localPosition.y, transform.localPosition.z);
			}
			else
			{
				// The anchor's world position is converted into the parent's local space, because
				// localPosition is written in that space.
				Vector3 relPos = transform.parent.InverseTransformPoint (attachTo.position);
				// The screen width in UI units is the aspect ratio times the root's active height.
				// For example, 1920x1080 with activeHeight 1080 gives 1920. A MatchScale of 1.5
				// turns that into 1280, and halfScreenWidth becomes 640 - 15 = 625, leaving a
				// 15-unit margin on each side.
				float screenWidth = ((float)Screen.width / (float)Screen.height) * InGameUIManager.Root.activeHeight;
				if (MatchScale != null)
					screenWidth /= MatchScale.GetScaleX();
				float halfScreenWidth = screenWidth/2f - 15f;

				float pos = relPos.x - ((outX + 1) * bounds.extents.x);
				// The left edge is clamped first, then the right edge (pos + width). With half
				// 625, width 400 and pos 300, the right edge would be 700, so x becomes 225. When
				// the row is wider than the screen, the left clamp wins.
				if (pos < -halfScreenWidth)
					transform.localPosition = new Vector3 (-halfScreenWidth, transform.localPosition.y, transform.localPosition.z);
				else if (pos + bounds.size.x > halfScreenWidth)
					transform.localPosition = new Vector3 (halfScreenWidth - bounds.size.x, transform.localPosition.y, transform.localPosition.z);
				else
					transform.localPosition = new Vector3 (pos, transform.localPosition.y, transform.localPosition.z);
			}

			// ScreenPos is recomputed only when the transform has moved since the last check. The
			// flag is cleared here so the next frame can detect a new move.
			if (transform.hasChanged)
			{
				transform.hasChanged = false;
				// The NGUI camera gives pixel coordinates. Storing them in a Vector2 drops z.
				ScreenPos = InGameUIManager.NGUICamera.WorldToScreenPoint (transform.position);
			}
		}

		protected override void OnyxLateUpdate ()
		{
			base.OnyxLateUpdate ();

			// The hide is done in LateUpdate rather than at the time of the request. WantsHide is
			// cleared so that reactivating the row does not hide it again at once.
			if (WantsHide)
			{
				gameObject.SetActive (false);
				WantsHide = false;
			}
		}

		public override GameObject ActivateClone (int index)
		{
			GameObject obj = base.ActivateClone (index);

			// The list is padded with nulls so that index is valid. For example, with Count 2 and
			// index 4, nulls are added at 2, 3 and 4 before slot 4 is assigned.
			while (Sets.Count <= index)
			{
				Sets.Add (null);
			}
			Sets[index] = obj.GetComponent<UIAbilityBarButtonSet> ();
			// Each new set is reset to a default: no leader icon, no divider, frame background
			// shown, and no buttons. Callers then change only what differs.
			Sets[index].HideLeaderIcon ();
			Sets[index].SetDividerVisible (false);
			Sets[index].SetFrameBackgroundVisible (true);
			Sets[index].Clear ();

			return obj;
		}
		
		protected override GameObject DeactivateClone (int index)
		{
			GameObject obj = base.DeactivateClone (index);
			// An index past the end is ignored. RemoveAt moves every later entry down by one
			// place.
			if (index < Sets.Count)
				Sets.RemoveAt (index);
			return obj;
		}

		/// <summary>
		/// Unlocks and hides the subrow at our level.
		/// </summary>
		public void Close ()
		{
			UIAbilityBar.Instance.UnlockSubrow (SubLevel);
			UIAbilityBar.Instance.HideSubrow (SubLevel);
		}

		public bool IsSubrowActive ()
		{
			// This looks one level deeper (SubLevel + 1), so it reports whether a submenu opened
			// from this row is showing while this row is itself active.
			return UIAbilityBar.Instance.IsSubrowActive (SubLevel + 1) && gameObject.activeSelf;
		}

		/// <summary>
		/// Builds the default sets for one character in a fixed order. The order is misc, misc
		/// popout, empower, class abilities or class popouts, the combined spell popout, special
		/// abilities, chants, stolen abilities, athletics, and modal groups.
		/// </summary>
		public void AddBaseSets ()
		{
			CharacterStats animalCompanionOwner = null;
			bool isAnimalCompanion = false;
			// AnimalCompanion and Summoned creatures are both handled as companions here. Only an
			// AnimalCompanion has its master's CharacterStats looked up, as animalCompanionOwner.
			AIController enemyController = ((ParentSelector.SelectedObject).GetComponent<AIController> ());
			if (enemyController != null)
			{
				if (enemyController.SummonType == Game.GameData.AISummonType.AnimalCompanion || enemyController.SummonType == Game.GameData.AISummonType.Summoned)
				{
					isAnimalCompanion = true;
					if (enemyController.SummonType == Game.GameData.AISummonType.AnimalCompanion)
						animalCompanionOwner = ComponentUtils.GetComponent<CharacterStats>(GameUtilities.FindMaster (ParentSelector.SelectedObject.gameObject, false));
				}
			
			}

			AbilityList abilityList = ParentSelector.SelectedObject.AbilityList;

			UIAbilityBarButtonSet miscSet = ActivateSet ();
			miscSet.SetFrameBackgroundVisible(false);
			miscSet.AddMiscButtons (isAnimalCompanion);

			if (!isAnimalCompanion)
			{
				UIAbilityBarButtonSet miscPopoutSet = ActivateSet ();
				miscPopoutSet.SetFrameBackgroundVisible(false);
				miscPopoutSet.AddMiscPopoutButtons (isAnimalCompanion);
			}

			// An animal companion is judged by its owner's empower points. Any other character,
			// summoned creatures included, is judged by its own.
			if ((animalCompanionOwner && animalCompanionOwner.MaxEmpowerPoints > 0) || (!animalCompanionOwner && ParentSelector.SelectedObject.MaxEmpowerPoints > 0))
			{
				UIAbilityBarButtonSet empowerSet = ActivateSet ();
				empowerSet.SetDividerVisible (true);
				empowerSet.SetFrameBackgroundVisible(false);
				empowerSet.AddEmpowerButton ();
			}

			List<CharacterClass> classes = new List<CharacterClass> ();
			// Walks the enum values from Fighter up to but not including LastClass, keeping each
			// class the character has.
			for (CharacterClass cClass = CharacterClass.Fighter; cClass < CharacterClass.LastClass; cClass++)
			{
				if (ParentSelector.SelectedObject.HasClass (cClass))
					classes.Add (cClass);
			}

			if (animalCompanionOwner)
			{
				// Special case to allow Rangers, who's animal companion also uses Constitution as the score, 
				// to spend their animal companion's points.
				AddLinkedClassPoolSet (CharacterClass.Ranger);
			}

			// Sorts by class level in descending order, because b is compared against a. For
			// example, Fighter 3 and Rogue 5 gives Rogue first.
			classes.Sort (delegate (CharacterClass a, CharacterClass b)
			{
				return ParentSelector.SelectedObject.GetClassLevel (b).CompareTo (ParentSelector.SelectedObject.GetClassLevel (a));
			} );

			bool addedAccuredResourceSet = false;
			// With no classes, the else branch runs over an empty list and adds nothing. With one
			// class, a spellcaster only flags the combined spell popout, while a non-spellcaster
			// has its class abilities listed directly.
			if (classes.Count == 1)
			{
				// If there's one class, list the class pool abilities
				CharacterClassGameData data = CustomGameDataLookup.GetCharacterClassGameDataObject (classes [0]);
				if (data.IsSpellcaster)
				{
					addedAccuredResourceSet = true;
				}
				else
				{
					AddClassPoolAbilitySets (classes [0], animalCompanionOwner != null);
				}
			}
			else
			{
				// If multiple classes, make a button that holds the class pool abilities
				foreach (CharacterClass cClass in classes)
				{
					CharacterClassGameData data = CustomGameDataLookup.GetCharacterClassGameDataObject (cClass);
					if (data.IsNullOrEmpty ())
					{
						continue;
					}

					if (data.IsSpellcaster)
					{
						addedAccuredResourceSet = true;
					}
					else
					{
						UIAbilityBarButtonSet classSet = ActivateSet ();
						classSet.AddMartialClassPopoutButton (cClass);
					}
				}
			}
			// However many spellcasting classes there are, they share this single popout set.
			if (addedAccuredResourceSet)
			{
				// All multiclassed spell resource sets are combined into one popout button
				UIAbilityBarButtonSet accuredResourceSet = ActivateSet ();
				accuredResourceSet.AddAllSpellLevelPopoutButtons ();
			}


			// Special abilities
			{
			    System.Predicate<GenericAbility> other = UIAbilityBarButtonSet.GetIsOtherAbilityPredicate(ParentSelector.SelectedObject);
				if (abilityList.HasAbility(other))
				{
					UIAbilityBarButtonSet specialSet = ActivateSet ();
					specialSet.SetFrameBackgroundVisible(false);
                    specialSet.AddAbilityButtons(other);
				}
			}

		    // Chants
		    AddChantPopoutButtonSet();


		    // Stolen abilities
		    if (abilityList.HasAbility(UIAbilityBarButtonSet.IsStolenAbility))
		    {
		        UIAbilityBarButtonSet stolenSet = ActivateSet();
		        stolenSet.AddAbilityButtons(UIAbilityBarButtonSet.IsStolenAbility);
		    }


			// Athletics abilities
			{
				bool addedDivider = false;
				// Athletics needs both an athletics ability and an athletics skill above 0. The
				// leader icon is set and then hidden, and a divider starts the block.
				if (abilityList.HasAbility(UIAbilityBarButtonSet.IsAthleticsAbility) && ParentSelector.SelectedObject.CalculateSkill (SkillManager.AthleticsSkill, null) > 0)
				{
					UIAbilityBarButtonSet athleticsSet = ActivateSet ();
					athleticsSet.SetLeaderIcon ("actionbar_leader_Athletics", SkillManager.AthleticsSkill.GetDisplayName ());
					athleticsSet.HideLeaderIcon ();
					athleticsSet.SetDividerVisible (true);
                    addedDivider = true;
                    athleticsSet.AddAbilityButtons(UIAbilityBarButtonSet.IsAthleticsAbility);
				}

			    // Modal abilities
			    {
			        System.Predicate<GenericAbility> modal = UIAbilityBarButtonSet.GetIsModalAbilityPredicate();
			        if (abilityList.HasAbility(modal))
			        {
			            UIAbilityBarButtonSet modalSet = ActivateSet();
			            modalSet.AddModalGroupPopoutButtons();
			            // The modal set draws the divider only when the athletics set has not
			            // already drawn one, so one divider leads the block either way.
			            if (!addedDivider)
			                modalSet.SetDividerVisible(true);

			            modalSet.SetLeaderIcon("actionbar_leader_Modal", GuiStringTable.GetText(77));
			            modalSet.HideLeaderIcon();
			        }
			    }
			}
		}

		public void AddCurrentCastSet ()
		{
			UIAbilityBarButtonSet timedSet = ActivateSet ();
			timedSet.AddCurrentCastButtons ();
		}

		public void AddMultiselectionBaseSets ()
		{
			UIAbilityBarButtonSet miscGroupSet = ActivateSet ();
			miscGroupSet.AddMultiselectionMiscButtons ();

		}

		/// <summary>
		/// First finds the highest AbilityLevel among the selected character's abilities of this
		/// class, or 0 if there are none; the companion's abilities do not raise this maximum.
		/// Levels 0 to that maximum are then scanned once, to learn whether the character and the
		/// animal companion each have any matching ability. The character's abilities at all levels
		/// go into one set, and the companion's go into a second set that is bound to the
		/// companion's stats. For example, class abilities at levels 1 and 3 give a maximum of 3,
		/// so levels 0 to 3 are checked.
		/// </summary>
		public void AddClassPoolAbilitySets (CharacterClass characterClass, bool isAnimalCompanion)
		{
			AbilityList abilityList = ParentSelector.SelectedObject.AbilityList;
			List<GenericAbility> classPoolAbilities = abilityList.Abilities;
			GameObject animalCompanion = GameUtilities.FindAnimalCompanion (ParentSelector.SelectedObject.gameObject);
			AbilityList animalCompanionAbilityList = null;
			CharacterStats animalCompanionCharacterStats = null;
			if (animalCompanion)
			{
				animalCompanionAbilityList = animalCompanion.GetComponent<AbilityList> ();
				animalCompanionCharacterStats = animalCompanion.GetComponent<CharacterStats> ();
			}

			CharacterClassGameData classGameData = CustomGameDataLookup.GetCharacterClassGameDataObject (characterClass);

			int maxSpellLevel = 0;
			for (int iAbility = 0; iAbility < classPoolAbilities.Count; ++iAbility)
			{
				if (classPoolAbilities [iAbility].AbilityClass == characterClass)
				{
					maxSpellLevel = Mathf.Max (maxSpellLevel, classPoolAbilities [iAbility].AbilityLevel);
				}
			}

			bool entityHasAbilities = false;
			bool animalCompanionHasAbilities = false;
			for (int i = 0; i <= maxSpellLevel; ++i)
			{
				// Each flag stops being checked once it turns true. The loop itself still runs
				// over every level.
				if (!entityHasAbilities)
				{
					System.Predicate<GenericAbility> predicate = UIAbilityBarButtonSet.GetIsClassPoolAbilityPredicate(characterClass, i);
					if (abilityList.HasAbility(predicate))
					{
						entityHasAbilities = true;
					}
				}
				if (!animalCompanionHasAbilities)
				{
					System.Predicate<GenericAbility> predicate = UIAbilityBarButtonSet.GetIsClassPoolAbilityPredicate(characterClass, i);
					if (animalCompanionAbilityList != null && animalCompanionAbilityList.HasAbility(predicate))
					{
						animalCompanionHasAbilities = true;
					}
				}
				
			}

            // outside entity's ability list...
            if (entityHasAbilities)
			{
				bool isLeader = false;
				UIAbilityBarButtonSet classPoolSet = ActivateSet ();
				for (int i = 0; i <= maxSpellLevel; ++i)
				{
				    System.Predicate<GenericAbility> predicate = UIAbilityBarButtonSet.GetIsClassPoolAbilityPredicate(characterClass, i);
                    if (abilityList.HasAbility(predicate))
					{
                        classPoolSet.AddAbilityButtons(predicate);
                        // The leader icon takes the lowest level found. When isAnimalCompanion is
                        // set, the character's own set gets no leader icon.
                        if (!isLeader && !isAnimalCompanion)
						{
							isLeader = true;
							classPoolSet.SetLeaderIcon (characterClass, i, UIAbilityBarLeaderIcon.Mode.ClassPool);
						}
					}
				}
			}

			//...or their animal companion's
			if (animalCompanionHasAbilities)
			{
				bool isLeader = false;
				UIAbilityBarButtonSet classPoolSet = ActivateSet ();
				for (int i = 0; i <= maxSpellLevel; ++i)
				{
					System.Predicate<GenericAbility> predicate = UIAbilityBarButtonSet.GetIsClassPoolAbilityPredicate(characterClass, i);
                    if (animalCompanionAbilityList != null && animalCompanionAbilityList.HasAbility(predicate))
                    {
                        classPoolSet.AddAbilityButtons(predicate, null, false, animalCompanionCharacterStats );
					    if (!isLeader)
					    {
					        isLeader = true;
					        classPoolSet.SetLeaderIcon(characterClass, i, UIAbilityBarLeaderIcon.Mode.ClassPool);
					    }
					}
				}
			}


			// Building Class Attacks

            if (!classGameData.IsSpellcaster && classGameData.HasAccruedResource)
			{
			    bool isLeader = false;
			    for (int i = 0; i <= maxSpellLevel; ++i)
			    {
			        System.Predicate<GenericAbility> predicate = UIAbilityBarButtonSet.GetIsClassAccruedResourcePredicate(characterClass, i);
                    if (abilityList.HasAbility(predicate))
			        {
			            UIAbilityBarButtonSet accuredResourceSet = ActivateSet();
                        accuredResourceSet.AddAbilityButtons(predicate);
			            if (!isLeader)
			            {
			                isLeader = true;
			                accuredResourceSet.SetLeaderIcon(characterClass, i, UIAbilityBarLeaderIcon.Mode.Accrued);
			            }
			        }
			    }
			}
		}

		/// <summary>
		/// Adds a set with no buttons, showing only a class-pool leader icon at the highest level
		/// of this class's abilities on the selected character. That level is 0 when there are
		/// none.
		/// </summary>
		public void AddLinkedClassPoolSet (CharacterClass characterClass)
		{
			int maxSpellLevel = 0;

			AbilityList abilityList = ParentSelector.SelectedObject.AbilityList;
			List<GenericAbility> classPoolAbilities = abilityList.Abilities;

			for (int iAbility = 0; iAbility < classPoolAbilities.Count; ++iAbility)
			{
				if (classPoolAbilities [iAbility].AbilityClass == characterClass)
				{
					maxSpellLevel = Mathf.Max (maxSpellLevel, classPoolAbilities [iAbility].AbilityLevel);
				}
			}

			UIAbilityBarButtonSet classPoolSet = ActivateSet ();
			classPoolSet.SetFrameBackgroundVisible(false);
			classPoolSet.SetLeaderIcon (characterClass, maxSpellLevel, UIAbilityBarLeaderIcon.Mode.ClassPool);
		}

		/// <summary>
		/// classSpellText is set to empty first, so it stays empty when no class has game data.
		/// Classes are visited from highest level to lowest. The first class supplies the text, and
		/// each later class whose plural identifier differs wraps the text so far in string 4489
		/// and then in its own SpellIdentifierStringPlural format. Each class may add a spell set
		/// and an accrued-resource set for spellLevel.
		/// </summary>
		public void AddClassSpellSets (int spellLevel, out string classSpellText)
		{
			AbilityList abilityList = ParentSelector.SelectedObject.AbilityList;
			classSpellText = string.Empty;
			IEnumerable<CharacterClass> classList = ParentSelector.SelectedObject.GetClassesByLevelDescending ();
			foreach (CharacterClass cClass in classList)
			{
				// Get the current spellbook as a string.
				CharacterClassGameData classData = CustomGameDataLookup.GetCharacterClassGameDataObject (cClass);

				if (classData.IsNullOrEmpty ())
				{
					continue;
				}

                if (string.IsNullOrEmpty(classSpellText))
				{
					classSpellText = classData.GetSpellIdentifierStringPlural ();
				}
				else if (!classSpellText.Equals (classData.GetSpellIdentifierStringPlural ()))
				{
					classSpellText = GuiStringTable.Format (classData.SpellIdentifierStringPlural, GuiStringTable.Format (4489, classSpellText));
				}

			    // Spell abilities
                System.Predicate<GenericAbility> isSpell = UIAbilityBarButtonSet.GetIsSpell(cClass, spellLevel);
				if (abilityList.HasAbility(isSpell))
				{
					UIAbilityBarButtonSet spellSet = ActivateSet();
                    spellSet.AddAbilityButtons(isSpell, true);
					spellSet.SetLeaderIcon(cClass, spellLevel, UIAbilityBarLeaderIcon.Mode.Spellcasts);
				}	

				// If they have any accrued resources, they'll have abilities that spend them
				if (classData.IsSpellcaster && classData.HasAccruedResource)
				{
                    System.Predicate<GenericAbility> accruedResource = UIAbilityBarButtonSet.GetIsClassAccruedResourcePredicate(cClass, spellLevel);
                    if (abilityList.HasAbility(accruedResource))
					{
						UIAbilityBarButtonSet accuredResourceSet = ActivateSet ();
                        accuredResourceSet.AddAbilityButtons(accruedResource, true);
						accuredResourceSet.SetLeaderIcon (cClass, spellLevel, UIAbilityBarLeaderIcon.Mode.Accrued);
					}
				}
			}
		}

		public void AddHotkeySet ()
		{
			UIAbilityBarButtonSet specialSlotSet = ActivateSet ();
			specialSlotSet.AddHotkeyButtons ();
		}

	public void AddModalSet (ModalGroupGameData group)
	{
		UIAbilityBarButtonSet modal = ActivateSet ();
        modal.AddAbilityButtons(UIAbilityBarButtonSet.GetIsModalAbilityPredicate(group));
        modal.HideLeaderIcon ();
	}

		public void AddChantsSet ()
		{
			UIAbilityBarButtonSet chantsSet = ActivateSet ();
			chantsSet.AddChantButtons ();
            chantsSet.AddEditChantsButton();
        }

        public void AddChantPopoutButtonSet()
        {
            if (ParentSelector.SelectedObject.HasClass(CharacterClass.Chanter))
            {
                UIAbilityBarButtonSet chantsSet = ActivateSet();
                chantsSet.AddChantsPopoutButton();
            }
        }

		/// <summary>
		/// Does nothing without an Equipment component. Slots up to MaxWeaponSets that lie beyond
		/// the equipment's count are treated as empty. Each non-empty slot gets a set, but only the
		/// first empty one does. For example, slots [A, empty, B, empty] yield sets for 0, 1 and 2.
		/// </summary>
		public void AddWeaponSetSets ()
		{
			CharacterStats character = ParentSelector.SelectedObject;
			Equipment equipment = ComponentUtils.GetComponent<Equipment> (character);
			if (equipment)
			{
				bool addedEmptySet = false;
				for (int i = 0; i < character.MaxWeaponSets; ++i)
				{
					WeaponSet set = i >= equipment.WeaponSetCount ? null : equipment.GetWeaponSet (i);
					bool isEmpty = WeaponSet.IsNullOrEmpty (set);
					if (!isEmpty || !addedEmptySet)
					{
						if (isEmpty)
							addedEmptySet = true;

						UIAbilityBarButtonSet weaponSet = ActivateSet ();
						weaponSet.AddWeaponSetButtons (i);
					}
				}
			}
		}

		public void AddItemSets()
		{
			AbilityList abilityList = ParentSelector.SelectedObject.AbilityList;

			// Consumables in the quickbar inventory get one set of quick item buttons.
			QuickbarInventory quickbarInventory = ComponentUtils.GetComponent<QuickbarInventory>(ParentSelector.SelectedObject);
			if (quickbarInventory.Contains(UIAbilityBarButtonSet.GetIsConsumableItem))
			{
				UIAbilityBarButtonSet itemSet = this.ActivateSet();
                itemSet.AddQuickItemButtons(UIAbilityBarButtonSet.GetIsConsumableItem, AbilityBarButtonType.QuickItem);
			}

			// Equipped item active abilities
			if (abilityList != null)
			{
			    if (abilityList.HasAbility(UIAbilityBarButtonSet.GetIsEquipmentAbility))
				{
					UIAbilityBarButtonSet equipmentSet = ActivateSet();
                    equipmentSet.AddAbilityButtons(UIAbilityBarButtonSet.GetIsEquipmentAbility);
				}
			}

			// Wizard grimoire
			if (ParentSelector.SelectedObject.HasClass (CharacterClass.Wizard))
			{
				UIAbilityBarButtonSet grimoireSet = ActivateSet ();
				grimoireSet.AddGrimoireButtons ();
				grimoireSet.AddEditGrimoireButton ();
			}
		}

		/// <summary>
		/// True exactly when Grimoire.Find returns a grimoire for the character's game object.
		/// </summary>
		public static bool HasItemSets(CharacterStats character)
		{
			return Grimoire.Find(character.gameObject) != null;
		}

		public void SetIdentification (string text)
		{
			// A null or empty text hides the tab and clears the label. Any other text shows the
			// tab with that text.
			if (string.IsNullOrEmpty (text))
			{
				LabelTab.SetActive (false);
				Label.text = String.Empty;
			}
			else
			{
				LabelTab.SetActive (true);
				Label.text = text;
			}
		}

		/// <summary>
		/// Every set activated here points back at this row through Owner.
		/// </summary>
		UIAbilityBarButtonSet ActivateSet ()
		{
			UIAbilityBarButtonSet set = ActivateClone<UIAbilityBarButtonSet> ();
			set.Owner = this;
			return set;
		}

		public void RefreshHotkeys ()
		{
			// The null placeholders left by ActivateClone's padding are skipped.
			for (int i = 0; i < Sets.Count; ++i)
			{
				if (Sets[i] != null)
					Sets[i].RefreshHotkeys ();
			}
		}
	}
}
