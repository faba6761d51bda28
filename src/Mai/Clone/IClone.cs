using System.Collections.Generic;

namespace Mai.Clone
{
    /// <summary>
    /// An object that can copy itself.
    /// </summary>
    public interface IClone<T>
    {
        T Clone();
    }

    public static class CloneExtensions
    {
        /// <summary>
        /// A new array holding a clone of each element; null slots stay null.
        /// </summary>
        public static T[] DeepClone<T>(this T[] source) where T : IClone<T>
        {
            if (source == null)
            {
                return null;
            }

            var result = new T[source.Length];
            for (int i = 0; i < source.Length; i++)
            {
                result[i] = source[i] == null ? default : source[i].Clone();
            }
            return result;
        }

        /// <summary>
        /// A new list holding a clone of each element; null entries stay null.
        /// </summary>
        public static List<T> DeepClone<T>(this List<T> source) where T : IClone<T>
        {
            if (source == null)
            {
                return null;
            }

            var result = new List<T>(source.Count);
            foreach (var item in source)
            {
                result.Add(item == null ? default : item.Clone());
            }
            return result;
        }
    }
}
