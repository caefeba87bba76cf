/*
 * Sequence extension helpers: one runs an action on each element in order, and the other averages
 * floats in a single pass.
 */
using System;
using System.Collections.Generic;

namespace TORVATRA.Unity.Utils
{
	internal static class Extensions
	{
		public static void ForEach<TSource>(this IEnumerable<TSource> enumerable, Action<TSource> action)
		{
			if (enumerable == null)
				throw new ArgumentNullException(nameof(enumerable));

			foreach (var value in enumerable)
				action(value);
		}

		public static float FloatAverage(this IEnumerable<float> enumerable)
		{
			if (enumerable == null)
				throw new ArgumentNullException(nameof(enumerable));

			float average      = 0f;
			int   valuesAmount = 0;

			// Sum and count build up together, so the sequence is enumerated only once; for
			// example, {1, 2, 3} gives 6 over 3.
			foreach (var value in enumerable)
			{
				average += value;
				valuesAmount++;
			}

			// An empty sequence gives 0f / 0, which is float division and returns NaN instead of
			// throwing.
			return average / valuesAmount;
		}
	}
}
