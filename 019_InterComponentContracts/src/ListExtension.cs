using System.Collections.Generic;

namespace InterComponentContracts
{
    public static class ListExtension
    {
        /// <summary>
        /// Проверяет, идентичны ли две упорядоченные последовательности
        /// <param name="a">Первая упорядоченная последовательность</param>
        /// <param name="b">Вторая упорядоченная последовательность</param>
        /// <typeparam name="T">Тип данных</typeparam>
        /// </summary>
        /// <returns>Возвращает <see langword="true"/>, если последовательности идентичны</returns>
        public static bool ListSequenceEqual<T>(this IReadOnlyList<T> a, IReadOnlyList<T> b)
        {
            // The same reference, including both null, counts as equal before any element check.
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;

            var n = a.Count;
            if (n != b.Count) return false;

            var cmp = EqualityComparer<T>.Default;
            for (int i = 0; i < n; i++)
            {
                // Elements are compared pairwise by position, so equal contents in another order
                // return false.
                if (!cmp.Equals(a[i], b[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// Вычисляет хэш-код для списка объектов с использованием комбинации методов <see cref="GetHashCode()"/> элементов.
        /// <param name="list">Список объектов</param>
        /// <typeparam name="T">Тип данных</typeparam>
        /// </summary>
        /// <returns>Возвращает целочисленный хэш-код, вычисленный на основе всех элементов списка</returns>
        public static int GetListHashCode<T>(this IReadOnlyList<T> list)
        {
            // Null and empty lists both hash to 0, matching how ListSequenceEqual treats them only
            // when both are null or both are empty.
            if (list is null || list.Count == 0) return 0;

            var cmp = EqualityComparer<T>.Default;
            var hash = 17;
            foreach (var elem in list)
            {
                unchecked 
                { 
                    // Order-sensitive combine: for hashes 1 then 2, the result is (17*23+1)*23+2 =
                    // 9018; overflow wraps silently.
                    hash = hash * 23 + (elem is null ? 0 : cmp.GetHashCode(elem));
                }
            }
            return hash;
        }
    }
}
