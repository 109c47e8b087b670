/*
 * Serves the novel records of the ATM_Novel table to a web front end. Each public method returns a
 * Public_Msg serialized to JSON, with a status code in msg, a text in merror, an optional id in
 * guid and HTML or other payload in data. Queries go through Data_Sqlite as concatenated SQL
 * strings, with Sql_Text doubling single quotes in string values. Novel_List and Book_Save build
 * the same sidebar markup per novel, while Book_Edit and Book_Preview pass a fetched row to
 * Api_Novel_Html. Deletion only sets MNDelFlag to '1', and listing and reordering read only rows
 * where it is '0'.
 */
using Calvito.Base;
using Calvito.Data;
using Calvito.Entity;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

namespace Calvito.WTClass
{
    public class Api_Novel
    {
        /// <summary>
        /// Fits a value inside a single-quoted SQL literal by doubling each single quote, so
        /// O'Brien becomes O''Brien. Null becomes an empty string, which is stored as '' rather
        /// than NULL.
        /// </summary>
        private static string Sql_Text(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// Converts a form field of whatever type to text before escaping. Convert.ToString gives
        /// "" for a null object, and Sql_Text keeps it as "".
        /// </summary>
        private static string Sql_Field(object value)
        {
            return Sql_Text(Convert.ToString(value));
        }
        /// <summary>
        /// Builds the sidebar markup for every novel not marked deleted, sorted by MNorder
        /// ascending and then newest MNid first, and returns it in data with msg 0. Each novel gets
        /// a header link that calls ShowBookAct with its MNid and a list of section links that call
        /// ChooseSub with the section key, the MNGUID, '0' and 'asc'. An empty table gives an empty
        /// data string with the same success status.
        /// </summary>
        public string Novel_List()
        {
            Public_Msg n_Msg = new Public_Msg();
            StringBuilder stri = new StringBuilder();
            string s_nstr = "select * From ATM_Novel where MNDelFlag='0' order by MNorder asc,MNid desc";
            DataTable n_DT = Data_Sqlite.iData_Table(s_nstr);
            // Counts rows so the first novel can be rendered expanded and the rest collapsed.
            int i = 0;
            foreach (DataRow n_DR in n_DT.Rows)
            {
                // The first novel gets the bon class, an up arrow and a visible item list. The
                // others, in the else branch, get a down arrow and a list hidden with display:
                // none.
                if (i == 0)
                {
                    stri.Append("<div class=\"ibook-info\" id=\"novel_" + n_DR["MNid"].ToString() + "\">");
                    stri.Append("<div class=\"ib-name\" id=\"" + n_DR["MNGUID"].ToString() + "\">");
                    stri.Append("<a href=\"javascript:;\" class=\"bon\" title=\"" + n_DR["MNname"].ToString() + "\" onclick=\"ShowBookAct('" + n_DR["MNid"].ToString() + "');\">");
                    stri.Append("<span class=\"ibn-name\">");
                    stri.Append("<i class=\"fa fa-book\" aria-hidden=\"true\"></i>" + n_DR["MNname"].ToString() + "</span>");
                    stri.Append("<span class=\"ibn-act\">");
                    stri.Append("<img src=\"images/icon/up.png\" id=\"bact-" + n_DR["MNid"].ToString() + "\" /></span></a>");
                    stri.Append("</div>");
                    stri.Append("<div class=\"ib-item\" id=\"ib-item-" + n_DR["MNid"].ToString() + "\"><ul>");
                }
                else
                {
                    stri.Append("<div class=\"ibook-info\" id=\"novel_" + n_DR["MNid"].ToString() + "\">");
                    stri.Append("<div class=\"ib-name\" id=\"" + n_DR["MNGUID"].ToString() + "\">");
                    stri.Append("<a href=\"javascript:;\" title=\"" + n_DR["MNname"].ToString() + "\" onclick=\"ShowBookAct('" + n_DR["MNid"].ToString() + "');\">");
                    stri.Append("<span class=\"ibn-name\">");
                    stri.Append("<i class=\"fa fa-book\" aria-hidden=\"true\"></i>" + n_DR["MNname"].ToString() + "</span>");
                    stri.Append("<span class=\"ibn-act\">");
                    stri.Append("<img src=\"images/icon/down.png\" id=\"bact-" + n_DR["MNid"].ToString() + "\" /></span></a>");
                    stri.Append("</div>");
                    stri.Append("<div class=\"ib-item\" id=\"ib-item-" + n_DR["MNid"].ToString() + "\" style=\"display: none;\"><ul>");
                }
                // A section link appears only when its On column, passed through
                // Base_Code.Check_intid, reads "1". The list item id joins the section key to the
                // MNGUID. The seven checks run in a fixed order, which sets the order of the links
                // on the page.
                if (Base_Code.Check_intid(n_DR["MNStroyOn"].ToString()) == "1")
                {
                    stri.Append("<li id=\"stroy_" + n_DR["MNGUID"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('stroy','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                    stri.Append("<i class=\"fa fa-life-ring\" aria-hidden=\"true\"></i>故事</a></li>");
                }
                if (Base_Code.Check_intid(n_DR["MNSynopsisOn"].ToString()) == "1")
                {
                    stri.Append("<li id=\"synopsis_" + n_DR["MNGUID"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('synopsis','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                    stri.Append("<i class=\"fa fa-sort-alpha-asc\" aria-hidden=\"true\"></i>事件轴</a></li>");
                }
                if (Base_Code.Check_intid(n_DR["MNSetupOn"].ToString()) == "1")
                {
                    stri.Append("<li id=\"setup_" + n_DR["MNGUID"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('setup','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                    stri.Append("<i class=\"fa fa-cogs\" aria-hidden=\"true\"></i>设定</a></li>");
                }
                if (Base_Code.Check_intid(n_DR["MNSharacterOn"].ToString()) == "1")
                {
                    stri.Append("<li id=\"sharacter_" + n_DR["MNGUID"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('sharacter','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                    stri.Append("<i class=\"fa fa-address-card-o\" aria-hidden=\"true\"></i>人物</a></li>");
                }
                if (Base_Code.Check_intid(n_DR["MNAfflatusOn"].ToString()) == "1")
                {
                    stri.Append("<li id=\"afflatus_" + n_DR["MNGUID"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('afflatus','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                    stri.Append("<i class=\"fa fa-bars\" aria-hidden=\"true\"></i>细纲</a></li>");
                }
                if (Base_Code.Check_intid(n_DR["MNBookOn"].ToString()) == "1")
                {
                    stri.Append("<li id=\"book_" + n_DR["MNGUID"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('book','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                    stri.Append("<i class=\"fa fa-pencil\" aria-hidden=\"true\"></i>写作</a></li>");
                }
                if (Base_Code.Check_intid(n_DR["MNMaterialOn"].ToString()) == "1")
                {
                    stri.Append("<li id=\"material_" + n_DR["MNGUID"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('material','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                    stri.Append("<i class=\"fa fa-object-group\" aria-hidden=\"true\"></i>素材</a></li>");
                }

                // Closes the ul, the ib-item div and the ibook-info div opened for this novel.
                stri.Append("</ul></div></div>");
                i++;
            }
            n_Msg.msg = 0;
            n_Msg.merror = "获取成功";
            n_Msg.guid = "";
            n_Msg.data = stri.ToString();
            return JsonConvert.SerializeObject(n_Msg);
        }
        /// <summary>
        /// Returns the edit form for the novel whose MNGUID equals guid, rendered by
        /// Api_Novel_Html.Book_Edit_Html. If the lookup or rendering throws, msg becomes 1000 and
        /// the form is rendered from a null row instead, so the caller still receives markup.
        /// </summary>
        public string Book_Edit(string guid)
        {
            Public_Msg n_Msg = new Public_Msg();
            n_Msg.msg = 0;
            n_Msg.merror = "";
            string str = "";
            try
            {
                string s_nstr = "select * From ATM_Novel where MNGUID='" + Sql_Text(guid) + "'";
                DataRow n_DR = Data_Sqlite.iData_Row(s_nstr);
                str = new Api_Novel_Html().Book_Edit_Html(n_DR);      
            }
            catch
            {
                n_Msg.msg = 1000;
                n_Msg.merror = "数据错误。";
                str = new Api_Novel_Html().Book_Edit_Html(null);
            }
            n_Msg.data = str.ToString();
            return JsonConvert.SerializeObject(n_Msg);
        }
        /// <summary>
        /// Saves the novel described by formdata, a JSON Novel_Formdata, and returns fresh sidebar
        /// markup for it. A guid longer than 20 characters after Base_Code.InputText selects an
        /// update of that row. Otherwise a new GUID is generated and a row is inserted. Any
        /// exception keeps the preset msg 1000 with empty data.
        /// </summary>
        public string Book_Save(string formdata)
        {
            Public_Msg n_Msg = new Public_Msg();
            StringBuilder stri = new StringBuilder();
            // The failure status is set first, so an exception anywhere in the try block reports
            // 1000 without further handling.
            n_Msg.msg = 1000;
            n_Msg.merror = "数据异常";
            try
            {
                Novel_Formdata n_Form = JsonConvert.DeserializeObject<Novel_Formdata>(formdata);
                string s_nstr = "";
                // ToString("N") gives 32 hex digits with no hyphens, which passes the length test
                // on later saves of the same novel.
                string s_guid = Guid.NewGuid().ToString("N");
                DataRow n_DR;
                // Example: an existing record's 32-character guid takes the update branch, and an
                // empty guid takes the insert branch.
                if (Base_Code.InputText(n_Form.guid).Length > 20)
                {
                    s_guid = n_Form.guid;
                    s_nstr = "update ATM_Novel set MNname='" + Base_Code.InputText(n_Form.title) + "',MNPicPath='" + Sql_Text(n_Form.tcover) + "'";
                    s_nstr = s_nstr + ",MNFlag='" + Sql_Field(n_Form.flag) + "',MNSynopsisOn='" + Sql_Field(n_Form.synopsis) + "',MNOverview='" + Base_Code.InputText(n_Form.tremark) + "'";
                    s_nstr = s_nstr + ",MNSharacterOn='" + Sql_Field(n_Form.sharacter) + "',MNBookOn='" + Sql_Field(n_Form.catalog) + "',MNStroyOn='" + Sql_Field(n_Form.story) + "'";
                    s_nstr = s_nstr + ",MNMaterialOn='" + Sql_Field(n_Form.material) + "',MNAfflatusOn='" + Sql_Field(n_Form.ideas) + "',MNSetupOn='" + Sql_Field(n_Form.rules) + "'";
                    // The update writes every section flag from the form and resets MNOtherOn to
                    // '0'. MNNotes, MNorder, the counters and MNDelFlag keep their stored values.
                    s_nstr = s_nstr + ",MNOtherOn='0' ";
                    s_nstr = s_nstr + " where MNGUID='" + Sql_Text(s_guid) + "'";
                }
                else
                {
                    s_nstr = "Insert into ATM_Novel(MNGUID,MNname";
                    s_nstr = s_nstr + ",MNFlag,MNPicPath,MNOverview";
                    s_nstr = s_nstr + ",MNNotes,MNorder,MNLock";
                    s_nstr = s_nstr + ",MNWords,MNVolumes,MNChapters";
                    s_nstr = s_nstr + ",MNDelFlag,MNCoverOn,MNSynopsisOn";
                    s_nstr = s_nstr + ",MNSharacterOn,MNBookOn,MNStroyOn";
                    s_nstr = s_nstr + ",MNMaterialOn,MNAfflatusOn,MNSetupOn";
                    // Columns and values are listed in the same order across these lines, so a new
                    // column must be added at matching positions in both lists.
                    s_nstr = s_nstr + ",MNOtherOn) values('" + s_guid + "','" + Base_Code.InputText(n_Form.title) + "'";
                    s_nstr = s_nstr + ",'" + Sql_Field(n_Form.flag) + "','" + Sql_Text(n_Form.tcover) + "','" + Base_Code.InputText(n_Form.tremark) + "'";
                    // A new novel starts with empty notes, MNorder 10000 and MNLock 0. The large
                    // MNorder places it after novels that Book_Order has given small zero-based
                    // positions.
                    s_nstr = s_nstr + ",'','10000','0'";
                    // The word, volume and chapter counts start at 0.
                    s_nstr = s_nstr + ",'0','0','0'";
                    // MNDelFlag 0 keeps the new row visible to Novel_List and Book_Order, and
                    // MNCoverOn starts at 0.
                    s_nstr = s_nstr + ",'0','0','" + Sql_Field(n_Form.synopsis) + "'";
                    s_nstr = s_nstr + ",'" + Sql_Field(n_Form.sharacter) + "','" + Sql_Field(n_Form.catalog) + "','" + Sql_Field(n_Form.story) + "'";
                    s_nstr = s_nstr + ",'" + Sql_Field(n_Form.material) + "','" + Sql_Field(n_Form.ideas) + "','" + Sql_Field(n_Form.rules) + "'";
                    s_nstr = s_nstr + ",'0')";
                }
                // After a successful write the row is read back by GUID to get its MNid, which the
                // markup and the returned guid field use.
                if (Data_Sqlite.iData_Update(s_nstr) == true)
                {
                    n_DR = Data_Sqlite.iData_Row("Select * From ATM_Novel where  MNGUID='" + Sql_Text(s_guid) + "'");
                    // For a new novel the outer ibook-info wrapper is included. For an update only
                    // the inner header and item list are built, and the wrapper is left out.
                    if (Base_Code.InputText(n_Form.guid).Length < 20)
                    {
                        stri.Append("<div class=\"ibook-info\" id=\"novel_" + n_DR["MNid"].ToString() + "\">");
                    }
                    // Unlike Novel_List, this markup always uses the expanded style with the up
                    // arrow and a visible list, and section item ids use MNid rather than MNGUID.
                    stri.Append("<div class=\"ib-name\" id=\"" + n_DR["MNGUID"].ToString() + "\">");
                    stri.Append("<a href=\"javascript:;\" class=\"bon\" title=\"" + n_DR["MNname"].ToString() + "\" onclick=\"ShowBookAct('" + n_DR["MNid"].ToString() + "');\">");
                    stri.Append("<span class=\"ibn-name\">");
                    stri.Append("<i class=\"fa fa-book\" aria-hidden=\"true\"></i>" + n_DR["MNname"].ToString() + "</span>");
                    stri.Append("<span class=\"ibn-act\">");
                    stri.Append("<img src=\"images/icon/up.png\" id=\"bact-" + n_DR["MNid"].ToString() + "\" /></span></a>");
                    stri.Append("</div>");
                    stri.Append("<div class=\"ib-item\" id=\"ib-item-" + n_DR["MNid"].ToString() + "\"><ul>");
                    if (Base_Code.Check_intid(n_DR["MNStroyOn"].ToString()) == "1")
                    {
                        stri.Append("<li id=\"stroy_" + n_DR["MNid"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('stroy','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                        stri.Append("<i class=\"fa fa-life-ring\" aria-hidden=\"true\"></i>故事</a></li>");
                    }
                    if (Base_Code.Check_intid(n_DR["MNSynopsisOn"].ToString()) == "1")
                    {
                        stri.Append("<li id=\"synopsis_" + n_DR["MNid"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('synopsis','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                        stri.Append("<i class=\"fa fa-sort-alpha-asc\" aria-hidden=\"true\"></i>事件轴</a></li>");
                    }
                    if (Base_Code.Check_intid(n_DR["MNSetupOn"].ToString()) == "1")
                    {
                        stri.Append("<li id=\"setup_" + n_DR["MNid"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('setup','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                        stri.Append("<i class=\"fa fa-cogs\" aria-hidden=\"true\"></i>设定</a></li>");
                    }
                    if (Base_Code.Check_intid(n_DR["MNSharacterOn"].ToString()) == "1")
                    {
                        stri.Append("<li id=\"sharacter_" + n_DR["MNid"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('sharacter','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                        stri.Append("<i class=\"fa fa-user-plus\" aria-hidden=\"true\"></i>人物</a></li>");
                    }
                    if (Base_Code.Check_intid(n_DR["MNAfflatusOn"].ToString()) == "1")
                    {
                        stri.Append("<li id=\"afflatus_" + n_DR["MNid"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('afflatus','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                        stri.Append("<i class=\"fa fa-bars\" aria-hidden=\"true\"></i>细纲</a></li>");
                    }
                    if (Base_Code.Check_intid(n_DR["MNBookOn"].ToString()) == "1")
                    {
                        stri.Append("<li id=\"book_" + n_DR["MNid"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('book','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                        stri.Append("<i class=\"fa fa-pencil\" aria-hidden=\"true\"></i>写作</a></li>");
                    }
                    if (Base_Code.Check_intid(n_DR["MNMaterialOn"].ToString()) == "1")
                    {
                        stri.Append("<li id=\"material_" + n_DR["MNid"].ToString() + "\"><a href=\"javascript:;\" onclick=\"ChooseSub('material','" + n_DR["MNGUID"].ToString() + "','0','asc')\">");
                        stri.Append("<i class=\"fa fa-object-group\" aria-hidden=\"true\"></i>素材</a></li>");
                    }
                    // The closing tags mirror the opening at the top: three closing tags when the
                    // wrapper was opened, two otherwise.
                    if (Base_Code.InputText(n_Form.guid).Length < 20)
                    {
                        stri.Append("</ul></div></div>");
                    }
                    else
                    {
                        stri.Append("</ul></div>");
                    }
                    n_Msg.msg = 0;
                    n_Msg.merror = "保存成功";
                    // The guid field of the reply carries the numeric MNid here, not the MNGUID.
                    n_Msg.guid = n_DR["MNid"].ToString();
                    n_Msg.data = stri.ToString();
                }
                else
                {
                    // msg 1 means no exception was thrown but Data_Sqlite.iData_Update returned
                    // false.
                    n_Msg.msg = 1;
                    n_Msg.merror = "保存失败";
                    n_Msg.data = "";
                }
            }
            catch
            {
                n_Msg.data = "";
            }
            return JsonConvert.SerializeObject(n_Msg);
        }
        /// <summary>
        /// Marks a novel and its catalog and topic rows deleted by setting their delete flags to
        /// '1', matching the child rows on TMBGuid and AMBookGuid. The novel row is read first so
        /// its MNid can be returned. Only the novel update decides between msg 0 and msg 1; the two
        /// child updates run first and their results are not checked.
        /// </summary>
        public string Book_Del(string t_guid)
        {
            Public_Msg n_Msg = new Public_Msg();
            StringBuilder stri = new StringBuilder();
            n_Msg.msg = 1000;
            n_Msg.merror = "数据异常";
            try
            {
                DataRow n_DR;
                n_DR = Data_Sqlite.iData_Row("Select * From ATM_Novel where  MNGUID='" + Sql_Text(t_guid) + "'");
                Data_Sqlite.iData_Update("Update ATM_Catalog set TMDelFlag='1' where TMBGuid='" + Sql_Text(t_guid) + "'");
                Data_Sqlite.iData_Update("Update ATM_Topic set AMDelFlag='1' where AMBookGuid='" + Sql_Text(t_guid) + "'");
                if (Data_Sqlite.iData_Update("update ATM_Novel set MNDelFlag='1' where  MNGUID='" + Sql_Text(t_guid) + "'") == true)
                {
                    n_Msg.msg = 0;
                    n_Msg.merror = "保存成功";
                    n_Msg.guid = n_DR["MNid"].ToString();
                    n_Msg.data = stri.ToString();
                }
                else
                {
                    n_Msg.msg = 1;
                    n_Msg.merror = "保存失败";
                    n_Msg.data = "";
                }
            }
            catch
            {
                n_Msg.data = "";
            }
            return JsonConvert.SerializeObject(n_Msg);
        }
        /// <summary>
        /// Moves the novel with the given MNGUID one place up when flag is "up" in any case, and
        /// one place down otherwise. It does this by writing zero-based positions into MNorder in
        /// the current list order, row by row as the loop walks. The reply reports msg 0 whenever
        /// no exception occurs, including when guid is not found. A null flag throws and gives msg
        /// 1000.
        /// </summary>
        public string Book_Order(string guid, string flag)
        {
            Public_Msg n_Msg = new Public_Msg();
            n_Msg.msg = 1000;
            n_Msg.merror = "数据异常";
            try
            {
                DataTable n_DT = null;
                string s_gui = "";
                // Reads the same visible rows in the same order as Novel_List, so the positions
                // match what the user sees.
                n_DT = Data_Sqlite.iData_Table("select * From ATM_Novel where MNDelFlag='0' order by MNorder asc,MNid desc");
                // i walks the rows, k holds the position being written and s_k the position the
                // target moves to. s_gui remembers the MNGUID of the row just before the current
                // one.
                int i = 0,k=0,s_k=0;
                int s_k2;
                if (flag.ToLower() == "up")
                {
                    if (n_DT.Rows.Count > 0)
                    {
                        // Example: order A,B,C with target C. A and B are written 0 and 1 while
                        // s_gui follows them. At C (k=2), B is set to 2 and C to 1, giving A,C,B.
                        // Rows after the target are not touched, and a target already first (k=0)
                        // causes no write.
                        for (i = 0; i < n_DT.Rows.Count; i++)
                        {
                            k = i;
                            if (n_DT.Rows[i]["MNGUID"].ToString() == guid)
                            {
                                if (k != 0)
                                {
                                    s_k = k-1;
                                    Data_Sqlite.iData_Update("update ATM_Novel set MNorder='" + k + "' where MNGUID='" + Sql_Text(s_gui) + "'");//原来靠前的变为靠后
                                    Data_Sqlite.iData_Update("update ATM_Novel set MNorder='" + s_k + "' where MNGUID='" + Sql_Text(guid) + "'");//把该内容前置
                                }
                                break;
                            }
                            else
                            {
                                Data_Sqlite.iData_Update("update ATM_Novel set MNorder='" + k + "' where MNGUID='" + Sql_Text(n_DT.Rows[i]["MNGUID"].ToString()) + "'");
                                s_gui = n_DT.Rows[i]["MNGUID"].ToString();
                            }
                        }
                    }
                }
                else
                {
                    if (n_DT.Rows.Count > 0)
                    {
                        for (i = 0; i < n_DT.Rows.Count; i++)
                        {
                            // If the target is already last, nothing changes. This test does not
                            // depend on i, so in that case it stops the loop on its first pass.
                            if (n_DT.Rows[n_DT.Rows.Count-1]["MNGUID"].ToString() == guid)
                            {
                                break;
                            }
                            else
                            {
                                s_k2 = i + 1;
                                // Example: order A,B,C with target A. At i=0, A gets 1, k becomes
                                // 1 and s_k 0. At i=1, B matches k==i and gets 0. At i=2, C gets
                                // 2, giving B,A,C. Every row except the target and the row right
                                // after it is rewritten with its own index.
                                if (n_DT.Rows[i]["MNGUID"].ToString() == guid)
                                {
                                    k = i + 1;
                                    s_k = i;
                                    Data_Sqlite.iData_Update("update ATM_Novel set MNorder='" + k + "' where MNGUID='" + Sql_Text(n_DT.Rows[i]["MNGUID"].ToString()) + "'");
                                }
                                else if (k == i)
                                {
                                    Data_Sqlite.iData_Update("update ATM_Novel set MNorder='" + s_k + "' where MNGUID='" + Sql_Text(n_DT.Rows[i]["MNGUID"].ToString()) + "'");
                                }
                                else
                                {
                                    Data_Sqlite.iData_Update("update ATM_Novel set MNorder='" + i + "' where MNGUID='" + Sql_Text(n_DT.Rows[i]["MNGUID"].ToString()) + "'");
                                }
                            }
                        }
                    }
                }
                n_Msg.msg = 0;
                n_Msg.merror = "排序成功";
                n_Msg.data = "";              
            }
            catch
            {
                n_Msg.data = "";
            }
            return JsonConvert.SerializeObject(n_Msg);
        }
        /// <summary>
        /// Renders the read-only preview of one novel through Api_Novel_Html.Book_Preview_Html and
        /// returns it with msg 0. There is no try block here, so an exception from the query or
        /// rendering reaches the caller instead of becoming msg 1000.
        /// </summary>
        public string Book_Preview(string guid)
        {
            Public_Msg n_Msg = new Public_Msg();
            n_Msg.msg = 0;
            n_Msg.merror = "";
            string str = "";
            string s_nstr = "select * From ATM_Novel where MNGUID='" + Sql_Text(guid) + "'";
            DataRow n_DR = Data_Sqlite.iData_Row(s_nstr);
            str = new Api_Novel_Html().Book_Preview_Html(n_DR);
            
            n_Msg.data = str.ToString();
            return JsonConvert.SerializeObject(n_Msg);
        }
        /// <summary>
        /// Decodes a base64 image, with or without a data URL prefix, and re-encodes it as JPEG
        /// under pics/cover in the application base directory, using a random 32-hex-digit file
        /// name. It returns the path as ../pics/cover/name.jpg. Any failure, including bad base64
        /// or bytes that are not an image, is swallowed and yields an empty string.
        /// </summary>
        public string CoverLoadPic(string pic_data)
        {
            string path = "";
            try 
            {
                string basedir = AppDomain.CurrentDomain.BaseDirectory;
                string strName = Guid.NewGuid().ToString("N");
                string fileNamepath = Path.Combine(basedir, "pics", "cover", strName + ".jpg");
                /*如果文件夹不存在，建立一个*/
                if (!Directory.Exists(basedir + "\\pics\\cover"))
                {
                    Directory.CreateDirectory(basedir + "\\pics\\cover");
                }
                
                // Drops everything up to the first comma, so "data:image/png;base64,AAAA" leaves
                // "AAAA". With no comma, IndexOf returns -1 and the whole string is kept.
                pic_data = pic_data.Substring(pic_data.IndexOf(',') + 1);
                // NUL characters at either end would make Convert.FromBase64String throw, so they
                // are trimmed first.
                pic_data = pic_data.Trim('\0');
                byte[] arr = Convert.FromBase64String(pic_data);
                using (MemoryStream ms = new MemoryStream(arr))
                {
                    // Loading through Bitmap and saving with ImageFormat.Jpeg turns any format
                    // GDI+ can read, such as PNG, into a JPEG file. The stream stays open while
                    // the bitmap uses it.
                    using (Bitmap bmp = new Bitmap(ms))
                        bmp.Save(fileNamepath, ImageFormat.Jpeg);
                    ms.Close();
                    // path is set only after the save succeeds, so a failed save still returns an
                    // empty string.
                    path = "../pics/cover/"+strName + ".jpg";
                }
            }
            catch { }
            return path;
        }
    }
}
