/*
 * Saves editor text for two kinds of records and keeps a bounded history of saved text on disk.
 * For mode "3", Automatic_Save updates the topic row, recomputes the parent novel's word, chapter
 * and volume totals, then calls AutoHistory_Save. That method inserts a history row, prunes older
 * rows and files beyond a retained count, and then writes the new text file. Mode "6" only updates
 * the materials row. Both public methods return a serialized Public_Msg in which msg 0 means
 * success.
 */
using System;
using System.Web;
using System.Data;
using System.IO;
using Calvito.Base;
using Calvito.Data;
using Calvito.Entity;
using Newtonsoft.Json;
namespace Calvito.WTClass
{
    public class Api_Automatic_Save
    {
        public string Automatic_Save(string guid, string mode, string tcontent, int words)
        {
            Public_Msg c = new Public_Msg();

            // msg starts at 1, so an unrecognised mode or a failed update reports failure; only a
            // successful branch sets it to 0.
            c.msg = 1;
            c.merror = "";

            string sql = "";
            string datetime = System.DateTime.Now.ToString("s");

            switch (mode)
            {
                //TXT文章
                case "3":
                    // Sql_Text doubles single quotes, so a guid containing O'B is written as O''B
                    // inside the literal.
                    sql = "update ATM_Topic set AMAddDate='" + datetime + "',AMContent='" + Base_Code.InputText(tcontent) + "',AMWords='" + Base_Code.Check_intid(words.ToString()) + "' where AMGuid='" + Sql_Text(guid) + "'";
                    if (Data_Sqlite.iData_Update(sql))
                    {
                        //更新字数
                        DataRow topic_row = Data_Sqlite.iData_Row("Select * From ATM_Topic where  AMGuid='" + Sql_Text(guid) + "'");
                        // Totals are recounted from all non-deleted topics of the same book rather
                        // than adjusted by a difference, so the novel row matches the current
                        // topic rows.
                        string words_count = Data_Sqlite.iData_Row("Select Sum(AMWords) From ATM_Topic where  AMBookGuid='" + topic_row["AMBookGuid"].ToString() + "' and AMDelFlag='0'")[0].ToString();
                        string chapters_count = Data_Sqlite.iData_Row("Select count(AMid) From ATM_Topic where  AMBookGuid='" + topic_row["AMBookGuid"].ToString() + "' and AMDelFlag='0'")[0].ToString();
                        // Volumes are only catalog rows with TMFlag 1, TMModel 3 and not deleted.
                        string volumes_count = Data_Sqlite.iData_Row("Select count(TMid) From ATM_Catalog where  TMBGuid='" + topic_row["AMBookGuid"].ToString() + "' and TMFlag='1' and TMModel='3' and TMDelFlag='0'")[0].ToString();
                        //更新小说信息
                        Data_Sqlite.iData_Update("update ATM_Novel set MNWords='" + words_count + "', MNVolumes='" + volumes_count + "' , MNChapters='" + chapters_count + "' where MNGUID='" + topic_row["AMBookGuid"].ToString() + "'");
                        // History is written only after the topic update succeeds, and its
                        // returned JSON is discarded, so a history failure does not change this
                        // reply.
                        AutoHistory_Save(guid, tcontent, words);
                        c.msg = 0;
                        c.merror = "文章保存成功。";
                    }
                    break;
                //素材TXT文章
                case "6":
                    // Materials get no totals recount and no history.
                    sql = "update ATM_Materials set MMAddDate='" + datetime + "',MMContent='" + Base_Code.InputText(tcontent) + "',MMWords='" + Base_Code.Check_intid(words.ToString()) + "' where MMGuid='" + Sql_Text(guid) + "'";
                    if (Data_Sqlite.iData_Update(sql))
                    {
                        c.msg = 0;
                        c.merror = "素材保存成功。";
                    }
                    break;
            }
            c.data = "";
            return JsonConvert.SerializeObject(c);
        }



        public string AutoHistory_Save(string guid, string tcontent, int words)
        {
            Public_Msg c = new Public_Msg();
            // This call sits outside the try, so an exception here reaches the caller instead of
            // becoming msg 1000.
            DataRow doccheck = new Api_System().System_DataRow();
            c.msg = 1;
            c.merror = "";
            try
            {
                string sql = "";

                // The remark is the text with HTML removed and cut at a 300 limit, stored as a
                // preview alongside the file.
                string remark_content = Base_Code.InputText(Base_Code.Text_Cut(Base_Code.HTML_Cut(tcontent), 300));

    


                // The "N" format gives 32 hex digits without hyphens, so each save gets a distinct
                // file name.
                string fileguid = Guid.NewGuid().ToString("N");
                string filename = fileguid + ".txt";
                // History files are grouped per topic under dochistory\<guid>\ beside the
                // executable.
                string filepath = System.Windows.Forms.Application.StartupPath + "\\dochistory\\" + guid + "\\";
                string datetime = System.DateTime.Now.ToString("s");

                //插入数据
                sql = "insert into ATM_Topic_History(";
                sql += "THTopicGuid,THGuid,THFilePath,THTime,";
                sql += "THRemark,THWords) values(";
                sql += "'" + Sql_Text(guid) + "','" + fileguid + "','" + Sql_Text(filepath + filename) + "','" + datetime + "',";
                sql += "'" + remark_content + "','" + words + "')";

                if (Data_Sqlite.iData_Update(sql))
                {
                    //清理历史
                    int doccount = Convert.ToInt32(Base_Code.Check_intid(doccheck["DocSaveBakCount"].ToString()));
                    // The retained count has a floor: a configured 5 becomes 10.
                    if (doccount < 10)
                    {
                        doccount = 10;
                    }
                    // The subquery keeps the newest doccount rows by THid. The new row is already
                    // inserted, so it counts among them. With 12 rows and a count of 10, the 2
                    // oldest are listed.
                    sql = "Select * From ATM_Topic_History where THTopicGuid='" + Sql_Text(guid) + "' and THid not in (Select THid From ATM_Topic_History where THTopicGuid='" + Sql_Text(guid) + "' order by  THid desc limit " + doccount + ")";
                    DataTable prune_list = Data_Sqlite.iData_Table(sql);
                    foreach (DataRow prune_row in prune_list.Rows)
                    {
                        string prune_file = prune_row["THFilePath"].ToString();
                        // Each row has its own try, so if File.Delete throws, that row's delete is
                        // skipped and it is listed again on the next save.
                        try
                        {
                            File.Delete(prune_file);
                            Data_Sqlite.iData_Update("Delete From ATM_Topic_History where THGuid='" + prune_row["THGuid"].ToString() + "'");
                        }
                        catch
                        {
                        }
                    }

                    //写入文件
                    History_File_Write(filepath, filename, tcontent);

                    c.msg = 0;
                    c.merror = "保存成功。";
                }
            }
            catch
            {
                c.msg = 1000;
                c.merror = "数据错误。";
            }
            c.data = "";
            return JsonConvert.SerializeObject(c);
        }
        public static void History_File_Write(string path_directory, string filename, string content)
        {
            if (!Directory.Exists(path_directory))
            {
                Directory.CreateDirectory(path_directory);
            }
            // AppendText creates the file if absent; the name is fresh, so this is effectively a
            // new file ending with a newline.
            StreamWriter sw = File.AppendText(path_directory + filename);
            sw.WriteLine(content);
            sw.Close();
        }

        //转义SQL字符串中的单引号
        private static string Sql_Text(string value)
        {
            // Null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
