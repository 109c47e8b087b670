/*
 * Produces the HTML for three setup dialogs of a book's catalog of settings. One renames a catalog
 * entry and links it to characters, one chooses which of six template categories the book uses,
 * and one names and describes a single catalog item. Each method takes a row, returns an empty
 * string for null, and otherwise returns markup whose buttons call client-side save and close
 * functions. Only Setup_Template_Html reads the database, with one count per category, to decide
 * which checkboxes start checked; the other two methods build their markup from the row alone.
 */
using System.Linq;
using System.Text;
using System.Data;
using Calvito.Base;
using Calvito.Data;

namespace Calvito.WTClass
{
    /// <summary>
    /// 设定HTML模块
    /// </summary>
    public class Api_Setup_Html
    {
        /// <summary>
        /// 新建/编辑 模板分类
        /// </summary>
        public string Setup_Edit_Html(DataRow dr)
        {
            // dr is a catalog row, read through TMname, TMPubFlag, TMCharLock and TMGuid; a null
            // row yields an empty string.
            StringBuilder s = new StringBuilder();

            if (dr != null)
            {
                s.Append("<div class=\"datawinbox\" id=\"setup_box\">");
                s.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
                s.Append("<div class=\"layui-form-item\">");
                s.Append("<label class=\"layui-form-label\">设定名称</label>");
                s.Append("<div class=\"layui-input-block\">");
                s.Append("<div class=\"layui-col-xs10\">");
                // The stored name goes through Base_Code.OutputText before it is placed in the
                // value attribute.
                s.Append("<input type=\"text\" id=\"txt_catalog_name\" name=\"title\" value=\"" + Base_Code.OutputText(dr["TMname"].ToString()) + "\" lay-verify=\"title\"");
                s.Append("placeholder=\"请输入设定名称\" maxlength=\"50\" class=\"layui-input\">");
                s.Append("</div></div></div>");
                s.Append("<div class=\"layui-form-item\" pane=\"\">");
                s.Append("<label class=\"layui-form-label\">设定选项</label>");
                s.Append("<div class=\"layui-input-block\">");

                // Only rows whose TMPubFlag differs from "0" after Check_intid get a usable
                // checkbox, ticked when TMCharLock likewise differs from "0". Every other row gets
                // a disabled checkbox with value 0, whose title says only template items can be
                // linked to characters.
                if (Base_Code.Check_intid(dr["TMPubFlag"].ToString()) != "0")
                {
                    if (Base_Code.Check_intid(dr["TMCharLock"].ToString()) != "0")
                        s.Append("<input id=\"char_link\" checked=\"checked\" type=\"checkbox\" name=\"chartype\" value=\"1\" lay-skin=\"primary\" title=\"应用于人物设定\">");
                    else
                        s.Append("<input id=\"char_link\" type=\"checkbox\" name=\"chartype\" value=\"1\" lay-skin=\"primary\" title=\"应用于人物设定\">");
                }
                else
                {
                    s.Append("<input id=\"char_link\" type=\"checkbox\" name=\"chartype\" value=\"0\" lay-skin=\"primary\" title=\"仅模板项可应用于人物\" disabled=\"\">");
                }

                s.Append("</div></div>");


                s.Append("<div class=\"datasplae-20\"></div>");
                s.Append("<div class=\"layui-form-item\">");
                s.Append("<div class=\"layui-input-block\">");
                s.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"setup_Save();\">保存</button>");
                s.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.close(layer.index);\">关闭</button>");
                s.Append("</div></div></div></div>");
                // The catalog row's TMGuid is kept in a hidden input beside the form rather than
                // passed as a button argument.
                s.Append("<input id=\"Winhid_Catalog_guid\" type=\"hidden\" value=\"" + dr["TMGuid"].ToString() + "\" />");
            }


