/*
 * Describes the weapon attack an ability makes, built in two steps. Parse reads enums by name,
 * bonus numbers, single GUIDs and GUID lists. UpdateReferences must follow to turn those GUIDs
 * into AttackVariation, RecoveryTime and the keyword and status-effect lists, and to pass the
 * provider on to each visual effect. InitEmptyComponent gives the shared Empty instance non-null
 * references and empty collections, the same shape UpdateReferences leaves behind.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The weapon attack an ability makes and the bonuses and effects it adds to it.
	/// </summary>
	public class WeaponAttackAbilityComponent : GameDataComponent
	{
		private static WeaponAttackAbilityComponent s_empty;

		public static WeaponAttackAbilityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponAttackAbilityComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public AbilityWeaponType Type { get; private set; }
		public AttackRangeCategory Range { get; private set; }
		public AttackVariationGameData AttackVariation { get; private set; }
		public Guid AttackVariationID { get; private set; }
		public RecoveryTimeGameData RecoveryTime { get; private set; }
		public Guid RecoveryTimeID { get; private set; }
		public float BonusDamageMultiplier { get; private set; }
		public float BonusAccuracy { get; private set; }
		public float BonusPenetration { get; private set; }
		public float BonusPushDistance { get; private set; }
		public DefenseType DefendedBy { get; private set; }
		public DefenseType AfflictionsDefendedBy { get; private set; }
		public HitType InterruptsOn { get; private set; }
		public HitReactType InterruptType { get; private set; }
		public List<KeywordGameData> AttackKeywords { get; private set; }
		public List<Guid> AttackKeywordsIDs { get; private set; }
		public List<StatusEffectGameData> AttackStatusEffects { get; private set; }
		public List<Guid> AttackStatusEffectsIDs { get; private set; }
		public AttackBaseVisualEffect[] AttackVisualEffects { get; private set; }

		/// <summary>
		/// Each call builds new lists that replace any from an earlier call, so calling it again
		/// after the IDs change rebuilds them.
		/// </summary>
		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// An unresolved ID falls back to Empty, so AttackVariation and RecoveryTime are never
			// null after this method.
			AttackVariation = gameDataManager.GetGameDataObject(AttackVariationID) as AttackVariationGameData;
			if (AttackVariation == null)
			{
				AttackVariation = AttackVariationGameData.Empty;
			}

			RecoveryTime = gameDataManager.GetGameDataObject(RecoveryTimeID) as RecoveryTimeGameData;
			if (RecoveryTime == null)
			{
				RecoveryTime = RecoveryTimeGameData.Empty;
			}

			// Example: for IDs [A, B, C] where B is not a KeywordGameData, the list becomes [A,
			// C], so positions in AttackKeywords need not match those in AttackKeywordsIDs.
			AttackKeywords = new List<KeywordGameData>();
			// A null ID list leaves AttackKeywords empty; AttackStatusEffects below works the same
			// way.
			if (AttackKeywordsIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < AttackKeywordsIDs.Count; i++)
				{
					KeywordGameData data = gameDataManager.GetGameDataObject(AttackKeywordsIDs[i]) as KeywordGameData;
					if (data != null)
					{
						AttackKeywords.Add(data);
					}
				}
			}

			AttackStatusEffects = new List<StatusEffectGameData>();
			if (AttackStatusEffectsIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < AttackStatusEffectsIDs.Count; i++)
				{
					StatusEffectGameData data = gameDataManager.GetGameDataObject(AttackStatusEffectsIDs[i]) as StatusEffectGameData;
					if (data != null)
					{
						AttackStatusEffects.Add(data);
					}
				}
			}

			// A null array is replaced by an empty one, so the loop below and later readers can
			// rely on a non-null array.
			if (AttackVisualEffects == null)
			{
				AttackVisualEffects = new AttackBaseVisualEffect[0];
			}
			for (int i = 0; i < AttackVisualEffects.Length; i++)
			{
				// Each visual effect resolves its own references with the same provider.
				AttackVisualEffects[i].UpdateReferences(gameDataManager);
			}
		}

		/// <summary>
		/// The ID lists and resolved collections start empty and the references start at Empty, so
		/// readers of the shared instance find nothing null.
		/// </summary>
		protected override void InitEmptyComponent()
		{
			AttackVariation = AttackVariationGameData.Empty;
			RecoveryTime = RecoveryTimeGameData.Empty;
			AttackKeywords = new List<KeywordGameData>();
			AttackKeywordsIDs = new List<Guid>();
			AttackStatusEffects = new List<StatusEffectGameData>();
			AttackStatusEffectsIDs = new List<Guid>();
			AttackVisualEffects = new AttackBaseVisualEffect[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Type"))
					{
						// Enum.Parse matches names case-sensitively and throws ArgumentException
						// on an unknown name; every enum read below behaves the same.
						Type = (AbilityWeaponType)Enum.Parse(typeof(AbilityWeaponType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Range"))
					{
						Range = (AttackRangeCategory)Enum.Parse(typeof(AttackRangeCategory), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("AttackVariationID"))
					{
						// new Guid throws FormatException on a malformed string.
						AttackVariationID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("RecoveryTimeID"))
					{
						RecoveryTimeID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("BonusDamageMultiplier"))
					{
						// Each bonus is read as a decimal and narrowed to float; a JSON null makes
						// .Value throw InvalidOperationException.
						BonusDamageMultiplier = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("BonusAccuracy"))
					{
						BonusAccuracy = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("BonusPenetration"))
					{
						BonusPenetration = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("BonusPushDistance"))
					{
						BonusPushDistance = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("DefendedBy"))
					{
						DefendedBy = (DefenseType)Enum.Parse(typeof(DefenseType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("AfflictionsDefendedBy"))
					{
						AfflictionsDefendedBy = (DefenseType)Enum.Parse(typeof(DefenseType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("InterruptsOn"))
					{
						InterruptsOn = (HitType)Enum.Parse(typeof(HitType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("InterruptType"))
					{
						InterruptType = (HitReactType)Enum.Parse(typeof(HitReactType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("AttackKeywordsIDs"))
					{
						// Only the IDs are stored here; AttackKeywords keeps its previous contents
						// until UpdateReferences runs.
						AttackKeywordsIDs = GameDataObject.ParseGuidArray(jsonReader);
					}
					else if (propertyName.Equals("AttackStatusEffectsIDs"))
					{
						AttackStatusEffectsIDs = GameDataObject.ParseGuidArray(jsonReader);
					}
					else if (propertyName.Equals("AttackVisualEffects"))
					{
						// Each element's references stay unresolved until UpdateReferences passes
						// the provider to it.
						AttackVisualEffects = GameDataObject.ParseArray<AttackBaseVisualEffect>(jsonReader);
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}
