/*
 * Static string helpers: they trim and validate input, swap apostrophes for an HTML entity and
 * back, strip or convert HTML tags and breaks, cut text, format parseable dates, and hash or
 * DES-encrypt text into hex. Every method treats null text as an empty string, except the key of
 * Url_Encode, so none of them returns null.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Calvito.Base
{
    /// <summary>
    /// 常用文本处理
    /// </summary>
    public static class Base_Code
    {
        /// <summary>
        /// 整数检查：是Int32整数时返回去空格的值，否则"0"
        /// </summary>
        public static string Check_intid(string value)
        {
            int i;
            string s = (value ?? "").Trim();
            // Returns the trimmed text itself, not a reformatted number, so " 007 " gives "007".
            // Text outside the Int32 range, such as "2147483648", fails TryParse and gives "0".
            return int.TryParse(s, out i) ? s : "0";
        }

        /// <summary>
        /// 入库文本：单引号转为实体，可放进单引号的SQL文本和HTML；再次处理结果不变
        /// </summary>
        public static string InputText(string text)
        {
            return text == null ? "" : text.Replace("'", "&#39;");
        }

        /// <summary>
        /// 出库文本：还原InputText
        /// </summary>
        public static string OutputText(string text)
        {
            return text == null ? "" : text.Replace("&#39;", "'");
        }

        /// <summary>
        /// HTML换行转为文本框的换行
        /// </summary>
        public static string ShowTextBox(string text)
        {
            return Regex.Replace(text ?? "", @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 逗号列表：去空格、去空项、去引号
        /// </summary>
        public static string Check_String_List(string list)
        {
            // Quotes are removed before splitting, so " a, 'b',,c " becomes "a,b,c". Input made
            // only of commas or spaces gives "".
            return string.Join(",", (list ?? "").Replace("'", "").Replace("\"", "").Split(',')
                .Select(s => s.Trim()).Where(s => s != ""));
        }

        /// <summary>
        /// 截取前n个字符
        /// </summary>
        public static string Text_Cut(string text, int length)
        {
            text = text ?? "";
            // Counts UTF-16 characters. Any negative length reaches Substring and throws
            // ArgumentOutOfRangeException, even for empty text.
            return text.Length > length ? text.Substring(0, length) : text;
        }

        /// <summary>
        /// 去掉HTML标签
        /// </summary>
        public static string HTML_Cut(string html)
        {
            // Removes each run from a < to the next >, so "a<b>c" gives "ac". A < with no later >
            // is left as it is.
            return Regex.Replace(html ?? "", "<[^>]*>", "");
        }

        /// <summary>
        /// 日期：yyyy年MM月dd日 HH:mm:ss
        /// </summary>
        public static string FormatDate_Full(string date)
        {
            return FormatDate(date, "yyyy年MM月dd日 HH:mm:ss");
        }

        /// <summary>
        /// 日期：yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string FormatDate_Fullen(string date)
        {
            return FormatDate(date, "yyyy-MM-dd HH:mm:ss");
        }

        private static string FormatDate(string date, string format)
        {
            DateTime d;
            // Parsing follows the current culture. Null or unparseable input gives "".
            return DateTime.TryParse(date, out d) ? d.ToString(format) : "";
        }

        /// <summary>
        /// MD5（UTF-8），32位或16位（第8到23个字符）
        /// </summary>
        public static string md5(string text, int length)
        {
            using (MD5 md5 = MD5.Create())
            {
                string hex = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")).Select(b => b.ToString("x2")));
                // Any length other than 16 returns all 32 lowercase hex characters; 16 takes
                // characters 8 through 23 of that string.
                return length == 16 ? hex.Substring(8, 16) : hex;
            }
        }

        /// <summary>
        /// 以8位密钥DES加密，输出可放进URL参数的十六进制
        /// </summary>
        public static string Url_Encode(string text, string key)
        {
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                // The key needs at least 8 characters, and those 8 must encode to exactly 8 UTF-8
                // bytes, or Substring or CreateEncryptor throws. The same bytes also serve as the
                // IV.
                byte[] k = Encoding.UTF8.GetBytes(key.Substring(0, 8));
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                byte[] result = des.CreateEncryptor(k, k).TransformFinalBlock(data, 0, data.Length);
                // The default CBC mode with PKCS7 padding always adds one to eight bytes. So 5
                // bytes of text give one block and 16 hex characters, while 8 bytes give two
                // blocks and 32.
                return string.Concat(result.Select(b => b.ToString("X2")));
            }
        }
    }
}
