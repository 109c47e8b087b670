/*
 * Converts text to pinyin by looking up each character in a map that the static constructor fills
 * once from an embedded UTF-8 resource. Each map value holds one or more comma-separated readings.
 * FullPY and FirstPY use only the first reading and copy unmapped characters through as they are.
 * FirstPYIndex returns the initial of every reading of one character, and Contains can test a
 * typed letter against that array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Calvito.Base
{
    public static class PinYinConverter
    {
        static Dictionary<char, string> charMap;

        /// <summary>
        /// Fills charMap once from the embedded pinyin.txt: one character a line, then its readings.
        /// </summary>
        static PinYinConverter()
        {
            charMap = new Dictionary<char, string>();
            using (var stream = typeof(PinYinConverter).Assembly.GetManifestResourceStream("Calvito.Base.pinyin.txt"))
            using (var reader = new System.IO.StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Index 1 is skipped as a separator and the value starts at index 2, so lines
                    // of two characters or fewer carry no reading; a repeated key overwrites its
                    // earlier entry.
                    if (line.Length > 2)
                        charMap[line[0]] = line.Substring(2);
                }
            }
        }

        /// <summary>
        /// 全拼
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static string FullPY(this string src)
        {
            string descStr = string.Empty;
            foreach (var c in src)
            {
                if (charMap.ContainsKey(c))
                {
                    // Only the first reading is kept, so a value "a,b" adds "a".
                    descStr += charMap[c].Split(',')[0];
                }
                else
                {
                    descStr += c;
                }
            }
            return descStr;
        }
        /// <summary>
        /// 首拼音
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static string FirstPY(this string src)
        {
            StringBuilder descStr = new StringBuilder();
            foreach (var c in src)
            {
                if (charMap.ContainsKey(c))
                {
                    descStr.Append(charMap[c].Split(',')[0][0]);
                }
                else
                {
                    descStr.Append(c);
                }
            }
            // Lowercasing also applies to passed-through characters, so an unmapped "A" comes out
            // as "a".
            return descStr.ToString().ToLower();
        }
        /// <summary>
        /// 首拼索引
        /// </summary>
        /// <param name="src"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string[] FirstPYIndex(this string src, int index)
        {
            // An index at or past the end yields an empty array rather than throwing.
            if (index >= src.Length)
                return new string[0];
            char chr = src[index];
            if (charMap.ContainsKey(chr))
            {
                // Empty entries are dropped, so "a,,b" yields initials "a" and "b"; duplicate
                // initials are kept.
                var arr = charMap[chr].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < arr.Length; i++)
                    arr[i] = arr[i][0].ToString();
                return arr;
            }
            else
            {
                return new string[] { chr.ToString() };
            }
        }
        /// <summary>
        /// 比较字符串数组是否含有目标字符串
        /// </summary>
        /// <param name="strs">源</param>
        /// <param name="target">目标</param>
        /// <param name="ignoreCase">是否忽略大小写</param>
        /// <returns></returns>
        public static bool Contains(this string[] strs, string target, bool ignoreCase)
        {
            for (int i = 0; i < strs.Length; i++)
            {
                // With ignoreCase true, "Z" matches "z"; the loop stops at the first match.
                if (string.Compare(strs[i], target, ignoreCase) == 0)
                    return true;
            }
            return false;
        }
    }
}
