/*
 * Builds the JSON replies for two remote-material actions. CalviToDownBox asks Api_Andtocom_Html
 * for the HTML of a download dialog and wraps it in a Public_Msg. CalviToDownApi posts the machine
 * key, mode and remote guid to the refresh service. It then stores the returned material locally
 * as a new ATM_Catalog entry under catalog_guid, plus a matching ATM_Materials row. Both methods
 * serialize their Public_Msg with Json.NET and report errors as a code, not an exception: 0
 * success, 1 a failed save or empty reply, 1000 a caught exception, or the service's own nonzero
 * code.
 */
using System;
using System.Data;
using Calvito.Data;
using Calvito.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Calvito.Entity;

namespace Calvito.WTClass
{
    /// <summary>
    /// 远程素材相关 接口 类
    /// </summary>
    public class Api_Andtocom
    {
        /// <summary>
        /// 下载小说素材简介选项框
        /// </summary>
        /// <param name="bookguid">作品Guid</param>
        /// <param name="catalog_guid">目录Guid</param>
        /// <param name="mode">素材模式类型</param>
        /// <param name="guid">远程Guid</param>
        /// <param name="title">素材名</param>
        /// <param name="fen">时间戳</param>
        /// <returns></returns>
        public string CalviToDownBox(string bookguid, string catalog_guid, string mode, string guid, string title, string fen)
        {
            // The reply starts as a success with an empty message, and only the catch below
            // changes that.
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "";

            // 返回数据的内容初始化 (因为方法标签的调用只传回Json，返回的数据内容得反序列化)
            string s_data = "";
            // If the HTML builder throws, s_data keeps its empty value, so the reply carries code
            // 1000 and an empty data field.
            try
            {
                Api_Andtocom_Html apiadh = new Api_Andtocom_Html();
                s_data = apiadh.CalviToDownBox_Html(bookguid, catalog_guid, mode, guid, title, fen);
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }
            // 返回数据的内容赋值
            msg.data = s_data.ToString();

            return JsonConvert.SerializeObject(msg);
        }

