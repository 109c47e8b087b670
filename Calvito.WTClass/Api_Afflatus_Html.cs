/*
 * Builds the HTML fragment for a layui dialog form that adds or edits one record whose fields are
 * OIFlag, OIContent and OIGuid. Afflatus_Act_Html takes two rows: dr only has to be non-null for
 * any markup to be produced, and dr_char decides between a form filled from an existing record and
 * a blank one. Both forms share one layout: a radio group of nine types, a content textarea, save
 * and close buttons, and a hidden input holding the record guid. The markup is returned as a
 * single string.
 */
using System.Data;
using System.Text;

using Calvito.Base;
using Calvito.Data;

using Newtonsoft.Json;

namespace Calvito.WTClass
{
    /// <summary>
    /// Api_Afflatus_Html 构思编写模板
    /// </summary>
    public class Api_Afflatus_Html
    {
        /// <summary>
        /// 构思添加编辑页面数据
        /// </summary>
        public string Afflatus_Act_Html(DataRow dr,DataRow dr_char)
        {
            StringBuilder str = new StringBuilder();
            // When dr is null nothing is appended and the method returns an empty string; no
            // column of dr is ever read, so being non-null is the only thing required of it.
            if (dr != null)
            {
                // A non-null dr_char means an existing record is being edited, so its type,
                // content and guid are written into the form; otherwise the else branch emits the
                // same form empty.
                if (dr_char != null)
                {
                    // The container id afflatusbox and lay-filter bookinfo are the same in both
                    // branches, so page script and styling see one structure whichever branch
                    // runs.
                    str.Append("<div class=\"datawinbox\" id=\"afflatusbox\">");
                    str.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
                    str.Append("<div class=\"layui-form-item\">");

                    str.Append("<label class=\"layui-form-label\">类型</label>");
                    str.Append("<div class=\"layui-input-block\">");
                    // Each of the nine radios compares the value Base_Code.Check_intid returns for
                    // OIFlag against its own literal, and only a match gets checked="true". For
                    // example, a value of "3" checks only the 障碍 radio. A value matching none of 0
                    // to 8 leaves the group with nothing checked. All radios share the name
                    // radioitem, so the browser treats them as one choice.
                    if (Base_Code.Check_intid(dr_char["OIFlag"].ToString())== "1")
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"1\" title=\"梗概\" checked=\"true\">");
                    }
                    else
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"1\" title=\"梗概\">");
                    }
                    if (Base_Code.Check_intid(dr_char["OIFlag"].ToString()) == "2")
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"2\" title=\"渴望\" checked=\"true\">");
                    }
                    else
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"2\" title=\"渴望\">");
                    }
                    if (Base_Code.Check_intid(dr_char["OIFlag"].ToString()) == "3")
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"3\" title=\"障碍\" checked=\"true\">");
                    }
                    else
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"3\" title=\"障碍\"> ");
                    }
                    if (Base_Code.Check_intid(dr_char["OIFlag"].ToString()) == "4")
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"4\" title=\"行动\" checked=\"true\"> ");
                    }
                    else
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"4\" title=\"行动\"> ");
                    }

                    if (Base_Code.Check_intid(dr_char["OIFlag"].ToString()) == "5")
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"5\" title=\"结局\" checked=\"true\"> ");
                    }
                    else
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"5\" title=\"结局\"> ");
                    }
                    if (Base_Code.Check_intid(dr_char["OIFlag"].ToString()) == "6")
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"6\" title=\"金句\" checked=\"true\"> ");
                    }
                    else
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"6\" title=\"金句\"> ");
                    }
                    if (Base_Code.Check_intid(dr_char["OIFlag"].ToString()) == "7")
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"7\" title=\"伏笔\" checked=\"true\"> ");
                    }
                    else
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"7\" title=\"伏笔\"> ");
                    }
                    if (Base_Code.Check_intid(dr_char["OIFlag"].ToString()) == "8")
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"8\" title=\"悬念\" checked=\"true\"> ");
                    }
                    else
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"8\" title=\"悬念\"> ");
                    }
                    // Value 0 (其它) is written last although it is the lowest number, so the
                    // display order of the radios does not follow their values.
                    if (Base_Code.Check_intid(dr_char["OIFlag"].ToString()) == "0")
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"0\" title=\"其它\" checked=\"true\"> ");
                    }
                    else
                    {
                        str.Append("<input type=\"radio\" name=\"radioitem\" value=\"0\" title=\"其它\"> ");
                    }

                    str.Append("</div></div>");

                    str.Append("<div class=\"layui-form-item\">");
                    str.Append("<label class=\"layui-form-label\">内容</label>");
                    str.Append("<div class=\"layui-input-block\" style=\"padding-top: 10px;\">");

                    // The content field is identified by the id txt_remark. Its body is OIContent
                    // passed through Base_Code.OutputText and then Base_Code.ShowTextBox, placed
                    // directly between the tags.
                    str.Append("<textarea placeholder=\"内容\" id=\"txt_remark\" class=\"layui-textarea\" style=\"min-height: 200px; width: 95%;\">");
                    str.Append(Base_Code.ShowTextBox(Base_Code.OutputText(dr_char["OIContent"].ToString()))+"</textarea>");
                    str.Append("</div></div>");

                    str.Append("<div class=\"datasplae-20\"></div>");

                    str.Append("<div class=\"layui-form-item\">");
                    str.Append("<div class=\"layui-input-block\">");
                    // The save button only calls the page function afflatus_save() and the close
                    // button calls layer.closeAll(); nothing in this markup submits a form by
                    // itself.
                    str.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"afflatus_save();\">保存</button>");
                    str.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.closeAll();\">关闭</button>");
                    str.Append("</div></div></div></div>");
                    // The hidden hid_afflatus_guid holds the edited record's OIGuid exactly as
                    // stored in the row; the new-record branch writes an empty value here instead.
                    str.Append("<input id=\"hid_afflatus_guid\" type=\"hidden\" value=\""+dr_char["OIGuid"].ToString()+"\" />");
                }
                else
                {
                    // This is the blank form for a new record. It has the same markup as the edit
                    // branch, but with fixed radio states, an empty textarea and an empty guid.
                    str.Append("<div class=\"datawinbox\" id=\"afflatusbox\">");
                    str.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
                    str.Append("<div class=\"layui-form-item\">");

                    str.Append("<label class=\"layui-form-label\">类型</label>");
                    str.Append("<div class=\"layui-input-block\">");
                    // With no existing record, value 1 (梗概) is preselected as the default type.
                    str.Append("<input type=\"radio\" name=\"radioitem\" value=\"1\" title=\"梗概\" checked=\"true\">");
                    str.Append("<input type=\"radio\" name=\"radioitem\" value=\"2\" title=\"渴望\"> ");
                    str.Append("<input type=\"radio\" name=\"radioitem\" value=\"3\" title=\"障碍\"> ");
                    str.Append("<input type=\"radio\" name=\"radioitem\" value=\"4\" title=\"行动\"> ");
                    str.Append("<input type=\"radio\" name=\"radioitem\" value=\"5\" title=\"结局\"> ");
                    str.Append("<input type=\"radio\" name=\"radioitem\" value=\"6\" title=\"金句\"> ");
                    str.Append("<input type=\"radio\" name=\"radioitem\" value=\"7\" title=\"伏笔\"> ");
                    str.Append("<input type=\"radio\" name=\"radioitem\" value=\"8\" title=\"悬念\"> ");
                    str.Append("<input type=\"radio\" name=\"radioitem\" value=\"0\" title=\"其它\"> ");

                    str.Append("</div></div>");

                    str.Append("<div class=\"layui-form-item\">");
                    str.Append("<label class=\"layui-form-label\">内容</label>");
                    str.Append("<div class=\"layui-input-block\" style=\"padding-top: 10px;\">");

                    str.Append("<textarea placeholder=\"内容\" id=\"txt_remark\" class=\"layui-textarea\" style=\"min-height: 200px; width: 95%;\"></textarea>");
                    str.Append("</div></div>");

                    str.Append("<div class=\"datasplae-20\"></div>");

                    str.Append("<div class=\"layui-form-item\">");
                    str.Append("<div class=\"layui-input-block\">");
                    str.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"afflatus_save();\">保存</button>");
                    str.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.closeAll();\">关闭</button>");
                    str.Append("</div></div></div></div>");
                    str.Append("<input id=\"hid_afflatus_guid\" type=\"hidden\" value=\"\" />");
                }
            }
            // The builder holds markup only when dr was non-null, so an empty string tells the
            // caller that dr was missing.
            return str.ToString();
        }
    }
}
