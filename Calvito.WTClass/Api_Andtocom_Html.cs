/*
 * Builds the HTML for a material download dialog as a string. It holds a centered title, a button
 * calling the page function calvito_down(), and a button closing the current layer, followed by
 * hidden inputs with fixed ids holding the other five arguments. The title is HTML-encoded for
 * element text and each hidden value is attribute-encoded, so quotes and angle brackets in
 * arguments come out as entities.
 */
using System.Text;
using System.Web;

namespace Calvito.WTClass
{
    /// <summary>
    /// 远程素材下载对话框
    /// </summary>
    public class Api_Andtocom_Html
    {
        public string CalviToDownBox_Html(string bookguid, string catalog_guid, string mode, string guid, string title, string fen)
        {
            StringBuilder sb_html = new StringBuilder();
            sb_html.Append("<div class=\"datawinbox\" id=\"calvitodownbox\">");
            sb_html.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
            // A null title encodes to null, which concatenation treats as empty text.
            sb_html.Append("<div class=\"layui-form-item\"><div class=\"text-center\">下载素材：" + HttpUtility.HtmlEncode(title) + "</div></div>");
            sb_html.Append("<div class=\"layui-form-item\"><div class=\"text-center\">");
            sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"calvito_down();\">下载</button>");
            sb_html.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.close(layer.index);\">关闭</button>");
            // These four tags close the text-center div, its form item, the layui-form div and the
            // outer box, so the hidden inputs follow the box as siblings rather than inside it.
            sb_html.Append("</div></div></div></div>");
            // HtmlAttributeEncode escapes the double quote that delimits value, among other
            // characters.
            sb_html.Append("<input id=\"hid_down_bookguid\" type=\"hidden\" value=\"" + HttpUtility.HtmlAttributeEncode(bookguid) + "\" />");
            sb_html.Append("<input id=\"hid_down_catalogguid\" type=\"hidden\" value=\"" + HttpUtility.HtmlAttributeEncode(catalog_guid) + "\" />");
            sb_html.Append("<input id=\"hid_down_mode\" type=\"hidden\" value=\"" + HttpUtility.HtmlAttributeEncode(mode) + "\" />");
            sb_html.Append("<input id=\"hid_down_guid\" type=\"hidden\" value=\"" + HttpUtility.HtmlAttributeEncode(guid) + "\" />");
            sb_html.Append("<input id=\"hid_down_fen\" type=\"hidden\" value=\"" + HttpUtility.HtmlAttributeEncode(fen) + "\" />");
            return sb_html.ToString();
        }
    }
}
