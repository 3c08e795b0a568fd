using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The action bar of the HUD. Row 0 shows the buttons of the selected character (its base
	/// sets: abilities, class pools, weapon sets, items ...); a submenu button opens the row of the
	/// next level above it. Buttons are kept in pools and handed out to the button sets as they
	/// fill; the kind of button (plain, submenu, spell submenu, empower) follows its action. The bar
	/// is built again whenever the character selector above it selects another character.
	/// </summary>
	public class UIAbilityBar : UIParentSelectorListener<CharacterStats>
	{
		public static UIAbilityBar Instance { get; private set; }

		/// <summary>
		/// The button under the pointer, if any.
		/// </summary>
		public static UIAbilityBarButton HoveredButton;

		[Tooltip("The rows by level: 0 is the main row, 1 the first submenu row, and so on.")]
		public UIAbilityBarRow[] Rows = new UIAbilityBarRow[0];

		[Tooltip("The background of each row, by level.")]
		public UIAbilityBarRowBg[] RowBackgrounds = new UIAbilityBarRowBg[0];

		public UIAbilityBarButton ButtonPrefab;
		public UIAbilityBarSubmenuButton SubmenuButtonPrefab;
		public UIAbilityBarButtonSubmenuSpells SpellSubmenuButtonPrefab;
		public UIAbilityBarEmpowerButton EmpowerButtonPrefab;

		[Tooltip("Shown on a button whose ability is active.")]
		public GameObject ActiveVfxPrefab;

		[Tooltip("Holds the pooled buttons while they are not in use.")]
		public Transform PoolRoot;

		private readonly Dictionary<UIAbilityBarButton, Stack<UIAbilityBarButton>> m_pools = new Dictionary<UIAbilityBarButton, Stack<UIAbilityBarButton>>();
		private readonly Dictionary<UIAbilityBarButton, UIAbilityBarButton> m_prefabOf = new Dictionary<UIAbilityBarButton, UIAbilityBarButton>();

		/// <summary>
		/// The button picked with the keyboard or controller and waiting for confirmation, if any.
		/// </summary>
		public UIAbilityBarButton SelectedButton { get; private set; }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			Instance = this;
		}

		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);
			Refresh();
		}

		protected override void OnyxDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			base.OnyxDestroy();
		}

		#region Rows

		private UIAbilityBarRow GetRow(int level)
		{
			return level >= 0 && level < Rows.Length ? Rows[level] : null;
		}

		public UIAbilityBarRowBg GetRowBackground(int level)
		{
			return level >= 0 && level < RowBackgrounds.Length ? RowBackgrounds[level] : null;
		}

		public bool IsSubrowActive(int level)
		{
			UIAbilityBarRow row = GetRow(level);
			return row != null && row.gameObject.activeSelf;
		}

		/// <summary>
		/// Shows the row of the level, opened by the submenu button.
		/// </summary>
		public UIAbilityBarRow ShowSubrow(int level, UIAbilityBarSubmenuButton owner)
		{
			UIAbilityBarRow row = GetRow(level);
			if (row == null)
			{
				return null;
			}
			// Rows above the new one belong to another submenu, so they close.
			for (int i = level + 1; i < Rows.Length; i++)
			{
				UnlockSubrow(i);
				HideSubrow(i);
			}
			row.SubrowOwner = owner;
			row.SubLevel = level;
			row.WantsHide = false;
			row.gameObject.SetActive(true);
			if (owner != null)
			{
				owner.NotifySubrowShown();
			}
			return row;
		}

		/// <summary>
		/// Hides the row of the level; a locked row waits until it is unlocked.
		/// </summary>
		public void HideSubrow(int level)
		{
			UIAbilityBarRow row = GetRow(level);
			if (row == null)
			{
				return;
			}
			if (row.Locked)
			{
				row.WantsHide = true;
			}
			else
			{
				row.gameObject.SetActive(false);
			}
		}

		public void UnlockSubrow(int level)
		{
			UIAbilityBarRow row = GetRow(level);
			if (row != null)
			{
				row.Locked = false;
			}
		}

		/// <summary>
		/// Whether the pointer is over the row of the level.
		/// </summary>
		public bool RaycastSubrow(int level)
		{
			UIAbilityBarRow row = GetRow(level);
			if (row == null || !row.gameObject.activeInHierarchy)
			{
				return false;
			}
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(row.transform);
			Vector3 pointer = Input.mousePosition;
			Vector2 corner = row.ScreenPos;
			return pointer.x >= corner.x && pointer.x <= corner.x + bounds.size.x
				&& pointer.y >= corner.y && pointer.y <= corner.y + bounds.size.y;
		}

		#endregion

		#region Contents

		/// <summary>
		/// Fills the main row again for the selected character, and closes the submenus.
		/// </summary>
		public void Refresh()
		{
			CancelSelection();
			for (int i = 1; i < Rows.Length; i++)
			{
				UnlockSubrow(i);
				HideSubrow(i);
			}
			UIAbilityBarRow mainRow = GetRow(0);
			if (mainRow == null)
			{
				return;
			}
			mainRow.Populate(0);
			// The row follows the character selector above it; without a selected character the
			// row stays empty.
			ISelectAnObject<CharacterStats> selector = UIWindowManager.FindParentISelectAnObject<CharacterStats>(mainRow.transform);
			if (selector != null && selector.SelectedObject != null)
			{
				mainRow.AddBaseSets();
			}
		}

		/// <summary>
		/// The character's abilities changed: the bar is built again.
		/// </summary>
		public void RefreshAbilities()
		{
			Refresh();
		}

		public void CancelSelection()
		{
			SelectedButton = null;
		}

		public void Select(UIAbilityBarButton button)
		{
			SelectedButton = button;
		}

		#endregion

		#region Button pool

		private UIAbilityBarButton GetPrefab(AbilityBarButtonType action)
		{
			if (action == AbilityBarButtonType.SubmenuSpells && SpellSubmenuButtonPrefab != null)
			{
				return SpellSubmenuButtonPrefab;
			}
			if (action == AbilityBarButtonType.Empower && EmpowerButtonPrefab != null)
			{
				return EmpowerButtonPrefab;
			}
			switch (action)
			{
				case AbilityBarButtonType.SubmenuSpells:
				case AbilityBarButtonType.SubmenuChants:
				case AbilityBarButtonType.SubmenuClassPoolAbilities:
				case AbilityBarButtonType.SubmenuModalGroup:
				case AbilityBarButtonType.SubmenuItems:
				case AbilityBarButtonType.SubmenuWeaponSets:
				case AbilityBarButtonType.SubmenuHotkeys:
					if (SubmenuButtonPrefab != null)
					{
						return SubmenuButtonPrefab;
					}
					break;
			}
			return ButtonPrefab;
		}

		/// <summary>
		/// A button of the kind the action needs, under the set's button parent: a pooled one if
		/// any is free, else a new one.
		/// </summary>
		public UIAbilityBarButton AllocateButton(UIAbilityBarButtonSet set, AbilityBarButtonType action, object target)
		{
			UIAbilityBarButton prefab = GetPrefab(action);
			Stack<UIAbilityBarButton> pool;
			UIAbilityBarButton button = null;
			if (m_pools.TryGetValue(prefab, out pool))
			{
				while (pool.Count > 0 && button == null)
				{
					button = pool.Pop();
				}
			}
			Transform parent = set.ParentObject != null ? set.ParentObject.transform : set.transform;
			if (button == null)
			{
				button = Object.Instantiate(prefab, parent);
				m_prefabOf[button] = prefab;
			}
			else
			{
				button.transform.SetParent(parent, false);
			}
			button.gameObject.SetActive(true);
			return button;
		}

		/// <summary>
		/// Takes the button back for later use.
		/// </summary>
		public void PoolButton(UIAbilityBarButton button)
		{
			if (button == null)
			{
				return;
			}
			if (HoveredButton == button)
			{
				HoveredButton = null;
			}
			if (SelectedButton == button)
			{
				SelectedButton = null;
			}
			UIAbilityBarButton prefab;
			if (!m_prefabOf.TryGetValue(button, out prefab))
			{
				Object.Destroy(button.gameObject);
				return;
			}
			button.gameObject.SetActive(false);
			button.transform.SetParent(PoolRoot != null ? PoolRoot : transform, false);
			Stack<UIAbilityBarButton> pool;
			if (!m_pools.TryGetValue(prefab, out pool))
			{
				pool = new Stack<UIAbilityBarButton>();
				m_pools[prefab] = pool;
			}
			pool.Push(button);
		}

		/// <summary>
		/// The effect shown on an active button, placed under it.
		/// </summary>
		public GameObject InstantiateActiveVfx(Transform parent, Vector3 localPosition)
		{
			GameObject vfx = ActiveVfxPrefab != null ? Object.Instantiate(ActiveVfxPrefab, parent) : new GameObject("ActiveVfx");
			if (ActiveVfxPrefab == null)
			{
				vfx.transform.SetParent(parent, false);
			}
			vfx.transform.localPosition = localPosition;
			return vfx;
		}

		#endregion
	}
}
