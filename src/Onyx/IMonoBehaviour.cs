using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// The MonoBehaviour members, for code that holds a behaviour through one of its interfaces.
	/// </summary>
	public interface IMonoBehaviour
	{
		bool enabled { get; set; }

		string name { get; set; }

		GameObject gameObject { get; }

		Transform transform { get; }
	}
}
