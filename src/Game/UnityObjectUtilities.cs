namespace Game
{
	/// <summary>
	/// Null checks for references held through an interface or generic type: a destroyed engine
	/// object is not a C# null, so the engine object's own comparison is used when the value is one.
	/// </summary>
	public static class UnityObjectUtilities
	{
		public static bool IsNullGeneric<T>(T obj)
		{
			if (obj == null)
			{
				return true;
			}
			UnityEngine.Object unityObject = obj as UnityEngine.Object;
			return !ReferenceEquals(unityObject, null) && unityObject == null;
		}

		public static bool IsNotNullGeneric<T>(this T obj)
		{
			return !IsNullGeneric(obj);
		}

		/// <summary>
		/// False for a missing or destroyed engine object.
		/// </summary>
		public static bool IsNotNull(this UnityEngine.Object obj)
		{
			return obj != null;
		}

		/// <summary>
		/// True for an object made while the game runs (the engine gives those negative instance
		/// IDs), false for one loaded from a scene or asset.
		/// </summary>
		public static bool IsNewThisSession(UnityEngine.Object obj)
		{
			return obj.GetInstanceID() < 0;
		}
	}
}
