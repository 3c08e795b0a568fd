/*
 * Wraps a ShipDuelEventComponent as a game data object in the ships bundle and exposes the
 * component's values through read-only forwarding properties. AssignComponentLinks must run before
 * any of those properties are read, because until then the component reference is null. Afterwards
 * it holds either the parsed component or the shared empty one. The class also joins effect texts
 * for display and supplies a name and an atlas icon for IDisplayName and IIcon.
 */
using System.Collections.Generic;
using System.IO;
using Game.UI;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
    public class ShipDuelEventGameData : Onyx.GameDataObject, IDisplayName, IIcon
    {
        public const string DataTypeID = "63240aac-523a-488e-8934-6d4988de9b9a";
        public const string BundleName = "ships";

        public ShipDuelEventGameData() { }

        private static ShipDuelEventGameData s_empty;
        /// <summary>
        /// Created through InitEmptyGameDataObject on first access and shared afterwards.
        /// </summary>
        public static ShipDuelEventGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ShipDuelEventGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        public ShipDuelEventComponent ShipDuelEventComponent
        {
            get;
            private set;
        }

        public int DisplayName { get { return ShipDuelEventComponent.DisplayName; } }
        public string GetDisplayName() { return ShipDuelEventComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return ShipDuelEventComponent.GetDisplayName(gender); }

        public int ApplicationNotification { get { return ShipDuelEventComponent.ApplicationNotification; } }
        public string GetApplicationNotification() { return ShipDuelEventComponent.GetApplicationNotification(); }
        public string GetApplicationNotification(Gender gender) { return ShipDuelEventComponent.GetApplicationNotification(gender); }

        public ShipLocation Location { get { return ShipDuelEventComponent.Location; } }
        /// <summary>
        /// Holds resolved events only after the component's UpdateReferences has run.
        /// </summary>
        public List<ShipDuelEventGameData> Supersedes { get { return ShipDuelEventComponent.Supersedes; } }
        public string Icon { get {  return ShipDuelEventComponent.Icon; } }
        public int CrewCapacity { get { return ShipDuelEventComponent.CrewCapacity; } }

        public int TurnsToResolve { get { return ShipDuelEventComponent.TurnsToResolve; } }
        public ShipDuelEventEffect[] Effects { get { return ShipDuelEventComponent.Effects; } }
        public ShipDuelEventEffect[] OnResolveEffects { get { return ShipDuelEventComponent.OnResolveEffects; } }
        public string AudioEventStart { get { return ShipDuelEventComponent.AudioEventStart; } }
        public string AudioEventResolved { get { return ShipDuelEventComponent.AudioEventResolved; } }
        public string AudioEventApplied { get { return ShipDuelEventComponent.AudioEventApplied; } }
        public string AudioEventProgress { get { return ShipDuelEventComponent.AudioEventProgress; } }
        public string AudioEventLoop { get { return ShipDuelEventComponent.AudioEventLoop; } }
        public float AudioEventLoopFadeOut { get { return ShipDuelEventComponent.AudioEventLoopFadeOut; } }

        /// <summary>
        /// Falls back to ShipDuelEventComponent.Empty when the object has no such component, so the
        /// forwarding getters never dereference null. With that fallback the string IDs read -1 and
        /// the effect arrays are null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
            ShipDuelEventComponent = GetComponent(typeof(ShipDuelEventComponent)) as ShipDuelEventComponent;
            if (ShipDuelEventComponent == null)
            {
                ShipDuelEventComponent = Game.GameData.ShipDuelEventComponent.Empty;
            }
        }

        /// <summary>
        /// Joins each effect's GetString with newlines in array order. Effects must not be null,
        /// since a foreach over a null array throws.
        /// </summary>
        public string GetPerRoundEffectsString()
        {
            string str = string.Empty;
            foreach (var effect in this.Effects)
            {
                str = TextUtils.Join("\n", str, effect.GetString());
            }
            return str;
        }

        /// <summary>
        /// Works the same way as the per-round text but over OnResolveEffects, with the same
        /// non-null requirement.
        /// </summary>
        public string GetOnResolveEffectsString()
        {
            string str = string.Empty;
            foreach (var effect in this.OnResolveEffects)
            {
                str = TextUtils.Join("\n", str, effect.GetString());
            }
            return str;
        }

        /// <summary>
        /// Looks only at the per-round Effects, never at OnResolveEffects, and returns at the first
        /// match.
        /// </summary>
        public bool HasEffectOfType(ShipDuelEventType eventType)
        {
            foreach (var effect in Effects)
            {
                if (effect.EventType == eventType)
                {
                    return true;
                }
            }
            return false;
        }

        // IDisplayName
        public string GetName(Gender gender)
        {
            return this.GetDisplayName(gender);
        }

        public SpriteKey GetSpriteIcon()
        {
            // Path.GetFileNameWithoutExtension strips any folder and extension from Icon, so
            // Icons/leak.png becomes the key leak in the ShipTinted atlas.
            return new SpriteKey(SingletonBehavior<UIAtlasManager>.Instance.ShipTinted, System.IO.Path.GetFileNameWithoutExtension(this.Icon));
        }
    }
}
