namespace Game.GameData
{
	/// <summary>
	/// Which kinds of target a TargetType lets an attack or ability affect: the caster itself, anyone
	/// else, hostiles, allies, or the friendly side (allies and the caster).
	/// </summary>
	public static class TargetTypeUtils
	{
		public static bool ValidTargetSelf(TargetType targetType)
		{
			return targetType == TargetType.Self || targetType == TargetType.All;
		}

		public static bool ValidTargetAny(TargetType targetType)
		{
			return targetType == TargetType.All || targetType == TargetType.NotSelf || targetType == TargetType.AllyNotSelfOrHostile;
		}

		public static bool ValidTargetHostile(TargetType targetType)
		{
			return ValidTargetAny(targetType) || targetType == TargetType.All_Hostiles;
		}

		public static bool ValidTargetAlly(TargetType targetType)
		{
			return ValidTargetAny(targetType) || targetType == TargetType.AllyNotSelf;
		}

		/// <summary>
		/// The name of the kind of target, for ability descriptions.
		/// </summary>
		public static string GetValidTargetString(TargetType targetType)
		{
			return GuiStringTable.GetPlayerStatString(targetType);
		}

		public static bool ValidTargetFriendly(TargetType targetType)
		{
			return ValidTargetAlly(targetType) || ValidTargetSelf(targetType);
		}
	}
}
