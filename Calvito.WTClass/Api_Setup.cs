/*
 * Reads and changes the settings tree of a book, which is stored as rows of ATM_Catalog (template
 * views also read the book's row in ATM_Novel), with all database work going through Data_Sqlite
 * using SQL text built in place. Rows link to a parent through TMpguid, which holds the parent's
 * TMGuid, and siblings are ordered by TMorder. Deletion only marks a row with TMDelFlag='1'. Edit
 * forms come from Api_Setup_Html, which is handed the fetched DataRow. Most methods return a JSON
 * Public_Msg where msg is 0 for success, 1 for a failed write and 1000 for an exception or a
 * record that was not found, while Show_Rules returns raw HTML. The class has no fields, so the
 * methods share no state and can be called in any order.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Security.Cryptography;
using Calvito.Base;
using Calvito.Data;
using Calvito.Entity;
using Newtonsoft.Json;

namespace Calvito.WTClass
{
    /// <summary>
    /// Holds no state: every method builds its SQL from its arguments, runs it and wraps the
    /// outcome in a new reply.
    /// </summary>
    public class Api_Setup
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal (O'Neil
        /// becomes O''Neil), and turns null into an empty string so the concatenation still
        /// succeeds.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        //1、设定参数		
        /// <summary>
        /// 0、小说-编辑修改模板
        /// </summary>
        /// <returns></returns>
        public string SetupGroup_Edit(string guid)
        {
            // Starts the reply as a success; only an exception moves it to 1000.
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "";
            // Starts empty so that data is "" rather than null if the query or the rendering
            // throws.
            string tOut = "";
            try
            {
                string sqlcmd = "select * From ATM_Catalog where TMGuid='" + SqlText(guid) + "'";
                DataRow dr = Data_Sqlite.iData_Row(sqlcmd);
                // The form markup comes entirely from Api_Setup_Html; this method only finds the
                // row by TMGuid and packs the HTML into data.
                tOut = new Api_Setup_Html().Setup_Edit_Html(dr);
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }
            msg.data = tOut.ToString();
            return JsonConvert.SerializeObject(msg);
        }

         /// <summary>
        /// 保存模式名称
        /// </summary>
        /// <param name="t_guid"></param>
        /// <param name="t_name"></param>
        /// <param name="t_charflag"></param>
        /// <returns></returns>
        public string Setup_Save(string t_guid,string t_name,string t_charflag)
        {
            Public_Msg<TreeDoc_Entity> msg = new Public_Msg<TreeDoc_Entity>();
            // Starts as 1000 because the catch below is empty, so any exception leaves the caller
            // with this code and "数据异常" and no data.
            msg.msg = 1000;
            msg.merror = "数据异常";            
            try
            {
                string sqlcmd = "";
                // Writes only the display name and TMCharLock, and each value is quoted with
                // SqlText.
                sqlcmd = "Update ATM_Catalog set TMname='" + SqlText(t_name) + "',TMCharLock='" + SqlText(t_charflag) + "' where TMGuid='" + SqlText(t_guid) + "'";
                if (Data_Sqlite.iData_Update(sqlcmd))
                {
                    // Reads the row back after the update so that the tree node returned below
                    // shows the stored values.
                    DataRow dr = Data_Sqlite.iData_Row("Select * From ATM_Catalog where  TMGuid='" + SqlText(t_guid) + "'");
                    TreeDoc_Entity qTree = null;
                    TreeAttr_Entity qAttr = null;
                    qTree = new TreeDoc_Entity();
                    qAttr = new TreeAttr_Entity();
                    qAttr.bookguid = dr["TMBGuid"].ToString();
                    qAttr.flag = Base_Code.Check_intid(dr["TMFlag"].ToString());
                    qAttr.guid = dr["TMGuid"].ToString();
                    // The model is kept both as an int here and as a display name (next lines),
                    // and both come from the same TMModel column.
                    qAttr.model = Convert.ToInt32(Base_Code.Check_intid(dr["TMModel"].ToString()));
                    qAttr.modelflag = dr["TMModelFlag"].ToString();
                    qAttr.modename = Base_Flag.Get_ModeName(Base_Code.Check_intid(dr["TMModel"].ToString()));
                    qTree.id = dr["TMid"].ToString();
                    qTree.text = Base_Code.OutputText(dr["TMname"].ToString());
                    // The node is always sent expanded ("open") and the name passes through
                    // OutputText before display.
                    qTree.state = "open";
                    qTree.attributes = qAttr;
                    // Builds the page link the client opens next, returned in matta; for book abc,
                    // row def and model 5 it is "thtml_setup.html?bookguid=abc&guid=def&model=5".
                    string actionpage = "thtml_setup.html?bookguid=" + dr["TMBGuid"] + "&guid=" + dr["TMGuid"].ToString() + "&model=" + Convert.ToInt32(Base_Code.Check_intid(dr["TMModel"].ToString()));
                    msg.msg = 0;
                    msg.merror = "保存成功";                 
                    msg.data = qTree;
                    msg.matta = actionpage;                  
                }
                else
                {
                    // Reached when the UPDATE reports failure, for example when no row has this
                    // TMGuid; no node is returned.
                    msg.msg = 1;
                    msg.merror = "保存失败";                   
                }
            }
            catch
            {

            }
            return JsonConvert.SerializeObject(msg);
        }

        /// <summary>
        /// 模板-数据栏目
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public string Setup_Template(string guid)
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "";
            string tOut = "";
            try
            {
                // Loads the book record from ATM_Novel by MNGUID, not a catalog row; the template
                // view is built from that record.
                string sqlcmd = "select * From ATM_Novel where MNGUID='" + SqlText(guid) + "'";
                DataRow dr = Data_Sqlite.iData_Row(sqlcmd);
                tOut = new Api_Setup_Html().Setup_Template_Html(dr);
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }
            msg.data = tOut.ToString();
            return JsonConvert.SerializeObject(msg);
        }

        /// <summary>
        /// Saves the template choices: for each of six group flags set to "1", it makes sure the
        /// book has one live group row of that kind in ATM_Catalog.
        /// </summary>
        public string Setup_Template_Save(string formdata)
        {
            Public_Msg msg = new Public_Msg();
            StringBuilder tOut = new StringBuilder();
            // Remains 1000 if deserializing or any query throws, since the catch only clears data.
            msg.msg = 1000;
            msg.merror = "数据异常";
            try
            {
                // formdata is a JSON object holding guid (the book) and flag1 to flag6; a
                // malformed string throws here and the reply keeps code 1000.
                STemplate_Formdata t_Entity = JsonConvert.DeserializeObject<STemplate_Formdata>(formdata);                
                string sqlcmd = "";
                bool bFlag = false;
                // tt_guid is the book's guid, used as TMBGuid on every group row.
                string tt_guid = Base_Code.InputText(t_Entity.guid);               
                //远程添加模板关系
                if (Base_Code.Check_intid(t_Entity.flag1.ToString()) == "1")
                {
                    // iData_Count is used as a yes/no test of existence here, not as a number.
                    if (!Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + SqlText(tt_guid) + "' and TMPubFlag='1' and TMDelFlag='0'"))
                    {
                        // Format "N" gives 32 hex digits with no hyphens, which is also longer
                        // than the 20-character length test in Setup_Act_Save.
                        string t_docid = Guid.NewGuid().ToString("N");
                        sqlcmd = "Insert into ATM_Catalog(TMGuid,TMBGUID,TMname";
                        sqlcmd += ",TMFlag,TMpguid,TMpname";
                        sqlcmd += ",TMorder,TMLock,TMDelFlag";
                        // The group's name comes from Base_Flag.Get_RuleTname with the same number
                        // stored in TMPubFlag.
                        sqlcmd += ",TMModel,TMModelFlag,TMPubFlag,TMCharLock) values('" + t_docid + "','" + SqlText(tt_guid) + "','" + Base_Flag.Get_RuleTname("1") + "'";
                        // TMFlag '1' with an empty parent guid and name makes this a root row;
                        // rows added by Setup_Act_Save use TMFlag '2' and name a parent.
                        sqlcmd += ",'1','',''";
                        sqlcmd += ",'100000','0','0'";
                        // TMorder 100000 sorts a new group after siblings that Rules_Order has
                        // renumbered from 0; TMModel 5, TMModelFlag setup, TMPubFlag 1 and
                        // TMCharLock 1 follow.
                        sqlcmd += ",'5','setup','1','1')";
                        if (Data_Sqlite.iData_Update(sqlcmd))
                        {
                            bFlag = true;
                        }
                    }
                    else
                    {
                        bFlag = true;
                    }
                }
                //权限之行组
                if (Base_Code.Check_intid(t_Entity.flag2.ToString()) == "1")
                {
                    // Same check-then-insert as above, for TMPubFlag '2'.
                    if (!Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + SqlText(tt_guid) + "' and TMPubFlag='2' and TMDelFlag='0'"))
                    {
                        string t_docid = Guid.NewGuid().ToString("N");
                        sqlcmd = "Insert into ATM_Catalog(TMGuid,TMBGUID,TMname";
                        sqlcmd += ",TMFlag,TMpguid,TMpname";
                        sqlcmd += ",TMorder,TMLock,TMDelFlag";
                        sqlcmd += ",TMModel,TMModelFlag,TMPubFlag,TMCharLock) values('" + t_docid + "','" + SqlText(tt_guid) + "','" + Base_Flag.Get_RuleTname("2") + "'";
                        sqlcmd += ",'1','',''";
                        sqlcmd += ",'100000','0','0'";
                        sqlcmd += ",'5','setup','2','1')";
                        if (Data_Sqlite.iData_Update(sqlcmd))
                        {
                            bFlag = true;
                        }
                    }
                    else
                    {
                        bFlag = true;
                    }
                }
                //管理组
                if (Base_Code.Check_intid(t_Entity.flag3.ToString()) == "1")
                {
                    // Same check-then-insert, for TMPubFlag '3'.
                    if (!Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + SqlText(tt_guid) + "' and TMPubFlag='3' and TMDelFlag='0'"))
                    {
                        string t_docid = Guid.NewGuid().ToString("N");
                        sqlcmd = "Insert into ATM_Catalog(TMGuid,TMBGUID,TMname";
                        sqlcmd += ",TMFlag,TMpguid,TMpname";
                        sqlcmd += ",TMorder,TMLock,TMDelFlag";
                        sqlcmd += ",TMModel,TMModelFlag,TMPubFlag,TMCharLock) values('" + t_docid + "','" + SqlText(tt_guid) + "','" + Base_Flag.Get_RuleTname("3") + "'";
                        sqlcmd += ",'1','',''";
                        sqlcmd += ",'100000','0','0'";
                        sqlcmd += ",'5','setup','3','1')";
                        if (Data_Sqlite.iData_Update(sqlcmd))
                        {
                            bFlag = true;
                        }
                    }
                    else
                    {
                        bFlag = true;
                    }
                }
                //推广组
                if (Base_Code.Check_intid(t_Entity.flag4.ToString()) == "1")
                {
                    // Same check-then-insert, for TMPubFlag '4'.
                    if (!Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + SqlText(tt_guid) + "' and TMPubFlag='4' and TMDelFlag='0'"))
                    {
                        string t_docid = Guid.NewGuid().ToString("N");
                        sqlcmd = "Insert into ATM_Catalog(TMGuid,TMBGUID,TMname";
                        sqlcmd += ",TMFlag,TMpguid,TMpname";
                        sqlcmd += ",TMorder,TMLock,TMDelFlag";
                        sqlcmd += ",TMModel,TMModelFlag,TMPubFlag,TMCharLock) values('" + t_docid + "','" + SqlText(tt_guid) + "','" + Base_Flag.Get_RuleTname("4") + "'";
                        sqlcmd += ",'1','',''";
                        sqlcmd += ",'100000','0','0'";
                        sqlcmd += ",'5','setup','4','1')";
                        if (Data_Sqlite.iData_Update(sqlcmd))
                        {
                            bFlag = true;
                        }
                    }
                    else
                    {
                        bFlag = true;
                    }
                }
                //下载组
                if (Base_Code.Check_intid(t_Entity.flag5.ToString()) == "1")
                {
                    // Same check-then-insert, for TMPubFlag '5'.
                    if (!Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + SqlText(tt_guid) + "' and TMPubFlag='5' and TMDelFlag='0'"))
                    {
                        string t_docid = Guid.NewGuid().ToString("N");
                        sqlcmd = "Insert into ATM_Catalog(TMGuid,TMBGUID,TMname";
                        sqlcmd += ",TMFlag,TMpguid,TMpname";
                        sqlcmd += ",TMorder,TMLock,TMDelFlag";
                        sqlcmd += ",TMModel,TMModelFlag,TMPubFlag,TMCharLock) values('" + t_docid + "','" + SqlText(tt_guid) + "','" + Base_Flag.Get_RuleTname("5") + "'";
                        sqlcmd += ",'1','',''";
                        sqlcmd += ",'100000','0','0'";
                        sqlcmd += ",'5','setup','5','1')";
                        if (Data_Sqlite.iData_Update(sqlcmd))
                        {
                            bFlag = true;
                        }
                    }
                    else
                    {
                        bFlag = true;
                    }
                }
                //帮助组
                if (Base_Code.Check_intid(t_Entity.flag6.ToString()) == "1")
                {
                    // Same check-then-insert, for TMPubFlag '6'.
                    if (!Data_Sqlite.iData_Count("ATM_Catalog where TMBGuid='" + SqlText(tt_guid) + "' and TMPubFlag='6' and TMDelFlag='0'"))
                    {
                        string t_docid = Guid.NewGuid().ToString("N");
                        sqlcmd = "Insert into ATM_Catalog(TMGuid,TMBGUID,TMname";
                        sqlcmd += ",TMFlag,TMpguid,TMpname";
                        sqlcmd += ",TMorder,TMLock,TMDelFlag";
                        sqlcmd += ",TMModel,TMModelFlag,TMPubFlag,TMCharLock) values('" + t_docid + "','" + SqlText(tt_guid) + "','" + Base_Flag.Get_RuleTname("6") + "'";
                        sqlcmd += ",'1','',''";
                        sqlcmd += ",'100000','0','0'";
                        sqlcmd += ",'5','setup','6','1')";
                        if (Data_Sqlite.iData_Update(sqlcmd))
                        {
                            bFlag = true;
                        }
                    }
                    else
                    {
                        bFlag = true;
                    }
                }

                // bFlag is true if at least one selected group already existed or was inserted.
                // For example, flag1 "1" with the row already present and the other flags "0"
                // gives success. With no flag set to "1", or when every needed insert failed, the
                // reply is 1.
                if (bFlag)
                {
                    msg.msg = 0;
                    msg.merror = "保存成功";                  
                    msg.guid = tt_guid;
                    // tOut is never filled here, so data is always an empty string; the client
                    // gets the book guid back in guid.
                    msg.data = tOut.ToString();
                }
                else
                {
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
        /// 显示规则设定
        /// </summary>
        /// <returns></returns>
        public string Show_Rules(string guid)
        {
            // Has no try/catch, so a failed query or a missing column reaches the caller as an
            // exception instead of a JSON error.
            StringBuilder tOut = new StringBuilder();
            DataRow dr = Data_Sqlite.iData_Row("Select * From ATM_Catalog where TMGuid='" + SqlText(guid) +"'");

            // Renders the node as a layui collapse panel, with Font Awesome icon links that call
            // the client functions setup_act, rules_del and rules_order.
            tOut.Append("<div class=\"layui-collapse\">");
            tOut.Append("<div class=\"layui-colla-item\">");
            tOut.Append("<h2 class=\"layui-colla-title\">" + Base_Code.OutputText(dr["TMname"].ToString()) + "</h2>");
            tOut.Append("<span class=\"setupbar-icon\">");
            // Decides whether to offer "add child" on the shown node. A TMpguid shorter than 10
            // characters (such as an empty one) marks a root node and always gets the button.
            // Otherwise the button appears only when the parent is itself a root (its TMpguid is
            // ''), so children can be added at the first two levels only.
            if (dr["TMpguid"].ToString().Length < 10)
            {
                tOut.Append("<a href=\"javascript:void(0)\" onclick=\"setup_act('" + dr["TMGuid"].ToString() + "', '')\" title=\"添加子项\">");
                tOut.Append("<i class=\"fa fa-plus\" aria-hidden=\"true\"></i></a>");
            }
            else
            {
                if (Data_Sqlite.iData_Count("ATM_Catalog where TMGuid='" + dr["TMpguid"].ToString() + "' and TMpguid=''"))
                {
                    tOut.Append("<a href=\"javascript:void(0)\" onclick=\"setup_act('" + dr["TMGuid"].ToString() + "', '')\" title=\"添加子项\">");
                    tOut.Append("<i class=\"fa fa-plus\" aria-hidden=\"true\"></i></a>");
                }
            }
            tOut.Append("<a href=\"javascript:void(0)\" onclick=\"rules_del('" + dr["TMGuid"].ToString() + "')\" title=\"删除\">");
            tOut.Append("<i class=\"fa fa-trash\" aria-hidden=\"true\"></i></a>");
            // The edit call passes the parent guid first and then the row's own guid; Setup_Act
            // uses the second to tell an edit from a new child.
            tOut.Append("<a href=\"javascript:void(0)\" onclick=\"setup_act('" + dr["TMpguid"].ToString() + "','" + dr["TMGuid"].ToString() + "')\" title=\"编辑\">");
            tOut.Append("<i class=\"fa fa-pencil\" aria-hidden=\"true\"></i></a>");
            tOut.Append("</span><div class=\"layui-colla-content layui-show\">");
            tOut.Append("<div class=\"setcontent-show\"><p>" + Base_Code.ShowTextBox(Base_Code.OutputText(dr["TMRemark"].ToString())) + "</p></div>");

            // Fetches the live children, sorted by TMorder and, when TMorder is equal, newest TMid
            // first; Rules_Order keeps the same sort so positions match.
            DataTable dt = Data_Sqlite.iData_Table("Select * From ATM_Catalog where TMpguid='" + dr["TMGuid"] + "' and TMDelFlag='0' order by TMorder Asc,TMid Desc");
            if (dt.Rows.Count != 0)
            {
                tOut.Append("<div class=\"layui-collapse\">");
                foreach (DataRow item in dt.Rows)
                {
                    tOut.Append("<div class=\"layui-colla-item\">");
                    tOut.Append("<h2 class=\"layui-colla-title\">" + Base_Code.OutputText(item["TMname"].ToString()) + "</h2>");
                    tOut.Append("<span class=\"setupbar-icon\">");
                    // The test is made on the shown node (dr), not on the child, so every child
                    // gets an add button exactly when the shown node is a root.
                    if (dr["TMpguid"].ToString().Length < 10)
                    {
                        tOut.Append("<a href=\"javascript:void(0)\" onclick=\"setup_act('" + item["TMGuid"].ToString() + "', '')\" title=\"添加子项\">");
                        tOut.Append("<i class=\"fa fa-plus\" aria-hidden=\"true\"></i></a>");
                    }
                    tOut.Append("<a href=\"javascript:void(0)\" onclick=\"rules_del('" + item["TMGuid"].ToString() + "')\" title=\"删除项目\">");
                    tOut.Append("<i class=\"fa fa-trash\" aria-hidden=\"true\"></i></a>");
                    tOut.Append("<a href=\"javascript:void(0)\" onclick=\"setup_act('" + item["TMpguid"].ToString() + "','" + item["TMGuid"].ToString() + "')\" title=\"编辑\">");
                    tOut.Append("<i class=\"fa fa-pencil\" aria-hidden=\"true\"></i></a>");
                    // Up and down buttons pass the direction, the parent guid and the row guid,
                    // which matches the parameters of Rules_Order.
                    tOut.Append("<a href=\"javascript:void(0)\" onclick=\"rules_order('up','" + item["TMpguid"].ToString() + "','" + item["TMGuid"].ToString() + "')\" title=\"向上排序\">");
                    tOut.Append("<i class=\"fa fa-caret-up\" aria-hidden=\"true\"></i></a>");
                    tOut.Append("<a href=\"javascript:void(0)\" onclick=\"rules_order('down','" + item["TMpguid"].ToString() + "','" + item["TMGuid"].ToString() + "')\" title=\"向下排序\">");
                    tOut.Append("<i class=\"fa fa-caret-down\" aria-hidden=\"true\"></i></a>");
                    tOut.Append("</span>");
                    tOut.Append("<div class=\"layui-colla-content layui-show\">");
                    tOut.Append("<div class=\"setcontent-show\">" + Base_Code.ShowTextBox(Base_Code.OutputText(item["TMRemark"].ToString())) + "</p></div>");

                    // A second level of live children, sorted the same way; rows below this depth
                    // are not rendered.
                    DataTable dm = Data_Sqlite.iData_Table("Select * From ATM_Catalog where TMpguid='" + item["TMGuid"] + "' and TMDelFlag='0' order by TMorder Asc,TMid Desc");
                    if (dm.Rows.Count != 0)
                    {
                        tOut.Append("<div class=\"layui-collapse\">");
                        foreach (DataRow items in dm.Rows)
                        {
                            tOut.Append("<div class=\"layui-colla-item\">");
                            tOut.Append("<h2 class=\"layui-colla-title\">" + Base_Code.OutputText(items["TMname"].ToString()) + "</h2>");
                            // Rows at this depth get delete, edit and reorder buttons but no add
                            // button.
                            tOut.Append("<span class=\"setupbar-icon\">");                           
                            tOut.Append("<a href=\"javascript:void(0)\" onclick=\"rules_del('" + items["TMGuid"].ToString() + "')\" title=\"删除项目\">");
                            tOut.Append("<i class=\"fa fa-trash\" aria-hidden=\"true\"></i></a>");
                            tOut.Append("<a href=\"javascript:void(0)\" onclick=\"setup_act('" + items["TMpguid"].ToString() + "','" + items["TMGuid"].ToString() + "')\" title=\"编辑\">");
                            tOut.Append("<i class=\"fa fa-pencil\" aria-hidden=\"true\"></i></a>");
                            tOut.Append("<a href=\"javascript:void(0)\" onclick=\"rules_order('up','" + items["TMpguid"].ToString() + "','" + items["TMGuid"].ToString() + "')\" title=\"向上排序\">");
                            tOut.Append("<i class=\"fa fa-caret-up\" aria-hidden=\"true\"></i></a>");
                            tOut.Append("<a href=\"javascript:void(0)\" onclick=\"rules_order('down','" + items["TMpguid"].ToString() + "','" + items["TMGuid"].ToString() + "')\" title=\"向下排序\">");
                            tOut.Append("<i class=\"fa fa-caret-down\" aria-hidden=\"true\"></i></a>");
                            tOut.Append("</span>");
                            tOut.Append("<div class=\"layui-colla-content layui-show\">");
                            tOut.Append("<p>" + Base_Code.ShowTextBox(Base_Code.OutputText(items["TMRemark"].ToString())) + "</p>");
                            tOut.Append("</div></div>");
                        }
                        tOut.Append("</div>");
                    }
                    tOut.Append("</div></div>");
                }
                tOut.Append("</div>");
            }
            // Closes the outer item and collapse containers opened at the top for the shown node.
            tOut.Append("</div></div></div>");
            return tOut.ToString();
        }

        /// <summary>
        /// 1、条目编辑
        /// </summary>
        /// <returns></returns>
        public string Setup_Act(string guid, string docguid, string bookguid)
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "";
            string tOut = "";
            try
            {
                DataRow dr;
                // If guid matches an existing row, the form edits that row (mode 1); otherwise the
                // row named by docguid is loaded and the form is rendered in mode 0, which is the
                // path used when adding a child under docguid.
                if (Data_Sqlite.iData_Count("ATM_Catalog where  TMGuid='" + SqlText(guid) + "'"))
                {
                    dr = Data_Sqlite.iData_Row("Select * From ATM_Catalog where  TMGuid='" + SqlText(guid) + "'");
                    tOut = new Api_Setup_Html().Setup_Act_Html(dr,1); 
                }
                else
                {          
                    string sqlcmd = "select * From ATM_Catalog where TMGuid='" + SqlText(docguid) + "'";
                    dr = Data_Sqlite.iData_Row(sqlcmd);
                    tOut = new Api_Setup_Html().Setup_Act_Html(dr,0);
                }
            
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }
            msg.data = tOut.ToString();
            return JsonConvert.SerializeObject(msg);
        }
      
        public string Setup_Act_Save(string bookguid,string docguid,string guid, string tname, string tcontent)
        {
            Public_Msg msg = new Public_Msg();
            StringBuilder tOut = new StringBuilder();
            msg.msg = 1000;
            msg.merror = "数据异常";
            try
            {
                string sqlcmd = "";
                string t_docid = Guid.NewGuid().ToString("N");
                string t_datetime = DateTime.Now.ToString("s");              
                // A guid longer than 20 characters after InputText is taken to be an existing row
                // and is updated; an empty or short guid leads to an insert. A 32-character "N"
                // guid therefore always updates.
                if (Base_Code.InputText(guid).Length > 20)
                {
                    sqlcmd = "update ATM_Catalog set TMname='" + SqlText(tname) + "'";
                    // The remark goes through Base_Code.InputText here, while the name and the key
                    // use SqlText.
                    sqlcmd += ",TMRemark='" + Base_Code.InputText(tcontent) + "' where TMGuid='" + SqlText(guid) + "'";
                    // Points t_docid at the edited row so the reply's guid names it instead of the
                    // freshly generated id.
                    t_docid = guid;
                }
                else
                {
                    // Copies the parent's name into TMpname of the new child; the parent is found
                    // by docguid.
                    string vpcname = Data_Sqlite.DataRow_GetField("TMname", "ATM_Catalog where  TMGuid='" + SqlText(docguid) + "'");
                    sqlcmd = "Insert into ATM_Catalog(TMGuid,TMBGUID,TMname";
                    sqlcmd += ",TMFlag,TMpguid,TMpname";
                    sqlcmd += ",TMorder,TMLock,TMDelFlag";
                    sqlcmd += ",TMModel,TMModelFlag,TMRemark) values('" + t_docid + "','" + SqlText(bookguid) + "','" + Base_Code.InputText(tname) + "'";
                    // TMFlag '2' marks a child row, and TMpguid links it to docguid, which is how
                    // Show_Rules finds it.
                    sqlcmd += ",'2','" + SqlText(docguid) + "','" + SqlText(vpcname) + "'";
                    // Uses the same starting TMorder of 100000 as new groups, so a new child sorts
                    // after siblings that have been renumbered.
                    sqlcmd += ",'100000','0','0'";
                    sqlcmd += ",'5','setup','"+ Base_Code.InputText(tcontent) + "')";
                }
                if (Data_Sqlite.iData_Update(sqlcmd))
                {
                    DataRow dr = Data_Sqlite.iData_Row("Select * From ATM_Catalog where  TMGuid='" + SqlText(t_docid) + "'");
                    msg.msg = 0;
                    msg.merror = "保存成功";
                    // Returns the id of the row that was saved, either newly generated or the
                    // edited one; data is always empty.
                    msg.guid = t_docid;
                    msg.data = tOut.ToString();
                }
                else
                {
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

        public string Rules_Del(string guid)
        {
            Public_Msg msg = new Public_Msg();        
            msg.msg = 1000;
            msg.merror = "数据异常";           
            // If no row has this TMGuid, nothing is written and the reply keeps 1000.
            if (Data_Sqlite.iData_Count("ATM_Catalog where TMGuid='" + SqlText(guid) + "'"))
            {
                string vTime = DateTime.Now.ToString("s");
                // Only marks the row as deleted and records the time in the sortable "s" format
                // (yyyy-MM-ddTHH:mm:ss); the row and its children stay in the table.
                if (Data_Sqlite.iData_Update("update ATM_Catalog set TMDelFlag='1',TMDelDatime='" + vTime + "' where  TMGuid='" + SqlText(guid) + "'"))
                {
                    msg.msg = 0;
                    msg.merror = "删除成功";
                }
                
                else
                {
                    msg.msg = 1;
                    msg.merror = "删除失败";
                }
            }            
            return JsonConvert.SerializeObject(msg);
        }


        /// <summary>
        /// docid is the parent's guid and guid the row to move. flag "up" (in any letter case)
        /// moves it up, and any other value moves it down. Results of the updates are not checked,
        /// so the reply is always 0.
        /// </summary>
        public string Rules_Order(string docid,string guid,string flag)
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "数据成功";
            DataTable dt;
            int i1 = 0;
            int i2 = 0;
            string tidorder = "";
            // ToLower is called on flag, so a null flag throws here and there is no catch.
            if (flag.ToLower() == "up")
            {
                // Siblings are read in the same order Show_Rules shows them, and every row not
                // marked '1' in TMDelFlag is included.
                dt = Data_Sqlite.iData_Table("Select * From ATM_Catalog where  TMpguid='" + SqlText(docid) + "' and TMDelFlag<>'1'  order by TMorder Asc,TMid Desc");
                if (dt.Rows.Count > 0)
                {
                    // Moving up renumbers each sibling before the target to its index and
                    // remembers the TMid of the one just before it. For siblings A, B, C with
                    // target C: A gets 0 and B gets 1; then at C, B gets 2 and C gets 1, giving A,
                    // C, B. Rows after the target keep their old TMorder.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        i1 = i;
                        if (dt.Rows[i]["TMGuid"].ToString() == guid)
                        {                            
                            // At index 0 the target is already first, so the loop stops with no
                            // change to it.
                            if (i1 != 0)
                            {
                                i2 = i1 - 1;
                                Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + i1 + "' where TMid='" + tidorder + "'");
                                Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + i2 + "' where TMGuid='" + SqlText(guid) + "'");
                            }
                            break;
                        }
                        else
                        {
                            Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + i1 + "' where TMid='" + dt.Rows[i]["TMid"].ToString() + "'");
                            tidorder = dt.Rows[i]["TMid"].ToString();
                        }
                    }
                }
            }
            else
            {
                dt = Data_Sqlite.iData_Table("Select * From ATM_Catalog where  TMpguid='" + SqlText(docid) + "' and TMDelFlag<>'1'  order by TMorder Asc,TMid Desc");
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // If the target is the last sibling, the loop stops on its first pass and
                        // nothing is renumbered.
                        if (dt.Rows[dt.Rows.Count - 1]["TMGuid"].ToString() == guid)
                        {
                            break;
                        }
                        // Moving down gives each row its index, the target index+1, and the row
                        // just after the target the target's old index. For A, B, C with target B:
                        // A gets 0, B gets 2 and C gets 1, giving A, C, B.
                        if (dt.Rows[i]["TMGuid"].ToString() == guid)
                        {
                            i1 = i + 1;
                            i2 = i;
                            Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + i1 + "' where TMid='" + dt.Rows[i]["TMid"].ToString() + "'");
                        }
                        else if (i1 == i)
                        {
                            Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + i2 + "' where TMid='" + dt.Rows[i]["TMid"].ToString() + "'");
                        }
                        else
                        {
                            Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + i + "' where TMid='" + dt.Rows[i]["TMid"].ToString() + "'");
                        }
                    }
                }
            }

            return JsonConvert.SerializeObject(msg);
        }

        /// <summary>
        /// help指引部分
        /// </summary>
        /// <returns></returns>
        public string Help_Intro_Json(string guid)
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "";
            string tOut = "";
            try
            {
                // Does the same as Setup_Template: it loads the book row from ATM_Novel and
                // returns the template markup from Api_Setup_Html.
                string sqlcmd = "select * From ATM_Novel where MNGUID='" + SqlText(guid) + "'";
                DataRow dr = Data_Sqlite.iData_Row(sqlcmd);
                tOut = new Api_Setup_Html().Setup_Template_Html(dr);
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }
            msg.data = tOut.ToString();
            return JsonConvert.SerializeObject(msg);
        }
    }
}
