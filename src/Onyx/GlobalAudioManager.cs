using UnityEngine;
using Onyx;

namespace Onyx
{
	public class GlobalAudioManager : SingletonBehavior<GlobalAudioManager>
	{
	}
}
