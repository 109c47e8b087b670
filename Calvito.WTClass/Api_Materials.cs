/*
 * Returns, as a JSON message, the material record whose MMGuid equals the given guid. When no such
 * record exists yet, it first creates one from the catalog entry with the same guid.
 * Materials_Show does the check, the optional insert, the read and the mapping to
 * Topic_View_Entity inside one try block, and it serializes the message with Newtonsoft.Json
 * whether or not those steps succeeded. SqlValue escapes each guid and catalog value that is
 * placed into the SQL text.
 */
using System;
using System.Data;
using System.Web;

using Calvito.Base;
using Calvito.Data;
using Calvito.Entity;

using Newtonsoft.Json;
using Topic_Entity = Calvito.Entity.Topic_Entity;

namespace Calvito.WTClass
{
    /// <summary>
    /// 素材库相关操作
    /// </summary>
    public class Api_Materials
    {
        /// <summary>
        /// 素材库数据
        /// </summary>
        public string Materials_Show(string guid)
        {
            Public_Msg<Topic_Entity.Topic_View_Entity> msg = new Public_Msg<Topic_Entity.Topic_View_Entity>();
            Topic_Entity.Topic_View_Entity bean = new Topic_Entity.Topic_View_Entity();
            msg.msg = 0;
            msg.merror = "";
            string tccontent = ""; string adddate = DateTime.Now.ToString("s");
            try
            {
                string sql = ""; DataRow dr = null;
                // The new row copies the book guid TMBGuid and the name TMname from the catalog
                // row. It starts with 0 words, an empty remark and content, order 10000, lock and
                // delete flags of 0, and the current local time in the sortable "s" format.
                if (!Data_Sqlite.iData_Count("ATM_Materials where MMGuid='" + SqlValue(guid) + "'"))
                {
                    DataRow drs = Data_Sqlite.iData_Row("Select * From ATM_Catalog where TMGuid='" + SqlValue(guid) + "'");
                    sql = "Insert into ATM_Materials(MMGuid,MMBookGuid";
                    sql += ",MMname,MMWords,MMRemark";
                    sql += ",MMContent,MMorder,MMLock";
                    sql += ",MMDelFlag,MMAddDate) values('" + SqlValue(guid) + "','" + SqlValue(drs["TMBGuid"].ToString()) + "'";
                    sql += ",'" + SqlValue(drs["TMname"].ToString()) + "','0',''";
                    sql += ",'','10000','0','0','" + adddate + "')";
                    Data_Sqlite.iData_Update(sql);
                }
                sql = "select * From ATM_Materials where MMGuid='" + SqlValue(guid) + "'";
                dr = Data_Sqlite.iData_Row(sql);
                // The stored content is wrapped in a paragraph and followed by two empty
                // paragraphs, so the client receives HTML rather than plain text.
                tccontent = "<p>"+Base_Code.OutputText(dr["MMContent"].ToString())+"</p><p><br></p><p><br></p>";

                bean.tcid = Base_Code.Check_intid(dr["MMid"].ToString());
                bean.tcguid = Base_Code.OutputText(dr["MMGuid"].ToString());
                bean.tcname = Base_Code.OutputText(dr["MMname"].ToString());
                bean.tcbookguid = Base_Code.OutputText(dr["MMBookGuid"].ToString());
                bean.tcwords =Convert.ToInt32(Base_Code.Check_intid(dr["MMWords"].ToString()));
                bean.tcremark = Base_Code.OutputText(dr["MMRemark"].ToString());
                bean.tccontent = tccontent;
                bean.tcadddate = Base_Code.FormatDate_Fullen(dr["MMAddDate"].ToString());
            }
            catch
            {
                msg.msg = 1000;
                msg.merror = "数据错误。";
            }
            // On failure msg.msg is 1000, but the bean is still attached and holds whatever fields
            // were set before the exception.
            msg.data = bean;
            return JsonConvert.SerializeObject(msg);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example, a'b becomes a''b. A null value passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
