/*
 * Provides JSON and HTML endpoints for timeline entries stored in ATM_Topic_Synopsis; each entry
 * is tied to a parent by EAPGuid and to a book by EABGuid. Synopsis_List renders one parent's
 * entries as timeline items, and Synopsis_Act builds the add/edit form through Api_Synopsis_Html.
 * Synopsis_Save writes the form back and returns markup for replacing or appending one item.
 * GetOrder supplies the position for new entries, Synopsis_ToOrder rewrites positions in bulk, and
 * Synopsis_Delete removes a row. Every method except Synopsis_List returns a Public_Msg serialized
 * with Newtonsoft.Json, where msg 0 means success.
 */
using System;
using System.Data;
using System.Text;

using Calvito.Base;
using Calvito.Data;
using Calvito.Entity;

using Newtonsoft.Json;
using System.Collections.Generic;

namespace Calvito.WTClass
{
    /// <summary>
    /// Api_Synopsis_Class json接口
    /// </summary>
    public class Api_Synopsis
    {
        /// <summary>
        /// 情节列表
        /// </summary>
        /// <param name="guid">主题Guid</param>
        /// <param name="order">排序 1倒序 其它正序</param>
        public string Synopsis_List(string guid,string order)
        {
            StringBuilder str = new StringBuilder();
            string sql = "select * From ATM_Topic_Synopsis where EADelFlag='0'";
            // guid must not be null, because its Length is read directly. Only a guid longer than
            // 30 characters adds the parent filter; a shorter or empty one lists the non-deleted
            // entries of every parent.
            if (guid.Length > 30)
            {
                sql += " and EAPGuid='" + SqlValue(guid) + "' ";
            }
            // An order of "1" puts the highest EAorder first, and any other value sorts ascending.
            // Ties on EAorder always fall back to ascending EAid.
            if (order == "1")
            {
                sql += " order by EAorder Desc,EAid Asc";
            }
            else
            {
                sql += " order by EAorder asc,EAid Asc";
            }
            DataTable dt = Data_Sqlite.iData_Table(sql);
            foreach (DataRow dr in dt.Rows)
            {
                // Both data-guid and the id syn_{EAGuid} carry the entry guid, which is the same
                // id pattern Synopsis_Save uses for a newly added item.
                str.Append("<li class=\"layui-timeline-item\" data-guid=\"" + dr["EAGuid"].ToString() + "\" id=\"syn_" + dr["EAGuid"].ToString() + "\">");
                str.Append("<i class=\"fa fa-circle-o timeline-icon\" aria-hidden=\"true\"></i>");
                str.Append("<div class=\"layui-timeline-content layui-text\">");

                str.Append("<h3 class=\"layui-timeline-title\">");
                // The time appears in square brackets before the name only when it is non-empty
                // after OutputText; for example, a time of "Day 3" and a name of "Meeting" give
                // [Day 3]Meeting.
                if (Base_Code.OutputText(dr["EATime"].ToString())!="")
                {
                    str.Append("[" + Base_Code.OutputText(dr["EATime"].ToString()) + "]");
                }
                str.Append(Base_Code.OutputText(dr["EAname"].ToString())+"");
                str.Append("</h3>");

                str.Append("<p style=\"text-indent: 2em;\">" + Base_Code.ShowTextBox(
                    Base_Code.OutputText(dr["EAContent"].ToString())) + "</p></div></li>");
            }
            return str.ToString();
        }
        /// <summary>
        /// 情节加载模块
        /// </summary>
        /// <param name="cguid">目录Guid</param>
        /// <param name="guid">梗概Guid</param>
        public string Synopsis_Act(string cguid,string guid)
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "";

