using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A ship captain met at sea: ship, trait, faction, personalities, duel AI weights and encounter distances.
	/// </summary>
	public class ShipCaptainGameData : GameDataObject
	{
		public const string DataTypeID = "8bad429f-54c8-4661-9283-6dcafb9ccf16";
		public const string BundleName = "ships";

		private static ShipCaptainGameData s_empty;

		public static ShipCaptainGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCaptainGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ShipCaptainComponent ShipCaptainComponent { get; private set; }


		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ShipCaptainComponent = GetComponent(typeof(ShipCaptainComponent)) as ShipCaptainComponent;
			if (ShipCaptainComponent == null)
			{
				ShipCaptainComponent = Game.GameData.ShipCaptainComponent.Empty;
			}
		}
	}
}
