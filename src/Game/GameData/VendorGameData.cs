using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A vendor's record: how it shows in the store window.
	/// </summary>
	public class VendorGameData : GameDataObject
	{
		private static VendorGameData s_empty;

		public static VendorGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new VendorGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public VendorComponent VendorComponent { get; private set; }

		public string PortraitPath { get { return VendorComponent.PortraitPath; } }
		public string StoreIconPath { get { return VendorComponent.StoreIconPath; } }
		public int LockedDescription { get { return VendorComponent.LockedDescription; } }
		public string GetLockedDescription() { return VendorComponent.GetLockedDescription(); }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			VendorComponent = GetComponent(typeof(VendorComponent)) as VendorComponent;
			if (VendorComponent == null)
			{
				VendorComponent = Game.GameData.VendorComponent.Empty;
			}
		}
	}
}
