namespace Game.AI
{
	/// <summary>
	/// Consuming an item, such as drinking a potion: a cast of the item's ability, which the
	/// consume potion state uses on the target and then finishes the action.
	/// </summary>
	public class ConsumeItemAction : CastAction
	{
		/// <summary>
		/// True once the item's ability was used: it is active, or the action finished with it.
		/// </summary>
		public bool IsAbilityTriggered
		{
			get { return Ability != null && ( Ability.IsActive || IsActionFinished ); }
		}
	}
}
