using System;

namespace Norvator.Common.Utils
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Copies the elements from start up to, but not including, end: Slice(1, a.Length) drops
        /// the first element. End before start throws.
        /// </summary>
        public static T[] Slice<T>(this T[] source, int start, int end)
        {
            T[] result = new T[end - start];
            Array.Copy(source, start, result, 0, result.Length);
            return result;
        }
    }
}
