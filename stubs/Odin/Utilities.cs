// Stand-in for Odin's utilities (Sirenix.Utilities, not served by NuGet here): the extension methods the game's
// scripts call. List<T>.ForEach is an instance method and wins over these for lists.
using System;
using System.Collections.Generic;

namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
        // Runs the action on each item, then hands the sequence back.
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source) action(item);
            return source;
        }

        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            int i = 0;
            foreach (T item in source) action(item, i++);
            return source;
        }
    }
}