            string htmlstr = "";
            try
            {
                string sql = "select * From ATM_Catalog where TMGuid='" + SqlValue(cguid) + "'";
                DataRow dr = Data_Sqlite.iData_Row(sql);
                DataRow dr_char = null;
                // Here guid goes through Base_Code.InputText rather than SqlValue. dr_char stays
                // null when no entry matches, which makes the builder emit the blank form.
                if (Data_Sqlite.iData_Count("ATM_Topic_Synopsis where EAGuid='" + Base_Code.InputText(guid) + "'"))
                {
                    dr_char = Data_Sqlite.iData_Row("Select * From ATM_Topic_Synopsis where EAGuid='" + Base_Code.InputText(guid) + "'");
                }
                htmlstr = new Api_Synopsis_Html().Synopsis_Act_Html(dr, dr_char);
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }
            // If any step threw, htmlstr is still empty, so data is an empty string and msg is
            // 1000.
            msg.data = htmlstr.ToString();
            return JsonConvert.SerializeObject(msg);
        }
        /// <summary>
        /// 梗概保存
        /// </summary>
        /// <param name="cguid">目录guid</param>
        /// <param name="t_guid">梗概guid</param>
        public string Synopsis_Save(string book_guid,string cguid, string t_guid,
                string t_time, string t_title, string t_content)
        {
            Public_Msg msg = new Public_Msg();
            StringBuilder str = new StringBuilder();

            // The message starts as the failure 1000 with 数据异常. It is overwritten only by a
            // completed save or a write that reports failure, so an exception leaves 1000 in
            // place.
            msg.msg = 1000;
            msg.merror = "数据异常";
            try
            {
                string sql = "";

                // old_guid keeps the caller's value because the insert branch overwrites t_guid,
                // and the branch that builds the response depends on old_guid.
                string old_guid = t_guid;
                // A guid longer than 20 characters after InputText counts as an existing entry and
                // is updated in place; anything shorter, including an empty guid, creates a new
                // entry. An update changes only time, name and content, while parent, order and
                // flags keep their stored values.
                if (Base_Code.InputText(t_guid).Length > 20)
                {
                    sql = "update ATM_Topic_Synopsis set ";
                    sql += "EATime='" + Base_Code.InputText(t_time) + "',";
                    sql += "EAname='" + Base_Code.InputText(t_title) + "',";
                    sql += "EAContent='" + Base_Code.InputText(t_content) + "' ";
                    sql += " where EAGuid='" + SqlValue(t_guid) + "'";
                }
                else
                {
                    // The "N" format gives 32 hex digits without hyphens, which exceeds the
                    // 20-character threshold, so passing this guid back in a later call takes the
                    // update path.
                    t_guid = Guid.NewGuid().ToString("N");
                    int order = GetOrder(cguid);
                    sql = "Insert into ATM_Topic_Synopsis(";
                    sql += "EAGuid,EABGuid,EAPGuid,";
                    sql += "EATime,EAname,EAContent,";
                    sql += "EAorder,EALock,EADelFlag) values(";
                    sql += "'" + t_guid + "','" + SqlValue(book_guid) + "','" + SqlValue(cguid) + "',";
                    sql += "'" + Base_Code.InputText(t_time) + "','" + Base_Code.InputText(t_title) + "','" + Base_Code.InputText(t_content) + "',";
                    sql += "'" + order + "','0','0')";
                }

                if (Data_Sqlite.iData_Update(sql))
                {
                    DataRow dr = Data_Sqlite.iData_Row("Select * From ATM_Topic_Synopsis where  EAGuid='"+ SqlValue(t_guid) + "'");
                    // An update returns only the inner title and paragraph, which replace the
                    // content of the existing item; an insert returns a complete li with the new
                    // guid. msg.guid stays empty, so that markup is the only place the new guid
                    // appears. Unlike Synopsis_List, content here goes through OutputText only,
                    // without ShowTextBox or the indent style.
                    if (Base_Code.InputText(old_guid).Length > 20)
                    {
                        str.Append("<h3 class=\"layui-timeline-title\">");
                        if (Base_Code.OutputText(dr["EATime"].ToString()) != "")
                        {
                            str.Append("[" + Base_Code.OutputText(dr["EATime"].ToString()) + "]");
                        }
                        str.Append(Base_Code.OutputText(dr["EAname"].ToString()) + "");
                        str.Append("</h3>");

                        str.Append("<p>" + Base_Code.OutputText(dr["EAContent"].ToString()) + "</p>");
                    }
                    else
                    {
                        str.Append("<li class=\"layui-timeline-item\" data-guid=\"" + t_guid + "\" id=\"syn_" + dr["EAGuid"].ToString() + "\">");
                        str.Append("<i class=\"fa fa-circle-o timeline-icon\" aria-hidden=\"true\"></i>");
                        str.Append("<div class=\"layui-timeline-content layui-text\">");

                        str.Append("<h3 class=\"layui-timeline-title\">");
                        if (Base_Code.OutputText(dr["EATime"].ToString()) != "")
                        {
                            str.Append("[" + Base_Code.OutputText(dr["EATime"].ToString()) + "]");
                        }
                        str.Append(Base_Code.OutputText(dr["EAname"].ToString()) + "");
                        str.Append("</h3>");

                        str.Append("<p>" + Base_Code.OutputText(dr["EAContent"].ToString()) + "</p></div></li>");
                    }
                    msg.msg = 0;
                    msg.merror = "保存成功";
                    msg.guid = "";
                    msg.data = str.ToString();
                }
                else
                {
                    // A write that returns false yields code 1 with 保存失败, which is distinct from
                    // the 1000 an exception leaves.
                    msg.msg = 1;
                    msg.merror = "保存失败";
                    msg.data = "";
                }
            }
            catch
            {
                msg.data = "";
            }
            return JsonConvert.SerializeObject(msg);
        }

