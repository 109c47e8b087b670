/*
 * Builds the HTML for the character settings dialog as one string: an edit form filled from a
 * character row, or a blank form for a new character. Both forms read the same catalog tree from
 * SQLite. Each top-level template row of the book with a positive TMPubFlag becomes one drop-down,
 * its children become options or option groups, and their children become grouped options. The
 * edit form also preselects the option whose TMid matches the character column that TMPubFlag
 * picks. Nothing is written to the database; the caller receives the markup, and its buttons call
 * client-side functions.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Calvito.Base;
using Calvito.Data;

namespace Calvito.WTClass
{
    /// <summary>
    /// 人物设定HTML模块
    /// </summary>
    public class Api_Character_Html
    {

        /// <summary>
        /// 人物设定HTML
        /// </summary>
        public string Characters_Edit_Html(DataRow dr, string bookguid, DataRow dr_char)
        {
            // Returns the empty string when dr is null, since every append sits inside that check.
            // After that check, dr is read only at the end, for the TMGuid written into a hidden
            // input.
            StringBuilder s = new StringBuilder();

            if (dr != null)
            {
                // A non-null dr_char selects the edit branch, which fills each field from the
                // character's columns. The else branch emits the same layout with empty fields and
                // no selections, so a layout change has to be made in both branches.
                if (dr_char != null)
                {
                    s.Append("<div class=\"characterwinbox\" id=\"character_box\"><div class=\"layui-form\" lay-filter=\"characters\">");
                    s.Append("<div class=\"layui-col-xs9\"><div class=\"layui-form-item calvito-win-item\">");
                    s.Append("<div class=\"layui-inline\">");
                    s.Append("<label class=\"layui-form-label calvito-win-label\">姓名</label>");
                    s.Append("<div class=\"layui-input-inline calvito-win-inline\">");
                    // Text values from the row go through Base_Code.OutputText before being placed
                    // in the value attribute; every free-text column below is treated the same
                    // way.
                    s.Append("<input type=\"text\" id=\"txt_name\" name=\"title\" lay-verify=\"title\" value=\"" + Base_Code.OutputText(dr_char["MCname"].ToString()) + "\" autocomplete=\"off\" maxlength=\"50\" placeholder=\"请输入姓名\" class=\"layui-input\">");
                    s.Append("</div></div><div class=\"layui-inline\">");
                    s.Append("<label class=\"layui-form-label calvito-win-label\">性别</label>");
                    s.Append("<div class=\"layui-input-inline calvito-win-inline\">");
                    s.Append("<select name=\"modules\" id=\"dl_sex\">");
                    s.Append("<option value=\"\">性别</option>");

                    // The stored MCSex must equal one of the three option values exactly to be
                    // marked selected. Any other value, including an empty one, marks nothing, so
                    // the browser shows the first, empty-valued placeholder option.
                    if (dr_char["MCSex"].ToString() == "男性")
                        s.Append("<option value=\"男性\" selected=\"selected\">男性</option>");
                    else
                        s.Append("<option value=\"男性\">男性</option>");

                    if (dr_char["MCSex"].ToString() == "女性")
                        s.Append("<option value=\"女性\" selected=\"selected\">女性</option>");
                    else
                        s.Append("<option value=\"女性\">女性</option>");

                    if (dr_char["MCSex"].ToString() == "未知")
                        s.Append("<option value=\"未知\" selected=\"selected\">未知</option>");
                    else
                        s.Append("<option value=\"未知\">未知</option>");

                    s.Append("</select>");
                    s.Append("</div></div></div><div class=\"layui-form-item calvito-win-item\">");
                    s.Append("<div class=\"layui-inline\">");
                    s.Append("<label class=\"layui-form-label calvito-win-label\">年龄</label>");
                    s.Append("<div class=\"layui-input-inline calvito-win-inline\">");


                    s.Append("<input type=\"text\" id=\"txt_age\" value=\"" + Base_Code.OutputText(dr_char["MCAge"].ToString()) + "\" name=\"title\" lay-verify=\"title\" autocomplete=\"off\" ");
                    s.Append("maxlength=\"30\" placeholder=\"年龄\" class=\"layui-input\">");
                    s.Append("</div></div><div class=\"layui-inline\">");
                    s.Append("<label class=\"layui-form-label calvito-win-label\">荣誉</label>");
                    s.Append("<div class=\"layui-input-inline calvito-win-inline\">");
                    s.Append("<input type=\"text\" value=\"" + Base_Code.OutputText(dr_char["MCHonor"].ToString()) + "\" id=\"txt_honor\" name=\"title\" lay-verify=\"title\" autocomplete=\"off\" ");
                    s.Append("maxlength=\"30\" placeholder=\"荣誉\" class=\"layui-input\">");
                    s.Append("</div></div></div>");

                    //显示子项
                    s.Append("<div class=\"calvito-win-item-box\">");
                    // i counts the drop-downs emitted so far, starting at 1, and drives the
                    // two-per-row layout below.
                    int i = 1;
                    // Top-level template rows for this book: TMPubFlag above zero, not deleted,
                    // ordered by TMPubFlag then TMid, so the drop-downs appear in flag order. A
                    // null bookguid becomes an empty string, and single quotes are doubled so the
                    // value stays inside the SQL literal.
                    DataTable dtt = Data_Sqlite.iData_Table("Select * From ATM_Catalog where TMPubFlag>0 and TMBGuid='" + (bookguid ?? "").Replace("'", "''") + "' and TMDelFlag='0' order by TMPubFlag asc,TMid Asc");
                    s.Append("<div class=\"layui-form-item calvito-win-item\">");
                    foreach (DataRow dr1 in dtt.Rows)
                    {
                        s.Append("<div class=\"layui-inline\">");
                        s.Append("<label class=\"layui-form-label calvito-win-label\">" + Base_Code.OutputText(dr1["TMname"].ToString()) + "</label>");
                        s.Append("<div class=\"layui-input-inline calvito-win-inline\">");
                        // The select id is built from the row's TMPubFlag, giving dl_temp_1
                        // through dl_temp_6 for the flags the switch below handles.
                        s.Append("<select name=\"quiz\" id=\"dl_temp_" + dr1["TMPubFlag"].ToString() + "\">");
                        s.Append("<option value=\"\">请选择" + Base_Code.OutputText(dr1["TMname"].ToString()) + "</option>");

                        // charicd holds the character's stored id for this drop-down and is
                        // compared as a string with each option's TMid. It stays "0" when
                        // TMpubFlag is outside 1 to 6, because the switch has no default case.
                        string charicd = "0";
                        // TMPubFlag picks which character column supplies the current choice; for
                        // example, a row with TMPubFlag 3 reads MFactionsID. Whatever
                        // Base_Code.Check_intid returns for that column is the value compared.
                        switch (dr1["TMPubFlag"].ToString())
                        {
                            case "1":
                                charicd = Base_Code.Check_intid(dr_char["MSkillID"].ToString());
                                break;
                            case "2":
                                charicd = Base_Code.Check_intid(dr_char["MPanoplylID"].ToString());
                                break;
                            case "3":
                                charicd = Base_Code.Check_intid(dr_char["MFactionsID"].ToString());
                                break;
                            case "4":
                                charicd = Base_Code.Check_intid(dr_char["MRaceID"].ToString());
                                break;
                            case "5":
                                charicd = Base_Code.Check_intid(dr_char["MNationID"].ToString());
                                break;
                            case "6":
                                charicd = Base_Code.Check_intid(dr_char["MJobsID"].ToString());
                                break;
                        }


                        // Second level: the children of the top-level row, linked through TMpguid,
                        // fetched with one query per top-level row and ordered like the top level.
                        DataTable dta = Data_Sqlite.iData_Table("Select * From ATM_Catalog where TMpguid='" + dr1["TMGuid"].ToString() + "' and TMDelFlag='0'  order by TMPubFlag asc,TMid Asc");
                        foreach (DataRow dr2 in dta.Rows)
                        {
                            // A further query per child decides how that child is shown. A child
                            // with its own children becomes a labelled optgroup holding them; a
                            // childless child becomes a selectable option itself. Catalog rows
                            // deeper than this are not read.
                            DataTable dtb = Data_Sqlite.iData_Table("Select * From ATM_Catalog where TMpguid='" + dr2["TMGuid"].ToString() + "' and TMDelFlag='0'  order by TMPubFlag asc,TMid Asc");
                            if (dtb.Rows.Count != 0)
                            {
                                s.Append("<optgroup label=\"" + Base_Code.OutputText(dr2["TMname"].ToString()) + "\">");
                                foreach (DataRow dr3 in dtb.Rows)
                                {
                                    // Only leaf rows become options, so charicd can match a
                                    // grandchild here or a childless child in the else branch. An
                                    // optgroup label is never selectable.
                                    if (charicd == dr3["TMid"].ToString())
                                        s.Append("<option value=\"" + dr3["TMid"].ToString() + "\" selected=\"selected\">" + Base_Code.OutputText(dr3["TMname"].ToString()) + "</option>");
                                    else
                                        s.Append("<option value=\"" + dr3["TMid"].ToString() + "\">" + Base_Code.OutputText(dr3["TMname"].ToString()) + "</option>");
                                }
                                s.Append("</optgroup>");
                            }
                            else
                            {
                                if (charicd == dr2["TMid"].ToString())
                                    s.Append("<option value=\"" + dr2["TMid"].ToString() + "\" selected=\"selected\">" + Base_Code.OutputText(dr2["TMname"].ToString()) + "</option>");
                                else
                                    s.Append("<option value=\"" + dr2["TMid"].ToString() + "\">" + Base_Code.OutputText(dr2["TMname"].ToString()) + "</option>");
                            }
                        }
                        s.Append("</select>");
                        s.Append("</div></div>");
                        // After every second drop-down the current row div is closed and a new one
                        // opened, so drop-downs pair up two per row. With three drop-downs, i is 2
                        // after the second one, and that starts a new row for the third.
                        if (i % 2 == 0)
                        {
                            s.Append(" </div><div class=\"layui-form-item calvito-win-item\">");
                        }
                        i++;
                    }
                    // Closes the last open row div, which stays empty when there are no drop-downs
                    // or when their count is even, because the pairing step already opened it. The
                    // next line closes the calvito-win-item-box wrapper.
                    s.Append(" </div>");
                    s.Append(" </div>");

                    // Ends the left layui-col-xs9 column of fields and starts the right
                    // layui-col-xs3 column that holds the picture.
                    s.Append("</div><div class=\"layui-col-xs3\">");
                    s.Append("<div class=\"char-pic\">");
                    // An empty MCImage falls back to a fixed image path; otherwise the stored
                    // value, after OutputText, becomes the src.
                    if (dr_char["MCImage"].ToString() == "")
                        s.Append("<img src=\"images/picture/m/11.png\" id=\"chara-pic\" />");
                    else
                        s.Append("<img src=\"" + Base_Code.OutputText(dr_char["MCImage"].ToString()) + "\" id=\"chara-pic\" />");

                    // Both links call charcter_pic with 'upload' or 'chose'. The img keeps the id
                    // chara-pic in both branches, so the same element is addressed either way.
                    s.Append("<div class=\"mlink\"><a href=\"javascript:void(0)\" onclick=\"charcter_pic('upload')\">上传</a>");
                    s.Append("<a href=\"javascript:void(0)\" onclick=\"charcter_pic('chose')\">选择</a></div>");
                    s.Append("</div></div>");
                    s.Append("<div class=\"layui-form-item\">");
                    s.Append("<label class=\"layui-form-label calvito-win-label\">人物简介</label>");
                    s.Append("<div class=\"layui-input-block\" style=\"padding-top: 5px;\">");
                    s.Append("<textarea placeholder=\"选填项目\" id=\"txt_remark\" class=\"layui-textarea\" style=\"min-height: 200px; width: 95%;\">" + Base_Code.OutputText(dr_char["MCSummary"].ToString()) + "</textarea>");
                    s.Append("</div></div><div class=\"datasplae-15\"></div>");
                    s.Append("<div class=\"layui-form-item\"><div class=\"layui-input-block calvito-win-label\">");
                    s.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"characters_save();\">保存</button>");
                    s.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.closeAll();\">关闭</button>");
                    s.Append("</div></div></div></div>");
                    // dr's TMGuid and the character's MCid are written into hidden inputs beside
                    // the form; the blank branch writes 0 for the id.
                    s.Append("<input id=\"Winhid_Character_guid\" type=\"hidden\" value=\"" + dr["TMGuid"].ToString() + "\" />");
                    s.Append("<input id=\"hid_character_cid\" type=\"hidden\" value=\"" + dr_char["MCid"].ToString() + "\" />");

                }
                else
                {
                    // Blank form for a new character: the same element ids and structure as the
                    // edit branch, but with no value attributes and no selected options.
                    s.Append("<div class=\"characterwinbox\" id=\"character_box\"><div class=\"layui-form\" lay-filter=\"characters\">");
                    s.Append("<div class=\"layui-col-xs9\"><div class=\"layui-form-item calvito-win-item\">");
                    s.Append("<div class=\"layui-inline\">");
                    s.Append("<label class=\"layui-form-label calvito-win-label\">姓名</label>");
                    s.Append("<div class=\"layui-input-inline calvito-win-inline\">");
                    s.Append("<input type=\"text\" id=\"txt_name\" name=\"title\" lay-verify=\"title\" autocomplete=\"off\" maxlength=\"50\" placeholder=\"请输入姓名\" class=\"layui-input\">");
                    s.Append("</div></div><div class=\"layui-inline\">");
                    s.Append("<label class=\"layui-form-label calvito-win-label\">性别</label>");
                    s.Append("<div class=\"layui-input-inline calvito-win-inline\">");
                    s.Append("<select name=\"modules\" id=\"dl_sex\">");
                    s.Append("<option value=\"\">性别</option>");
                    s.Append("<option value=\"男性\">男性</option>");
                    s.Append("<option value=\"女性\">女性</option>");
                    s.Append("<option value=\"未知\">未知</option>");
                    s.Append("</select>");
                    s.Append("</div></div></div><div class=\"layui-form-item calvito-win-item\">");
                    s.Append("<div class=\"layui-inline\">");
                    s.Append("<label class=\"layui-form-label calvito-win-label\">年龄</label>");
                    s.Append("<div class=\"layui-input-inline calvito-win-inline\">");


                    s.Append("<input type=\"text\" id=\"txt_age\" name=\"title\" lay-verify=\"title\" autocomplete=\"off\" ");
                    s.Append("maxlength=\"30\" placeholder=\"年龄\" class=\"layui-input\">");
                    s.Append("</div></div><div class=\"layui-inline\">");
                    s.Append("<label class=\"layui-form-label calvito-win-label\">荣誉</label>");
                    s.Append("<div class=\"layui-input-inline calvito-win-inline\">");
                    s.Append("<input type=\"text\" id=\"txt_honor\" name=\"title\" lay-verify=\"title\" autocomplete=\"off\" ");
                    s.Append("maxlength=\"30\" placeholder=\"荣誉\" class=\"layui-input\">");
                    s.Append("</div></div></div>");



                    //显示子项
                    s.Append("<div class=\"calvito-win-item-box\">");
                    int i = 1;
                    // Runs the same catalog query and row pairing as the edit branch but looks up
                    // no current choice, so every drop-down opens on its placeholder.
                    DataTable dtt = Data_Sqlite.iData_Table("Select * From ATM_Catalog where TMPubFlag>0 and TMBGuid='" + (bookguid ?? "").Replace("'", "''") + "' and TMDelFlag='0' order by TMPubFlag asc,TMid Asc");
                    s.Append("<div class=\"layui-form-item calvito-win-item\">");
                    foreach (DataRow dr1 in dtt.Rows)
                    {
                        s.Append("<div class=\"layui-inline\">");
                        s.Append("<label class=\"layui-form-label calvito-win-label\">" + Base_Code.OutputText(dr1["TMname"].ToString()) + "</label>");
                        s.Append("<div class=\"layui-input-inline calvito-win-inline\">");
                        s.Append("<select name=\"quiz\" id=\"dl_temp_" + dr1["TMPubFlag"].ToString() + "\">");
                        s.Append("<option value=\"\">请选择" + Base_Code.OutputText(dr1["TMname"].ToString()) + "</option>");
                        DataTable dta = Data_Sqlite.iData_Table("Select * From ATM_Catalog where TMpguid='" + dr1["TMGuid"].ToString() + "' and TMDelFlag='0'  order by TMPubFlag asc,TMid Asc");
                        foreach (DataRow dr2 in dta.Rows)
                        {
                            // Children that have their own children become optgroups, and
                            // childless children become plain options, exactly as in the edit
                            // branch.
                            DataTable dtb = Data_Sqlite.iData_Table("Select * From ATM_Catalog where TMpguid='" + dr2["TMGuid"].ToString() + "' and TMDelFlag='0'  order by TMPubFlag asc,TMid Asc");
                            if (dtb.Rows.Count != 0)
                            {
                                s.Append("<optgroup label=\"" + Base_Code.OutputText(dr2["TMname"].ToString()) + "\">");
                                foreach (DataRow dr3 in dtb.Rows)
                                {
                                    s.Append("<option value=\"" + dr3["TMid"].ToString() + "\">" + Base_Code.OutputText(dr3["TMname"].ToString()) + "</option>");
                                }
                                s.Append("</optgroup>");
                            }
                            else
                            {
                                s.Append("<option value=\"" + dr2["TMid"].ToString() + "\">" + Base_Code.OutputText(dr2["TMname"].ToString()) + "</option>");
                            }
                        }

                        s.Append("</select>");
                        s.Append("</div></div>");
                        if (i % 2 == 0)
                        {
                            s.Append(" </div><div class=\"layui-form-item calvito-win-item\">");
                        }
                        i++;
                    }
                    s.Append(" </div>");
                    s.Append(" </div>");

                    s.Append("</div><div class=\"layui-col-xs3\">");
                    s.Append("<div class=\"char-pic\">");
                    // A new character always starts with a fixed default image path, which differs
                    // from the edit branch's fallback for an empty MCImage.
                    s.Append("<img src=\"images/picture/m/10.png\" id=\"chara-pic\" />");
                    s.Append("<div class=\"mlink\"><a href=\"javascript:void(0)\" onclick=\"charcter_pic('upload')\">上传</a>");
                    s.Append("<a href=\"javascript:void(0)\" onclick=\"charcter_pic('chose')\">选择</a></div>");
                    s.Append("</div></div>");
                    s.Append("<div class=\"layui-form-item\">");
                    s.Append("<label class=\"layui-form-label calvito-win-label\">人物简介</label>");
                    s.Append("<div class=\"layui-input-block\" style=\"padding-top: 5px;\">");
                    s.Append("<textarea placeholder=\"选填项目\"  id=\"txt_remark\" class=\"layui-textarea\" style=\"min-height: 200px; width: 95%;\"></textarea>");
                    s.Append("</div></div><div class=\"datasplae-15\"></div>");
                    s.Append("<div class=\"layui-form-item\"><div class=\"layui-input-block calvito-win-label\">");
                    s.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"characters_save();\">保存</button>");
                    s.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.closeAll();\">关闭</button>");
                    s.Append("</div></div></div></div>");
                    s.Append("<input id=\"Winhid_Character_guid\" type=\"hidden\" value=\"" + dr["TMGuid"].ToString() + "\" />");
                    // The id is written as 0 because no character row exists yet.
                    s.Append("<input id=\"hid_character_cid\" type=\"hidden\" value=\"0\" />");

                }

            }

            return s.ToString();
        }
        public static string GetCheckFlagValue(string flag)
        {
            string v="";

            return v;
        }
    }
}
