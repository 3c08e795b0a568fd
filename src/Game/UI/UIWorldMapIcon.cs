using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UIWorldMapIcon : OnyxBehavior
	{
		[Tooltip("The map this icon represents.")]
		public MapType MapType;

		[Tooltip("The zone this icon represents.")]
		public CityMapZoneGameDataReference ZoneType = new CityMapZoneGameDataReference();

		public DatabaseStringLabel Label;
		public DatabaseString OverrideDisplayName = new DatabaseString();

		public UISprite Sprite;
		[SerializeField]
		private UIWidget m_lockedSprite;

		private UIMultiSpriteImageButton m_button;
		private UICityMapManager m_owner;

		public MapGameData MapData
		{
			get
			{
				// Looked up on every access; null for icons that stand for a multi-scene zone.
				return WorldMap.GetMapData(MapType);
			}
		}

		public CityMapZoneGameData ZoneData
		{
			get
			{
				return ZoneType.Data;
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_button = GetComponent<UIMultiSpriteImageButton>();
			m_owner = GetComponentInParent<UICityMapManager>();
			RefreshName();
		}

		protected override void OnyxValidate()
		{
			base.OnyxValidate();

			RefreshName();
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			if (m_button)
			{
				m_button.enabled = true;
			}
		}

		protected override void OnyxDisable()
		{
			base.OnyxDisable();
			if (m_button)
			{
				m_button.enabled = false;
			}
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			// For a main map, we can just check visibility as per any other map, and grey it and disable the button if it isn't unlocked
			if (MapData != null)
			{
				bool unlocked = WorldMap.IsUnlockedType(SingletonBehavior<WorldMap>.Instance.GetVisibility(MapData));
				// The current map still looks unlocked but cannot be clicked.
				bool interactable = unlocked && MapData != GameState.Instance.CurrentMap;
				// Update has no null checks, so the button component and m_lockedSprite must both
				// be present.
				m_button.SetAppearEnabled(unlocked);
				m_button.enabled = interactable;
				m_lockedSprite.gameObject.SetActive(false);
			}
			// Icons for multi-scene zones check the maps in their zone instead
			else
			{
				// Check the zone's main map first. If it is hidden, the icon is locked
				if (SingletonBehavior<WorldMap>.Instance.GetVisibility(ZoneData.MainMap) == MapVisibilityType.Hidden)
				{
					m_button.enabled = false;
					m_lockedSprite.gameObject.SetActive(true);
				}
				else
				{
					bool visible = false;
					var maps = ZoneData.GetMapsInZone();
					// An empty zone leaves visible false, so the icon shows as locked.
					for (int iMap = 0; iMap < maps.Count; ++iMap)
					{
						MapVisibilityType visibility = SingletonBehavior<WorldMap>.Instance.GetVisibility(maps[iMap]);
						if (WorldMap.IsVisibleType(visibility))
						{
							visible = true;
							break;
						}
					}

					m_button.enabled = visible;
					m_lockedSprite.gameObject.SetActive(!visible);
				}
			}
		}

		private void OnClick()
		{
			// If we don't have a map, the zone we're selecting has multiple scenes. Start showing the submap board if we don't already.
			if (DataObject.IsNullOrEmpty(MapData))
			{
				// We can be ignored if there's only one map in this zone or the submap box isn't usable
				if (m_owner.SubmapBox == null || !m_owner.SubmapBox.isActiveAndEnabled || UICityMapSubmapBox.IsOnlyOneSceneAvailable(ZoneData))
				{
					m_owner.TravelTo(ZoneData.MainMap);
				}
				// If we're already clicking to travel to the main map, do it.
				else if (m_owner.SubmapBox.IsShowingOrWillShow(ZoneData))
				{
					m_owner.TravelTo(ZoneData.MainMap);
				}
				// As we're not moving, but have an enabled submap box, show the submap board all pretty
				else
				{
					m_owner.SubmapBox.Show(ZoneData);
				}
			}
			// If the map exists, we can just zoom to that destination.
			else
			{
				m_owner.TravelTo(MapData);
			}
		}

		private void OnHover(bool state)
		{
			// This map visually represents whatever the map is, including which zone we've in if we're using the default map for that zone, or the specific map if we've selected it.
			MapGameData mapToHighlight = DataObject.IsNullOrEmpty(MapData) ? ZoneData.MainMap : MapData;

			if (m_owner.SubmapBox != null)
			{
				m_owner.SubmapBox.SetMapForceHighlight(mapToHighlight, state);
			}
			if (state)
			{
				m_owner.PreviewDestination = mapToHighlight;
			}
			else if (m_owner.PreviewDestination == mapToHighlight)
			{
				m_owner.PreviewDestination = null;
			}
		}

		public void RefreshName()
		{
			if (Label)
			{
				// Name priority is the override, then the map's name, then the zone's.
				if (OverrideDisplayName.IsValidString)
				{
					Label.SetString(OverrideDisplayName, Game.GameData.Gender.Neuter);
				}
				else if (!DataObject.IsNullOrEmpty(MapData))
				{
					Label.SetString(MapData.WorldMapLocationComponent.DisplayNameStringTable, MapData.DisplayName, Game.GameData.Gender.Neuter);
				}
				else
				{
					Label.SetString(ZoneData.GetDatabaseString(), Game.GameData.Gender.Neuter);
				}
			}
		}
	}
}
