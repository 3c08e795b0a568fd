// Stand-in for the maker's common library (OEICommon): the game's random number source. Draws come
// from one generator; Seed pushes a seeded generator (so a seeded sequence repeats) and PopSeed
// returns to the one before.
using System;
using System.Collections.Generic;

public static class OEIRandom
{
	private static Random s_random = new Random();
	private static readonly Stack<Random> s_previous = new Stack<Random>();

	public static void Seed(int seed)
	{
		s_previous.Push(s_random);
		s_random = new Random(seed);
	}

	public static void PopSeed()
	{
		if (s_previous.Count > 0)
		{
			s_random = s_previous.Pop();
		}
	}

	/// <summary>A value in [0, 1).</summary>
	public static float FloatValue()
	{
		return (float)s_random.NextDouble();
	}

	/// <summary>True with the given probability (0 never, 1 always).</summary>
	public static bool Chance(float probability)
	{
		return FloatValue() < probability;
	}

	/// <summary>An integer in [min, max); min when the range is empty.</summary>
	public static int Range(int min, int max)
	{
		return max > min ? s_random.Next(min, max) : min;
	}

	/// <summary>A value in [min, max).</summary>
	public static float Range(float min, float max)
	{
		return min + (max - min) * FloatValue();
	}

	/// <summary>An integer in [min, max].</summary>
	public static int RangeInclusive(int min, int max)
	{
		return max > min ? s_random.Next(min, max + 1) : min;
	}

	/// <summary>A value in [min, max].</summary>
	public static float RangeInclusive(float min, float max)
	{
		return min + (max - min) * (float)(s_random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));
	}

	/// <summary>An index in [0, count).</summary>
	public static int Index(int count)
	{
		return Range(0, count);
	}

	public static int Index<T>(ICollection<T> collection)
	{
		return Index(collection.Count);
	}

	/// <summary>A random element, or the default value for an empty list.</summary>
	public static T Element<T>(IList<T> list)
	{
		if (list == null || list.Count == 0)
		{
			return default(T);
		}
		return list[Index(list.Count)];
	}

	/// <summary>
	/// An element picked with probability proportional to its weight; elements with no positive
	/// weight are never picked. The default value when nothing can be picked.
	/// </summary>
	public static T WeightedElement<T>(IList<T> list, Func<T, float> getWeight)
	{
		if (list == null)
		{
			return default(T);
		}
		float total = 0f;
		for (int i = 0; i < list.Count; ++i)
		{
			total += Math.Max(0f, getWeight(list[i]));
		}
		if (total <= 0f)
		{
			return default(T);
		}
		float pick = Range(0f, total);
		for (int i = 0; i < list.Count; ++i)
		{
			float weight = Math.Max(0f, getWeight(list[i]));
			if (weight > 0f && pick < weight)
			{
				return list[i];
			}
			pick -= weight;
		}
		for (int i = list.Count - 1; i >= 0; --i)
		{
			if (getWeight(list[i]) > 0f)
			{
				return list[i];
			}
		}
		return default(T);
	}
}
