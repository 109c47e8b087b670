/*
 * Backs a story-tree editor stored in SQLite. Nodes live in ATM_Book_StoryNode, keyed by SNid and
 * grouped by the book id in SNPGUID. Links live in ATM_Book_StoryLinks, keyed by book, source and
 * target. Each node also caches its outgoing targets as a comma list in SNNodeto, so link changes
 * are followed by a rebuild of that list, either through Story_LinksTotal or through the loops in
 * Story_NodeDel and Story_LinksAllDel. Most public methods answer "ok" or "error", while Data_Int
 * and Story_NodeAdd return JSON built from Story_Info or Story_Node, and several methods first
 * strip a "window" prefix from incoming ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Calvito.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Calvito.WTClass
{
    public class Api_Story
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string Sql_Text(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the book's whole tree as serialized Story_Info, creating a root node first if
        /// the book has none.
        /// </summary>
        public string Data_Int(string outid) {
            string Calvito_Msg = "error";
            // A root node is inserted only when iData_Count is false for this SNPGUID: grade 0,
            // SNTID 0, a fixed default name, top 50 and left 500. A new book's first load
            // therefore already shows one node.
            if (!Data_Sqlite.iData_Count("ATM_Book_StoryNode where SNPGUID='" + Sql_Text(outid) + "'"))
            {
                string sqlstr = " insert into ATM_Book_StoryNode(SNPGUID,SNTID,SNGrade,SNTreename,";
                sqlstr += "SNCharacterid,SNOrder,SNTop,SNLeft,SNNodeto) values(";
                sqlstr = sqlstr + "'" + Sql_Text(outid) + "',0,0,'故事树','',0,'50','500','')";
                Data_Sqlite.iData_Update(sqlstr);
            }

            // The tree is read after the insert, so the returned JSON includes a root that was
            // just created.
            Calvito_Msg = JsonConvert.SerializeObject(Story_TreeData(outid));

            return Calvito_Msg;
        }

        /// <summary>
        /// Builds an HTML string with one em element per link of the book, in SLid order. Each id
        /// is lb{SLSourceId}_{SLTargetId} and each text is the link name passed through OutputText
        /// and then HTML-encoded. The result is an empty string when the book has no links.
        /// </summary>
        public string ThinlinkJson(string outid) {
            System.Text.StringBuilder thinkdata = new System.Text.StringBuilder();
            DataTable linkslist = Data_Sqlite.iData_Table("Select * From ATM_Book_StoryLinks where SLBookGuid='" + Sql_Text(outid) + "' order by SLid Asc");
            if (linkslist.Rows.Count != 0)
            {
                for (int i = 0; i < linkslist.Rows.Count; i++)
                {
                    thinkdata.Append("<em id=\"lb" + HttpUtility.HtmlAttributeEncode(linkslist.Rows[i]["SLSourceId"].ToString()) + "_" + HttpUtility.HtmlAttributeEncode(linkslist.Rows[i]["SLTargetId"].ToString()) + "\">" + HttpUtility.HtmlEncode(Base.Base_Code.OutputText(linkslist.Rows[i]["SLName"].ToString())) + "</em>");
                }
            }

            return thinkdata.ToString();
        }

        #region 故事树
        #region 节点
        #region 返回新节点
        /// <summary>
        /// Creates a child of node treeid in book docid at the given position and returns it as
        /// serialized Story_Node. Returns "error" when the checked treeid is "0" or the insert
        /// fails.
        /// </summary>
        public string Story_NodeAdd(string docid,string treeid, string inttop , string intleft)
        {
            // Positions may carry a CSS unit: "120px" becomes "120" before Check_intid.
            inttop = Base.Base_Code.Check_intid(inttop.Replace("px", ""));
            intleft = Base.Base_Code.Check_intid(intleft.Replace("px", ""));

            string Calvito_Msg = "error";
            string sqlstr = "";
            treeid = Base.Base_Code.Check_intid(treeid);
            if (treeid == "0") { return Calvito_Msg; }

            DataRow NewTree = Data_Sqlite.iData_Row("Select * From ATM_Book_StoryNode where SNid=" + treeid + " order by SNid desc  Limit 1 ");
            // The child sits one grade below its parent, so a parent with SNGrade 2 yields a child
            // with SNGrade 3; SNTID stores the parent's id.
            Int32 inttreegrade = Convert.ToInt32(Base.Base_Code.Check_intid(NewTree["SNGrade"].ToString())) + 1;
            sqlstr = " insert into ATM_Book_StoryNode(SNPGUID,SNTID,SNGrade,SNTreename,";
            sqlstr += "SNCharacterid,SNOrder,SNTop,SNLeft,SNNodeto) values(";
            sqlstr += "'" + Sql_Text(docid) + "','" + treeid + "','" + inttreegrade + "','新情节','',0,'" + inttop + "','" + intleft + "','')";


            if (Data_Sqlite.iData_Update(sqlstr))
            {
                // The new row is read back as the highest SNid in this book, and that row, with
                // its stored default name and empty SNNodeto, is what the reply reports.
                DataRow NewsubTree = Data_Sqlite.iData_Row("Select * From ATM_Book_StoryNode where SNPGUID='" + Sql_Text(docid) + "' order by SNid desc   Limit 1");

                var NewNode = new Story_Node();
                NewNode.sid = NewsubTree["SNid"].ToString();
                NewNode.sgrade = NewsubTree["SNGrade"].ToString();
                NewNode.schid = NewsubTree["SNCharacterid"].ToString();
                NewNode.sname = NewsubTree["SNTreename"].ToString();
                NewNode.stop = Base.Base_Code.Check_intid(NewsubTree["SNTop"].ToString());
                NewNode.sleft = Base.Base_Code.Check_intid(NewsubTree["SNLeft"].ToString());
                NewNode.snodeto = Base.Base_Code.Check_String_List(NewsubTree["SNNodeto"].ToString());

                Calvito_Msg = JsonConvert.SerializeObject(NewNode);
            }
            return Calvito_Msg;
        }
        #endregion
        #region 编辑节点
        /// <summary>
        /// Renames and moves one node. The id is only quote-escaped and not stripped of a "window"
        /// prefix, so it must already be the bare SNid for the update to match a row.
        /// </summary>
        public string Story_NodeEdit(string treeid, string nodename, string inttop, string intleft)
        {
            inttop = Base.Base_Code.Check_intid(inttop.Replace("px", ""));
            intleft = Base.Base_Code.Check_intid(intleft.Replace("px", ""));

            string Calvito_Msg = "error";
            string sqlstr = "";
            sqlstr = " update ATM_Book_StoryNode set SNTreename='"+Sql_Text(nodename)+"',";
            sqlstr += "SNTop='" + inttop + "',SNLeft='" + intleft + "' ";
            sqlstr = sqlstr + " where SNid='" + Sql_Text(treeid) + "'";
            if (Data_Sqlite.iData_Update(sqlstr))
            {
               
                Calvito_Msg = "ok";
            }

            return Calvito_Msg;
        }
        #endregion
        #region 删除节点
        /// <summary>
        /// Removes a node, every link of the book that starts or ends at it, and its id from other
        /// nodes' SNNodeto lists. Returns "ok" once the node delete succeeds, whatever the later
        /// updates do.
        /// </summary>
        public string Story_NodeDel(string docid,string sourceId)
        {
            string Calvito_Msg = "error";

            // Client ids like "Window12" become "12"; ToLower runs first so the prefix matches in
            // any case.
            sourceId = sourceId.ToLower().Replace("window", "");

            string sqlstr = " Delete From ATM_Book_StoryNode where SNid='" + Sql_Text(sourceId) + "' ";

            // Link cleanup and list rebuilding run only after the node row is deleted
            // successfully.
            if (Data_Sqlite.iData_Update(sqlstr))
            {
                //删除节点的连线
                Data_Sqlite.iData_Update("Delete From ATM_Book_StoryLinks where SLBookGuid='" + Sql_Text(docid) + "' and (SLSourceId='" + Sql_Text(sourceId) + "' or SLTargetId='" + Sql_Text(sourceId) + "')");

                #region 清空此节点的子节点

                System.Text.StringBuilder strlink = new System.Text.StringBuilder();

                // Wrapping SNNodeto in commas finds the id as a whole list item: "3,12,7" becomes
                // ",3,12,7," and matches "%,12,%", while an item "112" does not.
                DataTable nodeList = Data_Sqlite.iData_Table("Select * from ATM_Book_StoryNode where (','||SNNodeto||',') like '%," + Sql_Text(sourceId) + ",%'");

                if (nodeList.Rows.Count != 0)
                {
                    for (int i = 0; i < nodeList.Rows.Count; i++)
                    {
                       //节点id
                        strlink = new System.Text.StringBuilder();
                        // Instead of splicing the id out of the text, the list is rebuilt from the
                        // links that still have this node as source, since the matching links were
                        // deleted above.
                        DataTable linklist = Data_Sqlite.iData_Table("Select * from ATM_Book_StoryLinks where  SLSourceId='" + nodeList.Rows[i]["SNid"].ToString() + "'");

                        if (linklist.Rows.Count != 0)
                        {

                            for (int j = 0; j < linklist.Rows.Count; j++)
                            {
                                // Joins targets with commas and no leading comma, so targets 4
                                // then 9 give "4,9"; with no links the string stays empty and
                                // SNNodeto is cleared.
                                if (strlink.ToString() == "")
                                {
                                    strlink.Append(linklist.Rows[j]["SLTargetId"].ToString());
                                }
                                else
                                {
                                    strlink.Append("," + linklist.Rows[j]["SLTargetId"].ToString());
                                }
                                
                            }
                        }

                      // Here the values go through @p0 and @p1 parameters rather than being
                      // spliced into the SQL text.
                      Data_Sqlite.iData_Update("update  ATM_Book_StoryNode set SNNodeto=@p0 where  SNid=@p1", strlink.ToString(), nodeList.Rows[i]["SNid"].ToString());


                        #endregion

                    }
                    
                }

                Calvito_Msg = "ok";
            }

            return Calvito_Msg;
        }
        #endregion
        #endregion

        #region 连线

        #region 添加连线
        /// <summary>
        /// Adds a link only when no row already has this source and target, then refreshes the
        /// source node's SNNodeto. A duplicate or a failed insert returns "error".
        /// </summary>
        public string Story_LinksAdd(string docid, string sourceId, string targetId)
        {
            string Calvito_Msg = "error";
            string sqlstr = "";

            sourceId = sourceId.ToLower().Replace("window", "");
            targetId = targetId.ToLower().Replace("window", "");

            // The duplicate test matches source and target only; the book id is not part of it.
            if (!Data_Sqlite.iData_Count("ATM_Book_StoryLinks where SLSourceId='" + Sql_Text(sourceId) + "' and SLTargetId='" + Sql_Text(targetId) + "'"))
            {
                sqlstr = " insert into ATM_Book_StoryLinks(SLBookGuid,SLSourceId,SLTargetId) values(";
                sqlstr += "'" + Sql_Text(docid) + "','" + Sql_Text(sourceId) + "','" + Sql_Text(targetId) + "')";
                if (Data_Sqlite.iData_Update(sqlstr))
                {
                    #region 加关系到节点表
                    Story_LinksTotal(docid, sourceId);


                    #endregion

                    Calvito_Msg = "ok";
                }

            }

            return Calvito_Msg;
        }
        #endregion
        #region 编辑连线
        /// <summary>
        /// Sets the display name of one link. The name goes through InputText while the key values
        /// are quote-escaped, and "ok" reflects only whether iData_Update reported success.
        /// </summary>
        public string Story_LinksEdit(string linkname, string docid, string sourceId, string targetId)
        {
            string Calvito_Msg = "error";
            string sqlstr = "";

            sourceId = sourceId.ToLower().Replace("window", "");
            targetId = targetId.ToLower().Replace("window", "");

            sqlstr = " Update ATM_Book_StoryLinks set SLName='" + Base.Base_Code.InputText(linkname) + "' ";
            sqlstr += " where SLBookGuid='" + Sql_Text(docid) + "' and SLSourceId='" + Sql_Text(sourceId) + "' and SLTargetId='" + Sql_Text(targetId) + "'";

            if (Data_Sqlite.iData_Update(sqlstr))
            {
                Calvito_Msg = "ok";
            }

            return Calvito_Msg;
        }
        #endregion
        #region 删除连线
        public string Story_LinksDel(string docid, string sourceId, string targetId)
        {
            string Calvito_Msg = "error";

            sourceId = sourceId.ToLower().Replace("window", "");
            targetId = targetId.ToLower().Replace("window", "");


            // The source's SNNodeto is rebuilt whether or not the link exists, so a call for a
            // missing link still answers "ok" and resyncs the cached list. Only a failed delete
            // returns "error" and skips the rebuild.
            if (Data_Sqlite.iData_Count("ATM_Book_StoryLinks where SLBookGuid='" + Sql_Text(docid) + "' and SLSourceId='" + Sql_Text(sourceId) + "'  and SLTargetId='" + Sql_Text(targetId) + "'"))
            {
                if (Data_Sqlite.iData_Update("Delete From ATM_Book_StoryLinks where SLBookGuid='" + Sql_Text(docid) + "' and SLSourceId='" + Sql_Text(sourceId) + "'  and SLTargetId='" + Sql_Text(targetId) + "'"))
                {
                    #region 删除关系到节点表
                    Story_LinksTotal(docid, sourceId);

                    #endregion

                    Calvito_Msg = "ok";
                }
            }
            else
            {
                #region 删除关系到节点表
                Story_LinksTotal(docid, sourceId);

                #endregion
                Calvito_Msg = "ok";
            }


            return Calvito_Msg;
        }
        #endregion
        #region 清空连线
        #region 清空整本书
        /// <summary>
        /// Deletes every link of the book, then clears SNNodeto on each of its nodes. The clearing
        /// loop also runs when the delete fails, in which case the reply is "error".
        /// </summary>
        public string Story_LinksAllDel(string docid)
        {
            string Calvito_Msg = "error";


                // A book with no links counts as success without issuing a delete.
                if (Data_Sqlite.iData_Count("ATM_Book_StoryLinks where SLBookGuid='" + Sql_Text(docid) + "'"))
                {
                    if (Data_Sqlite.iData_Update("Delete From ATM_Book_StoryLinks where SLBookGuid='" + Sql_Text(docid) + "'"))
                    {
                        Calvito_Msg = "ok";
                    }
                }
                else
                {
                    Calvito_Msg = "ok";
                }

                //清空节点的连线信息
                //节点表数据集
                DataTable nodeList = Data_Sqlite.iData_Table("Select * from ATM_Book_StoryNode where SNPGUID='" + Sql_Text(docid) + "'");

                if (nodeList.Rows.Count != 0)
                {
                    for (int i = 0; i < nodeList.Rows.Count; i++)
                    {
                        //节点id
                      
                            //清空此节点的子节点id
                            Data_Sqlite.iData_Update("update  ATM_Book_StoryNode set SNNodeto='' where  SNid='" + nodeList.Rows[i]["SNid"].ToString() + "'");
                        

                    }
                }

         
            return Calvito_Msg;
        }
        #endregion
        #region  清空某节点的连线关系到节点表
        /// <summary>
        /// 清空某节点的连线关系到节点表
        /// </summary>
        /// <param name="docid">当前书本ID</param>
        /// <param name="sourceId">要清空的源节点id</param>
        public void Story_LinksTotal(string docid, string sourceId)
        {
            System.Text.StringBuilder strlink = new System.Text.StringBuilder();


            // Reads the book's current links from this source and writes their targets,
            // comma-joined, over SNNodeto of node sourceId. sourceId must already be stripped of
            // any "window" prefix, as the add and delete methods here do.
            DataTable linklist = Data_Sqlite.iData_Table("Select * from ATM_Book_StoryLinks where SLBookGuid='" + Sql_Text(docid) + "' and SLSourceId='" + Sql_Text(sourceId) + "'");

            if (linklist.Rows.Count != 0)
            {

                for (int j = 0; j < linklist.Rows.Count; j++)
                {
                    if (strlink.ToString() == "")
                    {
                        strlink.Append(linklist.Rows[j]["SLTargetId"].ToString());
                    }
                    else
                    {
                        strlink.Append("," + linklist.Rows[j]["SLTargetId"].ToString());
                    }

                }
            }

           // Runs even when no links remain, so a source left without outgoing links gets an empty
           // SNNodeto.
           Data_Sqlite.iData_Update("update  ATM_Book_StoryNode set SNNodeto=@p0 where  SNid=@p1", strlink.ToString(), sourceId);

        }
        #endregion
        #region 返回连线  检查是否存在。
        /// <summary>
        ///  返回连线  检查是否存在。。不存在为ok
        /// </summary>
        /// <param name="docid"></param>
        /// <param name="sourceId"></param>
        /// <param name="targetId"></param>
        /// <returns></returns>
        public string Story_Links_Check(string docid, string sourceId, string targetId)
        {
            string Calvito_Msg = "error";
            sourceId = sourceId.ToLower().Replace("window", "");
            targetId = targetId.ToLower().Replace("window", "");

            // Matches on book, source and target together, after the same "window" stripping as
            // the add and delete methods.
            if (!Data_Sqlite.iData_Count("ATM_Book_StoryLinks where SLBookGuid='" + Sql_Text(docid) + "' and SLSourceId='" + Sql_Text(sourceId) + "'  and SLTargetId='" + Sql_Text(targetId) + "'"))
            {
                Calvito_Msg = "ok";
            }
            return Calvito_Msg;

        }
        #endregion
        #endregion

        #endregion

        #region 保存全文节点位置坐标
        /// <summary>
        /// Saves positions for many nodes from one body such as
        /// {"thinkdata":[{"sid":"5","stop":"120","sleft":"300"}]}. "ok" means at least one update
        /// succeeded, so an empty array or all failed updates give "error".
        /// </summary>
        public string Story_AllSaver(string json_data)
        {

            string Calvito_Msg = "error";
            string sqlstr = "";

            JObject Myjson = JObject.Parse(json_data);


            // thinkdata is turned to text and parsed again, so it may be a JSON array or a string
            // holding one; any other value does not pass the JArray cast.
            JArray Mythinkdata = (JArray)JsonConvert.DeserializeObject(Myjson["thinkdata"].ToString());

            for (int i = 0; i < Mythinkdata.Count; i++)
            {

                JObject Mythink = (JObject)Mythinkdata[i];

                // Each element needs sid, stop and sleft; a missing key makes the indexer return
                // null and ToString throw.
                var t_cid = Base.Base_Code.Check_intid(Mythink["sid"].ToString());
                var t_ctop = Base.Base_Code.Check_intid(Mythink["stop"].ToString());
                var t_cleft = Base.Base_Code.Check_intid(Mythink["sleft"].ToString());




                sqlstr = "update ATM_Book_StoryNode set SNTop='" + t_ctop + "',SNLeft='" + t_cleft + "' ";
                sqlstr = sqlstr + " where SNid='" + t_cid + "'";

                if (Data_Sqlite.iData_Update(sqlstr))
                {
                    Calvito_Msg = "ok";
                }
            }

            return Calvito_Msg;
        }
        #endregion
        #region 保存节点新坐标
        public string Story_NodeSaver(string t_cid, string t_ctop, string t_cleft)
        {
            string Calvito_Msg = "error";
            string sqlstr = "";

            // Strips only the lowercase "window" prefix, with no ToLower, before the id check.
            t_cid = Base.Base_Code.Check_intid(t_cid.Replace("window", ""));
            t_ctop = Base.Base_Code.Check_intid(t_ctop.ToString());
            t_cleft = Base.Base_Code.Check_intid(t_cleft.ToString());




            sqlstr = "update ATM_Book_StoryNode set SNTop='" + t_ctop + "',SNLeft='" + t_cleft + "' ";
            sqlstr = sqlstr + " where SNid='" + t_cid + "'";

            if (Data_Sqlite.iData_Update(sqlstr))
            {
                Calvito_Msg = "ok";
            }
            return Calvito_Msg;
        }
        #endregion
        #endregion

        #region 故事树

        #region 返回节点信息
        /// <summary>
        /// Loads every node of book sid, ordered by grade then id, and assigns positions to nodes
        /// stored without one.
        /// </summary>
        public static Story_Info Story_TreeData(string sid)
        {
            Story_Info lists = new Story_Info();
            IList<Story_Node> Calvito_Msg = new List<Story_Node>();

            int itemp = 0;
            int itemplate = 50;
            int iMidleft = 50;
            DataTable directorylist = Data_Sqlite.iData_Table("Select * From ATM_Book_StoryNode where SNPGUID='" + Sql_Text(sid) + "' order by SNGrade asc,SNid Asc");
            // total is the row count as text; with no rows, list stays null rather than empty.
            lists.total = directorylist.Rows.Count.ToString();

            if (directorylist.Rows.Count > 0)
            {
                for (int i = 0; i < directorylist.Rows.Count; i++)
                {
                    var DataList = new Story_Node();
                    DataList.sid = directorylist.Rows[i]["SNid"].ToString();
                    DataList.sgrade = directorylist.Rows[i]["SNGrade"].ToString();
                    DataList.schid = directorylist.Rows[i]["SNCharacterid"].ToString();
                    DataList.sname = directorylist.Rows[i]["SNTreename"].ToString();
                    // Nodes whose SNTop checks as "0" get a grid slot. Left starts at 50 and steps
                    // by 220, and whenever the row index i is a non-zero multiple of 4, top moves
                    // down 150 and left resets. So indexes 0 to 3 sit at top 50 with left 50, 270,
                    // 490 and 710, and index 4 sits at top 200, left 50. The index counts all
                    // rows, positioned or not.
                    if (Base.Base_Code.Check_intid(directorylist.Rows[i]["SNTop"].ToString()) == "0")
                    {
                        if (i == 0)
                        {
                            iMidleft = 50;
                        }
                        else if (i != 0 && i % 4 == 0)
                        {
                            itemplate += 150;
                            iMidleft = 50;
                        }
                        else
                        {
                            iMidleft += 220;
                        }
                        DataList.stop = itemplate.ToString();
                        DataList.sleft = iMidleft.ToString();
                    }
                    else
                    {
                        DataList.stop = Base.Base_Code.Check_intid(directorylist.Rows[i]["SNTop"].ToString());
                        DataList.sleft = Base.Base_Code.Check_intid(directorylist.Rows[i]["SNLeft"].ToString());
                    }
                    // itemp keeps the largest top seen, whether assigned or stored, for the canvas
                    // height.
                    if (itemp < Convert.ToInt32(DataList.stop))
                    {
                        itemp = Convert.ToInt32(DataList.stop);
                    }
                    DataList.snodeto = Base.Base_Code.Check_String_List(directorylist.Rows[i]["SNNodeto"].ToString());

                    Calvito_Msg.Add(DataList);
                }
                lists.list = Calvito_Msg;
            }

            // docheight is that top raised to at least 800, plus 50: a largest top of 1000 gives
            // 1050, and an empty book gives 850.
            if (itemp < 800) { itemp = 800; }
            itemp += 50;
            lists.docheight = itemp;

            return lists;
        }

        /// <summary>
        /// Reply shape for a tree load; Json.NET serializes its public properties, so the JSON
        /// fields are total, docheight and list.
        /// </summary>
        public class Story_Info
        {
            private string stotal;
            public string total
            {
                get { return stotal; }
                set { stotal = value; }
            }


            private Int32 sdocheight;
            public Int32 docheight
            {
                get { return sdocheight; }
                set { sdocheight = value; }
            }



            private IList<Story_Node> data_list;

            public IList<Story_Node> list
            {
                get { return data_list; }
                set { data_list = value; }
            }


        }

        /// <summary>
        /// One node as sent to the client: SNid, SNGrade, SNTreename, SNCharacterid, the position,
        /// and SNNodeto after Check_String_List, all held as strings.
        /// </summary>
        public class Story_Node
        {
            private string ssid;
            public string sid
            {
                get { return ssid; }
                set { ssid = value; }
            }

            private string ssgrade;
            public string sgrade
            {
                get { return ssgrade; }
                set { ssgrade = value; }
            }

            private string ssname;
            public string sname
            {
                get { return ssname; }
                set { ssname = value; }
            }

            private string sschid;
            public string schid
            {
                get { return sschid; }
                set { sschid = value; }
            }


            private string sstop;
            public string stop
            {
                get { return sstop; }
                set { sstop = value; }
            }


            private string ssleft;
            public string sleft
            {
                get { return ssleft; }
                set { ssleft = value; }
            }

            private string ssnodeto;
            public string snodeto
            {
                get { return ssnodeto; }
                set { ssnodeto = value; }
            }



        }
        #endregion


        #endregion
    }
}
