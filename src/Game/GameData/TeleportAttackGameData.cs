using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// An attack that moves the attacker or the target; beam teleports and master's call build on
	/// it.
	/// </summary>
	public class TeleportAttackGameData : AttackBaseGameData
	{
		public new const string DataTypeID = "7d3f5b1a-9c2e-4a6f-8b0d-2e4c6a8f0b24";
		public new const string BundleName = "attacks";

		private static TeleportAttackGameData s_empty;

		public TeleportAttackGameData()
		{
		}

		public new static TeleportAttackGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TeleportAttackGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public TeleportAttackComponent TeleportAttackComponent { get; private set; }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			TeleportAttackComponent = GetComponent(typeof(TeleportAttackComponent)) as TeleportAttackComponent;
			if (TeleportAttackComponent == null)
			{
				TeleportAttackComponent = Game.GameData.TeleportAttackComponent.Empty;
			}
		}
	}
}
