/*
 * Builds the HTML for a rename dialog from one ATM_Catalog row. It produces a layui form whose
 * text input is prefilled with the current TMname, a Save button that calls catalog_Save, a Close
 * button that closes the current layer, and a hidden input carrying the row's TMGuid.
 */
using System.Data;
using System.Web;
using System.Text;
using Calvito.Data;
using Calvito.Entity;
using Calvito.Base;

/// <summary>
///Api_Catalog_Html:章节Html
/// </summary>
namespace Calvito.WTClass
{
    public class Api_Catalog_Html
    {
        //章节修改页面的题头
        public string Catalog_Edit_Html(DataRow dr)
        {
            StringBuilder strHtml = new StringBuilder();

            // A null row yields an empty string instead of a dialog.
            if (dr != null)
            {
                strHtml.Append("<div class=\"datawinbox\" id=\"catalogbox\">");
                //旧名字
                strHtml.Append("<div class=\"catalogbox layui-form\" lay-filter=\"bookinfo\">");
                strHtml.Append("<div class=\"layui-form-item\">");
                strHtml.Append("<div class=\"text-center\">请输入新的名字</div></div>");
                strHtml.Append("<div class=\"layui-form-item\"><div class=\"text-center\">");
                // The stored name passes through Base_Code.OutputText before it is placed in the
                // value attribute.
                strHtml.Append("<input type=\"text\" id=\"txt_catalog_name\" name=\"title\" value=\"" + Base_Code.OutputText(dr["TMname"].ToString()) + "\" lay-verify=\"title\"");
                strHtml.Append(" autocomplete=\"off\" placeholder=\"新的名字\" maxlength=\"120\" class=\"layui-input\"></div></div>");
                strHtml.Append("<div class=\"datasplae-15\"></div>");
                //第二行按钮
                strHtml.Append("<div class=\"layui-form-item\">");
                strHtml.Append("<div class=\"text-center\">");
                strHtml.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"catalog_Save();\">保存</button>");
                strHtml.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.close(layer.index);\">关闭</button>");
                strHtml.Append("</div></div></div></div>");
                // This hidden input sits after the closing divs and holds the guid of the row
                // being renamed.
                strHtml.Append("<input id=\"Winhid_Catalog_guid\" type=\"hidden\" value=\"" + dr["TMGuid"].ToString() + "\" />");
            }
            return strHtml.ToString();
        }
    }
}
