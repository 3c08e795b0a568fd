/*
 * Declares named integer constants, grouped into small classes by subject, so other code can refer
 * to each value by name rather than by a bare number.
 */
using System;

namespace StringDefines {
	
	public class Interactables {
		/// <summary>
		/// Being const, each value is copied into any assembly that uses it when that assembly is
		/// compiled, so changing a number here requires rebuilding those callers.
		/// </summary>
		public const Int32 A_TRAP = 48;
	}
	
	public class Maps {
		public const Int32 UNIDENTIFIED_LOCATION = 157;
	}
	
	public class Cyclopedia {
		public const Int32 CONCENTRATION = 159;
		
		public const Int32 CONCENTRATION_DESC = 160;
		
		public const Int32 INTERRUPT = 173;
		
		public const Int32 INTERRUPT_DESC = 174;
	}
	
	public class Customai {
		public const Int32 BEHAVIOR_PRIORITY_RANDOM_DESCRIPTION = 187;
		
		public const Int32 BEHAVIOR_PRIORITY_LIST_ORDER_DESCRIPTION = 188;
		
		public const Int32 BEHAVIOR_PRIORITY_HIGHEST_POWER_LEVEL_DESCRIPTION = 189;
		
		public const Int32 BEHAVIOR_PRIORITY_ROUND_ROBIN_DESCRIPTION = 190;
	}
	
	public class Newgamebonuses {
		public const Int32 BLESSING_DESCRIPTION = 38;
		
		public const Int32 ACHIEVEMENT_BLESSING_DISABLES = 39;
		
		public const Int32 TOTAL_ACHIEVEMENTS_DISABLES = 40;
	}
	
	public class Shipduel {
		public const Int32 EFFECT_CHANCE = 4;
	}
	
}
