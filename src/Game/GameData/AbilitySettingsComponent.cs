/*
 * Holds global ability tuning values loaded from game data, along with two small nested record
 * types that are parsed the same way. Each type reads itself from a Newtonsoft JsonTextReader that
 * is positioned inside its object, dispatching on property names; nested arrays and objects are
 * handed to the shared GameDataObject and GameDataStructure parsers. After parsing,
 * UpdateReferences must run so that each opposed KeywordPair turns its stored GUIDs into keyword
 * objects. A lazily created Empty instance acts as a placeholder whose OpposedKeywords is a
 * zero-length array rather than null.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using Onyx;
using Game.GameData;

namespace Game.GameData
{
    /// <summary>
    /// This component provides various values used in calculating ability values/display etc
    /// </summary>
    public class AbilitySettingsComponent : GameDataComponent
    {
        /// <summary>
        /// Backing field for Empty, built on first access and returned on every later access, so
        /// all callers share one placeholder object.
        /// </summary>
        static AbilitySettingsComponent s_empty;
        public AbilitySettingsComponent() { }
        public static AbilitySettingsComponent Empty
        {
            get
            {
                // The first read of Empty creates the instance and runs InitEmptyComponent on it,
                // so even the placeholder has a non-null OpposedKeywords array.
                if (s_empty == null)
                {
                    s_empty = new AbilitySettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public float BasePhraseRecitation { get; private set; }

        public float BasePhraseLinger { get; private set; }
        public float ChantRadius { get; private set; }

        public int AbilityBaseAccuracyPerAbilityLevel { get; private set; }
        public float AbilityBasePenetrationPerAbilityLevel { get; private set; }
        public float EmpoweredWeaponAccuracyBonus { get; private set; }
        public float EmpoweredWeaponPenetrationBonus { get; private set; }
        /// <summary>
        /// Stays null unless the JSON contains a NotReadyData array; neither InitEmptyComponent nor
        /// UpdateReferences fills it.
        /// </summary>
        public WhyNotReadyData[] NotReadyData { get; set; }

        /// <summary>
        /// In many cases paassive stats can come from different class types. This ratio is how a resource for one class scales the value if used for another class.
        ///  (For example, a certain amount of Chi might provide more physical damage than Arcane).
        /// </summary>
        public ClassResourceConversionRate[] ClassResourceConversionRates { get; set; }

        //Cached for fast accession
        public GenericAbilityLevelScaling DefaultMultiProjectileScaling { get; set; }
        public GenericAbilityLevelScaling DefaultBounceScaling { get; set; }
        public GenericAbilityLevelScaling DefaultEffectScaling { get; set; }
        public GenericAbilityLevelScaling DefaultWeaponAttackScaling { get; set; }
        public GenericAbilityLevelScaling DefaultFallbackScaling { get; set; }

        public KeywordPair[] OpposedKeywords { get; set; }
        
        public string FizzleEffect { get; private set; }
        public EffectAttachType FizzleAttachPoint { get; private set; }

        /// <summary>
        /// Must run after Parse, because each KeywordPair resolves its keywords from the IDs that
        /// Parse stored.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Data without an OpposedKeywords property leaves the array null; replacing it with an
            // empty array keeps the loop below and any later reader from dereferencing null.
            if (OpposedKeywords == null)
                OpposedKeywords = new KeywordPair[0];

            //Because this is a structure array we have to force this in this manner
            for (int i = 0; i < OpposedKeywords.Length; ++i)
            {
                // Each pair looks up both of its keyword IDs and falls back to
                // KeywordGameData.Empty when a lookup fails, so no entry is left with a null
                // keyword.
                OpposedKeywords[i].UpdateReferences(gameDataManager);
            }
        }

        /// <summary>
        /// Sets only OpposedKeywords; the conversion rates, NotReadyData and the five default
        /// scaling objects stay null on the Empty instance.
        /// </summary>
        protected override void InitEmptyComponent()
        {          
            OpposedKeywords = new KeywordPair[0];
        }

        /// <summary>
        /// Reads tokens until this object's EndObject and then returns. Unrecognised properties are
        /// skipped together with their values.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            // Every branch must consume the whole value of its property, including nested arrays
            // or objects; otherwise a nested EndObject would end this loop early. If the reader
            // runs out of tokens first, the loop ends without error and the fields not yet read
            // keep their earlier values.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    // Names are matched with case-sensitive string.Equals, so a differently cased
                    // key is discarded like an unknown one. A repeated key overwrites the value
                    // read earlier.
                    string prop = jsonReader.Value as string;

                    // ReadAsDecimal and ReadAsInt32 return null for a JSON null, and .Value then
                    // throws. Decimals are narrowed to float, so 0.1 becomes the nearest float.
                    // FizzleAttachPoint uses case-sensitive Enum.Parse, which throws on an unknown
                    // name.
                    if (prop.Equals("BasePhraseRecitation"))
                        BasePhraseRecitation = (float)jsonReader.ReadAsDecimal().Value;
                    else if (prop.Equals("BasePhraseLinger"))
                        BasePhraseLinger = (float)jsonReader.ReadAsDecimal().Value;
                    else if (prop.Equals("ChantRadius"))
                        ChantRadius = (float)jsonReader.ReadAsDecimal().Value;
                    else if (prop.Equals("AbilityBaseAccuracyPerAbilityLevel"))
                        AbilityBaseAccuracyPerAbilityLevel = jsonReader.ReadAsInt32().Value;
                    else if (prop.Equals("AbilityBasePenetrationPerAbilityLevel"))
                        AbilityBasePenetrationPerAbilityLevel = (float)jsonReader.ReadAsDecimal().Value;
                    else if(prop.Equals("EmpoweredWeaponAccuracyBonus"))
                        EmpoweredWeaponAccuracyBonus = (float)jsonReader.ReadAsDecimal().Value;
                    else if (prop.Equals("EmpoweredWeaponPenetrationBonus"))
                        EmpoweredWeaponPenetrationBonus = (float)jsonReader.ReadAsDecimal().Value;                      
                    else if (prop.Equals("NotReadyData"))
                        NotReadyData = GameDataObject.ParseArray<WhyNotReadyData>(jsonReader);
                    else if (prop.Equals("ClassResourceConversionRates"))
                        ClassResourceConversionRates = GameDataObject.ParseArray<ClassResourceConversionRate>(jsonReader);
                    else if (prop.Equals("DefaultMultiProjectileScaling"))
                    {
                        // A new scaling object is created each time this key appears, so a
                        // repeated key replaces the earlier block instead of merging into it. The
                        // same holds for the four branches below.
                        DefaultMultiProjectileScaling = new GenericAbilityLevelScaling();
                        GameDataStructure.Parse(jsonReader, DefaultMultiProjectileScaling);
                    }
                    else if (prop.Equals("DefaultBounceScaling"))
                    {
                        DefaultBounceScaling = new GenericAbilityLevelScaling();
                        GameDataStructure.Parse(jsonReader, DefaultBounceScaling);
                    }
                    else if (prop.Equals("DefaultEffectScaling"))
                    {
                        DefaultEffectScaling = new GenericAbilityLevelScaling();
                        GameDataStructure.Parse(jsonReader, DefaultEffectScaling);
                    }
                    else if (prop.Equals("DefaultWeaponAttackScaling"))
                    {
                        DefaultWeaponAttackScaling = new GenericAbilityLevelScaling();
                        GameDataStructure.Parse(jsonReader, DefaultWeaponAttackScaling);
                    }
                    else if (prop.Equals("DefaultFallbackScaling"))
                    {
                        DefaultFallbackScaling = new GenericAbilityLevelScaling();
                        GameDataStructure.Parse(jsonReader, DefaultFallbackScaling);
                    }
                    else if (prop.Equals("OpposedKeywords"))
                        OpposedKeywords = GameDataObject.ParseArray<KeywordPair>(jsonReader);
                    else if (prop.Equals("FizzleEffect"))
                        FizzleEffect = jsonReader.ReadAsString();
                    else if (prop.Equals("FizzleAttachPoint"))
                        FizzleAttachPoint = (EffectAttachType)System.Enum.Parse(typeof(EffectAttachType), jsonReader.ReadAsString());
                    else
                        JsonUtilities.DiscardNextBlock(jsonReader);
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Reached at this object's own closing brace, because nested objects are
                    // consumed inside their branches.
                    return;
                }
            }
        }
    }

    /// <summary>
    /// This is all the info from a particular "not ready" state
    /// </summary>
    public class WhyNotReadyData: GameDataStructure
    {
        public WhyNotReadyData() { }
        public NotReadyValue Value { get; private set; }

        /// <summary>
        /// An integer ID into the Gui string table, resolved by the two GetTooltipExplanation
        /// overloads below.
        /// </summary>
        public int TooltipExplanation { get; private set; }
        /// <summary>
        /// Always reports the Gui table, which is the table both lookups below hard-code.
        /// </summary>
        public StringTableType TooltipExplanationStringTable { get { return StringTableType.Gui; } }

        public string GetTooltipExplanation()
        {
            return StringTableManager.GetText(StringTableType.Gui, TooltipExplanation);
        }

        /// <summary>
        /// The same lookup, passing gender so the string table can choose a gendered form of the
        /// text.
        /// </summary>
        public string GetTooltipExplanation(Gender gender)
        {
            return StringTableManager.GetText(StringTableType.Gui, TooltipExplanation, gender);
        }

        /// <summary>
        /// Uses -1 rather than the default 0, so an empty record does not point at string ID 0.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            TooltipExplanation = -1;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string prop = jsonReader.Value as string;

                    // Enum.Parse is case-sensitive and throws ArgumentException for a name that is
                    // not in NotReadyValue, so a misspelled value stops parsing.
                    if (prop.Equals("Value"))
                        Value = (NotReadyValue)System.Enum.Parse(typeof(NotReadyValue), jsonReader.ReadAsString());
                    else if (prop.Equals("TooltipExplanation"))
                        TooltipExplanation = jsonReader.ReadAsInt32().Value;
                    else
                        JsonUtilities.DiscardNextBlock(jsonReader);
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returning on EndObject leaves the reader on this record's closing brace, so
                    // the ParseArray caller can continue with the next element.
                    return;
                }
            }
        }
    }

    public class ClassResourceConversionRate : GameDataStructure
    {
        public ClassResourceConversionRate() { }

        public CharacterClass ClassType { get; private set; }
        /// <summary>
        /// Keeps its default of 0 when the JSON omits Ratio.
        /// </summary>
        public float Ratio { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string prop = jsonReader.Value as string;

                    // Case-sensitive parse; a class name missing from CharacterClass throws
                    // ArgumentException.
                    if (prop.Equals("ClassType"))
                        ClassType = (CharacterClass)System.Enum.Parse(typeof(CharacterClass), jsonReader.ReadAsString());
                    else if (prop.Equals("Ratio"))
                        Ratio = (float)jsonReader.ReadAsDecimal().Value;
                    else
                        JsonUtilities.DiscardNextBlock(jsonReader);
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Stops at this record's own closing brace, since the only values read here
                    // are scalars.
                    return;
                }
            }
        }
    }
    
}
