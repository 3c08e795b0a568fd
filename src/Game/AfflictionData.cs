/*
 * Scene singleton holding survival camp effects and a travel-fatigue sound cooldown that ticks
 * down each frame while positive.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	public class AfflictionData : MonoBehaviour
	{
		[UnityEngine.HideInInspector]
		public float TravelFatigueSoundTimer = 0f;
		public CampEffectList SurvivalCampEffects;

		// Static Instance
		public static AfflictionData Instance { get; private set; }


		// methods
		private void Awake()
		{
			Instance = this;
		}

		private void Update()
		{
			if (TravelFatigueSoundTimer > 0)
			{
				TravelFatigueSoundTimer -= TimeController.UnscaledDeltaTime;
			}
		}

		private void OnDestroy()
		{
			// Clears the static only if no newer instance has taken it over.
			if (Instance == this)
				Instance = null;
			ComponentUtils.NullOutObjectReferences(this);
		}
	}
}