        /// <summary>
        /// 获取下一个排位
        /// </summary>
        protected int GetOrder(string cguid)
        {
            // Only the non-deleted entries of the same parent are read. Ordering by EAid does not
            // change the result, because every row is scanned for the maximum.
            string sql = "select EAorder From ATM_Topic_Synopsis where EAPGuid='" + SqlValue(cguid) + "' and EADelFlag='0' order by EAid desc";
            DataTable dt = Data_Sqlite.iData_Table(sql);
            int iorder = 0; int iorder_old = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // Keeps the largest EAorder seen, and because the scan starts from 0, a negative
                // value never wins. For example, orders 3, 7 and 5 yield 8, and a parent with no
                // entries yields 1.
                iorder = Convert.ToInt32(Base_Code.Check_intid(dr["EAorder"].ToString()));
                if (iorder >= iorder_old)
                {
                    iorder_old = iorder;
                }
            }
            iorder_old += 1;
            return iorder_old;
        }
        /// <summary>
        /// 梗概删除
        /// </summary>
        /// <param name="guid">梗概Guid</param>
        public string Synopsis_Delete(string guid)
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 1000;
            msg.merror = "数据异常";
            // The row is physically deleted rather than flagged through EADelFlag. Success sets
            // code 0; otherwise the initial 1000 remains.
            if (Data_Sqlite.iData_Update("Delete From ATM_Topic_Synopsis where EAGuid='" + SqlValue(guid) + "'"))
            {
                msg.msg = 0;
                msg.merror = "删除成功";
            }
            return JsonConvert.SerializeObject(msg);
        }

        /// <summary>
        /// 情节列表排序
        /// </summary>
        public string Synopsis_ToOrder(string jsondata)
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 1000;
            msg.merror = "数据异常";
            try
            {
                string sql = "";
                // Expects a JSON array of Sorder_Entity objects, each with sid (the entry guid)
                // and sorder (the new position). Entries with a null or empty sid are skipped.
                IList<Sorder_Entity> beanlist = JsonConvert.DeserializeObject < IList<Sorder_Entity>>(jsondata);
                foreach (Sorder_Entity bean in beanlist)
                {
                    if (!string.IsNullOrEmpty(bean.sid))
                    {
                        sql = "update ATM_Topic_Synopsis set EAorder='" + Base_Code.Check_intid(bean.sorder.ToString()) + "' where EAGuid='" + SqlValue(bean.sid) + "'";
                        // The result of each update is not checked, so code 0 is returned even if
                        // an update reports false. Only an exception, such as one from malformed
                        // JSON, leaves code 1000.
                        Data_Sqlite.iData_Update(sql);
                    }
                }
                msg.msg = 0;
                msg.merror = "保存成功";
                msg.guid = "";
                msg.data = "";
            }
            catch
            {
            }
            return JsonConvert.SerializeObject(msg);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubles single quotes in the same way as Api_Materials: a'b becomes a''b, and null
            // stays null.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
