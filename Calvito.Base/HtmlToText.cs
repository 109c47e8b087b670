/*
 * Converts HTML to plain text. It drops source newlines, turns <br>, </p> and </div> into CRLF,
 * strips the other tags, and decodes entities last so that a decoded &lt; is not stripped as a
 * tag.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace Calvito.Base
{
    /// <summary>
    /// HTML转纯文本
    /// </summary>
    public class HtmlToText
    {
        public string Convert(string html)
        {
            string s = Regex.Replace(html ?? "", @"\r?\n", "");
            s = Regex.Replace(s, @"<br\s*/?>|</p\s*>|</div\s*>", "\r\n", RegexOptions.IgnoreCase);
            s = Base_Code.HTML_Cut(s);
            return WebUtility.HtmlDecode(s);
        }
    }
}
