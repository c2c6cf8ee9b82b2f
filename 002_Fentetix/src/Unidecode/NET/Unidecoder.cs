using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Unidecode.NET
{
    public static class Unidecoder
    {
        private const string CharFileName = "UnidecoderChar";

        /// <summary>
        /// Keyed by the high byte of a UTF-16 code unit; each array is indexed by the low byte.
        /// </summary>
        private static readonly Dictionary<int, string[]> characters;

        /// <summary>
        /// Runs once before first use. If the resource is missing or deserialises to null, the
        /// table stays empty and every non-ASCII character is dropped.
        /// </summary>
        static Unidecoder()
        {
            // lazy load json character file on first instance
            if (characters == null)
            {
                characters = new Dictionary<int, string[]>();

                // load file
                TextAsset jsonAsset = Resources.Load<TextAsset>(CharFileName);

                // if found, deserialise to dict
                if (jsonAsset != null)
                {
                    Dictionary<int, string[]> vals =
                        JsonConvert.DeserializeObject<Dictionary<int, string[]>>(jsonAsset.text);

                    if (vals != null)
                    {
                        characters = vals;
                    }
                }
            }
        }

        /// <summary>
        /// Converts a Unicode string to an ASCII approximation. (ćęłń -> cel)
        /// </summary>
        /// <param name="input">Non-ASCII Unicode string</param>
        /// <param name="tempStringBuilderCapacity"></param>
        /// <returns>ASCII approximation of the given UTF-8 encoded string</returns>
        public static string Unidecode(this string input, int? tempStringBuilderCapacity = null)
        {
            // all done if there's nothing to do!
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            // All-ASCII input is returned as the same instance, without allocating a builder.
            if (input.All(x => x < 0x80))
            {
                return input;
            }

            // The default capacity is twice the input length, e.g. 10 chars gives 20, since one
            // character can map to several ASCII letters.
            StringBuilder sb = new StringBuilder(tempStringBuilderCapacity ?? input.Length * 2);

            // Iterates UTF-16 code units, so each half of a surrogate pair is looked up on its
            // own.
            foreach (char c in input)
            {
                // c < 0x80 indicates that only the bottom 7 bits are filled i.e. this is ASCII supported character
                if (c < 0x80)
                {
                    sb.Append(c);
                }
                else
                {
                    // decompose the 2-byte Unicode character to its numeric representation
                    int section = c >> 8;
                    // Example: 'ć' is U+0107, giving section 1 and position 7.
                    int position = c & 0xFF;

                    // if we can map this character, append the mapped char
                    if (characters.TryGetValue(section, out string[] chars))
                    {
                        // Each section array must hold 256 entries, or a high position throws
                        // here.
                        sb.Append(chars[position]);
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts a Unicode code point to its single character ASCII representation
        /// </summary>
        /// <param name="c">Unicode code point</param>
        /// <returns>Unicode character as ASCII</returns>
        public static string Unidecode(this char c)
        {
            // match base ASCII
            if (c < 0x80)
            {
                return new string(c, 1);
            }

            // decompose the 2-byte Unicode character to its numeric representation
            int section = c >> 8;
            int position = c & 0xFF;

            // if we can map this character, append the mapped char
            if (characters.TryGetValue(section, out string[] chars))
            {
                return chars[position];
            }

            // An unmapped section yields an empty string, so the character disappears.
            return string.Empty;
        }
    }
}
