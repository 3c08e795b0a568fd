/*
 * Reads an affliction's display name ID, icon path, affliction type ID and thin-UI flag from JSON,
 * then resolves the type ID to an object through the data provider. Parse must come before
 * UpdateReferences, since UpdateReferences reads AfflictionTypeID. The name text is looked up in
 * the status-effects string table, optionally by gender. The icon path is turned into a sprite key
 * in the ability icon atlas. A shared Empty instance stands in where a record has no such part.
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
    /// Parsed part of a Affliction record: the values its record and references read.
    /// </summary>
    public class AfflictionComponent : GameDataComponent, IDisplayName
    {
        /// <summary>
        /// Created on first use and filled with InitEmptyComponent's defaults; every later caller
        /// gets the same instance.
        /// </summary>
        private static AfflictionComponent s_empty;
        public static AfflictionComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AfflictionComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AfflictionComponent()
        {
        }

        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.StatusEffects; } }
        /// <summary>
        /// The lookup uses the stored ID as it is, including the -1 default kept when the data
        /// gives no name.
        /// </summary>
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        /// <summary>
        /// Returns the same text as GetDisplayName(gender).
        /// </summary>
        public string GetName(Gender gender) { return GetDisplayName(gender); }
        public string Icon { get; private set; }

        /// <summary>
        /// The icon's bare file name is the sprite key in the ability icon atlas.
        /// </summary>
        public SpriteKey GetSpriteIcon()
        {
            // For an Icon of "icons/poison.png" the key is "poison", because the folder and the
            // extension are dropped.
            return new SpriteKey(SingletonBehavior<Game.UI.UIAtlasManager>.Instance.AbilityIcons, System.IO.Path.GetFileNameWithoutExtension(Icon));
        }
        public AfflictionTypeGameData AfflictionType { get; private set; }
        public Guid AfflictionTypeID { get; private set; }
        public bool IsThinUI { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // A missing or wrongly typed target gives the shared empty affliction type, so callers
            // need no null check.
            AfflictionType = gameDataManager.GetGameDataObject(AfflictionTypeID) as AfflictionTypeGameData;
            if (AfflictionType == null)
            {
                AfflictionType = Game.GameData.AfflictionTypeGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            // The type defaults to the shared empty object. Icon, AfflictionTypeID and IsThinUI
            // keep whatever they already held.
            DisplayName = -1;
            AfflictionType = Game.GameData.AfflictionTypeGameData.Empty;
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
                    if (propertyName.Equals("DisplayName"))
                    {
                        // ReadAsInt32().Value throws when the JSON value is null, since the
                        // nullable then has no value.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Icon"))
                    {
                        Icon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("AfflictionTypeID"))
                    {
                        AfflictionTypeID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("IsThinUI"))
                    {
                        // The flag is read as a string and parsed. bool.Parse accepts "true" or
                        // "false" in any case and throws on anything else.
                        IsThinUI = bool.Parse(jsonReader.ReadAsString());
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
