/*
 * Holds one crafting recipe: its name ID, crafting location, category, visibility and creation
 * conditions, cost, the item kinds or specific items it may modify, its ingredients and products,
 * and the item mods it adds or removes. Parse reads plain values, GUID lists and nested structures
 * from JSON. UpdateReferences runs afterwards: it resolves the category, the specific items and
 * the item mods through the data provider, and it asks each ingredient and product to resolve its
 * own item.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
	/// <summary>
	/// What a recipe costs, needs and makes, where it can be made, and what items it can modify.
	/// </summary>
	public class RecipeComponent : GameDataComponent
	{
		private static RecipeComponent s_empty;

		/// <summary>
		/// Shared and built on first read. InitEmptyComponent does not set the two conditions, so
		/// on Empty they keep the default null.
		/// </summary>
		public static RecipeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RecipeComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public CraftingLocation CraftingLocation { get; private set; }
		public RecipeCategory Category { get; private set; }
		public Guid CategoryID { get; private set; }
		public ConditionalExpression VisibilityConditions { get; private set; }
		public ConditionalExpression CreationConditions { get; private set; }
		public int Cost { get; private set; }
		public bool CanModifyWeapons { get; private set; }
		public bool CanModifyArmor { get; private set; }
		public bool CanModifyShields { get; private set; }
		public List<EquippableGameData> CanModifySpecificItems { get; private set; }
		public List<Guid> CanModifySpecificItemsIDs { get; private set; }
		public RecipeIngredient[] Ingredients { get; private set; }
		public RecipeProduct[] Output { get; private set; }
		public List<ItemModGameData> ItemModsToAdd { get; private set; }
		public List<Guid> ItemModsToAddIDs { get; private set; }
		public List<ItemModGameData> ItemModsToRemove { get; private set; }
		public List<Guid> ItemModsToRemoveIDs { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// An unknown category ID gives RecipeCategory.Empty, so Category is non-null after
			// this call and its pass-through properties can be read.
			Category = gameDataManager.GetGameDataObject(CategoryID) as RecipeCategory;
			if (Category == null)
			{
				Category = RecipeCategory.Empty;
			}

			// Rebuilt on every call, so a second call does not duplicate entries. The ID list
			// stays null when the JSON has no CanModifySpecificItemsIDs, because only
			// InitEmptyComponent gives it a list; in that case the result is an empty list.
			CanModifySpecificItems = new List<EquippableGameData>();
			if (CanModifySpecificItemsIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < CanModifySpecificItemsIDs.Count; i++)
				{
					EquippableGameData data = gameDataManager.GetGameDataObject(CanModifySpecificItemsIDs[i]) as EquippableGameData;
					if (data != null)
					{
						CanModifySpecificItems.Add(data);
					}
				}
			}

			// Arrays missing from the JSON are replaced with empty ones, so callers can loop
			// without null checks. Each element then resolves its own item and falls back to
			// ItemGameData.Empty.
			if (Ingredients == null)
			{
				Ingredients = new RecipeIngredient[0];
			}
			for (int i = 0; i < Ingredients.Length; i++)
			{
				Ingredients[i].UpdateReferences(gameDataManager);
			}

			if (Output == null)
			{
				Output = new RecipeProduct[0];
			}
			for (int i = 0; i < Output.Length; i++)
			{
				Output[i].UpdateReferences(gameDataManager);
			}

			// Follows the same rules as the specific items. For example, IDs [a, b] where b is not
			// an ItemModGameData give ItemModsToAdd = [a].
			ItemModsToAdd = new List<ItemModGameData>();
			if (ItemModsToAddIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < ItemModsToAddIDs.Count; i++)
				{
					ItemModGameData data = gameDataManager.GetGameDataObject(ItemModsToAddIDs[i]) as ItemModGameData;
					if (data != null)
					{
						ItemModsToAdd.Add(data);
					}
				}
			}

			// The removal list is built the same way. Nothing here checks it against the add list.
			ItemModsToRemove = new List<ItemModGameData>();
			if (ItemModsToRemoveIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < ItemModsToRemoveIDs.Count; i++)
				{
					ItemModGameData data = gameDataManager.GetGameDataObject(ItemModsToRemoveIDs[i]) as ItemModGameData;
					if (data != null)
					{
						ItemModsToRemove.Add(data);
					}
				}
			}
		}

		protected override void InitEmptyComponent()
		{
			DisplayName = -1;
			Category = RecipeCategory.Empty;
			CanModifySpecificItems = new List<EquippableGameData>();
			CanModifySpecificItemsIDs = new List<Guid>();
			Ingredients = new RecipeIngredient[0];
			Output = new RecipeProduct[0];
			ItemModsToAdd = new List<ItemModGameData>();
			ItemModsToAddIDs = new List<Guid>();
			ItemModsToRemove = new List<ItemModGameData>();
			ItemModsToRemoveIDs = new List<Guid>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			// Reads until the EndObject that closes this component; names it does not know have
			// their values skipped.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("CraftingLocation"))
					{
						CraftingLocation = (CraftingLocation)Enum.Parse(typeof(CraftingLocation), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("CategoryID"))
					{
						// new Guid throws FormatException for a string that is not in GUID form.
						CategoryID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("VisibilityConditions"))
					{
						// The shared GameDataObject helper parses the expression. If the property
						// is absent, the value stays as it was, which is null on a new instance.
						VisibilityConditions = GameDataObject.ParseConditional(jsonReader);
					}
					else if (propertyName.Equals("CreationConditions"))
					{
						CreationConditions = GameDataObject.ParseConditional(jsonReader);
					}
					else if (propertyName.Equals("Cost"))
					{
						Cost = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("CanModifyWeapons"))
					{
						CanModifyWeapons = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("CanModifyArmor"))
					{
						CanModifyArmor = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("CanModifyShields"))
					{
						CanModifyShields = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("CanModifySpecificItemsIDs"))
					{
						CanModifySpecificItemsIDs = GameDataObject.ParseGuidArray(jsonReader);
					}
					else if (propertyName.Equals("Ingredients"))
					{
						// Each element is parsed as its own structure; its item reference stays
						// unresolved until UpdateReferences runs.
						Ingredients = GameDataObject.ParseArray<RecipeIngredient>(jsonReader);
					}
					else if (propertyName.Equals("Output"))
					{
						Output = GameDataObject.ParseArray<RecipeProduct>(jsonReader);
					}
					else if (propertyName.Equals("ItemModsToAddIDs"))
					{
						ItemModsToAddIDs = GameDataObject.ParseGuidArray(jsonReader);
					}
					else if (propertyName.Equals("ItemModsToRemoveIDs"))
					{
						ItemModsToRemoveIDs = GameDataObject.ParseGuidArray(jsonReader);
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
