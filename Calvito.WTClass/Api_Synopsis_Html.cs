/*
 * Builds the HTML of the layui form that adds or edits one ATM_Topic_Synopsis timeline entry;
 * Api_Synopsis.Synopsis_Act wraps this markup in a JSON message. Synopsis_Act_Html produces
 * nothing when the catalog row dr is null. When dr is present, a non-null dr_char fills time,
 * title and content from the existing entry; otherwise the same fields are left empty. The save
 * button calls synopsis_save(), and the hidden hid_synopsis_guid holds either the entry guid or an
 * empty string.
 */
using System.Data;
using System.Text;

using Calvito.Base;
using Calvito.Data;

using Newtonsoft.Json;

namespace Calvito.WTClass
{
    /// <summary>
    /// Api_Synopsis_Html 梗概页面模板内容
    /// </summary>
    public class Api_Synopsis_Html
    {
        /// <summary>
        /// 情节添加编辑页面数据
        /// </summary>
        public string Synopsis_Act_Html(DataRow dr,DataRow dr_char)
        {
            StringBuilder str = new StringBuilder();
            // dr is only tested for null and none of its columns are read, so any row lets the
            // form be built.
            if (dr != null)
            {
                if (dr_char != null)
                {
                    // The container id incidenbox and lay-filter inciden are the same in both
                    // branches, so script finds the form the same way for new and existing
                    // entries.
                    str.Append("<div class=\"inciden\" id=\"incidenbox\">");
                    str.Append("<div class=\"layui-form\" lay-filter=\"inciden\">");

                    str.Append("<div class=\"layui-form-item\">");
                    str.Append("<label class=\"layui-form-label\">时间</label>");
                    str.Append("<div class=\"layui-input-block\">");
                    // txt_time and txt_title both use name="title" and differ only by id, so the
                    // ids are what tell them apart. Stored values pass through
                    // Base_Code.OutputText before they go into the value attribute.
                    str.Append("<input type=\"text\" id=\"txt_time\" name=\"title\" value=\"" + Base_Code.OutputText(dr_char["EATime"].ToString()) + "\" ");
                    str.Append("lay-verify=\"title\" autocomplete=\"off\" placeholder=\"事件时间\" class=\"layui-input\">");
                    str.Append("</div></div>");

                    str.Append("<div class=\"layui-form-item\">");
                    str.Append("<label class=\"layui-form-label\">事件</label>");
                    str.Append("<div class=\"layui-input-block\">");
                    str.Append("<input type=\"text\" id=\"txt_title\" name=\"title\" value=\"" + Base_Code.OutputText(dr_char["EAname"].ToString()) + "\" ");
                    str.Append("lay-verify=\"title\" autocomplete=\"off\" placeholder=\"事件标题\" class=\"layui-input\">");
                    str.Append("</div></div>");

                    str.Append("<div class=\"layui-form-item layui-form-text\">");
                    str.Append("<label class=\"layui-form-label\">内容</label>");
                    str.Append("<div class=\"layui-input-block\">");
                    str.Append("<textarea placeholder=\"请输入内容\" id=\"txt_content\" ");
                    // EAContent is placed between the textarea tags after OutputText only, without
                    // the ShowTextBox step that Synopsis_List applies.
                    str.Append("class=\"layui-textarea\" style=\"min-height: 200px;\">"+ Base_Code.OutputText(dr_char["EAContent"].ToString()) + "</textarea>");
                    str.Append("</div></div>");

                    str.Append("<div class=\"datasplae-15\"></div>");

                    str.Append("<div class=\"layui-form-item\">");
                    str.Append("<div class=\"text-center\">");
                    str.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"synopsis_save();\">保存</button>");
                    str.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.closeAll();\">关闭</button>");
                    str.Append("</div></div></div></div>");
                    // The hidden input gets EAGuid unchanged. If this value is passed back to
                    // Synopsis_Save as t_guid, its length over 20 characters sends the save down
                    // the update path.
                    str.Append("<input id=\"hid_synopsis_guid\" type=\"hidden\" value=\""+ dr_char["EAGuid"].ToString() + "\" />");

                }
                else
                {
                    // This is the new-entry form: identical markup, with every value empty.
                    str.Append("<div class=\"inciden\" id=\"incidenbox\">");
                    str.Append("<div class=\"layui-form\" lay-filter=\"inciden\">");

                    str.Append("<div class=\"layui-form-item\">");
                    str.Append("<label class=\"layui-form-label\">时间</label>");
                    str.Append("<div class=\"layui-input-block\">");
                    str.Append("<input type=\"text\" id=\"txt_time\" name=\"title\" value=\"\" ");
                    str.Append("lay-verify=\"title\" autocomplete=\"off\" placeholder=\"事件时间\" class=\"layui-input\">");
                    str.Append("</div></div>");

                    str.Append("<div class=\"layui-form-item\">");
                    str.Append("<label class=\"layui-form-label\">事件</label>");
                    str.Append("<div class=\"layui-input-block\">");
                    str.Append("<input type=\"text\" id=\"txt_title\" name=\"title\" value=\"\" ");
                    str.Append("lay-verify=\"title\" autocomplete=\"off\" placeholder=\"事件标题\" class=\"layui-input\">");
                    str.Append("</div></div>");

                    str.Append("<div class=\"layui-form-item layui-form-text\">");
                    str.Append("<label class=\"layui-form-label\">内容</label>");
                    str.Append("<div class=\"layui-input-block\">");
                    str.Append("<textarea placeholder=\"请输入内容\" id=\"txt_content\" ");
                    str.Append("class=\"layui-textarea\" style=\"min-height: 200px;\"></textarea>");
                    str.Append("</div></div>");

                    str.Append("<div class=\"datasplae-15\"></div>");

                    str.Append("<div class=\"layui-form-item\">");
                    str.Append("<div class=\"text-center\">");
                    str.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"synopsis_save();\">保存</button>");
                    str.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.closeAll();\">关闭</button>");
                    str.Append("</div></div></div></div>");
                    // An empty guid falls below the 20-character threshold of Synopsis_Save, so if
                    // it is passed back as t_guid, the save takes the insert path and creates a
                    // new guid.
                    str.Append("<input id=\"hid_synopsis_guid\" type=\"hidden\" value=\"\" />");
                }
            }
            // The result is an empty string when dr was null, because neither branch ran.
            return str.ToString();
        }
    }
}
