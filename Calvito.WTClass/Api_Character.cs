/*
 * Builds the HTML fragments and JSON replies for a book's characters on top of the SQLite helpers
 * in Calvito.Data.Data_Sqlite, composing each SQL statement as a string with quoted values passed
 * through Sql_Quote, Base_Code.InputText or Base_Code.Check_intid. Character_List renders
 * character cards filtered by catalog and, through Getsqland, by an attribute category, while
 * Character_Group renders the category menu whose links carry the flag and id pairs used for that
 * filtering. Characters_Act feeds a catalog row and an optional character row to
 * Api_Character_Html for the edit form, and Characters_Save inserts or updates a row from the
 * posted JSON. Characters_Delete removes a character with its relationship rows and rebuilds other
 * characters' link lists. Images_Action stores a base64 picture as a JPEG and returns its relative
 * path.
 */
using System;
using System.Linq;
using System.Text;
using Calvito.Base;
using Calvito.Data;
using System.Data;
using Calvito.Entity;
using Newtonsoft.Json;
using System.IO;
using System.Net;

namespace Calvito.WTClass
{
    /// <summary>
    /// 用于处理人物的API类
    /// </summary>
    public class Api_Character
    {

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string Sql_Quote(string value)
        {
            // Doubles every apostrophe so the value can sit inside a single-quoted SQL literal,
            // for example O'Neil becomes O''Neil; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 人物列表
        /// </summary>
        public string Character_List(string bookguid, string guid, string flag, string cid)
        {
            StringBuilder html = new StringBuilder();
            string sql;

            // Base filter: characters of the given book whose MCDelFlag is '0'; every later
            // condition is appended with " and".
            sql = "select * From ATM_Characters where MCDelFlag='0' and MCBookGuid='" + Sql_Quote(bookguid) + "'";

            // Only a guid longer than 30 characters triggers catalog filtering; shorter values
            // list the whole book.
            if (guid.Length > 30)
            {
                DataTable drs1 = Calvito.Data.Data_Sqlite.iData_Table("Select TMGuid From ATM_Catalog where TMpguid='" + Sql_Quote(guid) + "'");
                if (drs1.Rows.Count > 0)
                {
                    // Matches the catalog itself or any direct child, one level deep only; a guid
                    // g with children A and B gives " and (MCCatalogGuid='g'  or MCCatalogGuid='A'
                    // or MCCatalogGuid='B' )".
                    sql = sql + " and (MCCatalogGuid='" + Sql_Quote(guid) + "' ";
                    foreach (DataRow dr1 in drs1.Rows)
                    {
                        sql = sql + " or MCCatalogGuid='" + dr1["TMGuid"] + "' ";
                    }
                    sql += ")";
                }
                else
                {
                    sql = sql + " and MCCatalogGuid='" + Sql_Quote(guid) + "' ";
                }
            }

            // A cid that Check_intid turns into "0" adds no attribute filter.
            if (Base_Code.Check_intid(cid) != "0")
            {
                sql += Getsqland(flag, cid);
            }

            // Ordering is applied last so it follows every appended condition.
            sql += " order by MCorder asc,MCid desc";
            DataTable drs = Calvito.Data.Data_Sqlite.iData_Table(sql);

            // Each row becomes one card with picture, name, sex, age, job, summary and edit/delete
            // links; no rows give an empty string.
            foreach (DataRow dr in drs.Rows)
            {
                html.Append("<div class=\"chara-li\"><div class=\"chinfo\"><div class=\"chpic\">");
                // An empty MCImage falls back to the default picture.
                if (dr["MCImage"].ToString() == "")
                {
                    html.Append("<img src=\"images/picture/m/11.png\"  />");
                }
                else
                {
                    html.Append("<img src=\"" + WebUtility.HtmlEncode(dr["MCImage"].ToString()) + "\" />");
                }

                html.Append("</div><div class=\"chlist\">");
                html.Append("<h2>" + dr["MCname"].ToString() + "</h2>");
                html.Append("<p>性别：" + WebUtility.HtmlEncode(dr["MCSex"].ToString()) + "</p>");
                html.Append("<p>年龄：" + WebUtility.HtmlEncode(dr["MCAge"].ToString()) + "</p>");
                html.Append("<p>职业：" + dr["MJobs"].ToString() + "</p>");
                html.Append("</div></div><div class=\"chremark\">");
                html.Append("<div class=\"chrlable\">人物简介</div>");
                html.Append("<div class=\"chrcontent\">");
                html.Append(Base_Code.OutputText(dr["MCSummary"].ToString()) + "</div>");
                html.Append("</div>");
                html.Append("<div class=\"chfoot\">");
                // The edit and delete links hand the row's MCid to the client-side functions
                // characters_act and characters_delete.
                html.Append("<a href=\"javascript:;\" onclick=\"characters_act('" + dr["MCid"].ToString() + "');\">");
                html.Append("<i class=\"fa fa-pencil\" aria-hidden=\"true\"></i>编辑</a>");
                html.Append("<a href=\"javascript:;\" onclick=\"characters_delete('" + dr["MCid"].ToString() + "');\">");
                html.Append("<i class=\"fa fa-trash-o\" aria-hidden=\"true\"></i>删除</a>");
                html.Append("</div></div>");
            }

            return html.ToString();

        }

        /// <summary>
        /// 取人物列表的属性筛选sql
        /// </summary>
        public string Getsqland(string flag, string cid)
        {

            string sqland = "";
            string cids = "";
            // A cid of "0" returns an empty string, adding nothing to the query.
            if (cid != "0")
            {
                // The list always begins with cid itself, whether or not a catalog entry with that
                // TMid exists.
                cids = cid;

                DataRow dr;
                DataTable drs;

                // When the catalog entry exists, the TMids of its non-deleted direct children are
                // appended, so cid 5 with children 8 and 9 gives "5,8,9".
                if (Calvito.Data.Data_Sqlite.iData_Count("ATM_Catalog where TMid='" + Sql_Quote(cid) + "'"))
                {
                    dr = Calvito.Data.Data_Sqlite.iData_Row("Select TMGuid From ATM_Catalog where TMid='" + Sql_Quote(cid) + "'");
                    drs = Calvito.Data.Data_Sqlite.iData_Table("Select TMid From ATM_Catalog where TMpguid='" + dr["TMGuid"].ToString() + "' and TMDelFlag='0'");
                    if (drs.Rows.Count > 0)
                    {
                        foreach (DataRow records in drs.Rows)
                        {
                            cids = cids + "," + records["TMid"];
                        }
                    }
                }

                // The list goes through Base_Code.Check_String_List before it is placed inside IN
                // (...).
                cids = Base_Code.Check_String_List(cids);
                // The flag picks the ID column to test; any flag other than "1" to "6" leaves
                // sqland empty, so no filter is applied.
                switch (flag)
                {
                    case "1":
                        sqland = " and MSkillID in (" + cids + ")";
                        break;
                    case "2":
                        sqland = " and MPanoplylID in (" + cids + ")";
                        break;
                    case "3":
                        sqland = " and MFactionsID in (" + cids + ")";
                        break;
                    case "4":
                        sqland = " and MRaceID in (" + cids + ")";
                        break;
                    case "5":
                        sqland = " and MNationID in (" + cids + ")";
                        break;
                    case "6":
                        sqland = " and MJobsID in (" + cids + ")";
                        break;
                }
            }

            return sqland;
        }

        /// <summary>
        /// 人物编辑页面
        /// </summary>
        public string Characters_Act(string bookguid, string guid, string cid)
        {
            // Starts as success with an empty message; only an exception changes msg to 1000.
            Public_Msg pmsg = new Public_Msg();
            pmsg.msg = 0;
            pmsg.merror = "";

            string returnstr = "";

            try
            {
                string sql = "select * From ATM_Catalog where TMGuid='" + Sql_Quote(guid) + "'";

                DataRow drc = Calvito.Data.Data_Sqlite.iData_Row(sql);
                DataRow drcs = null;

                // drcs stays null when no character has this MCid, and it is passed to
                // Characters_Edit_Html as null.
                if (Calvito.Data.Data_Sqlite.iData_Count("ATM_Characters where MCid='" + Calvito.Base.Base_Code.Check_intid(cid) + "'"))
                {
                    drcs = Calvito.Data.Data_Sqlite.iData_Row("Select * From ATM_Characters where MCid='" + Calvito.Base.Base_Code.Check_intid(cid) + "'");
                }

                returnstr = new Api_Character_Html().Characters_Edit_Html(drc, bookguid, drcs);
            }
            catch
            {
                pmsg.msg = 1000;
                pmsg.merror = "数据错误。";
            }
            // On failure returnstr is still "", so data is an empty string rather than null.
            pmsg.data = returnstr.ToString();
            return JsonConvert.SerializeObject(pmsg);
        }

        /// <summary>
        /// 人物分类筛选
        /// </summary>
        public string Character_Group(string bookguid, string cguid)
        {
            Public_Msg pmsg = new Public_Msg();
            pmsg.msg = 0;
            pmsg.merror = "";

            StringBuilder html1 = new StringBuilder();
            StringBuilder html2 = new StringBuilder();

            // html1 collects tab headers and html2 one option list per header in the same order;
            // the first pair, "所有" and "不限", calls character_list('0','0').
            html1.Append("<li>所有</li>");
            html2.Append("<ul><li><a href=\"javascript:void(0)\" onclick=\"character_list('0','0')\">不限</a></li></ul>");

            // Top-level categories: the book's non-deleted catalog entries with TMCharLock '1' and
            // TMPubFlag above 0.
            string p_Sql = "select TMid,TMGuid,TMname,TMBGuid,TMpguid,TMpname,TMPubFlag From ATM_Catalog where TMBGuid='" + Sql_Quote(bookguid) + "' and TMDelFlag='0' and TMCharLock='1' and TMPubFlag>0 order by TMorder asc,TMid desc";

            DataTable prds = Calvito.Data.Data_Sqlite.iData_Table(p_Sql);
            foreach (DataRow pdr in prds.Rows)
            {
                html1.Append("<li>" + pdr["TMname"].ToString() + "</li>");

                // Direct children of each category supply its selectable options.
                string cSql = "select TMid,TMGuid,TMBGuid,TMname,TMpguid,TMpname,TMPubFlag From ATM_Catalog where TMpguid='" + pdr["TMGuid"].ToString() + "' and TMDelFlag='0' order by TMorder asc,TMid desc";

                DataTable crds = Calvito.Data.Data_Sqlite.iData_Table(cSql);

                // Each group's "不限" passes the group's TMPubFlag with '0'; children pass the same
                // TMPubFlag with their own TMid, so a group with TMPubFlag 3 and child TMid 12
                // yields character_list('3','12').
                html2.Append("<ul><li><a href=\"javascript:void(0)\" onclick=\"character_list('" + pdr["TMPubFlag"].ToString() + "','0')\">不限</a></li>");
                if (crds.Rows.Count != 0)
                {
                    foreach (DataRow cdr in crds.Rows)
                    {
                        html2.Append("<li><a href=\"javascript:void(0)\" onclick=\"character_list('" + pdr["TMPubFlag"].ToString() + "','" + cdr["TMid"].ToString() + "')\">" + cdr["TMname"].ToString() + "</a></li>");
                    }
                }
                html2.Append("</ul>");
            }
            pmsg.merror = "";
            // The i-th li in the hd block pairs with the i-th ul in the bd block.
            pmsg.data = "<div class=\"hd\"><ul>" + html1.ToString() + "</ul></div><div class=\"bd\">" + html2.ToString() + "</div>";

            return JsonConvert.SerializeObject(pmsg);
        }

        /// <summary>
        /// 人物保存
        /// </summary>
        public string Characters_Save(string formdata)
        {

            Public_Msg pmsg = new Public_Msg();
            StringBuilder sb = new StringBuilder();

            // Defaults to failure so an exception anywhere below is reported as 1000 "数据异常".
            pmsg.msg = 1000;
            pmsg.merror = "数据异常";

            try
            {
                Character_Formdata frm = JsonConvert.DeserializeObject<Character_Formdata>(formdata);

                string sql = "";
                string guid = Guid.NewGuid().ToString("N");

                // A non-zero cid updates that row; otherwise a new row is inserted.
                if (Base_Code.Check_intid(frm.cid) != "0")
                {
                    // The update leaves MCCatalogGuid, MCorder, MCFlag and MCDelFlag as they were;
                    // it sets only the listed columns.
                    sql = "update ATM_Characters set MCBookGuid='" + Sql_Quote(frm.bookguid) + "',";
                    sql += "MCname='" + Base_Code.InputText(frm.tname) + "',";
                    sql += "MCHonor='" + Sql_Quote(frm.thonor) + "',";
                    sql += "MCSex='" + Sql_Quote(frm.tsex) + "',MCAge='" + Sql_Quote(frm.tage) + "',";
                    sql += "MCSummary='" + Sql_Quote(frm.tremark) + "',";
                    sql += "MCImage='" + Sql_Quote(frm.tpic) + "',";
                    sql += "MSkillID='" + Base_Code.Check_intid(frm.templ1) + "',MSkill='" + Base_Code.InputText(frm.templ1_name) + "',";
                    sql += "MPanoplylID='" + Base_Code.Check_intid(frm.templ2) + "',MPanoply='" + Base_Code.InputText(frm.templ2_name) + "',";
                    sql += "MFactionsID='" + Base_Code.Check_intid(frm.templ3) + "',MFactions='" + Base_Code.InputText(frm.templ3_name) + "',";
                    sql += "MRaceID='" + Base_Code.Check_intid(frm.templ4) + "',MRace='" + Base_Code.InputText(frm.templ4_name) + "',";
                    sql += "MNationID='" + Base_Code.Check_intid(frm.templ5) + "',MNation='" + Base_Code.InputText(frm.templ5_name) + "',";
                    sql += "MJobsID='" + Base_Code.Check_intid(frm.templ6) + "',MJobs='" + Base_Code.InputText(frm.templ6_name) + "'";
                    sql += " where MCid='" + Base_Code.Check_intid(frm.cid) + "'";
                }
                else
                {
                    // New rows take MCCatalogGuid from docguid, MCFlag '主角', MCorder '1000' and
                    // MCDelFlag '0', so Character_List shows them immediately; unused text columns
                    // get empty strings.
                    sql = "Insert into ATM_Characters(";
                    sql += "MCBookGuid,MCCatalogGuid,MCname,";
                    sql += "MCIdentity,MCHonor,MCFlag,";
                    sql += "MCSex,MCAge,MCOutward,";
                    sql += "MCMettle,MCSummary,MCorder,";
                    sql += "MCRelation,MCChronicle,MCImage,";
                    sql += "MCDelFlag,MSkillID,MSkill,";
                    sql += "MPanoplylID,MPanoply,MFactionsID,";
                    sql += "MFactions,MRaceID,MRace,";
                    sql += "MNationID,MNation,MJobsID,";
                    sql += "MJobs,MChter1,MChter2,MChter3) values(";
                    sql += "'" + Sql_Quote(frm.bookguid) + "','" + Sql_Quote(frm.docguid) + "','" + Base_Code.InputText(frm.tname) + "',";
                    sql += "'','" + Sql_Quote(frm.thonor) + "','主角',";
                    sql += "'" + Sql_Quote(frm.tsex) + "','" + Sql_Quote(frm.tage) + "','',";
                    sql += "'','" + Sql_Quote(frm.tremark) + "','1000',";
                    sql += "'','','" + Sql_Quote(frm.tpic) + "',";
                    sql += "'0','" + Base_Code.Check_intid(frm.templ1) + "','" + Base_Code.InputText(frm.templ1_name) + "',";
                    sql += "'" + Base_Code.Check_intid(frm.templ2) + "','" + Base_Code.InputText(frm.templ2_name) + "','" + Base_Code.Check_intid(frm.templ3) + "',";
                    sql += "'" + Base_Code.InputText(frm.templ3_name) + "','" + Base_Code.Check_intid(frm.templ4) + "','" + Base_Code.InputText(frm.templ4_name) + "',";
                    sql += "'" + Base_Code.Check_intid(frm.templ5) + "','" + Base_Code.InputText(frm.templ5_name) + "','" + Base_Code.Check_intid(frm.templ6) + "',";
                    sql += "'" + Base_Code.InputText(frm.templ6_name) + "','','','')";
                }

                // The update helper's boolean result decides between msg 0 "保存成功" and msg 1
                // "保存失败".
                if (Calvito.Data.Data_Sqlite.iData_Update(sql))
                {
                    pmsg.msg = 0;
                    pmsg.merror = "保存成功";
                    pmsg.guid = "";
                    pmsg.data = sb.ToString();
                }
                else
                {
                    pmsg.msg = 1;
                    pmsg.merror = "保存失败";
                    pmsg.data = "";
                }

            }
            catch
            {
                pmsg.data = "";
            }
            return JsonConvert.SerializeObject(pmsg);
        }




        /// <summary>
        /// 人物删除
        /// </summary>
        public string Characters_Delete(string id)
        {
            Public_Msg pmsg = new Public_Msg();
            // Stays 1000 "数据异常" unless the main delete succeeds.
            pmsg.msg = 1000;
            pmsg.merror = "数据异常";

            // Lower-cases the id and strips "window", so "Window12" becomes "12".
            id = id.ToLower().Replace("window", "");

            // Deletes the row itself instead of setting MCDelFlag; cleanup runs only when this
            // delete reports success.
            if (Calvito.Data.Data_Sqlite.iData_Update("Delete From ATM_Characters where MCid='" + Sql_Quote(id) + "'"))
            {
                // Removes every relationship in which the character is source or target.
                Calvito.Data.Data_Sqlite.iData_Update("Delete From ATM_Characters_Thinking where (CTGSourceId='" + Sql_Quote(id) + "' or CTGTargetId='" + Sql_Quote(id) + "')");
                #region 人物关联操作
                StringBuilder str = new StringBuilder();
                // Wrapping MThinking_LinkTo in commas makes the LIKE match whole list elements:
                // ",3,12,25," matches id 12, while id 2 does not match "12".
                DataTable drs = Calvito.Data.Data_Sqlite.iData_Table("Select * from ATM_Characters where (','||MThinking_LinkTo||',') like '%," + Sql_Quote(id) + ",%'");
                if (drs.Rows.Count != 0)
                {
                    for (int i = 0; i < drs.Rows.Count; i++)
                    {
                        // A fresh builder per character keeps one character's targets out of the
                        // next one's list.
                        str = new StringBuilder();

                        // The list is rebuilt from the character's remaining outgoing
                        // relationships; since rows pointing at the deleted id are already gone,
                        // the new list leaves it out.
                        DataTable mdrs = Calvito.Data.Data_Sqlite.iData_Table("Select * from ATM_Characters_Thinking where  CTGSourceId='" + drs.Rows[i]["MCid"].ToString() + "'");
                        if (mdrs.Rows.Count != 0)
                        {
                            for (int ii = 0; ii < mdrs.Rows.Count; ii++)
                            {
                                // Joins targets with commas and no leading comma, for example
                                // "3,25".
                                if (str.ToString() == "")
                                    str.Append(mdrs.Rows[ii]["CTGTargetId"].ToString());
                                else
                                    str.Append("," + mdrs.Rows[ii]["CTGTargetId"].ToString());
                            }
                        }
                        // Overwrites MThinking_LinkTo, writing an empty string when no
                        // relationships remain.
                        Calvito.Data.Data_Sqlite.iData_Update("update  ATM_Characters set MThinking_LinkTo='" + str.ToString() + "' where  MCid='" + drs.Rows[i]["MCid"].ToString() + "'");

                    }
                }

                // Success is reported once the main delete succeeded, whatever the cleanup updates
                // returned.
                pmsg.msg = 0;
                pmsg.merror = "删除成功";
                #endregion
            }
            return JsonConvert.SerializeObject(pmsg);
        }


        /// <summary>
        /// 保存人物配图
        /// </summary>
        /// <param name="pic_data">base64图片</param>
        public string Images_Action(string pic_data)
        {
            // Any exception is swallowed, so an empty return is the only sign of failure.
            string picpath = "";
            try
            {
                string basedir = System.AppDomain.CurrentDomain.BaseDirectory;

                string guid = Guid.NewGuid().ToString("N");
                // Each picture gets a fresh 32-hex-digit file name, so saves never overwrite one
                // another.
                string picfile = Path.Combine(basedir, "pics", "character", guid + ".jpg");

                // Creates the folder when missing so the later Save has a place to write.
                if (!Directory.Exists(basedir + "\\pics\\character"))
                {
                    Directory.CreateDirectory(basedir + "\\pics\\character");
                }


                // Drops everything up to the first comma, such as a data-URL header; without a
                // comma IndexOf gives -1, so the whole string is kept; trailing and leading NUL
                // characters are trimmed.
                string base64data = pic_data.Substring(pic_data.IndexOf(',') + 1).Trim('\0');

                // Invalid base64 throws here and ends in the empty return.
                byte[] arr = Convert.FromBase64String(base64data);
                using (MemoryStream ms = new MemoryStream(arr))
                using (System.Drawing.Bitmap rebuild = new System.Drawing.Bitmap(ms))
                {
                    // Whatever format the Bitmap decoded, the file is written as JPEG.
                    rebuild.Save(picfile, System.Drawing.Imaging.ImageFormat.Jpeg);
                    ms.Close();
                    // The relative path is set only after Save completes, so a failed write still
                    // returns "".
                    picpath = "../pics/character/" + guid + ".jpg";
                }

            }
            catch
            {

            }
            return picpath;

        }

    }
}
