/*
 * Factories that each return a new StatBreakdown preset with a GUI string-table entry. The armor
 * and penetration ones also carry an icon key, and the damage roll one replaces its base value
 * label with another GUI text.
 */
using Game.GameData;
using Game.UI;
using Onyx;

namespace Game {
   public static class StatBreakdownUtility {

      public static StatBreakdown AllocateArmorBreakdown() {
         return new StatBreakdown(StringTableType.Gui, 1006, "CS_AR");
      }

      public static StatBreakdown AllocatePenetrationBreakdown() {
         return new StatBreakdown(StringTableType.Gui, 2585, "CS_Penetration");
      }

      /// <summary>
      /// Damage range breakdown.
      /// </summary>
      public static StatBreakdown AllocateDamageRollBreakdown() {
         StatBreakdown b = new StatBreakdown(StringTableType.Gui, 428);
         b.OverrideBaseValueString = GuiStringTable.GetText(426);
         return b;
      }
   }

}
