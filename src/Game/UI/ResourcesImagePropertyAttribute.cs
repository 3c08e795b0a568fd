using System;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Marks a string field that holds the path of an image among the game's resources, so the
	/// editor offers an image picker for it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class ResourcesImagePropertyAttribute : PropertyAttribute
	{
	}
}
