using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Base of everything a character can unlock as it progresses: abilities, talents and
	/// phrases.
	/// </summary>
	public class ProgressionUnlockableGameData : GameDataObject
	{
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
