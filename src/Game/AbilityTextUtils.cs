/*
 * Looks up ability text in the Abilities string table: GetName and GetDescription pass a
 * GenericAbilityGameData's DisplayName or Description id through GetText to StringTableManager.
 */
using Onyx;

using Game;
using Game.GameData;
using Newtonsoft.Json;

namespace Game
{
    public static class AbilityTextUtils
    {
        public static string GetText(int stringId)
        {
            return StringTableManager.GetText(StringTableType.Abilities, stringId);
        }

        public static string GetName(GenericAbilityGameData data)
        {
            return GetText(data.DisplayName);
        }
		  
		  public static string GetDescription(GenericAbilityGameData data)
		  {
			   return GetText(data.Description);
		  }
    }
}
