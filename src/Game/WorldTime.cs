using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The game clock. Game time runs at GameSecondsPerRealSecond while the game is not paused;
	/// fractions of a game second wait in UnappliedSeconds until a whole second is reached. Jumps
	/// (rest, travel, scripts) move the clock at once and are told to OnTimeJump listeners. The
	/// calendar (seconds a minute and so on) is read by GameDateTime through the Current* values.
	/// </summary>
	public class WorldTime : SingletonBehavior<WorldTime>, IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid("5b3f0d6e-2a8c-4b71-9d0e-6c1f7a2e4b93");
		public const int SaveVersion = 1;

		public int SecondsPerMinute = 60;
		public int MinutesPerHour = 60;
		public int HoursPerDay = 24;
		public int DaysPerMonth = 20;
		public int MonthsPerYear = 15;
		public int StartingYear = 2828;

		/// <summary>
		/// Game seconds that pass for each real second.
		/// </summary>
		public float GameSecondsPerRealSecond = 24f;

		/// <summary>
		/// The same rate, as the ratio that converts game seconds to real seconds.
		/// </summary>
		public float GameToRealTimeRatio
		{
			get { return GameSecondsPerRealSecond; }
		}

		/// <summary>
		/// Hours of the day (counted from 0) at which day starts and night starts.
		/// </summary>
		public int DayStartHour = 6;
		public int NightStartHour = 20;

		/// <summary>
		/// The hour of the first day at which a new adventure starts.
		/// </summary>
		public int AdventureStartHour = 9;

		public GameDateTime CurrentTime { get; private set; }
		public GameDateTime AdventureStart { get; private set; }
		public float UnappliedSeconds { get; private set; }

		/// <summary>
		/// Real seconds played in this adventure.
		/// </summary>
		public float RealWorldPlayTime { get; private set; }

		public event Action<GameTimeInterval, WorldTimeJumpType> OnTimeJump;

		public static int CurrentSecondsPerMinute { get { return Instance != null ? Instance.SecondsPerMinute : 60; } }
		public static int CurrentMinutesPerHour { get { return Instance != null ? Instance.MinutesPerHour : 60; } }
		public static int CurrentHoursPerDay { get { return Instance != null ? Instance.HoursPerDay : 24; } }
		public static int CurrentDaysPerMonth { get { return Instance != null ? Instance.DaysPerMonth : 20; } }
		public static int CurrentMonthsPerYear { get { return Instance != null ? Instance.MonthsPerYear : 15; } }
		public static int CurrentStartingYear { get { return Instance != null ? Instance.StartingYear : 2828; } }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			StartNewAdventure();
		}

		/// <summary>
		/// Sets the clock to the adventure's start and clears the play time.
		/// </summary>
		public void StartNewAdventure()
		{
			AdventureStart = new GameDateTime(AdventureStartHour * SecondsPerMinute * MinutesPerHour);
			CurrentTime = new GameDateTime(AdventureStart);
			UnappliedSeconds = 0f;
			RealWorldPlayTime = 0f;
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (GameState.Paused)
			{
				return;
			}
			RealWorldPlayTime += Time.unscaledDeltaTime;
			UnappliedSeconds += Time.deltaTime * GameSecondsPerRealSecond;
			if (UnappliedSeconds >= 1f)
			{
				int wholeSeconds = Mathf.FloorToInt(UnappliedSeconds);
				UnappliedSeconds -= wholeSeconds;
				CurrentTime.TotalSeconds += wholeSeconds;
			}
		}

		/// <summary>
		/// Moves the clock ahead at once and tells the listeners.
		/// </summary>
		public void JumpTime(GameTimeInterval interval, WorldTimeJumpType jumpType)
		{
			CurrentTime = CurrentTime + interval;
			if (OnTimeJump != null)
			{
				OnTimeJump(interval, jumpType);
			}
		}

		public bool IsCurrentlyDaytime()
		{
			int hour = CurrentTime.Hour;
			return hour >= DayStartHour && hour < NightStartHour;
		}

		public bool IsCurrentlyNighttime()
		{
			return !IsCurrentlyDaytime();
		}

		#region IPersistentData
		public Guid GetTypeID()
		{
			return TypeID;
		}

		public int GetSaveVersion()
		{
			return SaveVersion;
		}

		public void PreSave()
		{
		}

		public void PostLoad()
		{
		}

		public bool ShouldSave()
		{
			return true;
		}

		public void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteInt(writer, CurrentTime.TotalSeconds);
			PersistentUtils.WriteInt(writer, AdventureStart.TotalSeconds);
			PersistentUtils.WriteFloat(writer, RealWorldPlayTime);
		}

		public void Load(BinaryReader reader, int version)
		{
			CurrentTime = new GameDateTime(PersistentUtils.ReadInt(reader));
			AdventureStart = new GameDateTime(PersistentUtils.ReadInt(reader));
			RealWorldPlayTime = PersistentUtils.ReadFloat(reader);
			UnappliedSeconds = 0f;
		}

		public void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonInt(writer, "CurrentTime", CurrentTime.TotalSeconds);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "AdventureStart", AdventureStart.TotalSeconds);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "RealWorldPlayTime", RealWorldPlayTime);
		}

		public void LoadJson(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName == "CurrentTime")
					{
						CurrentTime = new GameDateTime(jsonReader.ReadAsInt32().Value);
					}
					else if (propertyName == "AdventureStart")
					{
						AdventureStart = new GameDateTime(jsonReader.ReadAsInt32().Value);
					}
					else if (propertyName == "RealWorldPlayTime")
					{
						RealWorldPlayTime = (float)jsonReader.ReadAsDouble().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					break;
				}
			}
			UnappliedSeconds = 0f;
		}
		#endregion
	}
}
