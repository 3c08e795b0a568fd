/*
 * Holds the data for one kind of ship duel event: string-table IDs, a location, an icon, crew
 * capacity, turns to resolve, two effect arrays and audio event names. Parse reads these from
 * JSON, but the events it supersedes arrive only as GUIDs in SupersedesIDs. UpdateReferences then
 * resolves those GUIDs into the Supersedes list, so it needs a provider that knows the referenced
 * objects and must run after Parse. ShipDuelEventGameData exposes every value through forwarding
 * properties and uses the shared Empty instance when it has no such component.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    public class ShipDuelEventComponent : Onyx.GameDataComponent
    {
        public ShipDuelEventComponent() { }

        private static ShipDuelEventComponent s_empty;
        /// <summary>
        /// Created on first access and shared by every later caller. InitEmptyComponent gives it an
        /// empty Supersedes list and -1 string IDs, while its other members keep their defaults, so
        /// Effects and OnResolveEffects stay null.
        /// </summary>
        public static ShipDuelEventComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ShipDuelEventComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// An ID into the ShipDuel string table that the Get methods resolve through
        /// StringTableManager; the overload passes the gender to the lookup.
        /// </summary>
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.ShipDuel; } }
        public string GetDisplayName() { return StringTableManager.GetText(StringTableType.ShipDuel, this.DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(StringTableType.ShipDuel, this.DisplayName, gender); }

        public int ApplicationNotification { get; private set; }
        public StringTableType ApplicationNotificationStringTable { get { return StringTableType.ShipDuel; } }
        public string GetApplicationNotification() { return StringTableManager.GetText(StringTableType.ShipDuel, this.ApplicationNotification); }
        public string GetApplicationNotification(Gender gender) { return StringTableManager.GetText(StringTableType.ShipDuel, this.ApplicationNotification, gender); }

        public ShipLocation Location { get; private set; }
        /// <summary>
        /// Filled only by UpdateReferences or InitEmptyComponent; after Parse alone it is still
        /// null.
        /// </summary>
        public List<ShipDuelEventGameData> Supersedes { get; private set; }
        public List<Guid> SupersedesIDs { get; private set; }
        public string Icon { get; private set; }
        public int CrewCapacity { get; private set; }

        public int TurnsToResolve { get; private set; }
        /// <summary>
        /// Unlike the other data these have public setters, and they stay null when the JSON lacks
        /// them.
        /// </summary>
        public ShipDuelEventEffect[] Effects { get; set; }
        public ShipDuelEventEffect[] OnResolveEffects { get; set; }

        public string AudioEventStart { get; private set; }
        public string AudioEventResolved { get; private set; }
        public string AudioEventApplied { get; private set; }
        public string AudioEventProgress { get; private set; }
        public string AudioEventLoop { get; private set; }
        public float AudioEventLoopFadeOut { get; private set; }

        /// <summary>
        /// Rebuilds Supersedes from scratch on each call, so calling it twice does not duplicate
        /// entries. Each ID yields exactly one entry, so indices line up with SupersedesIDs.
        /// Guid.Empty, an unknown ID, or an object that is not a ShipDuelEventGameData all become
        /// ShipDuelEventGameData.Empty. For IDs [A, Guid.Empty, unknown] the result is [event A,
        /// Empty, Empty]; a null SupersedesIDs leaves an empty list.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            this.Supersedes = new List<ShipDuelEventGameData>();
            if (this.SupersedesIDs != null)
            {
                for (int i = 0; i < this.SupersedesIDs.Count; i++)
                {
                    if (this.SupersedesIDs[i] != Guid.Empty)
                    {
                        ShipDuelEventGameData gameData = gameDataManager.GetGameDataObject(this.SupersedesIDs[i]) as ShipDuelEventGameData;
                        if (gameData != null)
                        {
                            this.Supersedes.Add(gameData);
                        } else
                        {
                            this.Supersedes.Add(ShipDuelEventGameData.Empty);
                        }
                    } else
                    {
                        this.Supersedes.Add(ShipDuelEventGameData.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the string IDs to -1 instead of the default 0 and gives Supersedes a list, so the
        /// Empty instance's list can be read without a null check.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            this.Supersedes = new List<ShipDuelEventGameData>();

            this.DisplayName = -1;
            this.ApplicationNotification = -1;
        }

        /// <summary>
        /// Reads tokens until the EndObject closing this component. Each known property reads its
        /// value straight after the name, and any other name goes to
        /// JsonUtilities.DiscardNextBlock.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propName = jsonReader.Value as string;
                    if (propName.Equals("DisplayName"))
                    {
                        // ReadAsInt32 returns a nullable, so taking .Value throws
                        // InvalidOperationException when the JSON value is null.
                        this.DisplayName = jsonReader.ReadAsInt32().Value;
                    } else if (propName.Equals("ApplicationNotification"))
                    {
                        this.ApplicationNotification = jsonReader.ReadAsInt32().Value;
                    } else if (propName.Equals("Location"))
                    {
                        // Enum.Parse matches the exact member name and throws on a name
                        // ShipLocation lacks.
                        this.Location = (ShipLocation)Enum.Parse(typeof(ShipLocation), jsonReader.ReadAsString());
                    } else if (propName.Equals("SupersedesIDs"))
                    {
                        this.SupersedesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    } else if (propName.Equals("Icon"))
                    {
                        this.Icon = jsonReader.ReadAsString();
                    } else if (propName.Equals("CrewCapacity"))
                    {
                        this.CrewCapacity = jsonReader.ReadAsInt32().Value;
                    } else if (propName.Equals("TurnsToResolve"))
                    {
                        this.TurnsToResolve = jsonReader.ReadAsInt32().Value;
                    } else if (propName.Equals("Effects"))
                    {
                        this.Effects = GameDataObject.ParseArray<ShipDuelEventEffect>(jsonReader);
                    } else if (propName.Equals("OnResolveEffects"))
                    {
                        this.OnResolveEffects = GameDataObject.ParseArray<ShipDuelEventEffect>(jsonReader);
                    } else if (propName.Equals("AudioEventStart"))
                    {
                        this.AudioEventStart = jsonReader.ReadAsString();
                    } else if (propName.Equals("AudioEventResolved"))
                    {
                        this.AudioEventResolved = jsonReader.ReadAsString();
                    } else if (propName.Equals("AudioEventApplied"))
                    {
                        this.AudioEventApplied = jsonReader.ReadAsString();
                    } else if (propName.Equals("AudioEventProgress"))
                    {
                        this.AudioEventProgress = jsonReader.ReadAsString();
                    } else if (propName.Equals("AudioEventLoop"))
                    {
                        this.AudioEventLoop = jsonReader.ReadAsString();
                    } else if (propName.Equals("AudioEventLoopFadeOut"))
                    {
                        // Read as a decimal and narrowed to float, so highly precise values can
                        // lose digits.
                        this.AudioEventLoopFadeOut = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                } else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    break;
                }
            }
        }
    }
}
