/*
 * Lists the available downloadable packages in a grid, one item per package, and styles each item
 * by whether it is owned. The window subscribes to the static package-change event in Awake, fills
 * the grid once at once, and on every change passes the package list to the grid. The grid calls
 * Populate(0), then activates one clone per package and sets its title, description and owned
 * flag. OnDestroy removes the subscription.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System;

namespace Game.UI
{
	public class UIDLCDisplayGridItem : MonoBehaviour
	{
		public TextMeshPro DLCTitle;
		public TextMeshPro DLCDescription;
		public UISprite OwnedSprite;

		private UIFetchColor m_titleFetchColor;
		private UIFetchColor m_descriptionFetchColor;

		private void Awake()
		{
			// SetInfo calls SetColor on both components without a check, so both text objects need
			// a UIFetchColor.
			m_titleFetchColor = DLCTitle.GetComponent<UIFetchColor>();
			m_descriptionFetchColor = DLCDescription.GetComponent<UIFetchColor>();
		}

		public void SetInfo(string title, string description, bool owned)
		{
			DLCTitle.text = title;
			DLCDescription.text = description;
			if (owned)
			{
				OwnedSprite.gameObject.SetActive(true);

				m_titleFetchColor.SetColor(PresetColor.BrownNeutral);
				m_descriptionFetchColor.SetColor(PresetColor.White);
			}
			else
			{
				OwnedSprite.gameObject.SetActive(false);

				m_titleFetchColor.SetColor(PresetColor.BrownInactive);
				m_descriptionFetchColor.SetColor(PresetColor.BrownInactive);
			}

		}
	}

	public class UIDLCDisplayItemGrid : UIPopulator
	{
		private List<ProductConfiguration.AvailablePackage> m_availableDLCs = new List<ProductConfiguration.AvailablePackage>();
		
		public void SetDLCs(List<ProductConfiguration.AvailablePackage> availableDLCs)
		{
			m_availableDLCs = availableDLCs;
			Refresh();
		}

		private void Refresh()
		{
			Populate(0);

			for (int i = 0; i < m_availableDLCs.Count; i+=1)
			{
				var clone = ActivateClone<UIDLCDisplayGridItem>();
				// Owned when any bit of the package's value is also set in ActivePackage; e.g.
				// 0b0110 & 0b0010 is 0b0010, non-zero, so the item shows as owned.
				clone.SetInfo(m_availableDLCs[i].GetTitle(), m_availableDLCs[i].GetDestription(), ((ProductConfiguration.ActivePackage & m_availableDLCs[i].GetPackage()) != 0));
			}
		}
	}

	public class UIDLCDisplayWindow : MonoBehaviour
	{
		public UIDLCDisplayItemGrid DLCItemGrid;
		public UIStretch BackgroundStretch;
		private bool m_layoutChanged;

		private void Awake()
		{
			ProductConfiguration.OnAvailablePackagesChanged.Subscribe(OnAvailablePackagesChanged);
			// Direct call so the grid is filled at start, not only after the first change event.
			OnAvailablePackagesChanged();
		}

		private void OnDestroy()
		{
			// Without this, the static event would keep calling into a destroyed window.
			ProductConfiguration.OnAvailablePackagesChanged.Unsubscribe(OnAvailablePackagesChanged);
		}

		private void OnAvailablePackagesChanged()
		{
			DLCItemGrid.SetDLCs(ProductConfiguration.AvailablePackages);
			// Force a layout update.
			gameObject.SetActive(false);
			gameObject.SetActive(true);
		}
	}
}
