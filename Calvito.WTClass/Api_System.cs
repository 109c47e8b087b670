/*
 * Serves the settings, sensitive-word and screen-lock pages. Each public method returns a
 * Public_Msg or Pager_Msg serialized to JSON, in which msg 0 means success. Settings live in a
 * single ATM_Config row keyed Cfgid='1'. System_Info and System_DataRow insert that row with
 * defaults when it is missing. System_DataRow is also the read path for the lock methods, so the
 * lock methods always find a row to read. Sensitive words are ATM_Sensitive rows keyed by SVGuid,
 * and the rows sent back are prebuilt HTML table fragments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.IO;
using System.Windows.Forms;

using Calvito.Data;
using Calvito.Base;
using Calvito.Entity;


namespace Calvito.WTClass
{
    public class Api_System
    {
        /// <summary>
        /// Doubles every single quote so a value stays inside the quoted SQL literal it is
        /// concatenated into, and turns null into an empty string so the concatenation never
        /// throws.
        /// </summary>
        private static string Sql_Text(string text)
        {
            return text == null ? "" : text.Replace("'", "''");
        }

        /// <summary>
        /// Builds a machine-bound identifier and a homepage link that carries it; the result is
        /// always reported as success because nothing here is caught.
        /// </summary>
        public string GetAppUid()
        {
            Public_Msg msg = new Public_Msg();
            string iuid3 = Base_Machine.CalvitoSoftKey();
            // uid3 is a hash of the MAC address between two fixed strings, so the same machine
            // gives the same value on every call; the Substring calls below need it to be at least
            // 16 characters long.
            string uid3 = Base_Code.md5("calvito" + Base_Machine.Get_MAC() + "soft", 32);
            string kuid3 = uid3.Substring(0, 16);
            string kuid32 = iuid3 + uid3;
            // The first 16 characters of the hash are the key that encrypts the soft key joined to
            // the full hash; the first 8 are then passed to Url_Encode with the result.
            kuid32 = Base_Key.Assign_Encrypt(kuid3, kuid32);
            kuid32 = Base_Code.Url_Encode(kuid32, uid3.Substring(0, 8));
            msg.msg = 0;
            msg.merror = "获取成功";
            msg.guid = kuid32;
            // The appuid parameter is the plain hash followed directly by the encoded value, with
            // no separator, so a reader of the link must split it by the hash's length.
            msg.data = Api_Config.System_Soft_Homepage + "index.html?appuid=" + uid3 + kuid32;
            return JsonConvert.SerializeObject(msg);
        }

        /// <summary>
        /// Renders the settings edit form from the config row, creating that row first if it does
        /// not exist.
        /// </summary>
        public string System_Info()
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "";
            string html = "";
            try
            {
                string sql = "";
                // This default row is also written by System_Save and System_DataRow; adding or
                // changing a column means editing all three copies to match.
                if (!Data_Sqlite.iData_Count("ATM_Config where Cfgid='1'"))
                {
                    sql = "Insert into ATM_Config(";
                    sql += "Cfgid,Cfgname,Cfgversion,";
                    sql += "DocSaveTime,DocSaveBakCount,";
                    sql += "DocFontName,DocFontSize,";
                    sql += "DocFontColor,DocFontType,";
                    sql += "NovelSynopsisOn,NovelSharacterOn,";
                    sql += "NovelBookOn,NovelStroyOn,";
                    sql += "NovelMaterialOn,NovelAfflatusOn,";
                    sql += "NovelSetupOn,NovelOtherOn)";
                    sql += "values('1','墨林文稿','1.0.0.0',";
                    sql += "'30','20',";
                    sql += "'\"Microsoft YaHei\",微软雅黑,宋体','18',";
                    sql += "'','',";
                    sql += "'1','1',";
                    sql += "'1','1',";
                    sql += "'1','1',";
                    sql += "'1','1')";
                    Data_Sqlite.iData_Update(sql);
                }
                DataRow dr = Data_Sqlite.iData_Row("Select * From ATM_Config where Cfgid='1'");
                html = new Api_System_Html().System_Edit_Html(dr);
            }
            catch
            {
                // Any failure while creating, reading or rendering leaves html empty, so the
                // client gets code 1000 and an empty data string rather than a partial form.
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }

            msg.data = html.ToString();

            return JsonConvert.SerializeObject(msg);

        }



        /// <summary>
        /// Saves the settings form, then regenerates the user stylesheet that applies the chosen
        /// font and size to the editor and preview.
        /// </summary>
        public string System_Save(string formdata)
        {

            Public_Msg msg = new Public_Msg();
            StringBuilder sbhtml = new StringBuilder();
            // The failure code is set first so that any exception, including a formdata of "null"
            // that makes sysmodel null, returns 1000 unchanged.
            msg.msg = 1000;
            msg.merror = "数据异常";


            try
            {
                System_Formdata sysmodel = JsonConvert.DeserializeObject<System_Formdata>(formdata);

                string sql = "";

                // Only the update branch writes form values; the insert branch writes the same
                // defaults as System_Info, and the stylesheet below is still built from the form
                // either way.
                if (Data_Sqlite.iData_Count("ATM_Config where Cfgid='1'"))
                {
                    sql = "update ATM_Config set Cfgname='墨林文稿',";
                    sql += "DocSaveTime='" + Sql_Text(Convert.ToString(sysmodel.doc_interval)) + "',DocSaveBakCount='" + Sql_Text(Convert.ToString(sysmodel.doc_hicount)) + "',";
                    sql += "DocFontName='" + Sql_Text(sysmodel.doc_font) + "',DocFontSize='" + Sql_Text(sysmodel.doc_fontsize) + "',";
                    sql += "NovelSynopsisOn='" + Sql_Text(Convert.ToString(sysmodel.synopsis)) + "',NovelSharacterOn='" + Sql_Text(Convert.ToString(sysmodel.sharacter)) + "',";
                    sql += "NovelBookOn='" + Sql_Text(Convert.ToString(sysmodel.catalog)) + "',NovelStroyOn='" + Sql_Text(Convert.ToString(sysmodel.story)) + "',";
                    sql += "NovelMaterialOn='" + Sql_Text(Convert.ToString(sysmodel.material)) + "',NovelAfflatusOn='" + Sql_Text(Convert.ToString(sysmodel.ideas)) + "',";
                    // NovelOtherOn is always written as '0' here, whatever the form sent.
                    sql += "NovelSetupOn='" + Sql_Text(Convert.ToString(sysmodel.rules)) + "',NovelOtherOn='0'";
                    sql += " where Cfgid='1'";
                }
                else
                {
                    sql = "Insert into ATM_Config(";
                    sql += "Cfgid,Cfgname,Cfgversion,";
                    sql += "DocSaveTime,DocSaveBakCount,";
                    sql += "DocFontName,DocFontSize,";
                    sql += "DocFontColor,DocFontType,";
                    sql += "NovelSynopsisOn,NovelSharacterOn,";
                    sql += "NovelBookOn,NovelStroyOn,";
                    sql += "NovelMaterialOn,NovelAfflatusOn,";
                    sql += "NovelSetupOn,NovelOtherOn)";
                    sql += "values('1','墨林文稿','1.0.0.0',";
                    sql += "'30','20',";
                    sql += "'\"Microsoft YaHei\",微软雅黑,宋体','18',";
                    sql += "'','',";
                    sql += "'1','1',";
                    sql += "'1','1',";
                    sql += "'1','1',";
                    sql += "'1','1')";
                }
                // The stylesheet is rewritten only when the database write reports success, so a
                // failed save leaves the previous CSS file in place.
                if (Data_Sqlite.iData_Update(sql))
                {
                    string doc_cssdir = Application.StartupPath + @"/template/css";
                    if (!Directory.Exists(doc_cssdir))
                    {
                        Directory.CreateDirectory(doc_cssdir);

                    }
                    string cssfile = doc_cssdir + @"/calvito_doc_user.css";
                    // FileMode.Create truncates an existing file, so each save replaces the whole
                    // stylesheet instead of appending to it.
                    FileStream file_css = new FileStream(cssfile, FileMode.Create, FileAccess.Write);
                    StreamWriter css_writer = new StreamWriter(file_css, Encoding.UTF8);

                    StringBuilder sb_css = new StringBuilder();
                    // A single family name is quoted; a font stack (the default one holds commas and
                    // quotes of its own) goes in as it is.
                    string css_font = (sysmodel.doc_font ?? "").IndexOfAny(new char[] { ',', '"' }) < 0 ? "\"" + sysmodel.doc_font + "\"" : sysmodel.doc_font;
                    sb_css.Append("#editor *{");
                    sb_css.Append("font-family: " + css_font + "!important;");
                    // The size is appended exactly as sent, so any CSS unit must already be part
                    // of doc_fontsize.
                    sb_css.Append("font-size: " + sysmodel.doc_fontsize + "!important;");
                    sb_css.Append("}");
                    sb_css.Append("#editor{");
                    sb_css.Append("font-family: " + css_font + "!important;");
                    sb_css.Append("font-size: " + sysmodel.doc_fontsize + "!important;");
                    sb_css.Append("}");
                    sb_css.Append("#editor p{");
                    sb_css.Append("font-family: " + css_font + "!important;");
                    sb_css.Append("font-size: " + sysmodel.doc_fontsize + "!important;");
                    sb_css.Append("}");
                    sb_css.Append("#topicpreview *{");
                    sb_css.Append("font-family: " + css_font + "!important;");
                    sb_css.Append("font-size: " + sysmodel.doc_fontsize + "!important;");
                    sb_css.Append("}");
                    sb_css.Append("#topicpreview{");
                    sb_css.Append("font-family: " + css_font + "!important;");
                    sb_css.Append("font-size: " + sysmodel.doc_fontsize + "!important;");
                    sb_css.Append("}");
                    sb_css.Append("#topicpreview p{");
                    sb_css.Append("font-family: " + css_font + "!important;");
                    sb_css.Append("font-size: " + sysmodel.doc_fontsize + "!important;");
                    sb_css.Append("}");

                    // The writer is flushed and closed before the FileStream is closed so that
                    // buffered text reaches the file; an exception before these lines leaves both
                    // open.
                    css_writer.WriteLine(sb_css.ToString());
                    css_writer.Flush();
                    css_writer.Close();
                    file_css.Close();

                    msg.msg = 0;
                    msg.merror = "保存成功";
                    // sbhtml is never filled, so a successful save always returns an empty data
                    // string.
                    msg.data = sbhtml.ToString();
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
        /// Returns the config row, inserting the defaults first if needed; any exception is
        /// swallowed and null is returned, and callers that index the result then throw into their
        /// own catch.
        /// </summary>
        public DataRow System_DataRow()
        {
            string sql = "";
            DataRow dr = null;
            try
            {
                if (!Data_Sqlite.iData_Count("ATM_Config where Cfgid='1'"))
                {
                    sql = "Insert into ATM_Config(";
                    sql += "Cfgid,Cfgname,Cfgversion,";
                    sql += "DocSaveTime,DocSaveBakCount,";
                    sql += "DocFontName,DocFontSize,";
                    sql += "DocFontColor,DocFontType,";
                    sql += "NovelSynopsisOn,NovelSharacterOn,";
                    sql += "NovelBookOn,NovelStroyOn,";
                    sql += "NovelMaterialOn,NovelAfflatusOn,";
                    sql += "NovelSetupOn,NovelOtherOn)";
                    sql += "values('1','墨林文稿','1.0.0.0',";
                    sql += "'30','20',";
                    sql += "'\"Microsoft YaHei\",微软雅黑,宋体','18',";
                    sql += "'','',";
                    sql += "'1','1',";
                    sql += "'1','1',";
                    sql += "'1','1',";
                    sql += "'1','1')";
                    Data_Sqlite.iData_Update(sql);
                }
                dr = Data_Sqlite.iData_Row("Select * From ATM_Config where Cfgid='1'");
            }
            catch
            {

            }
            return dr;
            
        }

        #region 敏感词库的管理



        /// <summary>
        /// Returns one page of sensitive words, newest SVid first, as prebuilt table rows,
        /// optionally filtered by a substring of either the word or its replacement.
        /// </summary>
        public string Sensitive_Data(int pagesize, int showall, string sword)
        {
            Pager_Msg<List<Sensitive_Item>> msg = new Pager_Msg<List<Sensitive_Item>>();
            List<Sensitive_Item> modellist = new List<Sensitive_Item>();
            //设置条件
            string pwhere = "";
            if (!string.IsNullOrEmpty(sword))
            {
                // The same filter text is used in both the outer query and the subquery, so the
                // rows that are skipped and the rows that are returned come from one filtered set.
                pwhere = " and (SVSenWord like '%" + Sql_Text(sword) + "%' or SVReplacenWord like '%" + Sql_Text(sword) + "%')";

            }
            // Offset paging: the subquery picks the first showall rows by SVid descending and the
            // outer query excludes them, then takes pagesize rows. With showall 20 and pagesize 10
            // this returns the 21st to 30th newest matches.
            string psql = "Select * From ATM_Sensitive f Where 1=1 " + pwhere + " and SVid not in (SELECT SVid From ATM_Sensitive Where 1=1 " + pwhere + "  ORDER BY SVid desc LIMIT " + showall + ") Order by SVid desc LIMIT " + pagesize;
            DataTable dt = Data_Sqlite.iData_Table(psql);

            // pagecount is whatever DataRow_OnCount returns for the same filter, independent of
            // the page size.
            int ipagecount = System.Convert.ToInt32(Data_Sqlite.DataRow_OnCount("ATM_Sensitive f Where 1=1 " + pwhere));
            msg.pagecount = ipagecount;

            Sensitive_Item modeldoc = null;

            string htmltext = "";
            if (dt.Rows.Count > 0)
            {


                foreach (DataRow dr in dt.Rows)
                {

                    modeldoc = new Sensitive_Item();

                    // The row id is the GUID prefixed with s; the delete and edit links below pass
                    // the bare GUID back to Sensitive_Del and Sensitive_Act.
                    htmltext = "<tr id=\"s" + dr["SVGuid"].ToString() + "\">";

                    htmltext = htmltext + "<td class=\"thd300\">" + Base_Code.OutputText(dr["SVSenWord"].ToString()) + "</td>";

                    htmltext = htmltext + "<td class=\"thd300\">" + Base_Code.OutputText(dr["SVReplacenWord"].ToString()) + "</td>";

                    // Only a flag that normalizes to "1" shows the check icon; any other value
                    // gives an empty cell.
                    if (Base_Code.Check_intid(dr["SVFlag"].ToString()) == "1")
                    {
                        htmltext = htmltext + "<td class=\"thd60\"><i class=\"fa fa-check-circle\" aria-hidden=\"true\"></i></td>";

                    }
                    else
                    {
                        htmltext = htmltext + "<td class=\"thd60\">&nbsp;</td>";

                    }

                    htmltext = htmltext + "<td class=\"thd100\">";
                    htmltext = htmltext + "<a href=\"javascript:void(0)\" onclick=\"Sensitive_Del('" + dr["SVGuid"].ToString() + "')\">删除</a>";
                    htmltext = htmltext + "<a href=\"javascript:void(0)\" onclick=\"Sensitive_Act('" + dr["SVGuid"].ToString() + "')\">编辑</a>";
                    htmltext = htmltext + "</td>";

                    htmltext = htmltext + "</tr>";


                    modeldoc.senitem = htmltext;

                    modellist.Add(modeldoc);

                }

                msg.data = modellist;
                msg.msg = 0;



            }
            else
            {
                // An empty page, including one past the end, gives code 1 with null data, not an
                // empty list.
                msg.data = null;

                msg.msg = 1;
            }

            return JsonConvert.SerializeObject(msg);

        }

        //编辑敏感词条
        public string Sensitive_Act(string guid)
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "";
            string html = "";
            try
            {
                string sql = "select * From ATM_Sensitive where SVGuid='" + Sql_Text(guid) + "'";
                DataRow dr = Data_Sqlite.iData_Row(sql);
                html = new Api_System_Html().Sensitive_Edit_Html(dr);
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }

            msg.data = html.ToString();

            return JsonConvert.SerializeObject(msg);

        }

        //把项目添加到数据库
        public string Sensitive_Save(string guid, string t_senword, string t_repword, string t_flag)
        {
            Public_Msg<TreeDoc_Entity> msg = new Public_Msg<TreeDoc_Entity>();
            msg.msg = 1000;
            msg.merror = "数据异常";

            try
            {
                string sql = "";
                string senpy = Base_Code.InputText(PinYinConverter.FullPY(t_senword));
                if (Data_Sqlite.iData_Count("ATM_Sensitive where SVGuid='" + Sql_Text(guid) + "'"))
                {
                    sql = "Update ATM_Sensitive set SVSenWord='" + Base_Code.InputText(t_senword) + "',";
                    sql += "SVReplacenWord='" + Base_Code.InputText(t_repword) + "',";
                    sql += "SVSenPinyin=@p0,SVFlag='" + Base_Code.Check_intid(t_flag) + "' ";
                    sql += " where SVGuid='" + Sql_Text(guid) + "'";

                }
                else
                {
                    // The "N" format gives 32 hex digits without hyphens. guid is reassigned so
                    // that the row read back after the insert is the new one.
                    guid = Guid.NewGuid().ToString("N");
                    sql = "Insert into ATM_Sensitive(SVGuid,SVSenWord,SVReplacenWord,";
                    sql += "SVSenPinyin,SVFlag) values(";
                    sql += "'" + guid + "','" + Base_Code.InputText(t_senword) + "','" + Base_Code.InputText(t_repword) + "',";
                    sql += "@p0,'" + Base_Code.Check_intid(t_flag) + "')";

                }
                if (Data_Sqlite.iData_Update(sql, senpy))
                {

                    DataRow drdoc = Data_Sqlite.iData_Row("Select * From ATM_Sensitive where SVGuid='" + Sql_Text(guid) + "'");



                    string htmltext = "";

                    // Only the cells are built, without the surrounding tr, so the page can
                    // replace the contents of the existing row whose id is s plus the GUID.
                    htmltext = "<td class=\"thd300\">" + Base_Code.OutputText(drdoc["SVSenWord"].ToString()) + "</td>";

                    htmltext = htmltext + "<td class=\"thd300\">" + Base_Code.OutputText(drdoc["SVReplacenWord"].ToString()) + "</td>";

                    if (Base_Code.Check_intid(drdoc["SVFlag"].ToString()) == "1")
                    {
                        htmltext = htmltext + "<td class=\"thd60\"><i class=\"fa fa-check-circle\" aria-hidden=\"true\"></i></td>";

                    }
                    else
                    {
                        htmltext = htmltext + "<td class=\"thd60\">&nbsp;</td>";

                    }

                    htmltext = htmltext + "<td class=\"thd100\">";
                    htmltext = htmltext + "<a href=\"javascript:void(0)\" onclick=\"Sensitive_Del('" + drdoc["SVGuid"].ToString() + "')\">删除</a>";
                    htmltext = htmltext + "<a href=\"javascript:void(0)\" onclick=\"Sensitive_Act('" + drdoc["SVGuid"].ToString() + "')\">编辑</a>";
                    htmltext = htmltext + "</td>";


                    msg.msg = 0;
                    msg.merror = "保存成功";
                    msg.matta = htmltext;
                }
                else
                {
                    msg.msg = 1;
                    msg.merror = "保存失败";

                }

            }
            catch
            {

            }

            return JsonConvert.SerializeObject(msg);

        }


        //删除敏感词条
        public string Sensitive_Del(string t_guid)
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 1000;
            msg.merror = "数据异常";

            try
            {

                if (Data_Sqlite.iData_Update("Delete From ATM_Sensitive  where  SVGuid='" + Sql_Text(t_guid) + "'"))
                {

                    msg.msg = 0;
                    msg.merror = "保存成功";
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


        //批量处理敏感词
        public string Sensitive_Batch()
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "";
            string html = "";
            try
            {
                html = new Api_System_Html().Sensitive_Batch_Html();
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }

            msg.data = html.ToString();

            return JsonConvert.SerializeObject(msg);

        }

        //把项目添加到数据库
        public string Sensitive_Batch_Save(string worditem)
        {
            Public_Msg<TreeDoc_Entity> msg = new Public_Msg<TreeDoc_Entity>();
            msg.msg = 1000;
            msg.merror = "数据异常";

            try
            {
                // Only CRLF pairs become line breaks, and any › already in the text also splits,
                // because the split is on that character.
                worditem = worditem.Replace("\r\n", "›");
                string[] wordlist = worditem.Split('›');
                string senword = "";
                string senpy = "";

                string repword = "";
                string strrepword = "";

                string t_guid = "";
                string sql = "";
                int result = 0;
                for (int i = 0; i < wordlist.Length; i++)
                {
                    // Several separator characters, both ASCII and full-width, are all turned into
                    // commas, so "word：rep" becomes "word,rep", with repword "word" and strrepword
                    // "rep".
                    senword = wordlist[i].ToString().Trim();
                    senword = senword.Replace(":", ",");
                    senword = senword.Replace("：", ",");
                    senword = senword.Replace(" ", ",");
                    senword = senword.Replace("，", ",");
                    senword = senword.Replace(",", ",");
                    senword = senword.Replace(" ", ",");
                    senword = senword.Replace("、", ",");
                    senword = Base_Code.Check_String_List(senword);
                    string[] wordrep = senword.Split(',');
                    // A line that yields fewer than two parts sets no word, and because repword is
                    // cleared at the end of each pass, that line is skipped.
                    if (wordrep.Length > 1)
                    {
                        if (!string.IsNullOrEmpty(wordrep[0]))
                        {
                            repword = Base_Code.InputText(wordrep[0].ToString().Trim());

                        }
                        if (!string.IsNullOrEmpty(wordrep[1]))
                        {

                            strrepword = Base_Code.InputText(wordrep[1].ToString().Trim());

                        }
                    }

                    if (repword != "")
                    {
                        senpy = PinYinConverter.FullPY(repword);

                        // Words are matched on their exact stored text, so a word already present
                        // only has its replacement and pinyin updated, and duplicate lines update
                        // the same row again.
                        if (!Data_Sqlite.iData_Count("ATM_Sensitive where SVSenWord='" + repword + "'"))
                        {
                            t_guid = Guid.NewGuid().ToString("N");
                            sql = "Insert into ATM_Sensitive(SVGuid,SVSenWord,SVReplacenWord,";
                            sql += "SVSenPinyin,SVFlag) values(";
                            sql += "'" + t_guid + "','" + repword + "','" + strrepword + "',";
                            // Batch-inserted words are always enabled, with SVFlag '1'.
                            sql += "'" + senpy + "','1')";

                        }
                        else
                        {
                            sql = "Update ATM_Sensitive set SVReplacenWord='" + strrepword + "',";
                            sql += "SVSenPinyin='" + senpy + "' ";
                            sql += " where SVSenWord='" + repword + "'";

                        }
                        if (Data_Sqlite.iData_Update(sql))
                        {
                            // Only writes that report success are counted, so the message shows
                            // the number of lines actually stored, not the number of lines sent.
                            result = result + 1;

                        }

                    }

                    repword = "";

                }


                // With no successful write the code is 1; a null worditem throws at the first
                // Replace and leaves code 1000.
                if (result > 0)
                {
                    msg.msg = 0;
                    msg.merror = "保存成功";
                    msg.matta = "成功入库[" + result.ToString() + "]条数据。";
                }
                else
                {
                    msg.msg = 1;
                    msg.merror = "保存失败";

                }

            }
            catch
            {

            }

            return JsonConvert.SerializeObject(msg);

        }



        #endregion


        #region 系统锁屏


        /// <summary>
        /// 系统锁屏：未设置密码时返回设置界面，否则返回锁屏界面。
        /// </summary>
        /// <returns></returns>
        public string System_Locking()
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 1;
            msg.merror = "数据错误";
            msg.guid = "no";
            string html = "";
            try
            {

                DataRow dr = System_DataRow();

                // An empty Cfglockkeys means no password has been set. guid then tells the client
                // which view came back: "yes" for the setup form and "no" for the lock screen.
                if (string.IsNullOrEmpty(dr["Cfglockkeys"].ToString())) {

                    msg.guid = "yes";

                    html = new Api_System_Html().System_LockSet_Html();

                    msg.msg = 0;
                    msg.data = html;

                }
                else
                {
                    msg.guid = "no";

                    html = new Api_System_Html().System_Locking_Html();

                    msg.msg = 0;
                    msg.data = html;
                }

               
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }
            return JsonConvert.SerializeObject(msg);
        }


        //保存锁屏/设置
        public string System_Locking_Save(string lockword, string lockword_reg)
        {

            Public_Msg msg = new Public_Msg();
            msg.msg = 1000;
            msg.merror = "数据异常";
            lockword = Base_Code.InputText(lockword);
            lockword_reg = Base_Code.InputText(lockword_reg);

            // The comparison is made after InputText, so the two entries only need to agree once
            // normalized. Two empty entries also match and store an empty key, which
            // System_Locking treats as no password.
            if (lockword != lockword_reg) {

                msg.msg = 1000;
                msg.merror = "两组密码不一致";
                return JsonConvert.SerializeObject(msg);
            }


            try
            {
                string sql = "";

                // The update is only built when the config row exists; otherwise sql stays empty.
                if (Data_Sqlite.iData_Count("ATM_Config where Cfgid='1'"))
                {
                    sql = "update ATM_Config set Cfglockkeys='"+ lockword + "'";
                    sql += " where Cfgid='1'";
                }
               
                if (Data_Sqlite.iData_Update(sql))
                {

                    msg.msg = 0;
                    msg.merror = "保存成功";

                    msg.data = new Api_System_Html().System_Locking_Html();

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


        //解开
        public string System_Locking_Opening(string lockword)
        {

            Public_Msg msg = new Public_Msg();
            msg.msg = 1000;
            msg.merror = "数据异常";
            lockword = Base_Code.InputText(lockword);

            if (string.IsNullOrEmpty(lockword))
            {
                msg.msg = 1000;
                msg.merror = "密码不能为空";
                return JsonConvert.SerializeObject(msg);
            }

            try
            {
                DataRow dr = System_DataRow();

                // If System_DataRow returned null, indexing it throws into the silent catch and
                // the client gets code 1000.
                if (Base_Code.InputText(dr["Cfglockkeys"].ToString()) == lockword)
                {
                    msg.msg = 0;
                    msg.merror = "解屏成功";
                  

                    msg.data = "";

                }
                else
                {
                    msg.msg = 1;
                    msg.merror = "密码错误";                  
                    msg.data = "";

                }

            }
            catch
            {
        
            }

            return JsonConvert.SerializeObject(msg);

        }

        //保存重置
        public string System_Locking_Reset(string lockword)
        {

            Public_Msg msg = new Public_Msg();
            msg.msg = 1000;
            msg.merror = "数据异常";
            lockword = Base_Code.InputText(lockword);

            if (string.IsNullOrEmpty(lockword))
            {
                msg.msg = 1000;
                msg.merror = "密码不能为空";
                return JsonConvert.SerializeObject(msg);
            }

            try
            {
                DataRow dr = System_DataRow();

                // Uses the same comparison as System_Locking_Opening, so any entry that unlocks
                // the screen can also reset it.
                if (Base_Code.InputText(dr["Cfglockkeys"].ToString()) == lockword)
                {

                    string sql = "update ATM_Config set Cfglockkeys='' ";
                    sql += " where Cfgid='1'";

                    if (Data_Sqlite.iData_Update(sql))
                    {

                        msg.msg = 0;
                        msg.merror = "清空成功";

                    }
                    else
                    {
                        msg.msg = 1;
                        msg.merror = "保存失败";
                        msg.data = "";

                    }


                }
                else
                {
                    msg.msg = 1;
                    msg.merror = "密码错误";
                    msg.data = "";

                }

            }
            catch
            {

            }

            return JsonConvert.SerializeObject(msg);

        }

        #endregion



    }


}
