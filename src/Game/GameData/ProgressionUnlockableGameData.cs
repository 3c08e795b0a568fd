using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Base of everything a character can unlock as it progresses: abilities, talents and
	/// phrases.
	/// </summary>
	public class ProgressionUnlockableGameData : GameDataObject
	{
		public const string DataTypeID = "bf97c0f4-15e6-4e2d-bdd8-cf1e213f2d00";

		public ProgressionUnlockableComponent ProgressionUnlockableComponent { get; private set; }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ProgressionUnlockableComponent = GetComponent(typeof(ProgressionUnlockableComponent)) as ProgressionUnlockableComponent;
			if (ProgressionUnlockableComponent == null)
			{
				ProgressionUnlockableComponent = Game.GameData.ProgressionUnlockableComponent.Empty;
			}
		}
	}
}
