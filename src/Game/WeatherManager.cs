using UnityEngine;
using Onyx;

namespace Game
{
	public class WeatherManager : SingletonBehavior<WeatherManager>
	{
	}
}
