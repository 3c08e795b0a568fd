using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A group of modal abilities of which only one may be on at a time.
	/// </summary>
	public class ModalGroupGameData : GameDataObject
	{
		public const string DataTypeID = "3c1f6d2a-8e44-4b0f-a1d7-5e9b2c7f4a02";

		private static ModalGroupGameData s_empty;

		public static ModalGroupGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ModalGroupGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ModalGroupComponent ModalGroupComponent { get; private set; }

		public bool MustBeActive { get { return ModalGroupComponent.MustBeActive; } }
		public int DisplayName { get { return ModalGroupComponent.DisplayName; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ModalGroupComponent = GetComponent(typeof(ModalGroupComponent)) as ModalGroupComponent;
			if (ModalGroupComponent == null)
			{
				ModalGroupComponent = Game.GameData.ModalGroupComponent.Empty;
			}
		}
	}
}
