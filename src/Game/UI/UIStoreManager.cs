using System;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The store window of a vendor: opened on the vendor's store, it shows one of its pages
	/// (the goods page first). Prices on the pages are read against Store.
	/// </summary>
	public class UIStoreManager : UISingletonHudWindow<UIStoreManager>
	{
		public UIStoreStorePage StorePage;

		[Tooltip("The root object of each page, in UIStorePageType order.")]
		public GameObject[] PageRoots = new GameObject[0];

		public event Action<UIStorePageType> OnPageChanged;

		private UIStorePageType m_currentPage = UIStorePageType.Store;

		public Store Store { get; private set; }

		public Vendor Vendor
		{
			get { return (Store != null) ? Store.Vendor : null; }
		}

		/// <summary>
		/// Shows the store's goods page for the store.
		/// </summary>
		public bool OpenStore(Store store)
		{
			Store = store;
			if (!ShowWindow())
			{
				Store = null;
				return false;
			}
			ChangePage(UIStorePageType.Store);
			return true;
		}

		public void ChangePage(UIStorePageType page)
		{
			m_currentPage = page;
			for (int i = 0; i < PageRoots.Length; i++)
			{
				if (PageRoots[i] != null)
				{
					PageRoots[i].SetActive(i == (int)page);
				}
			}
			if (page == UIStorePageType.Store && StorePage != null)
			{
				StorePage.Reload();
			}
			if (OnPageChanged != null)
			{
				OnPageChanged(page);
			}
		}

		public override bool CanShow()
		{
			return Store != null && base.CanShow();
		}

		protected override bool Hide(bool forced)
		{
			Store = null;
			return base.Hide(forced);
		}
	}
}
