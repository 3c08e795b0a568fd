namespace Game.GameData
{
    // Encapsulates the settings for lightning vfx strengths
    public class LightningVFXSettingsStruct : Onyx.GameDataStructure
    {
        public LightningVFXSettingsStruct()
        {
        }

        /// <summary>
        /// No Parse override is shown here, so filling this array depends on the base
        /// GameDataStructure.
        /// </summary>
        public IndividualLightningVFXSettingsStruct[] StrengthSettings { get; set; }
    }
}
