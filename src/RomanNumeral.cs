/*
 * Converts an integer to a Roman numeral by walking its decimal digits from the most significant
 * place down. Units, tens and hundreds are each mapped through Digit, and every higher place is
 * written as repeated "M". For example, 1994 gives M, CM, XC and IV, which is "MCMXCIV".
 */
using System.Text;

public static class RomanNumeral
{
	public static string Convert(int number)
	{
		if (number == 0)
		{
			return string.Empty;
		}
		StringBuilder stringBuilder = new StringBuilder();
		string text = number.ToString();
		for (int i = 0; i < text.Length; i++)
		{
			int place = text.Length - i;
			if (place == 1)
			{
				stringBuilder.Append(Digit(text[i], "I", "V", "X"));
				continue;
			}
			if (place == 2)
			{
				stringBuilder.Append(Digit(text[i], "X", "L", "C"));
				continue;
			}
			if (place == 3)
			{
				stringBuilder.Append(Digit(text[i], "C", "D", "M"));
				continue;
			}
			// Each digit at place 4 or above is worth its value times a power of ten in thousands.
			// For 12345, the 1 gives 10 Ms and the 2 gives 2 Ms, so 12 Ms precede "CCCXLV".
			int thousands = text[i] - 48;
			for (int k = 4; k < place; k++)
			{
				thousands *= 10;
			}
			for (int j = 0; j < thousands; j++)
			{
				stringBuilder.Append("M");
			}
		}
		return stringBuilder.ToString();
	}

	private static string Digit(char digit, string one, string five, string ten)
	{
		return digit switch
		{
			'0' => string.Empty, 
			'1' => one, 
			'2' => one + one, 
			'3' => one + one + one, 
			'4' => one + five, 
			'5' => five, 
			'6' => five + one, 
			'7' => five + one + one, 
			'8' => five + one + one + one, 
			'9' => one + ten, 
			_ => string.Empty, 
		};
	}
}
