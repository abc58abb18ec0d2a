/*
 * Splits a string into numbered parts for key-value external storage and joins the parts back.
 * ConvertToExternal prefixes the data with its length and a space, then cuts the result into
 * 32000-character pieces keyed "<fileName>.part<n>" starting at 1. ConvertToInternal drops that
 * prefix from part 1 and appends parts 2 up to Count in order. FindChunkedValueFromExternalData
 * picks a key's parts out of a larger dictionary and joins them, and GenerateKeyList derives the
 * expected keys from the length prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.Front.Api.TordeNo.Common;

namespace InterComponentServices
{
    public static class ExternalDataConverter
    {
        private const int ChunkSize = 32000;

        /// <summary>
        /// Метод для конвертации данных во внутренюю (единую строку)
        /// </summary>
        internal static string? ConvertToInternal(Dictionary<string, string>? chunkedData, string fileName)
        {
            if (chunkedData == null || chunkedData.Count == 0)
                return null;

            var partOneData = BuildKey(fileName, 1);
            // Part 1 and every number from 2 to Count must be present, or the indexer throws
            // KeyNotFoundException. With parts 1, 2 and 4, Count is 3 and the lookup of part3
            // throws.
            var internalStrData = chunkedData[partOneData];
            // The prefix is digits, so the first space ends it. With no space, IndexOf gives -1
            // and Substring(0) keeps the whole text.
            var spaceSeparatorIndex = internalStrData.IndexOf(" ", StringComparison.Ordinal);
            var stringBuilder = new StringBuilder(internalStrData.Substring(spaceSeparatorIndex + 1));

            for (var i = 2; i <= chunkedData.Count; i++)
            {
                var key = BuildKey(fileName, i);
                stringBuilder.Append(chunkedData[key]);
            }

            return stringBuilder.ToString();
        }

        internal static string BuildKey(string fileName, int partNumber)
        {
            return fileName + ".part"+partNumber;
        }

        /// <summary>
        /// Метод для конвертации данных для отправки на кассу
        /// </summary>
        internal static Dictionary<string, string> ConvertToExternal(string data, string fileName)
        {
            var result = new Dictionary<string, string>();
            // "hello" becomes "5 hello", stored as a single part "f.part1". Data of 32000
            // characters becomes 32006 characters, split into part1 of 32000 and part2 of 6.
            var internalStrData = data.Length + " " + data;
            for (var i = 0; i < internalStrData.Length; i += ChunkSize)
            {
                var key = BuildKey(fileName, i / ChunkSize + 1);
                // The last piece takes whatever remains.
                var chunk = internalStrData.Length > i + ChunkSize ? internalStrData.Substring(i, ChunkSize) : internalStrData.Substring(i);
                result.Add(key, chunk);
            }

            return result;
        }

        internal static List<string> GenerateKeyList(string partOneData, string fileName)
        {
            var spaceSeparatorIndex = partOneData.IndexOf(" ", StringComparison.Ordinal);
            if (!int.TryParse(partOneData.Substring(0, spaceSeparatorIndex), out var totalDataLength))
            {
                // A text with no space makes Substring(0, -1) throw ArgumentOutOfRangeException
                // before TryParse runs.
                throw new ArgumentException("TODO");
            }

            var result = new List<string>();
            
            // Integer division plus one: a length of 70000 gives 2 + 1 = 3 keys, and 64000 also
            // gives 3.
            var partCount = totalDataLength / ChunkSize + 1;
            for (var i = 1; i <= partCount; i++)
            {
                result.Add(BuildKey(fileName, i));
            }

            return result;
        }

        /// <summary>
        /// Метод получения данных, разбитыю на несколько частей
        /// </summary>
        /// <returns>Сшитое значение</returns>
        public static string? FindChunkedValueFromExternalData(IReadOnlyDictionary<string, string> externalData, string key)
        {
            if (externalData == null) throw new ArgumentNullException(nameof(externalData));
            if (string.IsNullOrWhiteSpace(key)) throw new ArgumentException(CriticalMessages.ValueCannotBeNullOrWhitespace, nameof(key));

            // Only keys of the form "<key>.part<number>" are taken as parts.
            var relevantKeysInExternalData = externalData.Keys.Where(ax => ax.StartsWith(key + ".part", StringComparison.Ordinal)
                && ax.Length > key.Length + 5 && ax.Skip(key.Length + 5).All(char.IsDigit)).ToArray();
            // No matching key yields null. For key "menu", "menu.part12" matches, while
            // "menu.part" and "menu.part2a" do not.
            if (!relevantKeysInExternalData.Any()) return null;

            var foundDictionary = new Dictionary<string, string>();
            foreach (var relevantKey in relevantKeysInExternalData)
            {
                if (externalData.TryGetValue(relevantKey, out var value))
                    foundDictionary.Add(relevantKey, value);
            }

            // ConvertToInternal counts the found parts, so the numbering must run from 1 without
            // gaps or the join throws.
            return foundDictionary.Any() ? ConvertToInternal(foundDictionary, key) : null;
        }
    }
}