            return s.ToString();
        }

        /// <summary>
        /// 添加模板分类
        /// </summary>
        public string Setup_Template_Html(DataRow dr)
        {
            // Here dr is a book row, read through MNname and MNGUID, not a catalog row; a null row
            // yields an empty string.
            StringBuilder s = new StringBuilder();

            if (dr != null)
            {
                s.Append("<div class=\"datawinbox\" id=\"settuptemplate\">");
                s.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
                s.Append("<div class=\"layui-form-item\">");
                s.Append("<label class=\"layui-form-label\">作品名称</label>");
                s.Append("<div class=\"layui-input-block\">");
                s.Append("<div class=\"layui-col-xs10\">");
                // The book name is shown as fixed text rather than as an editable input.
                s.Append("<div style=\"font-size: 14px; color: #000000; line-height: 32px;\">" + Base_Code.OutputText(dr["MNname"].ToString()) + "</div>");
                s.Append("</div></div></div>");
                s.Append("<div class=\"layui-form-item\" pane=\"\">");
                s.Append("<label class=\"layui-form-label\">设定模板</label>");
                s.Append("<div class=\"layui-input-block\">");

                // Each checkbox pflag_n starts checked when Data_Sqlite.iData_Count returns true
                // for this book's catalog rows with TMPubFlag n, at one database call per
                // checkbox. The six use the same 1 to 6 numbering that Characters_Edit_Html maps
                // onto character columns.
                if (Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + dr["MNGUID"].ToString() + "' and TMPubFlag='1'")==true)
                    s.Append("<input type=\"checkbox\" checked=\"checked\" id=\"pflag_1\" lay-skin=\"primary\" title=\"启用武技\">");
                else
                    s.Append("<input type=\"checkbox\" id=\"pflag_1\" lay-skin=\"primary\" title=\"启用武技\">");

                if (Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + dr["MNGUID"].ToString() + "' and TMPubFlag='2'") == true)
                    s.Append("<input type=\"checkbox\" checked=\"checked\" id=\"pflag_2\" lay-skin=\"primary\" title=\"启用装备\">");
                else
                    s.Append("<input type=\"checkbox\" id=\"pflag_2\" lay-skin=\"primary\" title=\"启用装备\">");

                // The line break after the third checkbox splits the six checkboxes into two rows
                // of three.
                if (Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + dr["MNGUID"].ToString() + "' and TMPubFlag='3'") == true)
                    s.Append("<input type=\"checkbox\" checked=\"checked\" id=\"pflag_3\" lay-skin=\"primary\" title=\"启用派系\"><br />");
                else
                    s.Append("<input type=\"checkbox\" id=\"pflag_3\" lay-skin=\"primary\" title=\"启用派系\"><br />");

                if (Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + dr["MNGUID"].ToString() + "' and TMPubFlag='4'") == true)
                    s.Append("<input type=\"checkbox\" checked=\"checked\" id=\"pflag_4\" lay-skin=\"primary\" title=\"启用种族\">");
                else
                    s.Append("<input type=\"checkbox\" id=\"pflag_4\" lay-skin=\"primary\" title=\"启用种族\">");

                if (Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + dr["MNGUID"].ToString() + "' and TMPubFlag='5'") == true)
                    s.Append("<input type=\"checkbox\" checked=\"checked\" id=\"pflag_5\" lay-skin=\"primary\" title=\"启用国度\">");
                else
                    s.Append("<input type=\"checkbox\" id=\"pflag_5\" lay-skin=\"primary\" title=\"启用国度\">");

                if (Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + dr["MNGUID"].ToString() + "' and TMPubFlag='6'") == true)
                    s.Append("<input type=\"checkbox\" checked=\"checked\" id=\"pflag_6\" lay-skin=\"primary\" title=\"启用职业\">");
                else
                    s.Append("<input type=\"checkbox\" id=\"pflag_6\" lay-skin=\"primary\" title=\"启用职业\">");

                s.Append("</div></div>");


                s.Append("<div class=\"datasplae-15\"></div>");
                s.Append("<div class=\"layui-form-item\">");
                s.Append("<div class=\"layui-input-block\" style=\"font-size: 12px; color: #808080; line-height: 1.8em;\">");
                s.Append("以上模板项创建后您可以重新命名。<br />");
                s.Append("只有模板项目可以与人物设定进行关联。");
                s.Append("</div></div>");
                s.Append("<div class=\"datasplae-20\"></div>");
                s.Append("<div class=\"layui-form-item\">");
                s.Append("<div class=\"layui-input-block\">");
                s.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"setup_Template_Save();\">保存</button>");
                s.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.close(layer.index);\">关闭</button>");
                s.Append("</div></div></div></div>");
                // The book's MNGUID is carried in a hidden input for the dialog.
                s.Append("<input id=\"Winhid_SetupBook_guid\" type=\"hidden\" value=\"" + dr["MNGUID"].ToString() + "\" />");
            }

            return s.ToString();
        }

        /// <summary>
        /// 新建/编辑 模板项
        /// </summary>
        public string Setup_Act_Html(DataRow dr, int flag)
        {
            // flag 1 means edit dr itself. Any other value, including 0, 2 or a negative number,
            // builds an empty form for a new item whose parent is dr.
            StringBuilder s = new StringBuilder();

            if (dr != null)
            {
                // In the edit branch the name and description are filled from TMname and TMRemark,
                // with the name capped at 10 characters by maxlength.
                if (flag == 1)
                {
                    s.Append("<div id=\"rules_box\"><div class=\"rules_box\"><div class=\"chboxitem\">");
                    s.Append("<div class=\"mitem\"><div class=\"mtag\">名称：</div>");
                    s.Append("<div class=\"minput\">");
                    s.Append("<input type=\"text\" class=\"input-text\" id=\"txt_name\" value=\"" + Base_Code.OutputText(dr["TMname"].ToString()) + "\" maxlength=\"10\" placeholder=\"如武当派\">");
                    s.Append("</div></div>");
                    s.Append("<div class=\"mitem\"><div class=\"mtag\">描述：</div>");
                    s.Append("<div class=\"minput\">");
                    s.Append("<textarea class=\"textarea\" id=\"txt_content\" style=\"height: 130px;\">" + Base_Code.OutputText(dr["TMRemark"].ToString()) + "</textarea>");
                    s.Append("</div></div></div></div></div>");

                    s.Append("<div class=\"layui-form-item\">");
                    s.Append("<div class=\"layui-input-block\">");
                    // The save call gets the item's parent TMpguid as its first argument and the
                    // item's own TMGuid as its second.
                    s.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"setup_Act_Save('" + dr["TMpguid"].ToString() + "','" + dr["TMGuid"].ToString() + "');\">保存</button>");
                    s.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.close(layer.index);\">关闭</button>");
                    s.Append("</div></div>");
                }
                else
                {
                    // New-item branch: the same fields as the edit branch, left empty.
                    s.Append("<div id=\"rules_box\"><div class=\"rules_box\"><div class=\"chboxitem\">");
                    s.Append("<div class=\"mitem\"><div class=\"mtag\">名称：</div>");
                    s.Append("<div class=\"minput\">");
                    s.Append("<input type=\"text\" class=\"input-text\" id=\"txt_name\" maxlength=\"10\" placeholder=\"如武当派\">");
                    s.Append("</div></div>");
                    s.Append("<div class=\"mitem\"><div class=\"mtag\">描述：</div>");
                    s.Append("<div class=\"minput\">");
                    s.Append("<textarea class=\"textarea\" id=\"txt_content\" style=\"height: 130px;\"></textarea>");
                    s.Append("</div></div></div></div></div>");

                    s.Append("<div class=\"layui-form-item\">");
                    s.Append("<div class=\"layui-input-block\">");
                    // Here dr's TMGuid is passed as the parent, and the second argument is an
                    // empty string where the edit branch passes the item's own TMGuid.
                    s.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"setup_Act_Save('" + dr["TMGuid"].ToString() + "','');\">保存</button>");
                    s.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.close(layer.index);\">关闭</button>");
                    s.Append("</div></div>");
                }
            }
            return s.ToString();
        }
    }
}
