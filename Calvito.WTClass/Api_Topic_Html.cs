/*
 * Builds the HTML for the replace-sensitive-words dialog, reading only the count of enabled word
 * pairs from SQLite.
 */
using System.Linq;
using System.Text;
using Calvito.Data;
using Calvito.Base;

namespace Calvito.WTClass
{
    /// <summary>
    /// 专题HTML类
    /// </summary>
    public class Api_Topic_Html
    {
        /// <summary>
        /// 替换选项框
        /// </summary>
        /// <returns></returns>
        public string Exchange_Box_Html()
        {
            StringBuilder sb_html = new StringBuilder();

            // Counts ATM_Sensitive rows whose SVFlag is '1'. DataRow_OnCount returns the count
            // already as a string, which goes straight into the label before 条.
            string s_count = Data_Sqlite.DataRow_OnCount("ATM_Sensitive where SVFlag='1'");
            sb_html.Append("<div id=\"div_sensitive\" class=\"datawinbox\">");
            sb_html.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");

            sb_html.Append("<div class=\"layui-form-item\">");
            sb_html.Append("<label class=\"layui-form-label\">敏感词</label>");
            sb_html.Append("<div class=\"layui-form-mid\">" + s_count + "条");
            // The manage link opens thtml_sensitive.html through Browser_Winbox, titled 敏感词管理.
            sb_html.Append("<a href=\"javascript:void(0)\" onclick=\"Browser_Winbox('敏感词管理', 'thtml_sensitive.html');\" style=\"margin-left:20px;\">");
            sb_html.Append("<span class=\"layui-badge layui-bg-blue\">词库管理</span></a>");
            sb_html.Append("</div></div>");

            sb_html.Append("<div class=\"layui-form-item\">");
            sb_html.Append("<label class=\"layui-form-label\">替换方式</label>");
            sb_html.Append("<div class=\"layui-input-block\">");
            sb_html.Append("<div class=\"layui-col-xs10\">");
            // Both radios share the name radsentype, so only one can be chosen. Value 1, text
            // replacement, is checked by default; value 2 is full-pinyin replacement.
            sb_html.Append("<input type=\"radio\" name=\"radsentype\" value=\"1\" title=\"文字替换方式\" checked=\"\">");
            sb_html.Append("</div>");
            sb_html.Append("<div class=\"layui-col-xs10\">");
            sb_html.Append("<input type=\"radio\" name=\"radsentype\" value=\"2\" title=\"全拼替换方式\">");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");

            sb_html.Append("<div class=\"datasplae-20\"></div>");

            sb_html.Append("<div class=\"layui-form-item\">");
            sb_html.Append("<div class=\"layui-input-block\">");
            // Exchange_Word is called without arguments, and the chosen method exists only in the
            // radsentype group.
            sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"Exchange_Word();\">确定替换</button>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            sb_html.Append("</div>");
            return sb_html.ToString();
        }
    }
}
