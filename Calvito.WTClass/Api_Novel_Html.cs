/*
 * Builds HTML fragments for the novel pages as strings: an edit form for a work's settings, and a
 * read-only preview of a work with its volumes and chapters. Both methods take a DataRow whose
 * MN-prefixed columns supply the cover path, name, overview, word count, GUID and module switches.
 * When no row is given, the edit form takes its default switches from Api_System. The preview
 * queries ATM_Catalog and ATM_Topic through Data_Sqlite for its volume and chapter lists. Neither
 * method keeps state between calls; each returns the finished markup to the caller.
 */
using System;
using System.Data;
using System.Text;
using Calvito.Base;
using Calvito.WTClass;
using Calvito.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Calvito.WTClass
{
    /// <summary>
    /// 输出网页（大纲思路页面）
    /// </summary>
    public class Api_Novel_Html
    {
        public Api_Novel_Html() { }

        /// <summary>
        /// 设置作品
        /// </summary>
        /// <returns></returns>
        public string Book_Edit_Html(DataRow dr)
        {
            // Builds one of two forms with the same layout and the same element ids. A non-null
            // row gives an edit form filled from that work's columns. A null row gives a blank
            // form for a new work.
            StringBuilder n = new StringBuilder();
            // The two branches differ only in where values come from: the row's MN* columns here,
            // or the system's Novel* defaults in the else branch.
            if (dr != null)
            {
                n.Append("<div class=\"datawinbox\" id=\"book_box\">");
                n.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
                n.Append("<div class=\"layui-form-item\">");
                n.Append("<label class=\"layui-form-label\">作品封面</label><div class=\"layui-input-block\">");
                n.Append("<div class=\"layui-col-xs10\"><a href=\"javascript:void(0)\" onclick=\"cover_load()\" title=\"点击上传\">");
                // An empty MNPicPath falls back to the bundled images/bookcover.png. The img keeps
                // id bookcover in both cases, so cover_load has one fixed element to target
                // whichever image is shown.
                if (dr["MNPicPath"].ToString() == "")
                {
                    n.Append("<img src=\"images/bookcover.png\" id=\"bookcover\" class=\"bookcover\" />");
                }
                else
                {
                    n.Append("<img src=\"" + Base_Code.OutputText(dr["MNPicPath"].ToString()) + "\" id=\"bookcover\" class=\"bookcover\" />");
                }
                n.Append("</a></div></div></div> <div class=\"datasplae-15\"></div>");
                n.Append("<div class=\"layui-form-item\">");
                n.Append("<label class=\"layui-form-label\">作品名称</label>");
                n.Append("<div class=\"layui-input-block\">");
                n.Append("<div class=\"layui-col-xs10\">");
                n.Append("<input type=\"text\" name=\"title\" id=\"book_title\" value=\"" + Base_Code.OutputText(dr["MNname"].ToString()) + "\"");
                n.Append(" lay-verify=\"title\" autocomplete=\"off\" placeholder=\"请输入作品名称\" maxlength=\"120\" class=\"layui-input\">");
                n.Append("</div>");
                n.Append("</div>");
                n.Append("</div>");
                n.Append("<div class=\"layui-form-item\" pane=\"\">");
                n.Append("<label class=\"layui-form-label\">作品选项</label>");
                n.Append("<div class=\"layui-input-block\">  ");
                // Each module switch is read through Check_intid and compared with the string "1".
                // Only that exact result renders the checkbox as checked. For example, an
                // MNStroyOn of "1" gives a ticked 启用故事 box, and any other result gives an unticked
                // one.
                if (Base_Code.Check_intid(dr["MNStroyOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_story\" name=\"story\" value=\"story\" lay-skin=\"primary\" title=\"启用故事\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_story\" name=\"story\" value=\"story\" lay-skin=\"primary\" title=\"启用故事\">");
                }
                if ( Base_Code.Check_intid(dr["MNSetupOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_rules\" name=\"rules\" value=\"rules\" lay-skin=\"primary\" title=\"启用设定\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_rules\" name=\"rules\" value=\"rules\" lay-skin=\"primary\" title=\"启用设定\">");
                }
                if ( Base_Code.Check_intid(dr["MNSharacterOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_sharacter\" name=\"sharacter\" value=\"sharacter\" lay-skin=\"primary\" title=\"启用人物\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_sharacter\" name=\"sharacter\" value=\"sharacter\" lay-skin=\"primary\" title=\"启用人物\"><br />");
                }
                if ( Base_Code.Check_intid(dr["MNBookOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_catalog\" name=\"catalog\" value=\"catalog\" lay-skin=\"primary\" title=\"启用写作\"><br />");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_catalog\" name=\"catalog\" value=\"catalog\" lay-skin=\"primary\" title=\"启用写作\">");
                }
                if ( Base_Code.Check_intid(dr["MNAfflatusOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_ideas\" name=\"ideas\" value=\"ideas\" lay-skin=\"primary\" title=\"启用细纲\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_ideas\" name=\"ideas\" value=\"ideas\" lay-skin=\"primary\" title=\"启用细纲\">");
                }
                if ( Base_Code.Check_intid(dr["MNMaterialOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_material\" name=\"primary\" value=\"material\" lay-skin=\"primary\" title=\"启用素材\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_material\" name=\"primary\" value=\"material\" lay-skin=\"primary\" title=\"启用素材\">");
                }
                if ( Base_Code.Check_intid(dr["MNSynopsisOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_synopsis\" name=\"primary\" value=\"synopsis\" lay-skin=\"primary\" title=\"启用事件轴\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_synopsis\" name=\"primary\" value=\"synopsis\" lay-skin=\"primary\" title=\"启用事件轴\">");
                }
                // The work's GUID goes into a hidden input with id book_guid. Filling it here and
                // leaving it empty in the new-work branch is the only difference in this form's
                // hidden data between editing a work and creating one.
                n.Append("<input id=\"book_guid\" type=\"hidden\" value=\"" + dr["MNGUID"].ToString() + "\" />");
                n.Append("</div></div>");
                n.Append("<div class=\"datasplae-10\"></div>");
                n.Append("<div class=\"layui-form-item\">");
                n.Append("<label class=\"layui-form-label\">作品概述</label><div class=\"layui-input-block\">");
                n.Append("<div class=\"layui-col-xs11\">");
                // The overview text is placed between the textarea tags rather than in a value
                // attribute, because a textarea takes its initial content from its body.
                n.Append("<textarea placeholder=\"作品概述\" id=\"txt_content\" class=\"layui-textarea\" style=\"height: 168px;\">" + Base_Code.OutputText(dr["MNOverview"].ToString()) + "</textarea>");
                n.Append("</div></div></div>");
                n.Append("<div class=\"datasplae-20\">");
                n.Append("</div>");
                n.Append("<div class=\"layui-form-item\">");
                n.Append("<div class=\"layui-input-block\">");
                n.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"Book_Save();\">保存</button>");
                n.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.closeAll();\">关闭</button>");
                n.Append("</div>");
                n.Append("</div>");
                n.Append("</div>");
                n.Append("</div>");

            }
            else
             {
                // New-work form: no row exists, so the cover is always the default image, and the
                // title and overview start empty.
                n.Append("<div class=\"datawinbox\" id=\"book_box\">");
                n.Append("<div class=\"layui-form\" lay-filter=\"bookinfo\">");
                n.Append("<div class=\"layui-form-item\">");
                n.Append("<label class=\"layui-form-label\">作品封面</label><div class=\"layui-input-block\">");
                n.Append("<div class=\"layui-col-xs10\"><a href=\"javascript:void(0)\" onclick=\"cover_load()\" title=\"点击上传\">");
                n.Append("<img src=\"images/bookcover.png\" id=\"bookcover\" class=\"bookcover\" /></a>");

                n.Append("</div></div></div> <div class=\"datasplae-15\"></div>");
                n.Append("<div class=\"layui-form-item\">");
                n.Append("<label class=\"layui-form-label\">作品名称</label>");
                n.Append("<div class=\"layui-input-block\">");
                n.Append("<div class=\"layui-col-xs10\">");
                n.Append("<input type=\"text\" name=\"title\" id=\"book_title\"");
                n.Append(" lay-verify=\"title\" autocomplete=\"off\" placeholder=\"请输入作品名称\" maxlength=\"120\" class=\"layui-input\">");
                n.Append("</div>");
                n.Append("</div>");
                n.Append("</div>");
                n.Append("<div class=\"layui-form-item\" pane=\"\">");
                n.Append("<label class=\"layui-form-label\">作品选项</label>");
                n.Append("<div class=\"layui-input-block\">");
                // Fetches the system settings row once. Its Novel*On columns decide which modules
                // are ticked by default for a new work, using the same "1" test as the edit
                // branch.
                DataRow dt = new Api_System().System_DataRow();
                if (Base_Code.Check_intid(dt["NovelStroyOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_story\" name=\"story\" value=\"story\" lay-skin=\"primary\" title=\"启用故事\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_story\" name=\"story\" value=\"story\" lay-skin=\"primary\" title=\"启用故事\">");
                }
                if (Base_Code.Check_intid(dt["NovelSetupOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_rules\" name=\"rules\" value=\"rules\" lay-skin=\"primary\" title=\"启用设定\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_rules\" name=\"rules\" value=\"rules\" lay-skin=\"primary\" title=\"启用设定\">");
                }
                if (Base_Code.Check_intid(dt["NovelSharacterOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_sharacter\" name=\"sharacter\" value=\"sharacter\" lay-skin=\"primary\" title=\"启用人物\"><br />");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_sharacter\" name=\"sharacter\" value=\"sharacter\" lay-skin=\"primary\" title=\"启用人物\"><br />");
                }
                if (Base_Code.Check_intid(dt["NovelBookOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_catalog\" name=\"catalog\" value=\"catalog\" lay-skin=\"primary\" title=\"启用写作\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_catalog\" name=\"catalog\" value=\"catalog\" lay-skin=\"primary\" title=\"启用写作\">");
                }
                if (Base_Code.Check_intid(dt["NovelAfflatusOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_ideas\" name=\"ideas\" value=\"ideas\" lay-skin=\"primary\" title=\"启用细纲\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_ideas\" name=\"ideas\" value=\"ideas\" lay-skin=\"primary\" title=\"启用细纲\">");
                }
                if (Base_Code.Check_intid(dt["NovelMaterialOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_material\" name=\"primary\" value=\"material\" lay-skin=\"primary\" title=\"启用素材\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_material\" name=\"primary\" value=\"material\" lay-skin=\"primary\" title=\"启用素材\">");
                }
                if (Base_Code.Check_intid(dt["NovelSynopsisOn"].ToString()) == "1")
                {
                    n.Append("<input type=\"checkbox\" checked=\"checked\" id=\"book_synopsis\" name=\"primary\" value=\"synopsis\" lay-skin=\"primary\" title=\"启用事件轴\">");
                }
                else
                {
                    n.Append("<input type=\"checkbox\" id=\"book_synopsis\" name=\"primary\" value=\"synopsis\" lay-skin=\"primary\" title=\"启用事件轴\">");
                }
                // The empty book_guid marks the form as belonging to a work that has no GUID yet.
                n.Append("<input id=\"book_guid\" type=\"hidden\" value=\"\" />");
                n.Append("</div></div>");
                n.Append("<div class=\"datasplae-10\"></div>");
                n.Append("<div class=\"layui-form-item\">");
                n.Append("<label class=\"layui-form-label\">作品概述</label><div class=\"layui-input-block\">");
                n.Append("<div class=\"layui-col-xs11\">");
                n.Append("<textarea placeholder=\"作品概述\" id=\"txt_content\" class=\"layui-textarea\" style=\"height: 168px;\"></textarea>");
                n.Append("</div></div></div>");
                n.Append("<div class=\"datasplae-20\">");
                n.Append("</div>");
                n.Append("<div class=\"layui-form-item\">");
                n.Append("<div class=\"layui-input-block\">");
                n.Append("<button type=\"button\" class=\"layui-btn layui-btn-normal\" onclick=\"Book_Save();\">保存</button>");
                n.Append("<button type=\"button\" class=\"layui-btn layui-btn-primary\" onclick=\"layer.closeAll();\">关闭</button>");
                n.Append("</div>");
                n.Append("</div>");

                n.Append("</div>");
                n.Append("</div>");

            }


            // Both branches close every wrapper they open, so the caller always gets the full
            // book_box block.
            return n.ToString();
        }

        /// <summary>
        /// 预览作品
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string Book_Preview_Html(DataRow dr)
        {
            // sb collects the page. sb1 holds one volume's chapter list items and sb2 that
            // volume's header. The two are kept apart because the header shows totals that are
            // known only after all the chapters have been read.
            StringBuilder sb = new StringBuilder();
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            // Running word total for the volume being built. It is reset at the start of each
            // volume so totals do not carry over.
            int volwordcount = 0;
            // A null row gives an empty string. The header block and the volume list are only
            // built for an existing work.
            if (dr != null)
            {

                sb.Append("<div class=\"book-box\">");
                // Same cover fallback as the edit form: an empty MNPicPath shows
                // images/bookcover.png.
                if (dr["MNPicPath"].ToString() == "")
                {
                    sb.Append("<div class=\"book-pic\"><img src=\"images/bookcover.png\" /></div>");
                }
                else
                {
                    sb.Append("<div class=\"book-pic\"><img src=\"" + Base_Code.OutputText(dr["MNPicPath"].ToString()) + "\" /></div>");
                }

                sb.Append("<div class=\"book-info\">");
                sb.Append("<div class=\"book-name\">" + Base_Code.OutputText(dr["MNname"].ToString()) + "</div>");
                // The work's total word count is shown as it is stored in MNWords, after
                // Check_intid. It is not worked out from the chapters listed below.
                sb.Append("<div class=\"book-tag\">字数：" + Base_Code.Check_intid(dr["MNWords"].ToString()) + "字</div>");
                sb.Append("<div class=\"book-cninfo\">" + Calvito.Base.Base_Code.ShowTextBox(Base_Code.OutputText(dr["MNOverview"].ToString())) + "</div></div></div>");
                sb.Append("<div class=\"bw-item\">");

                string sqltext = "";
                DataTable dj2;
                // Volumes are this work's top-level catalog entries: not deleted, TMModel '3', and
                // with a null or empty parent GUID. They are ordered by TMorder, with TMid
                // breaking ties. Doubling single quotes keeps a quote inside the GUID from closing
                // the SQL literal.
                sqltext = "Select TMid,TMGuid,TMname From ATM_Catalog where TMDelFlag='0' and TMBGuid='" + dr["MNGUID"].ToString().Replace("'", "''") + "' and TMModel='3' and (TMpguid is null or TMpguid='')  order by TMorder asc,TMid Asc";
                DataTable dj1 = Data_Sqlite.iData_Table(sqltext);
                // Each volume costs one extra query for its chapters, so the number of queries
                // grows with the number of volumes.
                foreach (DataRow drt1 in dj1.Rows)
                {
                    volwordcount = 0;

                    // Chapters are children of the volume joined to ATM_Topic on GUID. Because
                    // this is an inner join, a child entry with no matching topic row is neither
                    // listed nor counted in the volume's totals.
                    sqltext = "select a.TMGuid,a.TMname,a.TMModel,c.AMWords,c.AMGuid From ATM_Catalog as a,ATM_Topic as c where a.TMGuid=c.AMGuid ";
                    sqltext += " and a.TMDelFlag='0'  and a.TMpguid='" + drt1["TMGuid"].ToString().Replace("'", "''") + "'  order by a.TMorder asc,a.TMid Asc";     
                    dj2 = Data_Sqlite.iData_Table(sqltext);
                    foreach (DataRow drt in dj2.Rows)
                    {
                        // Adds each chapter's word count, after Check_intid and Convert.ToInt32,
                        // to the volume total. For example, chapters of 1200 and 800 words leave
                        // volwordcount at 2000.
                        volwordcount += Convert.ToInt32(Base_Code.Check_intid(drt["AMWords"].ToString()));
                        // Each chapter becomes a list item whose click calls Topic_Preview with
                        // the literal 'topic' and the chapter's AMGuid passed twice. The item
                        // shows the chapter name and its own word count.
                        sb1.Append("<li><a href=\"javascript:void(0);\" title=\"" + Base_Code.OutputText(drt["TMname"].ToString()) + "\" onclick=\"Topic_Preview(" + "'topic','" + drt["AMGuid"] + "','" + drt["AMGuid"] + "')\">" + "<span>" + Base_Code.OutputText(drt["TMname"].ToString()) + "</span><label>" + Base_Code.Check_intid(drt["AMWords"].ToString()) + "字</label></a></li>");
                    }

                    // The volume header is written only after the chapter loop, so it can include
                    // the chapter count and word total just gathered.
                    sb2.Append("<div class=\"vol-list\">");
                    sb2.Append("<div class=\"vol-bar\" id=\"v1000\">");
                    sb2.Append("<div class=\"vol-bar-left\">");
                    // Shows the volume name, chapter count and word total. With two chapters
                    // totalling 2000 words this renders as "·共2章" followed by "本卷共2000字".
                    sb2.Append(Base_Code.OutputText(drt1["TMname"].ToString()) + "·共" + dj2.Rows.Count + "章" + "<span>" + "本卷共" + (volwordcount) + "字</span>");//展示章节的数量和每卷的总字数
                    sb2.Append("</div>");
                    sb2.Append("<div class=\"vol-bar-right\">");
                    // The toggle link's id (cnk + TMid) and the list container's id (vc + TMid)
                    // share the volume's TMid. showvolume is called with that same TMid, which
                    // ties each arrow to its own chapter list.
                    sb2.Append("<a href=\"javascript:void(0)\" onclick=\"showvolume('" + drt1["TMid"] + "')\"" + " id=\"cnk" + drt1["TMid"] + "\">" + "<i class=\"fa fa-angle-up\" aria-hidden=\"true\"></i></a></div>");
                    sb2.Append("</div>");
                    sb2.Append("<div class=\"vol-item\" id=\"vc" + drt1["TMid"] + "\">");//每章展示内容
                    sb2.Append("<ul>"); 
                    // The header goes in before the items so the page reads header, then list.
                    // Both buffers are then replaced with new ones so the next volume starts
                    // empty.
                    sb.Append(sb2);
                    sb.Append(sb1);
                    sb2 = new StringBuilder();
                    sb1 = new StringBuilder();
                    sb.Append("</ul>");
                    sb.Append("</div>");
                    sb.Append("</div>");
                }
                // Closes the bw-item wrapper opened before the volume loop. It is written even
                // when the work has no volumes.
                sb.Append("</div>");

            }
            return sb.ToString();
        }
    }
}
