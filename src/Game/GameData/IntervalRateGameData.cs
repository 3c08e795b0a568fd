/*
 * Wraps one interval-rate component so status-effect code can read its Interval and
 * OnlyWhileMoving values. After AssignComponentLinks runs, those getters read either the linked
 * component or a shared empty placeholder, never null.
 */
using Onyx;
using Newtonsoft.Json;
using Game;

namespace Game.GameData
{
	/// <summary>
	/// Data object for IntervalRate in IntervalRates.json
	/// </summary>
	public class IntervalRateGameData : GameDataObject
	{
		public const string DataTypeID = "79f960e0-c5b7-4ede-a67d-c857f2f22512";
		public const string BundleName = "statuseffects";
		private static IntervalRateGameData s_empty;

		public IntervalRateGameData() : base() { }
		/// <summary>
		/// Gets an empty instance of IntervalRate
		/// </summary>
		public static IntervalRateGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new IntervalRateGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public IntervalRateComponent IntervalRateComponent
		{
			get;
			private set;
		}

		public float Interval
		{
			get
			{
				return IntervalRateComponent.Interval;
			}
		}

		public bool OnlyWhileMoving
		{
			get
			{
				return IntervalRateComponent.OnlyWhileMoving;
			}
		}


		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			// The lookup matches the exact component type. When none is attached, the shared empty
			// component is used, so the getters above can dereference it without a check.
			IntervalRateComponent = GetComponent(typeof(IntervalRateComponent)) as IntervalRateComponent;
			if (IntervalRateComponent == null)
			{
				IntervalRateComponent = GameData.IntervalRateComponent.Empty;
			}
		}
	}
}