        /// <summary>
        /// 请求本地API程序下载素材
        /// </summary>
        /// <param name="bookguid">作品Guid</param>
        /// <param name="catalog_guid">目录Guid</param>
        /// <param name="mode">素材模式类型</param>
        /// <param name="guid">远程Guid</param>
        /// <returns></returns>
        public string CalviToDownApi(string bookguid, string catalog_guid, string mode, string guid)
        {
            Public_Msg msg = new Public_Msg();
            msg.msg = 0;
            msg.merror = "";
            try
            {
                // The action name goes in the query string, while the client key and material ids
                // go in the POST body.
                string s_url = Api_Config.System_Service_RefreshAPI + "?action=fauto";
                // The machine key is sent as client_id; it is the same value the settings page
                // shows as this computer's code.
                string s_key = Base_Machine.CalvitoSoftKey();
                string post_data = "";
                post_data = "&client_id=" + s_key + "&response_type=client";
                post_data += "&mode=" + mode + "&guid=" + guid;
                //HTTP请求
                string s_post = Api_Server.HttpPost(s_url, post_data);
                // An empty response body is reported as code 1 without any attempt to parse it.
                if (s_post != "")
                {
                    try
                    {
                        // Parsing and all of the database work share this inner try, so a
                        // malformed reply and a failed SQL statement both end as code 1000 with
                        // the remote-interface message.
                        Public_Msg<CalviToCom_Entity> s_msg = Base_Json.DeserializeJsonToObject<Public_Msg<CalviToCom_Entity>>(s_post);
                        if (s_msg.msg == 0)
                        {
                            // Looks up the parent catalog's name so the new entry records both the
                            // parent guid and the parent name. The name passes through Sql_Text
                            // again when it is written back into SQL.
                            string s_pname = Data_Sqlite.DataRow_GetField("TMname", "ATM_Catalog where TMGuid='" + Sql_Text(catalog_guid) + "'");
                            string s_model = Base_Flag.Get_ModeFlag(mode);

                            string s_sql = "";
                            //目录添加
                            string s_sqlguid = s_msg.data.guid;
                            s_sql = "Insert into ATM_Catalog(TMGuid,TMBGUID,TMname";
                            s_sql += ",TMFlag,TMpguid,TMpname";
                            s_sql += ",TMorder,TMLock,TMDelFlag";
                            s_sql += ",TMModel,TMModelFlag) values('" + Sql_Text(s_sqlguid) + "','" + Sql_Text(bookguid) + "','" + Base_Code.InputText(s_msg.data.title) + "'";
                            s_sql += ",'2','" + Sql_Text(catalog_guid) + "','" + Sql_Text(s_pname) + "'";
                            s_sql += ",'100000','0','0'";
                            // TMModel stores the flag that Base_Flag derives from mode, while
                            // TMModelFlag keeps the mode text as passed in.
                            s_sql += ",'" + Sql_Text(s_model) + "','" + Sql_Text(mode) + "')";
                            // s_saved is false when the catalog insert, or the material insert
                            // it runs, fails.
                            bool s_saved = Data_Sqlite.iData_Update(s_sql);
                            if (s_saved)
                            {
                                // The material row is inserted only when iData_Count reports false
                                // for this guid. Otherwise s_saved keeps the catalog insert's
                                // result, and the reply is still a success.
                                if (!Data_Sqlite.iData_Count("ATM_Materials where MMGuid='" + Sql_Text(s_sqlguid) + "'"))
                                {
                                    // Reads the just-inserted catalog row back, so the material
                                    // takes its book guid and name from what was stored.
                                    DataRow drm = Data_Sqlite.iData_Row("Select * From ATM_Catalog where TMGuid='" + Sql_Text(s_sqlguid) + "'");
                                    //素材添加
                                    s_sql = "Insert into ATM_Materials(MMGuid,MMBookGuid";
                                    s_sql += ",MMname,MMWords,MMRemark";
                                    s_sql += ",MMContent,MMorder,MMLock";
                                    // MMGuid is the GUID returned by the service, as in the catalog
                                    // row, so Materials_Show finds the material by its entry.
                                    s_sql += ",MMDelFlag) values('" + Sql_Text(s_sqlguid) + "','" + Sql_Text(drm["TMBGuid"].ToString()) + "'";
                                    // The word count passes through Base_Code.Check_intid, and the
                                    // remark column is left empty.
                                    s_sql += ",'" + Sql_Text(drm["TMname"].ToString()) + "','" + Base_Code.Check_intid(s_msg.data.words.ToString()) + "',''";
                                    s_sql += ",'" + Base_Code.InputText(s_msg.data.content) + "','10000','0','0')";
                                    s_saved = Data_Sqlite.iData_Update(s_sql);
                                }
                            }
                            if (s_saved)
                            {
                                //成功信息
                                msg.msg = 0;
                                msg.merror = "素材保存成功。";
                            }
                            else
                            {
                                msg.msg = 1;
                                msg.merror = "保存失败";
                            }
                        }
                        else
                        {
                            // A nonzero code from the service is relayed unchanged with its
                            // message, and nothing is written locally.
                            msg.msg = s_msg.msg;
                            msg.merror = s_msg.merror;
                        }
                    }
                    catch
                    {
                        msg.msg = 1000;
                        msg.merror = "远程接口错误";
                    }
                }
                else
                {
                    msg.msg = 1;
                    msg.merror = "接口返回错误。";
                }
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }
            // 返回数据的内容赋值
            msg.data = "";

            return JsonConvert.SerializeObject(msg);
        }

        /// <summary>
        /// SQL文本转义
        /// </summary>
        private static string Sql_Text(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example it's becomes it''s. A null value yields an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
