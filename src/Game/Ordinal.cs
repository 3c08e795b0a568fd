namespace Game
{
	/// <summary>
	/// Ordinal numbers for display: 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th, 21st ...
	/// </summary>
	public static class Ordinal
	{
		public static string Get(int number)
		{
			int lastTwo = System.Math.Abs(number) % 100;
			string suffix;
			if (lastTwo >= 11 && lastTwo <= 13)
			{
				suffix = "th";
			}
			else
			{
				switch (lastTwo % 10)
				{
					case 1: suffix = "st"; break;
					case 2: suffix = "nd"; break;
					case 3: suffix = "rd"; break;
					default: suffix = "th"; break;
				}
			}
			return number.ToString() + suffix;
		}
	}
}
