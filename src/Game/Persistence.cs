using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Marks an object whose state the save system keeps. It tells apart objects placed in the
	/// scene (native) from copies made during play, and remembers the native objects that were
	/// destroyed, so that reloading the scene does not bring them back.
	/// </summary>
	public class Persistence : OnyxBehavior
	{
		/// <summary>
		/// The IDs of native scene objects destroyed during play.
		/// </summary>
		public static readonly HashSet<Guid> DestroyedNativeObjects = new HashSet<Guid>();

		/// <summary>
		/// True for an object placed in the scene; false for a copy made during play.
		/// </summary>
		public bool IsNativeSceneObject = true;

		[NonSerialized]
		private bool m_markedForDestroy;

		/// <summary>
		/// Called just before the object is destroyed. A native object is remembered as destroyed.
		/// </summary>
		public void MarkForDestroy()
		{
			m_markedForDestroy = true;
			if (IsNativeSceneObject)
			{
				Guid id = InstanceID.GetObjectID(gameObject);
				if (id != Guid.Empty)
				{
					DestroyedNativeObjects.Add(id);
				}
			}
		}
	}
}
