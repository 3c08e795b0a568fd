/*
 * Shows the inventory and paperdoll for the character held by the shared party-member selector,
 * reloading them whenever that selection changes while the window is active. Showing is split in
 * two: Show sets the panel's alpha to zero and a one-frame countdown, and OnyxUpdate later builds
 * the paperdoll camera, reloads the character and raises the alpha once the paperdoll is not
 * regenerating. ReloadStats fires the change event at once and also queues a second firing for the
 * next active update. Dropping or clicking on the paperdoll equips a dragged equippable or uses a
 * dragged consumable. Hiding resets stash access and filters, marks items seen, broadcasts
 * OnInventoryClosed and resets each active member's animation stances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;
using Game.GameData;

namespace Game.UI
{
	[ScriptEventType(ScriptEvent.ScriptEvents.OnInventoryClosed)]
	public class UIInventoryManager : UISingletonHudWindow<UIInventoryManager>, ISelectAnObjectMutable<CharacterStats>
	{
		public string DefaultItem = "MissingInventoryIcon_42px";

		/// <summary>
		/// There is no local storage; the selection is shared with every other user of
		/// UIGlobalSelectAPartyMember.
		/// </summary>
		public CharacterStats SelectedObject {
			get {
				return UIGlobalSelectAPartyMember.Instance.SelectedObject;
			}
			set {
				UIGlobalSelectAPartyMember.Instance.SelectedObject = value;
			}
		}

		public UnityEngine.Color ItemHoveredColor;
		public UnityEngine.Color ItemValidDropColor;
		public UnityEngine.Color ItemInvalidDropColor;
		public UnityEngine.Color ItemNormalColor;
		/// <summary>
		/// OnyxAwake copies this value into the alpha of the hovered, valid-drop and invalid-drop
		/// colours, replacing whatever alpha those colours were given.
		/// </summary>
		public float HoveredAlpha = 0.2f;

		private Onyx.OnyxEvent m_onSelectedObjectChanged = new Onyx.OnyxEvent();
		public Onyx.OnyxEvent OnSelectedObjectChanged {
			get {
				return m_onSelectedObjectChanged;
			}
		}

		public UITexture PaperdollRegion;

		[Tooltip("The grid that shows the inventory of the selected party member.")]
		public UIInventoryItemGrid InventoryGrid;

		/// <summary>
		/// Set by ImmediateStashAccess after showing the window and cleared by Hide.
		/// </summary>
		public bool StashAccess = false;
		
		private UIInventoryEquipment m_Equipment = null;
		public UIInventoryEquipment Equipment {
			get {
				if (m_Equipment == null) {
					// The lazy lookup includes inactive children and keeps the first match; it
					// throws if the window has no such child.
					m_Equipment = GetComponentsInChildren<UIInventoryEquipment>(true)[0];
				}
				return m_Equipment;
			}
		}
		
		private UIInventoryWeaponSetManager m_WeaponSets = null;
		public UIInventoryWeaponSetManager WeaponSets {
			get {
				if (m_WeaponSets == null) {
					// Same lazy lookup as Equipment, over the weapon set manager child.
					m_WeaponSets = GetComponentsInChildren<UIInventoryWeaponSetManager>(true)[0];
				}
				return m_WeaponSets;
			}
		}
		
		private UIPanel m_Panel;

		public override int CyclePosition {
			get {
				return (int)Game.GameData.HudWindowDisplayCycleZOrder.WindowDisplayInventory;
			}
		}
		
		public UIInventoryBaseGridItem GetGridItemForSlot(EquipmentSlot slot)
		{

			// Primary and secondary weapon slots are served by the weapon set manager, all other
			// slots by the equipment panel.
			if (slot == EquipmentSlot.PrimaryWeapon || slot == EquipmentSlot.SecondaryWeapon)
			{
				return WeaponSets.GetGridItemForSlot(slot);
			}
			else
			{
				return Equipment.GetGridItemForSlot(slot);
			}
		}

		#region Paperdoll

		[SerializeField]
		[Tooltip("Toggle button element that changes the combat state of the paperdoll character.")]
		private UIMultiSpriteImageButton m_paperdollCombatToggle;

		[SerializeField]
		[Tooltip("Toggle button element that changes the paperdoll character to its spiritshift form.")]
		private UIMultiSpriteImageButton m_paperdollSpiritshiftToggle;

		[Tooltip("Toggle button element that changes to the paperdoll character's animal companion.")]
		[SerializeField]
		private UIMultiSpriteImageButton m_paperdollAnimalCompanionToggle;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			// Starts opaque black; OnyxUpdate later switches between this colour and a faint white
			// while consumables are dragged.
			PaperdollRegion.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
			ItemHoveredColor.a = HoveredAlpha;
			ItemValidDropColor.a = HoveredAlpha;
			ItemInvalidDropColor.a = HoveredAlpha;
			m_Panel = GetComponent<UIPanel>();

			// Each subscription here is matched by UnsubscribeSafe in OnyxDestroy.
			m_paperdollCombatToggle.OnToggleStateChanged.Subscribe(OnPaperdollCombatStateChange);
			m_paperdollSpiritshiftToggle.OnToggleStateChanged.Subscribe(OnPaperdollSpiritshiftStateChange);
			m_paperdollAnimalCompanionToggle.OnToggleStateChanged.Subscribe(OnPaperdollAnimalCompanionStateChange);
		}
		
		private void OnPaperdollCombatStateChange(UIMultiSpriteImageButton sender, bool state)
		{
			Paperdoll.SetInCombat(state);
		}

		private void OnPaperdollSpiritshiftStateChange(UIMultiSpriteImageButton sender, bool state)
		{
			if (state)
			{
				// Turning spiritshift on clears the animal companion toggle, keeping the two
				// alternate models from both being requested.
				m_paperdollAnimalCompanionToggle.SetToggleState(false);

				// Enable the spiritshift model on the active paperdoll character.
				Paperdoll.ActivePaperdollCharacter.HandleAlternateModelEnable(Paperdoll.GetSpiritshiftEffect(ComponentUtils.GetGameObject(SelectedObject)));
			}
			else
			{
				// Disable the spiritshift model on the active paperdoll character.
				Paperdoll.ActivePaperdollCharacter.HandleAlternateModelDisable();
			}
		}

		private void OnPaperdollAnimalCompanionStateChange(UIMultiSpriteImageButton sender, bool state)
		{
			if (state)
			{
				// The mirror of the spiritshift handler: turning the animal companion on clears
				// the spiritshift toggle.
				m_paperdollSpiritshiftToggle.SetToggleState(false);
				Paperdoll.ActivePaperdollCharacter.HandleAlternateModelEnable(Paperdoll.GetAnimalCompanionAppearance(ComponentUtils.GetGameObject(SelectedObject)));
			}
			else
			{
				Paperdoll.ActivePaperdollCharacter.HandleAlternateModelDisable();
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			// Dragging rotates the paperdoll, while a drop or a plain click both go to
			// OnDropPaperdoll.
			UIEventListener.Get(PaperdollRegion.gameObject).onDrag += OnDragPaperdoll;
			UIEventListener.Get(PaperdollRegion.gameObject).onDrop += OnDropPaperdoll;
			UIEventListener.Get(PaperdollRegion.gameObject).onClick += OnClickPaperdoll;

			UIGlobalSelectAPartyMember.Instance.OnSelectedObjectChanged.Subscribe(OnGlobalSelectionChanged);

			// The window starts hidden by running the full Hide path, so its side effects (marking
			// items seen, broadcasting OnInventoryClosed, resetting stances) also run once at
			// start.
			Hide(false);
		}

		protected override void OnyxDestroy()
		{
			m_paperdollCombatToggle.OnToggleStateChanged.UnsubscribeSafe(OnPaperdollCombatStateChange);
			m_paperdollSpiritshiftToggle.OnToggleStateChanged.UnsubscribeSafe(OnPaperdollSpiritshiftStateChange);
			m_paperdollAnimalCompanionToggle.OnToggleStateChanged.UnsubscribeSafe(OnPaperdollAnimalCompanionStateChange);
			base.OnyxDestroy();
		}

		/// <summary>
		/// Built up by horizontal drags, reset to zero by ReloadCharacter and applied through
		/// Paperdoll.LookAt on each active update.
		/// </summary>
		private float m_PaperdollAngle = 0.0f;

		/// <summary>
		/// Returns whether a drag is still in progress after the attempt. A true result means the
		/// item was not placed, either because it is not equippable or because its preferred slot's
		/// grid is missing, inactive or refused it.
		/// </summary>
		public bool TryEquipDragged()
		{
			// If this is a piece of equippable things, we should try to equip it.
			Equippable item = UIGlobalInventory.Instance.DraggedItem as Equippable;
			if (item != null)
			{
				UIInventoryBaseGridItem grid = Equipment.GetGridItemForSlot(item.GetPreferredSlot());
				if (grid != null && grid.isActiveAndEnabled)
				{
					grid.TryDropItem();
				}
			}

			return UIGlobalInventory.Instance.IsDraggingItem;
		}

		public bool TryEquipFrom(UIInventoryGridItem grid)
		{
			Equippable candidate = grid.Item as Equippable;
			if (candidate != null)
			{
				// If the preferred slot's grid is not a UIInventoryGridItem, no swap is tried and
				// the result is false.
				UIInventoryGridItem gridtest = Equipment.GetGridItemForSlot(candidate.GetPreferredSlot()) as UIInventoryGridItem;
				if (gridtest != null)
				{
					// Takes care of the swap.
					return gridtest.TrySwap(grid);
				}
			}
			return false;
		}

		private void OnDragPaperdoll(GameObject sender, Vector2 disp)
		{
			// Only horizontal movement counts, at half rate; a 40-unit drag to the right adds 20
			// to the angle.
			m_PaperdollAngle += disp.x * 0.5f;
		}

		private void OnClickPaperdoll(GameObject sender)
		{
			// A click while holding a dragged item counts as dropping it on the paperdoll; with
			// nothing dragged it does nothing.
			OnDropPaperdoll(sender, null);
		}
		
		private void OnDropPaperdoll(GameObject sender, GameObject other)
		{

			if (UIGlobalInventory.Instance.IsDraggingItem)
			{
				Consumable item = UIGlobalInventory.Instance.DraggedItem as Consumable;

				string eventText;
				// Validity is checked with no destination. On failure the drag is cancelled and
				// the reason is posted over the paperdoll.
				if (!UIInventoryBaseGridItem.ItemTransferValid(UIGlobalInventory.Instance.DraggedItem, UIGlobalInventory.Instance.DraggedSource, null, out eventText))
				{
					UIGlobalInventory.Instance.CancelDrag();
					UIGlobalInventory.Instance.PostMessage(eventText, PaperdollRegion);
					return;
				}
				else if (!TryEquipDragged())
				{
				}
				else if (!GameState.InCombat && item != null && item.Ability.Attack == null)
				{
					if (item.CanUse(SelectedObject))
					{
						// The dragged item is kept before the ability is set up and cast, and it
						// is the one passed to the sound.
						Item itemToPlaySound = UIGlobalInventory.Instance.DraggedItem;
						item.SetUpAbility(SelectedObject.gameObject);
						item.Ability.CastImmediately(SelectedObject.gameObject);
						ItemAudioManager.Instance.Play(itemToPlaySound, InventoryActionType.Use);
					}
					else
					{
						UIGlobalInventory.Instance.PostMessage(item.WhyCannotUse(SelectedObject), PaperdollRegion);
					}
				}
				else
				{
					// Reached in combat, for non-consumables, or for consumables with an attack.
					// The drag is cancelled, and a reason is posted only for a consumable out of
					// combat.
					UIGlobalInventory.Instance.CancelDrag();

					if (!GameState.InCombat && item != null)
					{
						UIGlobalInventory.Instance.PostMessage(item.WhyCannotUse(SelectedObject), PaperdollRegion);
					}
				}
			}
		}

		public void RefreshPartyMemberAppearance() {
			// Appearance is not regenerated for a character whose equipment is locked.
			if (SelectedObject && !SelectedObject.IsEquipmentLocked) {
				SelectedObject.GetComponent<NPCAppearance>().Regenerate();
			}
		}

		public Texture DefaultPaperdoll = null;
		#endregion

		private void OnGlobalSelectionChanged() {
			// Selection changes are ignored while the window is inactive; ReloadCharacter runs
			// anyway when the window is next revealed.
			if (!WindowActive()) {
				return;
			}

			ReloadCharacter();

			// After reloading, any ghost drag in progress is cancelled.
			if (UIGlobalInventory.Instance.IsDraggingGhostItem) {
				UIGlobalInventory.Instance.CancelDrag();
			}
		}

		private void MarkItemsAsSeen()
		{
			// Without the player's stash nothing is marked, not even the party members' own
			// inventories.
			if (GameState.PlayerCharacter != null && GameState.PlayerCharacter.Inventory != null && GameState.PlayerCharacter.Inventory.StashInventory != null)
			{
				StashInventory sin = GameState.PlayerCharacter.Inventory.StashInventory;
				
				List<ItemFilter> types = new List<ItemFilter>();
				
				types.Add(ItemFilter.Weapons);
				types.Add(ItemFilter.Armor);
				types.Add(ItemFilter.Clothing);
				types.Add(ItemFilter.Consumables);
				types.Add(ItemFilter.Ingredients);
				types.Add(ItemFilter.Quest);
				types.Add(ItemFilter.Misc);
				types.Add(ItemFilter.FoodOrDrink);
				types.Add(ItemFilter.Armor);
				
				sin.MarkItemsAsSeen(types);
				
				if (PartyManager.Instance != null)
				{
					// Marks both the main and quickbar inventories of each active primary member.
					List<PartyMember> pms = PartyManager.Instance.GetActivePrimaryPartyMembers();
					
					for (int i = 0; i < pms.Count; i++)
					{
						pms[i].Inventory.MarkItemsAsSeen();
						pms[i].QuickbarInventory.MarkItemsAsSeen();
					}
				}
			}
		}

		public void SelectPartyMember(int index)
		{
			List<PartyMember> allCharacters = PartyManager.Instance.GetActivePrimaryPartyMembers();
			// An out-of-range index is ignored without sound; key 3 with only two members does
			// nothing.
			if (index < 0 || index >= allCharacters.Count) {
				return;
			}

			var pm = allCharacters[index];
			SelectCharacter(pm.gameObject);
			UIAudioManager.Instance.Play(UIAudioEventType.CharacterSelectInventoryManager);
		}

		public void SelectCharacter(GameObject character) {
			if (character) {
				SelectedObject = character.GetComponent<CharacterStats>();
			}
		}

		/// <summary>
		/// Does nothing without a selection. Otherwise it resets the rotation, reloads the grid and
		/// fires the change event, and swaps the paperdoll character only while the window is
		/// active.
		/// </summary>
		public void ReloadCharacter()
		{
			if (SelectedObject)
			{
				m_PaperdollAngle = 0.0f;
				InventoryGrid.LoadInventory(SelectedObject.GetComponent<Inventory>());
				OnSelectedObjectChanged.Trigger();
				if (WindowActive()) {
					PartyMember currentPM = SelectedObject.GetComponent<PartyMember>();
					Paperdoll.SetPaperdollCharacter(currentPM.PaperdollCharacter);
				}
			}
		}

		/// <summary>
		/// Set while the change event is being fired so that a listener calling ReloadStats during
		/// that firing neither fires it again nor queues another reload.
		/// </summary>
		private bool m_IsReloading = false;
		/// <summary>
		/// Queues one more firing of the change event for the next update in which the window is
		/// active.
		/// </summary>
		private bool m_DoReload = false;

		/// <summary>
		/// Informs Inventory Window that equipped stats have changed, 
		/// and it should recalculate the Equipment window.
		/// </summary>
		public void ReloadStats() {
			// A call outside a firing fires the event now and again on the next active update, so
			// listeners run twice.
			if (!m_IsReloading) {
				m_DoReload = true;
				m_IsReloading = true;
				OnSelectedObjectChanged.Trigger();
				m_IsReloading = false;
			}
		}

		public void ReloadTints() {
			Paperdoll.ActivePaperdollCharacter.ReloadTints();
		}

		public override void HandleInput()
		{
			// Unlike the character sheet, only keys 1 and up are handled, with key 1 selecting
			// index 0.
			if (GameInput.NumberPressed >= 1)
			{
				SelectPartyMember(GameInput.NumberPressed-1);
				GameInput.HandleNumberPressed();
			}

			// The selection sound plays even when no neighbour is found.
			if (GameInput.GetControlDownWithRepeat(MappedControl.NEXT_TAB))
			{
				PartyMember selectNext = null;
				if (GameInput.GetShiftkey()) {
					selectNext = PartyManager.Instance.GetPreviousPrimaryPartyMember(SelectedObject.GetComponent<PartyMember>());
				}
				else {
					selectNext = PartyManager.Instance.GetNextPrimaryPartyMember(SelectedObject.GetComponent<PartyMember>());
				}
				if (selectNext != null) {
					SelectCharacter(selectNext.gameObject);
				}
				UIAudioManager.Instance.Play(UIAudioEventType.CharacterSelectInventoryManager);
			}

			if (GameInput.GetKeyUp(KeyCode.LeftArrow) || GameInput.GetKeyUp(KeyCode.UpArrow))
			{
				PartyMember selectNext = PartyManager.Instance.GetPreviousPrimaryPartyMember(SelectedObject.GetComponent<PartyMember>());
				if(selectNext != null) {
					SelectCharacter(selectNext.gameObject);
                }
                UIAudioManager.Instance.Play(UIAudioEventType.CharacterSelectInventoryManager);
            }

			if (GameInput.GetKeyUp(KeyCode.RightArrow) || GameInput.GetKeyDown(KeyCode.DownArrow))
			{
				PartyMember selectNext = PartyManager.Instance.GetNextPrimaryPartyMember(SelectedObject.GetComponent<PartyMember>());
				if (selectNext != null) {
					SelectCharacter(selectNext.gameObject);
				}
				UIAudioManager.Instance.Play(UIAudioEventType.CharacterSelectInventoryManager);
			}
	
			// Base input handling runs after the selection keys here.
			base.HandleInput();

		}

		/// <summary>
		/// Show sets this to 1: the first active update after Show only decrements it, and a later
		/// one may reveal the window.
		/// </summary>
		int m_framesTillShow = 0;

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			// Everything below, including the queued reload, waits until the window is active.
			if (!WindowActive()) {
				return;
			}

			// Reload stats when things have changed.
			// Do this here, because there's a chance that reloading before
			// first update creates weirdness.
			if (m_DoReload) {
				m_DoReload = false;
				// Flagging the code with 'm_IsReloading' will 
				// prevent a reload loop.
				m_IsReloading = true;
				OnSelectedObjectChanged.Trigger();
				m_IsReloading = false;
			}

			if (SelectedObject != null)
			{
				// Make the paperdoll transparent if a usable consumable is being dragged
				if (UIGlobalInventory.Instance.IsDraggingItem)
				{
					Consumable item = UIGlobalInventory.Instance.DraggedItem as Consumable;
					// The faint white is used only for consumables that can be used from the
					// inventory, and only out of combat; other drags leave the colour as it was.
					if (item != null && item.CanConsumeFromInventory && !GameState.InCombat)
					{
						PaperdollRegion.color = new Color(1.0f, 1.0f, 1.0f, 25.0f / 255.0f);
					}
				}
				else
				{
					PaperdollRegion.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
				}

				Paperdoll.LookAt(m_PaperdollAngle);
			}

			// Zero alpha while visible marks the state Show leaves behind: shown but not yet
			// revealed.
			if (IsVisible && m_Panel.alpha == 0.0f)
			{
				if (m_framesTillShow > 0)
				{
					m_framesTillShow--;
				}
				else if(SelectedObject.GetComponent<PartyMember>().PaperdollCharacter.IsRegenerating() == false)
				{
					HandleInventoryNowShown();
					Paperdoll.LookAt(m_PaperdollAngle);
				}
			}
		}

		private void HandleInventoryNowShown() {

			// Camera and render-size errors are logged instead of thrown, so the texture binding,
			// reload and reveal below still run. The render size is taken from the region's local
			// scale.
			try
			{
				Paperdoll.CreateCameraInventory();

				Paperdoll.SetRenderSize(new Rect(0, 0, PaperdollRegion.transform.localScale.x, PaperdollRegion.transform.localScale.y));
			}
			catch (Exception ex)
			{
				Debug.LogException(ex, this);
			}
			PaperdollRegion.mainTexture = Paperdoll.RenderImage;

			// The combat toggle is set from the current combat state each time the window is
			// revealed.
			m_paperdollCombatToggle.SetToggleState(GameState.InCombat);

			ReloadCharacter();

			m_Panel.alpha = 1.0f;
			m_Panel.SetAlphaRecursive(1.0f, false);

		}

		public void ImmediateStashAccess()
		{
			// The flag is set after ShowWindow; only Hide clears it.
			ShowWindow();
			StashAccess = true;
		}

		/// <summary>
		/// Reloads both the character and stats before the base handling, so changes made while
		/// suspended show on return.
		/// </summary>
		protected override void Unsuspended(UIHudWindow source) {
			ReloadCharacter();
			ReloadStats();
			base.Unsuspended(source);
		}

		public override bool CanShow() {
			return GameUtilities.InstanceExists && base.CanShow();
		}

		/// <summary>
		/// The window is left at zero alpha here; OnyxUpdate reveals it after the countdown through
		/// HandleInventoryNowShown.
		/// </summary>
		protected override void Show()
		{
			WeaponSets.Init();
			if (UIGlobalInventory.Instance != null)
			{
				UIGlobalInventory.Instance.HideMessage();
			}

			m_Panel.alpha = 0.0f;
			m_Panel.SetAlphaRecursive(0.0f, false);

			m_framesTillShow = 1;
		}

		protected override bool Hide(bool forced)
		{
			StashAccess = false;
			// The paperdoll camera created when the window was revealed is disabled on every hide.
			Paperdoll.DisableCamera();
			if (UIGlobalInventory.Instance != null)
			{
				UIGlobalInventory.Instance.HideMessage();
			}			
						
			UIInventoryFilterManager.ClearFilters();

			Equipment.PlayEquipChatterOnHide();

			MarkItemsAsSeen();	

			ScriptEvent.BroadcastEvent(ScriptEvent.ScriptEvents.OnInventoryClosed);

			// Reset the stances. Fix audio / anim out of sync bug.
			if (PartyManager.Instance) {
				// Covers all active party members, not only primary ones, but skips any whose
				// equipment is locked.
				foreach (PartyMember member in PartyManager.Instance.GetActivePartyMembers()) {
					if (member != null) {
						CharacterStats stats = member.GetComponent<CharacterStats>();
						if (stats && stats.IsEquipmentLocked) {
							continue;
						}
						Equipment equip = member.GetComponent<Equipment>();
						if (equip != null && equip.CurrentItems != null) {
							AnimationController animController = member.GetComponent<AnimationController>();
							if (animController != null) {
								// The primary stance follows the equipped weapon, or none if the
								// slot holds anything else or is empty.
								var primaryWeapon = equip.CurrentItems.PrimaryWeapon;
								if (primaryWeapon is Weapon) {
									animController.SetPrimaryStance((primaryWeapon as Weapon).AnimationStance);
								} else {
									animController.SetPrimaryStance((int) AnimationStance.none);
								}
								// The secondary stance comes from the weapon, then from a shield
								// component's stance if one is set, and is none otherwise or when
								// the slot is empty.
								var secondaryWeapon = equip.CurrentItems.SecondaryWeapon;
								if (secondaryWeapon != null) {
									if (secondaryWeapon is Weapon) {
										animController.SetSecondaryStance((secondaryWeapon as Weapon).AnimationStance);
									} else {
										var shieldComponent = secondaryWeapon.GetShieldComponent();
										if (shieldComponent != null && !shieldComponent.AnimationStance.IsEmpty()) {
											animController.SetSecondaryStance(shieldComponent.AnimationStance.Value);
										} else {
											animController.SetSecondaryStance((int) AnimationStance.none);
										}
									}
								} else {
									animController.SetSecondaryStance((int) AnimationStance.none);
								}
							}
						}
					}
				}
			}

			// The base result is returned after every reset above has already run.
			return base.Hide(forced);
		}
	}
}
