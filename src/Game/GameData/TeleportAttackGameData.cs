using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// An attack that moves the attacker or the target; beam teleports and master's call build on
	/// it.
	/// </summary>
	public class TeleportAttackGameData : AttackBaseGameData
	{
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
