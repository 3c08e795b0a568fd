/*
 * Holds a character's starting equipment, first as GUIDs read from JSON and then as resolved game
 * data objects. Parse clears the prop lists and weapon set array to empty. It then fills HeadID,
 * ChestID, PropsIDs and WeaponSets from matching property names and skips any other property's
 * value. UpdateReferences runs after Parse: it looks each ID up in the provider, keeps only props
 * that resolve to a PropInfoGameData, and passes the same provider to every weapon set. The armor
 * queries read only the chest piece's ArmorComponent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// The starting equipment of a character: head and chest pieces, weapon sets and the props it carries.
    /// </summary>
    public class EquipmentSetComponent : GameDataComponent
    {
        /// <summary>
        /// One shared instance is built on first use and handed to every caller; all of them see
        /// the same lists, so nothing should add to them.
        /// </summary>
        private static EquipmentSetComponent s_empty;
        public static EquipmentSetComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new EquipmentSetComponent();
                    // InitEmptyComponent gives the shared instance non-null empty lists and an
                    // empty weapon set array, so code can loop over them without null checks.
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public EquipmentSetComponent()
        {
        }

        /// <summary>
        /// Set only by UpdateReferences; it is null when HeadID does not resolve to an
        /// EquippableGameData, because the lookup uses an as-cast with no Empty fallback.
        /// </summary>
        public EquippableGameData Head { get; private set; }
        public Guid HeadID { get; private set; }
        public EquippableGameData Chest { get; private set; }
        public Guid ChestID { get; private set; }
        /// <summary>
        /// Holds only the IDs that resolved, so its indices need not line up with PropsIDs: three
        /// IDs with the second unresolved give two props, the first and third.
        /// </summary>
        public List<PropInfoGameData> Props { get; private set; }
        public List<Guid> PropsIDs { get; private set; }
        public WeaponSetStructure[] WeaponSets { get; private set; }

        /// <summary>
        /// The armor rating against a damage type that the chest piece gives its wearer; 0
        /// without chest armor.
        /// </summary>
        public float CalculateArmorRating(DamageType damageType, GameObject wearer = null, StatBreakdown breakdown = null)
        {
            ArmorComponent armor = GetChestArmor();
            // Without chest armor the rating is 0f whatever the damage type, wearer or breakdown;
            // the breakdown is then left untouched.
            return armor != null ? armor.GetArmorRating(damageType, wearer, breakdown) : 0f;
        }

        public bool IsImmuneToDamageType(DamageType damageType)
        {
            ArmorComponent armor = GetChestArmor();
            // Without chest armor this is false, so an unarmored set grants no immunity.
            return armor != null && armor.IsImmune(damageType);
        }

        private ArmorComponent GetChestArmor()
        {
            // A chest that is null or that DataObject.IsNullOrEmpty reports as empty yields null,
            // which makes both armor queries fall back to their no-armor result.
            return DataObject.IsNullOrEmpty(Chest) ? null : Chest.GetComponent<ArmorComponent>();
        }

        /// <summary>
        /// One weapon set: the weapons in the primary and secondary hand.
        /// </summary>
        public class WeaponSetStructure : GameDataStructure
        {
            public WeaponSetStructure()
            {
            }

            public EquippableGameData PrimaryWeapon { get; private set; }
            public Guid PrimaryWeaponID { get; private set; }
            public EquippableGameData SecondaryWeapon { get; private set; }
            public Guid SecondaryWeaponID { get; private set; }

            public override void UpdateReferences(IGameDataProvider gameDataManager)
            {
                // An ID that is missing, or that names an object of another type, leaves the
                // weapon null through the as-cast; unlike EquippableComponent, no Empty is used
                // here.
                PrimaryWeapon = gameDataManager.GetGameDataObject(PrimaryWeaponID) as EquippableGameData;
                SecondaryWeapon = gameDataManager.GetGameDataObject(SecondaryWeaponID) as EquippableGameData;
            }

            public override void Parse(JsonTextReader jsonReader)
            {
                while (jsonReader.Read())
                {
                    if (jsonReader.TokenType == JsonToken.PropertyName)
                    {
                        string propertyName = jsonReader.Value as string;
                        if (propertyName.Equals("PrimaryWeaponID"))
                        {
                            // new Guid throws when the string is not a valid GUID, and also when
                            // the JSON value is null, so a malformed ID stops the whole parse.
                            PrimaryWeaponID = new Guid(jsonReader.ReadAsString());
                        }
                        else if (propertyName.Equals("SecondaryWeaponID"))
                        {
                            SecondaryWeaponID = new Guid(jsonReader.ReadAsString());
                        }
                        else
                        {
                            // Unknown property names are skipped by discarding their value block,
                            // so extra fields in the data do not break parsing.
                            JsonUtilities.DiscardNextBlock(jsonReader);
                        }
                    }
                    else if (jsonReader.TokenType == JsonToken.EndObject)
                    {
                        // The first EndObject token read here ends this weapon set, and control
                        // returns to the array parser.
                        return;
                    }
                }
            }
        }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            Head = gameDataManager.GetGameDataObject(HeadID) as EquippableGameData;
            Chest = gameDataManager.GetGameDataObject(ChestID) as EquippableGameData;
            // A new list is built on every call, so calling UpdateReferences twice does not
            // duplicate props; the capacity is the ID count as an upper bound.
            Props = new List<PropInfoGameData>(PropsIDs.Count);
            for (int i = 0; i < PropsIDs.Count; ++i)
            {
                PropInfoGameData gameDataObject = gameDataManager.GetGameDataObject(PropsIDs[i]) as PropInfoGameData;
                if (gameDataObject != null)
                {
                    Props.Add(gameDataObject);
                }
            }
            // WeaponSets must be non-null here; Parse and InitEmptyComponent both guarantee this,
            // but an object that was never parsed would throw.
            for (int i = 0; i < WeaponSets.Length; ++i)
            {
                WeaponSets[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            PropsIDs = new List<Guid>();
            Props = new List<PropInfoGameData>();
            // An empty array rather than null keeps the loop in UpdateReferences safe on the
            // shared empty instance.
            WeaponSets = new WeaponSetStructure[0];
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("HeadID"))
                    {
                        HeadID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ChestID"))
                    {
                        ChestID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PropsIDs"))
                    {
                        // This replaces the empty list set by InitEmptyComponent; a record without
                        // PropsIDs keeps that empty list.
                        PropsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("WeaponSets"))
                    {
                        WeaponSets = GameDataObject.ParseArray<WeaponSetStructure>(jsonReader);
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
