/*
 * Builds the HTML and JSON responses for a writing page's list of outline items stored in
 * ATM_Book_Outline, each tied to a parent through OIPGuid. Afflatus_List renders the live items
 * (OIDelFlag '0') as li elements, and Afflatus_Flas supplies each item's colored label from
 * OIFlag. Afflatus_Save writes one item and renders the same markup for the stored row.
 * Afflatus_Act gathers the chapter row and any existing item for Api_Afflatus_Html to build an
 * edit form. Afflatus_Act, Afflatus_Save, Afflatus_Delete and Afflatus_ToOrder each return a
 * Public_Msg serialized to JSON, in which msg 0 marks success.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Windows.Forms;
using System.Text;
using Newtonsoft.Json;
using Calvito.Data;
using Calvito.Entity;
using Calvito.Base;

/// <summary>
///Api_Afflatus 灵感
/// </summary>
namespace Calvito.WTClass
{
    public class Api_Afflatus
    {
        //写作页-灵感菜单列表
        public string Afflatus_List(string guid)
        {
            StringBuilder strHtml = new StringBuilder();
            string strSql = "select * From ATM_Book_Outline where OIDelFlag='0'";
            // Only a guid longer than 30 characters filters by parent, such as a 32-character "N"
            // guid; a shorter or empty one lists the live items of every parent.
            if (guid.Length > 30)
            {
                strSql = strSql + " and OIPGuid='" + SqlText(guid) + "' ";
            }
            // OIid breaks ties, so two items with the same OIOrder still come out in a fixed
            // order.
            strSql = strSql + " order by OIOrder asc,OIid Asc";
            DataTable objdts = Data_Sqlite.iData_Table(strSql);
            foreach (DataRow dr in objdts.Rows)
            {
                // The aff_ plus OIGuid id matches the one Afflatus_Save builds for a newly
                // inserted item, so list rows and single saved rows share one form.
                strHtml.Append("<li id=\"aff_" + dr["OIGuid"].ToString() + "\"><div class=\"afftext\">");
                strHtml.Append(Afflatus_Flas(dr["OIFlag"].ToString()));
                strHtml.Append("" + Base_Code.ShowTextBox(Calvito.Base.Base_Code.OutputText(dr["OIContent"].ToString())) + "");
                strHtml.Append("</div><div class=\"afficon\"><span>");
                strHtml.Append("<a href=\"javascript:void(0)\" title=\"编辑\" onClick=\"afflatus_act('编辑细纲项目','" + dr["OIGuid"].ToString() + "')\">");
                strHtml.Append("<i class=\"fa fa-pencil\" aria-hidden=\"true\"></i></a>");
                strHtml.Append("<a href=\"javascript:void(0)\" title=\"删除\" onClick=\"afflatus_del('" + dr["OIGuid"].ToString() + "')\")>");
                strHtml.Append("<i class=\"fa fa-trash-o\" aria-hidden=\"true\"></i></a>");
                strHtml.Append("</span></div></li>");
            }
            return strHtml.ToString();
        }
        //灵感旗帜
        public string Afflatus_Flas(string flag)
        {
            string str = "";
            // The switch compares the string that Base_Code.Check_intid returns. An empty result
            // gets the same label as "2", and any other value, such as "9" or "12", falls to the
            // gray default label.
            switch (Base_Code.Check_intid(flag))
            {
                case "1":
                    str = "<label style=\"background-color: #444444;\">梗概</label>";
                    break;
                case "2":
                    str = "<label style=\"background-color: #BF00FF;\">渴望</label>";
                    break;
                case "3":
                    str = "<label style=\"background-color: #006DD9;\">障碍</label>";
                    break;
                case "4":
                    str = "<label style=\"background-color: #008C00;\">行动</label>";
                    break;
                case "5":
                    str = "<label style=\"background-color: #D90000;\">结局</label>";
                    break;
                case "6":
                    str = "<label style=\"background-color: #B200B2;\">金句</label>";
                    break;
                case "7":
                    str = "<label style=\"background-color: #7373FF;\">伏笔</label>";
                    break;
                case "8":
                    str = "<label style=\"background-color: #FF4DFF;\">悬念</label>";
                    break;
                case "":
                    str = "<label style=\"background-color: #BF00FF;\">渴望</label>";
                    break;
                default:
                    str = "<label style=\"background-color: #666666;\">其它</label>";
                    break;
            }
            return str;
        }
        //灵感修改
        public string Afflatus_Act(string cguid, string guid)
        {
            Public_Msg ms = new Public_Msg();
            // No path here changes msg, so this method always reports 0; a missing item shows only
            // as a null row.
            ms.msg = 0;
            ms.merror = "";
            string strhtml = "";

            //读取章节信息
            string strsql
            = "select * From ATM_Catalog where TMGuid='" + SqlText(cguid) + "'";
            // This chapter row is passed along with the item row so the form builder gets both.
            DataRow drChapter = Data_Sqlite.iData_Row(strsql);
            DataRow dr = null;
            //判断是否已经记录数据，将其设置好
            if (Data_Sqlite.iData_Count("ATM_Book_Outline where OIGuid='" + Base_Code.InputText(guid) + "'"))
            {
                dr = Data_Sqlite.iData_Row("Select * From ATM_Book_Outline where OIGuid='" + Base_Code.InputText(guid) + "'");
            }
            strhtml = new Api_Afflatus_Html().Afflatus_Act_Html(drChapter, dr);
            ms.data = strhtml.ToString();
            return JsonConvert.SerializeObject(ms);
        }
        //灵感保存
        public string Afflatus_Save(string cguid, string t_guid, string type, string t_content)
        {
            Public_Msg ms = new Public_Msg();
            StringBuilder strhtml = new StringBuilder();
            // Failure code 1000 stays set if anything throws, because the catch below only clears
            // data.
            ms.msg = 1000;
            ms.merror = "数据异常";
            try
            {
                string strsql = "";
                // oldGuid keeps the caller's value because the insert branch overwrites t_guid,
                // and the response shape chosen later depends on the original.
                string oldGuid = t_guid;
                // A guid longer than 20 characters after InputText updates that row. An empty or
                // shorter one, for example "", creates a new item under cguid.
                if (Base_Code.InputText(t_guid).Length > 20)
                {
                    strsql = "update ATM_Book_Outline set ";
                    strsql = strsql + "OIFlag='" + Base_Code.Check_intid(type) + "',";
                    strsql = strsql + "OIContent='" + Base_Code.InputText(t_content) + "' ";
                    strsql = strsql + " where OIGuid='" + SqlText(t_guid) + "'";
                }
                else
                {
                    // The "N" format gives 32 hex digits without hyphens, so saving again with
                    // this guid takes the update branch.
                    t_guid = System.Guid.NewGuid().ToString("N");
                    // The new item is placed after all live siblings of cguid.
                    int morder = GetOrder(cguid);
                    strsql = "Insert into ATM_Book_Outline(";
                    strsql += "OIGuid,OIPGuid,OIFlag,";
                    strsql += "OIContent,OIOrder,OIDelFlag) values(";
                    strsql += "'" + t_guid + "','" + SqlText(cguid) + "','" + Base_Code.Check_intid(type) + "',";
                    strsql += "'" + Base_Code.InputText(t_content) + "','" + morder + "','0')";
                }
                //保存数据
                if (Data_Sqlite.iData_Update(strsql))
                {
                    // The row is read back so the returned HTML shows the stored flag and content.
                    DataRow dr = Data_Sqlite.iData_Row("Select * From ATM_Book_Outline where  OIGuid='" + SqlText(t_guid) + "'");
                    // An update returns only the inner divs, to refill the existing li. An insert
                    // returns a whole li with its aff_ id, to be added to the list.
                    if (Base_Code.InputText(oldGuid).Length > 20){
                        strhtml.Append("<div class=\"afftext\">");
                        strhtml.Append(Afflatus_Flas(dr["OIFlag"].ToString()));
                        strhtml.Append("" + Base_Code.OutputText(dr["OIContent"].ToString()) + "");
                        strhtml.Append("</div><div class=\"afficon\"><span>");
                        strhtml.Append("<a href=\"javascript:void(0)\" title=\"编辑\" onClick=\"afflatus_act('编辑细纲项目','" + dr["OIGuid"].ToString() + "')\">");
                        strhtml.Append("<i class=\"fa fa-pencil\" aria-hidden=\"true\"></i></a>");
                        strhtml.Append("<a href=\"javascript:void(0)\" title=\"删除\" onClick=\"afflatus_del('" + dr["OIGuid"].ToString() + "')\")>");
                        strhtml.Append("<i class=\"fa fa-trash-o\" aria-hidden=\"true\"></i></a>");
                        strhtml.Append("</span></div>");
                    }else{
                        strhtml.Append("<li id=\"aff_" + dr["OIGuid"].ToString() + "\"><div class=\"afftext\">");
                        strhtml.Append(Afflatus_Flas(dr["OIFlag"].ToString()));
                        strhtml.Append("" + Base_Code.OutputText(dr["OIContent"].ToString()) + "");
                        strhtml.Append("</div><div class=\"afficon\"><span>");
                        strhtml.Append("<a href=\"javascript:void(0)\" title=\"编辑\" onClick=\"afflatus_act('编辑细纲项目','" + dr["OIGuid"].ToString() + "')\">");
                        strhtml.Append("<i class=\"fa fa-pencil\" aria-hidden=\"true\"></i></a>");
                        strhtml.Append("<a href=\"javascript:void(0)\" title=\"删除\" onClick=\"afflatus_del('" + dr["OIGuid"].ToString() + "')\")>");
                        strhtml.Append("<i class=\"fa fa-trash-o\" aria-hidden=\"true\"></i></a>");
                        strhtml.Append("</span></div></li>");
                    }
                   
                    ms.msg = 0;
                    ms.merror = "保存成功";
                    ms.guid = "";
                    ms.data = strhtml.ToString();
                }
                else
                {
                    // Code 1 marks a write that did not succeed, as distinct from 1000 for an
                    // exception.
                    ms.msg = 1;
                    ms.merror = "保存失败";
                    ms.data = "";
                }
            }
            catch
            {
                ms.data = "";
            }
            return JsonConvert.SerializeObject(ms);
        }
        //灵感排序码
        protected int GetOrder(string cguid)
        {
            // Every live sibling is scanned and the largest OIOrder plus one is returned, so the
            // sort order of the query does not affect the result. Orders 1, 3 and 2 give 4; no
            // siblings give 1.
            string strsql = "select OIOrder From ATM_Book_Outline where OIPGuid='" + SqlText(cguid) + "' and OIDelFlag='0' order by OIid desc";
            DataTable objdts = Data_Sqlite.iData_Table(strsql);
            int i = 0;
            int j = 0;
            foreach (DataRow dr in objdts.Rows)
            {
                // Convert.ToInt32 throws on a non-integer string; in Afflatus_Save that lands in
                // its catch and leaves msg at 1000.
                i = Convert.ToInt32(Base_Code.Check_intid(dr["OIOrder"].ToString()));
                if (i > j)
                {
                    j = i;
                }
            }
            j = j + 1;
            return j;
        }
        //删除灵感
        public string Afflatus_Delete(string guid)
        {
            Public_Msg ms = new Public_Msg();
            ms.msg = 1000;
            ms.merror = "数据异常";
            // The row is removed outright rather than having OIDelFlag set.
            string strsql = "Delete From ATM_Book_Outline where OIGuid='" + SqlText(guid) + "'";
            // If the delete does not succeed, msg stays 1000.
            if (Data_Sqlite.iData_Update(strsql))
            {
                ms.msg = 0;
                ms.merror = "删除成功";
            }
            return JsonConvert.SerializeObject(ms);
        }
        //保存排序的字符串
        public string Afflatus_ToOrder(string jsondata)
        {
            Public_Msg ms = new Public_Msg();
            ms.msg = 1000;
            ms.merror = "数据异常";
            try
            {
                string strsql = "";
                // The input is expected to be a JSON array of objects with sid and sorder, and
                // each entry rewrites the OIOrder of one item.
                IList<Sorder_Entity> sid = JsonConvert.DeserializeObject<IList<Sorder_Entity>>(jsondata);
                foreach (Sorder_Entity vo in sid)
                {
                    // Entries with a null or empty sid are skipped without error.
                    if (!string.IsNullOrEmpty(vo.sid))
                    {
                        strsql = "update ATM_Book_Outline set OIOrder='" + Base_Code.Check_intid(vo.sorder.ToString()) + "' where OIGuid='" + SqlText(vo.sid) + "'";
                        // The result of each update is not checked, so msg becomes 0 once the loop
                        // ends even if some rows were not changed; invalid JSON throws and leaves
                        // 1000.
                        Data_Sqlite.iData_Update(strsql);
                    }

                }
                ms.msg = 0;
                ms.merror = "保存成功";
                ms.guid = "";
                ms.data = "";
            }
            catch
            {
            }
            return JsonConvert.SerializeObject(ms);
        }
        //SQL字符串转义
        private static string SqlText(string value)
        {
            // Doubling each single quote keeps the value inside a quoted SQL literal, for example
            // it's becomes it''s; null is passed through as null.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
