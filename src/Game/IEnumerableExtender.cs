/*
 * Extension helpers over sequences: counting checks that stop enumerating as soon as the answer is
 * known, a median of floats, and a lazy filter that drops null elements.
 */
namespace Game
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public static class IEnumerableExtender
    {
        /// <summary>
        /// Returns true once target elements have been read, so five elements with target 3 stop
        /// after the third; an empty sequence gives false even for a target of zero or less.
        /// </summary>
        public static bool AnyX<T>(this IEnumerable<T> enumerable, int target)
        {
            int count = 0;
            using (IEnumerator<T> enumerator = enumerable.GetEnumerator())
            {
                while (true)
                {
                    if (!enumerator.MoveNext())
                    {
                        break;
                    }
                    count++;
                    if (count >= target)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts only elements the predicate accepts; with target 2 over [1,4,6,8] and an even
        /// test, it returns true at 6 without reading 8.
        /// </summary>
        public static bool AnyX<T>(this IEnumerable<T> enumerable, Predicate<T> predicate, int target)
        {
            int count = 0;
            using (IEnumerator<T> enumerator = enumerable.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (predicate(enumerator.Current))
                    {
                        count++;
                        if (count >= target)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collections report their size directly and are not enumerated; other sequences are read
        /// only until the count passes targetCount.
        /// </summary>
        public static bool CountNoMoreThan<T>(this IEnumerable<T> enumerable, int targetCount)
        {
            ICollection<T> collection = enumerable as ICollection<T>;
            if (collection != null)
            {
                return (collection.Count <= targetCount);
            }
            int count = 0;
            using (IEnumerator<T> enumerator = enumerable.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    count++;
                    if (count > targetCount)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sorts a copy; an even count averages the two middle values, so [4,1,3,2] gives (2+3)/2 =
        /// 2.5, and an odd count returns the middle element.
        /// </summary>
        public static float Median(this IEnumerable<float> source)
        {
            float[] array = System.Linq.Enumerable.ToArray<float>(source);
            Array.Sort<float>(array);
            int length = array.Length;
            if (length == 0)
            {
                throw new InvalidOperationException("Collection is empty");
            }
            if ((length % 2) == 0)
            {
                float lowerMiddle = array[(length / 2) - 1];
                float upperMiddle = array[length / 2];
                return ((lowerMiddle + upperMiddle) / 2f);
            }
            return array[length / 2];
        }

        /// <summary>
        /// Deferred: the source is read only as the result is enumerated, and its enumerator is
        /// disposed when iteration ends or stops early.
        /// </summary>
        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> enumerable)
        {
            using (IEnumerator<T> enumerator = enumerable.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current != null)
                    {
                        yield return enumerator.Current;
                    }
                }
            }
        }
    }
}
