/*
 * Serves a book's catalog tree as JSON: it lists, creates, renames, hides, soft-deletes and
 * reorders rows of the ATM_Catalog table. Most public methods fill a Public_Msg envelope, run SQL
 * text through Data_Sqlite with caller text passed through Sql_Text, and serialize the envelope
 * with Json.NET. Catalog_List and Catalog_Add each have their own switch that maps the client
 * column name to a numeric TMModel code. Catalog_Add also stores the column name itself in
 * TMModelFlag, and Catalog_ByBook filters on that text while Catalog_RenameUrl switches on it.
 * Tree nodes carry the row's TMid as their id and its TMGuid in their attributes, and lists sort
 * by TMorder and then TMid, which Catalog_DragOrder rewrites. The class has no fields, so calls
 * share nothing except the database.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.SessionState;


using Calvito.Data;
using Calvito.Base;
using Calvito.Entity;
using Newtonsoft.Json;//自动JSON；  

/// <summary>
/// Api_Catalog类
/// 
/// 备注：
///     1：写作_目录调用类；
/// 
/// </summary>
namespace Calvito.WTClass
{
    /// <summary>
    /// 公共接口：写作_目录调用类
    /// </summary>
    public class Api_Catalog
    {
        /// <summary>
        /// 写作_目录显示
        /// </summary>
        /// <param name="bookguid">故事guid</param>
        /// <param name="mode">栏目</param>
        /// <param name="thide">查看级别</param>
        /// <param name="torder">显示方式</param>
        /// <returns>html</returns>
        public string Catalog_List(string bookguid, string mode, string thide, string torder)
        {
            // The envelope starts at msg 0 and no later step changes it, so this method reports
            // success even when the column name is unknown or the book has no rows. data carries
            // the node list, merror the toolbar HTML and matta the context menu HTML.
            Public_Msg<List<TreeDoc_Entity>> myRetaEntity = new Public_Msg<List<TreeDoc_Entity>>();

            myRetaEntity.msg = 0;

            // Despite its name, merror collects the toolbar markup for the chosen column and ends
            // up in the envelope's merror field. matta collects the right-click menu entries. Both
            // stay empty for an unknown column.
            StringBuilder merror = new StringBuilder();
            StringBuilder matta = new StringBuilder();

            // Both defaults survive only when mode matches no case. The code "100" is then used in
            // the root query, and mode_name becomes the prefix given to every node's modename.
            string mbookmode = "100";
            string mode_name = "普通：";
            // Maps the client column name to the stored TMModel code and builds that column's
            // toolbar (merror) and context menu (matta) HTML. An unmatched mode leaves code "100"
            // and both HTML strings empty.
            switch (mode)
            {
                // Maps to model code 1. This is the only column whose context menu offers the hide
                // and show actions that call treenode_action, which the server handles in
                // Catalog_Action.
                case "synopsis":
                    mbookmode = "1";
                    mode_name = "事件轴：";
                    merror.Append("<div class=\"subbar-l\" id=\"sub-name\">事件轴目录</div>");
                    merror.Append("<div class=\"subbar-r\">");
                    merror.Append("<a href=\"javascript:;\" title=\"创建目录\" onclick=\"catalog_action('volume','add','')\">");
                    merror.Append("<i class=\"fa fa-folder-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"创建事件轴\" onclick=\"catalog_action('chapter','add','')\">");
                    merror.Append("<i class=\"fa fa-sticky-note-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"搜索\" onclick=\"catalog_search()\">");
                    merror.Append("<i class=\"fa fa-search\" aria-hidden=\"true\"></i></a>");
                    merror.Append("</div>");

                    // Each menu entry's data-options carries an icon class and plain style for the
                    // client menu. Its onclick names a client-side function, so a renamed function
                    // must be changed in every case of this switch.
                    matta.Append("<div data-options=\"iconCls:'fa-folder-open-o',plain:true\" onclick=\"treenode_Open()\">打开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-pencil',plain:true\" onclick=\"treenode_edit()\">重命名</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-plus',plain:true\" onclick=\"catalog_action('chapter','add','')\">添加事件轴</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-trash-o',plain:true\" onclick=\"catalog_del()\">删除</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-circle-o-notch',plain:true\" onclick=\"treenode_reload();\">刷新</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-toggle-off',plain:true\" onclick=\"treenode_action('hide');\">设为隐藏</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-toggle-on',plain:true\" onclick=\"treenode_action('show');\">设为显示</div>");
                    matta.Append("<div class=\"menu-sep\"></div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-up',plain:true\" onclick=\"tree_collapseAll();\">全部收起</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-down',plain:true\" onclick=\"tree_expandAll();\">全部展开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-bookmark',plain:true\" onclick=\"ChooseSubAll();\">查看所有</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-down',plain:true\" onclick=\"SubAllOrder('asc');\">默认排序</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-up',plain:true\" onclick=\"SubAllOrder('desc');\">倒序排序</div>");
                    break;
                // "stroy" maps to model code 4, with a folder button and an item button that call
                // catalog_action with 'volume' and 'chapter', the values Catalog_Add turns into
                // TMFlag 1 and 2.
                case "stroy":
                    mbookmode = "4";
                    mode_name = "故事：";
                    merror.Append("<div class=\"subbar-l\" id=\"sub-name\">故事目录</div>");
                    merror.Append("<div class=\"subbar-r\">");
                    merror.Append("<a href=\"javascript:;\" title=\"创建文件夹\" onclick=\"catalog_action('volume','add','')\">");
                    merror.Append("<i class=\"fa fa-folder-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"创建故事\" onclick=\"catalog_action('chapter','add','')\">");
                    merror.Append("<i class=\"fa fa-sticky-note-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"搜索\" onclick=\"catalog_search()\">");
                    merror.Append("<i class=\"fa fa-search\" aria-hidden=\"true\"></i></a>");
                    merror.Append("</div>");

                    matta.Append("<div data-options=\"iconCls:'fa-folder-open-o',plain:true\" onclick=\"treenode_Open()\">打开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-pencil',plain:true\" onclick=\"treenode_edit()\">重命名</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-plus',plain:true\" onclick=\"catalog_action('chapter','add','')\">添加故事</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-trash-o',plain:true\" onclick=\"catalog_del()\">删除</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-circle-o-notch',plain:true\" onclick=\"treenode_reload();\">刷新</div>");
                    matta.Append("<div class=\"menu-sep\"></div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-up',plain:true\" onclick=\"tree_collapseAll();\">全部收起</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-down',plain:true\" onclick=\"tree_expandAll();\">全部展开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-bookmark',plain:true\" onclick=\"ChooseSubAll();\">查看所有</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-down',plain:true\" onclick=\"SubAllOrder('asc');\">默认排序</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-up',plain:true\" onclick=\"SubAllOrder('desc');\">倒序排序</div>");
                    break;
                // Maps to model code 5. This column's toolbar adds a template button that carries
                // the book guid, and its menu edits a group with setupgroup_edit instead of
                // renaming with treenode_edit.
                case "setup":
                    mbookmode = "5";
                    mode_name = "设定：";
                    merror.Append("<div class=\"subbar-l\" id=\"sub-name\">设定目录</div>");
                    merror.Append("<div class=\"subbar-r\">");
                    merror.Append("<a href=\"javascript:;\" title=\"创建文件夹\" onclick=\"catalog_action('volume','add','')\">");
                    merror.Append("<i class=\"fa fa-folder-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"创建设定\" onclick=\"catalog_action('chapter','add','')\">");
                    merror.Append("<i class=\"fa fa-sticky-note-o\" aria-hidden=\"true\"></i></a>");
                    // The book guid is encoded for JavaScript first and then for an HTML
                    // attribute, because it sits inside a quoted JS argument within an onclick
                    // attribute.
                    merror.Append("<a href=\"javascript:;\" title=\"添加模板设定\" onclick=\"setup_template('" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(bookguid)) + "')\">");
                    merror.Append("<i class=\"fa fa-bars\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"搜索\" onclick=\"catalog_search()\">");
                    merror.Append("<i class=\"fa fa-search\" aria-hidden=\"true\"></i></a>");
                    merror.Append("</div>");

                    matta.Append("<div data-options=\"iconCls:'fa-folder-open-o',plain:true\" onclick=\"treenode_Open()\">打开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-pencil',plain:true\" onclick=\"setupgroup_edit();\">编辑组</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-plus',plain:true\" onclick=\"catalog_action('chapter','add','')\">添加设定</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-trash-o',plain:true\" onclick=\"catalog_del()\">删除</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-circle-o-notch',plain:true\" onclick=\"treenode_reload();\">刷新</div>");
                    matta.Append("<div class=\"menu-sep\"></div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-up',plain:true\" onclick=\"tree_collapseAll();\">全部收起</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-down',plain:true\" onclick=\"tree_expandAll();\">全部展开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-bookmark',plain:true\" onclick=\"ChooseSubAll();\">查看所有</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-down',plain:true\" onclick=\"SubAllOrder('asc');\">默认排序</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-up',plain:true\" onclick=\"SubAllOrder('desc');\">倒序排序</div>");
                    break;
                // "sharacter" maps to model code 2. With this code, a synthetic "所有人物" root is put
                // in front of the database roots further down.
                case "sharacter":
                    mbookmode = "2";
                    mode_name = "人物：";
                    merror.Append("<div class=\"subbar-l\" id=\"sub-name\">人物目录</div>");
                    merror.Append("<div class=\"subbar-r\">");
                    merror.Append("<a href=\"javascript:;\" title=\"创建文件夹\" onclick=\"catalog_action('volume','add','')\">");
                    merror.Append("<i class=\"fa fa-folder-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"创建人物\" onclick=\"catalog_action('chapter','add','')\">");
                    merror.Append("<i class=\"fa fa-sticky-note-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"搜索\" onclick=\"catalog_search()\">");
                    merror.Append("<i class=\"fa fa-search\" aria-hidden=\"true\"></i></a>");
                    merror.Append("</div>");

                    matta.Append("<div data-options=\"iconCls:'fa-fa-folder-open-o',plain:true\" onclick=\"treenode_Open()\">打开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-pencil',plain:true\" onclick=\"treenode_edit()\">重命名</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-plus',plain:true\" onclick=\"catalog_action('chapter','add','')\">添加人物组</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-trash-o',plain:true\" onclick=\"catalog_del()\">删除</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-circle-o-notch',plain:true\" onclick=\"treenode_reload();\">刷新</div>");
                    matta.Append("<div class=\"menu-sep\"></div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-up',plain:true\" onclick=\"tree_collapseAll();\">全部收起</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-down',plain:true\" onclick=\"tree_expandAll();\">全部展开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-bookmark',plain:true\" onclick=\"ChooseSubAll();\">查看所有</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-down',plain:true\" onclick=\"SubAllOrder('asc');\">默认排序</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-up',plain:true\" onclick=\"SubAllOrder('desc');\">倒序排序</div>");
                    break;
                // Maps to model code 3, the same code as "book" below. Both columns therefore list
                // the same rows and differ only in their labels and toolbar titles.
                case "afflatus":
                    mbookmode = "3";
                    mode_name = "细纲：";
                    merror.Append("<div class=\"subbar-l\" id=\"sub-name\">细纲目录</div>");
                    merror.Append("<div class=\"subbar-r\">");
                    merror.Append("<a href=\"javascript:;\" title=\"创建文件夹\" onclick=\"catalog_action('volume','add','')\">");
                    merror.Append("<i class=\"fa fa-folder-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"创建细纲\" onclick=\"catalog_action('chapter','add','')\">");
                    merror.Append("<i class=\"fa fa-sticky-note-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"搜索\" onclick=\"catalog_search()\">");
                    merror.Append("<i class=\"fa fa-search\" aria-hidden=\"true\"></i></a>");
                    merror.Append("</div>");

                    matta.Append("<div data-options=\"iconCls:'fa-folder-open-o',plain:true\" onclick=\"treenode_Open()\">打开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-pencil',plain:true\" onclick=\"treenode_edit()\">重命名</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-plus',plain:true\" onclick=\"catalog_action('chapter','add','')\">添加文章</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-trash-o',plain:true\" onclick=\"catalog_del()\">删除</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-circle-o-notch',plain:true\" onclick=\"treenode_reload();\">刷新</div>");
                    matta.Append("<div class=\"menu-sep\"></div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-up',plain:true\" onclick=\"tree_collapseAll();\">全部收起</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-down',plain:true\" onclick=\"tree_expandAll();\">全部展开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-bookmark',plain:true\" onclick=\"ChooseSubAll();\">查看所有</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-down',plain:true\" onclick=\"SubAllOrder('asc');\">默认排序</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-up',plain:true\" onclick=\"SubAllOrder('desc');\">倒序排序</div>");
                    break;
                // Maps to model code 3, shared with "afflatus". Only the labels set here tell the
                // two columns apart in the returned nodes.
                case "book":
                    mbookmode = "3";
                    mode_name = "写作：";
                    merror.Append("<div class=\"subbar-l\" id=\"sub-name\">写作目录</div>");
                    merror.Append("<div class=\"subbar-r\">");
                    merror.Append("<a href=\"javascript:;\" title=\"创建卷\" onclick=\"catalog_action('volume','add','')\">");
                    merror.Append("<i class=\"fa fa-folder-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"创建章\" onclick=\"catalog_action('chapter','add','')\">");
                    merror.Append("<i class=\"fa fa-sticky-note-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"搜索\" onclick=\"catalog_search()\">");
                    merror.Append("<i class=\"fa fa-search\" aria-hidden=\"true\"></i></a>");
                    merror.Append("</div>");

                    matta.Append("<div data-options=\"iconCls:'fa-folder-open-o',plain:true\" onclick=\"treenode_Open()\">打开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-pencil',plain:true\" onclick=\"treenode_edit()\">重命名</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-plus',plain:true\" onclick=\"catalog_action('chapter','add','')\">添加文章</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-trash-o',plain:true\" onclick=\"catalog_del()\">删除</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-circle-o-notch',plain:true\" onclick=\"treenode_reload();\">刷新</div>");
                    matta.Append("<div class=\"menu-sep\"></div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-up',plain:true\" onclick=\"tree_collapseAll();\">全部收起</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-down',plain:true\" onclick=\"tree_expandAll();\">全部展开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-bookmark',plain:true\" onclick=\"ChooseSubAll();\">查看所有</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-down',plain:true\" onclick=\"SubAllOrder('asc');\">默认排序</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-up',plain:true\" onclick=\"SubAllOrder('desc');\">倒序排序</div>");
                    break;
                // Maps to model code 6. Besides the usual buttons, the toolbar adds a catalog_goto
                // button.
                case "material":
                    mbookmode = "6";
                    mode_name = "素材：";
                    merror.Append("<div class=\"subbar-l\" id=\"sub-name\">素材目录</div>");
                    merror.Append("<div class=\"subbar-r\">");
                    merror.Append("<a href=\"javascript:;\" title=\"创建文件夹\" onclick=\"catalog_action('volume','add','')\">");
                    merror.Append("<i class=\"fa fa-folder-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"创建素材\" onclick=\"catalog_action('chapter','add','')\">");
                    merror.Append("<i class=\"fa fa-sticky-note-o\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"下载素材\" onclick=\"catalog_goto()\">");
                    merror.Append("<i class=\"fa fa-cloud-download\" aria-hidden=\"true\"></i></a>");
                    merror.Append("<a href=\"javascript:;\" title=\"搜索\" onclick=\"catalog_search()\">");
                    merror.Append("<i class=\"fa fa-search\" aria-hidden=\"true\"></i></a>");
                    merror.Append("</div>");

                    matta.Append("<div data-options=\"iconCls:'fa-folder-open-o',plain:true\" onclick=\"treenode_Open()\">打开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-pencil',plain:true\" onclick=\"treenode_edit()\">重命名</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-plus',plain:true\" onclick=\"catalog_action('chapter','add','')\">添加素材</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-trash-o',plain:true\" onclick=\"catalog_del()\">删除</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-circle-o-notch',plain:true\" onclick=\"treenode_reload();\">刷新</div>");
                    matta.Append("<div class=\"menu-sep\"></div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-up',plain:true\" onclick=\"tree_collapseAll();\">全部收起</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-chevron-circle-down',plain:true\" onclick=\"tree_expandAll();\">全部展开</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-bookmark',plain:true\" onclick=\"ChooseSubAll();\">查看所有</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-down',plain:true\" onclick=\"SubAllOrder('asc');\">默认排序</div>");
                    matta.Append("<div data-options=\"iconCls:'fa-long-arrow-up',plain:true\" onclick=\"SubAllOrder('desc');\">倒序排序</div>");
                    break;
            }

            // An empty lockflag adds no condition, so hidden rows are listed unless thide asks
            // otherwise.
            string lockflag = "";
            // Only thide "0" hides locked entries. A null TMLock counts as visible. Any other
            // value lists hidden entries too.
            if (thide == "0")
            {
                lockflag = " and (TMLock='0' or TMLock is null) ";
            }

            string orderflag = "";
            // A null torder throws here. Any value other than "desc", in any case, gives ascending
            // order. TMid breaks ties in TMorder.
            if (torder.ToLower() == "desc")
            {
                orderflag = " order by TMorder desc,TMid desc";
            }
            else
            {
                orderflag = " order by TMorder asc,TMid Asc";
            }

            // Holds the top level of the tree in output order: the synthetic character root first
            // when there is one, then the database roots in the order set by orderflag.
            List<TreeDoc_Entity> treefilelist = new List<TreeDoc_Entity>();

            //沉淀第一级目录

            string mysql = "select * From ATM_Catalog where TMDelFlag='0' and TMBGuid='" + Sql_Text(bookguid) + "' and TMModel='" + mbookmode + "' and (TMpguid is null or TMpguid='')" + lockflag + orderflag;

            // Each row of the result becomes one root node, and each root costs one more query for
            // its children below.
            DataTable dt = Data_Sqlite.iData_Table(mysql);
            // These two variables are first used for the synthetic root and then reassigned for
            // every database root in the loop.
            TreeDoc_Entity FirstNode = null;
            TreeAttr_Entity firstattr = null;


            #region 人物特殊处理
            //人物特殊处理
            if (mbookmode == "2")
            {
                FirstNode = new TreeDoc_Entity();
                firstattr = new TreeAttr_Entity();

                firstattr.bookguid = bookguid;
                firstattr.flag = "1";
                firstattr.guid = "";
                firstattr.model =3;
                firstattr.modelflag = mode;
                firstattr.modename = mode_name;
                firstattr.ptguid = "all";

                FirstNode.id = "0";
                FirstNode.text = "所有人物";
                FirstNode.state = "open";
                FirstNode.attributes = firstattr;
                FirstNode.iconCls = "attreeview-folder";

                treefilelist.Add(FirstNode);
            }
            #endregion

            // iIndex counts only database roots, so the open-state exception below applies to the
            // first database root even when the synthetic root was added before it.
            int iIndex = 0;
            foreach (DataRow dtRow in dt.Rows)
            {
                // Fresh objects for every row are needed, because each node is added to the list
                // by reference. Reusing one object would leave every entry showing the last row.
                FirstNode = new TreeDoc_Entity();
                firstattr = new TreeAttr_Entity();

                firstattr.bookguid = bookguid;
                firstattr.flag = Base_Code.Check_intid(dtRow["TMFlag"].ToString());
                firstattr.guid = dtRow["TMGuid"].ToString();
                firstattr.model = Convert.ToInt32(Base_Code.Check_intid(dtRow["TMModel"].ToString()));
                firstattr.modelflag = mode;
                firstattr.modename = mode_name;
                // Roots have no parent, so ptguid is empty. The client can tell roots from
                // children by this field.
                firstattr.ptguid = "";
                firstattr.hideflag = Base_Code.Check_intid(dtRow["TMLock"].ToString());

                // id is the numeric TMid while attributes.guid holds TMGuid. Catalog_Del returns
                // the TMid of a deleted row, matching this id for the client.
                FirstNode.id = dtRow["TMid"].ToString();
                FirstNode.text = Base_Code.OutputText(dtRow["TMname"].ToString());

                // Every root gets the folder icon whatever its TMFlag, and every child gets the
                // file icon, so the icon shows the level, not the stored kind.
                FirstNode.iconCls = "attreeview-folder";

                FirstNode.attributes = firstattr;

                //沉淀第二级目录
                List<TreeDoc_Entity> secondfilelist = new List<TreeDoc_Entity>();
                // The tree is two levels deep. Children are matched by parent guid and book only,
                // not by model. Entries below the second level are not returned.
                string secondmysql = "select * From ATM_Catalog where TMDelFlag='0' and TMBGuid='" + Sql_Text(bookguid) + "' and (TMpguid='" + Sql_Text(dtRow["TMGuid"].ToString()) + "')" + lockflag + orderflag;

                DataTable secondsql = Data_Sqlite.iData_Table(secondmysql);

                TreeDoc_Entity SecondNode;
                TreeAttr_Entity secondattr;

                // Each child's ptguid is the parent's TMGuid. Children are always open and get no
                // children list of their own.
                foreach (DataRow secRow in secondsql.Rows)
                {
                    SecondNode = new TreeDoc_Entity();
                    secondattr = new TreeAttr_Entity();

                    secondattr.bookguid = bookguid;
                    secondattr.flag = Base_Code.Check_intid(secRow["TMFlag"].ToString());
                    secondattr.guid = secRow["TMGuid"].ToString();
                    secondattr.model = Convert.ToInt32(Base_Code.Check_intid(secRow["TMModel"].ToString()));
                    secondattr.modelflag = mode;
                    secondattr.modename = mode_name;
                    secondattr.ptguid = dtRow["TMGuid"].ToString();
                    secondattr.hideflag = Base_Code.Check_intid(secRow["TMLock"].ToString());

                    SecondNode.id = secRow["TMid"].ToString();
                    SecondNode.text = Base_Code.OutputText(secRow["TMname"].ToString());
                    SecondNode.state = "open";
                    SecondNode.attributes = secondattr;
                    SecondNode.iconCls = "attreeview-file";
                    secondfilelist.Add(SecondNode);
                }

                // A folder starts collapsed when it has children.
                if (secondsql.Rows.Count != 0)
                {
                    FirstNode.state = "closed";
                }
                else
                {
                    FirstNode.state = "open";
                }

                // Exception: the first real root stays expanded if it has fewer than 10 children,
                // so short lists show at once.
                if (iIndex == 0)
                {
                    if (secondsql.Rows.Count < 10)
                    {
                        FirstNode.state = "open";
                    }
                }
                // Counting happens after the state check, so only the root at index 0 gets the
                // exception.
                iIndex = iIndex + 1;

                // The list is set even when it is empty, so a root without children serializes
                // with an empty children array.
                FirstNode.children = secondfilelist;
                treefilelist.Add(FirstNode);
            }

            // Nothing here escapes the HTML. Node names come from Base_Code.OutputText, and the
            // toolbar and menu are the fixed strings built in the switch.
            myRetaEntity.data = treefilelist;
            myRetaEntity.merror = merror.ToString();
            myRetaEntity.matta = matta.ToString();
            // The reply is serialized with msg 0 even when no rows match. In that case data holds
            // only the synthetic character root, or nothing.
            return JsonConvert.SerializeObject(myRetaEntity);
        }
        /// <summary>
        /// 故事目录
        /// </summary>
        /// <param name="bookguid">故事guid</param>
        /// <param name="mode">栏目</param>
        /// <returns>html</returns>
        public string Catalog_ByBook(string bookguid, string mode)
        {
            // msg is fixed at 0 and never changed. The reply lists the book's root entries for one
            // column with only guid and name.
            Public_Msg<List<TreeByBook_Entity>> myRetaEntity = new Public_Msg<List<TreeByBook_Entity>>();

            myRetaEntity.msg = 0;
            List<TreeByBook_Entity> treefilelist = new List<TreeByBook_Entity>();

            // Returns only the guid and name of the root entries. Here the column is matched on
            // the stored TMModelFlag text, not the numeric model code.
            string mysql = "select * From ATM_Catalog where TMDelFlag='0' and TMBGuid='" + Sql_Text(bookguid) + "' and TMModelFlag='" + Sql_Text(mode) + "' and (TMpguid is null or TMpguid='')  order by TMorder asc,TMid Asc";

            // Unlike Catalog_List, this query ignores TMLock and always sorts ascending, so hidden
            // roots are listed too.
            DataTable dt = Data_Sqlite.iData_Table(mysql);

            foreach (DataRow dtRow in dt.Rows)
            {
                TreeByBook_Entity listrow = new TreeByBook_Entity();
                listrow.guid = dtRow["TMGuid"].ToString();
                // The name is taken as stored, without the Base_Code.OutputText step that
                // Catalog_List applies to node text.
                listrow.tname = dtRow["TMname"].ToString();
                treefilelist.Add(listrow);
            }

            myRetaEntity.data = treefilelist;

            return JsonConvert.SerializeObject(myRetaEntity);
        }
        /// <summary>
        /// 添加目录
        /// </summary>
        /// <param name="flag">目录类型</param>
        /// <param name="mode">栏目</param>
        /// <param name="catalog_guid">PGUID</param>
        /// <param name="bookg_guid">bookguid</param>
        /// <returns>html</returns>
        public string Catalog_Add(string flag, string mode, string bookg_guid, string catalog_guid)
        {
            // The envelope reports 1000 if an exception occurs, 1 if the insert returns false, and
            // 0 with the new node if it succeeds.
            Public_Msg<TreeDoc_Entity> myRetaEntity = new Public_Msg<TreeDoc_Entity>();

            myRetaEntity.msg = 1000;
            myRetaEntity.merror = "数据异常";

            // Only "volume" creates a folder (TMFlag 1). Every other flag value creates an item
            // (TMFlag 2).
            string Mflag = "2";//1是目录  2是文章  3人物      
            if (flag == "volume")
            {
                Mflag = "1";
            }

            // This must stay in step with the mode switch in Catalog_List. Both "afflatus" and
            // "book" map to model 3, so they share entries.
            string mbookmode = "100";//大栏目分类
            switch (mode)
            {
                case "synopsis":
                    mbookmode = "1";
                    break;
                case "stroy":
                    mbookmode = "4";
                    break;
                case "setup":
                    mbookmode = "5";
                    break;
                case "sharacter":
                    mbookmode = "2";
                    break;
                case "afflatus":
                    mbookmode = "3";
                    break;
                case "book":
                    mbookmode = "3";
                    break;
                case "material":
                    mbookmode = "6";
                    break;
            }

            // The default name is computed before the insert, so the new row is not counted among
            // the existing names.
            string m_name = Get_Catalog_Automatic(bookg_guid, Mflag, mbookmode);
            // The parent's current name is stored with the new row as TMpname, next to its guid in
            // TMpguid. For a root entry catalog_guid is empty.
            string ptName = Data_Sqlite.DataRow_GetField("TMname", "ATM_Catalog where TMGuid='" + Sql_Text(catalog_guid) + "'");

            try
            {
                string mysql = "";
                string m_date = DateTime.Now.ToString("s");
                // The guid is made here, in "N" format of 32 hex digits without hyphens, so the
                // new row can be found again right after the insert.
                string guid = Guid.NewGuid().ToString("N");

                // The values below must stay in the same order as this column list. TMLock and
                // TMDelFlag start at '0', so the new entry is visible and passes the listing
                // filters.
                mysql = "Insert into ATM_Catalog(TMGuid,TMBGUID,TMname";
                mysql = mysql + ",TMFlag,TMpguid,TMpname";
                mysql = mysql + ",TMorder,TMLock,TMDelFlag";
                mysql = mysql + ",TMModel,TMModelFlag) values('";
                mysql = mysql + guid + "','" + Sql_Text(bookg_guid) + "','" + Sql_Text(m_name) + "'";
                mysql = mysql + ",'" + Mflag + "','" + Sql_Text(catalog_guid) + "','" + Sql_Text(ptName) + "'";
                // New entries get TMorder 100000. Lists sort by TMorder and then TMid, so a new
                // entry lands after entries with smaller order values until a drag renumbers them.
                mysql = mysql + ",'100000','0','0'";
                // The column name is stored as TMModelFlag text beside the numeric code.
                // Catalog_ByBook filters on this text, and Catalog_RenameUrl switches on it after
                // a rename.
                mysql = mysql + ",'" + mbookmode + "','" + Sql_Text(mode) + "')";
                // The row is read back by its new guid to get the database-assigned TMid for the
                // tree node.
                if (Data_Sqlite.iData_Update(mysql))
                {
                    // The read-back row fills the node exactly as stored, so the client sees the
                    // generated name and the assigned TMid.
                    DataRow dtRow = Data_Sqlite.iData_Row("Select * From ATM_Catalog where  TMGuid='" + guid + "'");

                    TreeDoc_Entity myresult;
                    TreeAttr_Entity myattr = null;
                    myresult = new TreeDoc_Entity();
                    myattr = new TreeAttr_Entity();

                    myattr.bookguid = dtRow["TMBGuid"].ToString();

                    myattr.flag = Base_Code.Check_intid(dtRow["TMFlag"].ToString());
                    myattr.guid = dtRow["TMGuid"].ToString();
                    myattr.model = Convert.ToInt32(Base_Code.Check_intid(dtRow["TMModel"].ToString()));
                    // Here modelflag comes from the stored TMModelFlag and modename from
                    // Base_Flag.Get_ModeName on the model code, while Catalog_List takes both from
                    // its switch.
                    myattr.modelflag = Base_Code.OutputText(dtRow["TMModelFlag"].ToString());
                    myattr.modename = Base_Flag.Get_ModeName(Base_Code.Check_intid(dtRow["TMModel"].ToString()));
                    // The parent guid is taken from the argument, not from the row read back,
                    // though both hold the same value after the insert.
                    myattr.ptguid = catalog_guid;//父类guid

                    myresult.id = dtRow["TMid"].ToString();
                    myresult.text = Base_Code.OutputText(dtRow["TMname"].ToString());
                    myresult.state = "open";
                    myresult.attributes = myattr;

                    // Unlike Catalog_List, the icon here follows the stored TMFlag: folder for
                    // "1", file for everything else.
                    if (Base_Code.Check_intid(dtRow["TMFlag"].ToString()) == "1")
                    {
                        myresult.iconCls = "attreeview-folder";
                    }
                    else
                    {

                        myresult.iconCls = "attreeview-file";
                    }

                    myRetaEntity.msg = 0;
                    myRetaEntity.merror = "保存成功";
                    myRetaEntity.data = myresult;
                }
                else
                {
                    myRetaEntity.msg = 1;
                    myRetaEntity.merror = "保存失败";
                }

            }
            catch
            {

            }
            // On an exception the envelope still carries msg 1000 and "数据异常", because the catch
            // block changes nothing.
            return JsonConvert.SerializeObject(myRetaEntity);
        }
        /// <summary>
        /// 目录HTML编辑内容
        /// </summary>
        /// <param name="guid">目录guid</param>
        /// <returns>html</returns>
        public string Catalog_Edit(string guid)
        {
            // msg starts at 0 and becomes 1000 only if building the edit HTML throws. data always
            // carries a string, the HTML or an empty one.
            Public_Msg myRetaEntity = new Public_Msg();

            myRetaEntity.msg = 0;
            myRetaEntity.merror = "";

            string merror = "";

            try
            {
                // If no row matches, the HTML builder may throw. The catch then reports msg 1000
                // and returns empty data.
                string mysql = "select * From ATM_Catalog where TMGuid='" + Sql_Text(guid) + "'";
                DataRow dtRow = Data_Sqlite.iData_Row(mysql);

                // The whole row is handed to Api_Catalog_Html.Catalog_Edit_Html, which builds the
                // edit form markup from its fields.
                merror = new Api_Catalog_Html().Catalog_Edit_Html(dtRow);
            }
            catch
            {
                myRetaEntity.msg = 1000;
                myRetaEntity.merror = "数据错误。";
            }



            // merror is still the empty string when the catch ran, so data is "" on failure.
            myRetaEntity.data = merror.ToString();

            return JsonConvert.SerializeObject(myRetaEntity);
        }
        /// <summary>
        /// 目录重命名
        /// </summary>
        /// <param name="t_guid">目录guid</param>
        /// <param name="t_name">目录名称</param>
        /// <returns>html</returns>
        public string Catalog_Save(string t_guid, string t_name)
        {
            // Defaults are msg 1000 with empty data and guid. An exception keeps them, a failed
            // update sets msg 1, and success sets msg 0 with the URL and label.
            Public_Msg myRetaEntity = new Public_Msg();

            myRetaEntity.msg = 1000;
            myRetaEntity.merror = "数据异常";
            myRetaEntity.data = "";
            myRetaEntity.guid = "";

            try
            {
                string mysql = "";

                // On success, data carries the page URL for the renamed entry. guid carries the
                // column label followed by the new name, for the client to update its open tab.
                mysql = "Update ATM_Catalog set TMname='" + Sql_Text(t_name) + "' where TMGuid='" + Sql_Text(t_guid) + "'";

                // The update matches by TMGuid only, so a guid with no row gives whatever result
                // iData_Update reports for an update that touched nothing.
                if (Data_Sqlite.iData_Update(mysql))
                {
                    // The row is read back after the update so the URL and label use the stored
                    // values rather than the raw argument.
                    DataRow dtRow = Data_Sqlite.iData_Row("Select * From ATM_Catalog where  TMGuid='" + Sql_Text(t_guid) + "'");

                    TreeDoc_Entity myresult;
                    TreeAttr_Entity myattr = null;
                    myresult = new TreeDoc_Entity();
                    myattr = new TreeAttr_Entity();

                    myattr.bookguid = dtRow["TMBGuid"].ToString();
                    myattr.flag = Base_Code.Check_intid(dtRow["TMFlag"].ToString());
                    myattr.guid = dtRow["TMGuid"].ToString();
                    myattr.model = Convert.ToInt32(Base_Code.Check_intid(dtRow["TMModel"].ToString()));
                    myattr.modelflag = dtRow["TMModelFlag"].ToString();
                    myattr.modename = Base_Flag.Get_ModeName(Base_Code.Check_intid(dtRow["TMModel"].ToString()));
                    // The parent guid comes from TMpguid, which may be empty for a root entry.
                    myattr.ptguid = dtRow["TMpguid"].ToString();

                    myresult.id = dtRow["TMid"].ToString();
                    myresult.text = Base_Code.OutputText(dtRow["TMname"].ToString());
                    myresult.state = "open";
                    myresult.attributes = myattr;

                    // The URL depends on modelflag and flag. For a folder in most columns it is
                    // empty, so the client gets no page to reload.
                    string reurl = Catalog_RenameUrl(myattr);
                    // guidtxt joins the column label from Base_Flag.Get_ModeName with the new
                    // name, with no separator added here.
                    string guidtxt = Base_Flag.Get_ModeName(Base_Code.Check_intid(dtRow["TMModel"].ToString())) + Base_Code.OutputText(dtRow["TMname"].ToString());


                    myRetaEntity.msg = 0;
                    myRetaEntity.merror = "保存成功";
                    myRetaEntity.data = reurl;
                    myRetaEntity.guid = guidtxt;
                }
                else
                {
                    myRetaEntity.msg = 1;
                    myRetaEntity.merror = "保存失败";
                }


            }
            catch
            {

            }

            return JsonConvert.SerializeObject(myRetaEntity);
        }
        /// <summary>
        /// 目录重命名后返回目录URL
        /// </summary>
        /// <param name="mydata">属性</param>
        /// <returns>html</returns>
        public string Catalog_RenameUrl(TreeAttr_Entity mydata)
        {
            // Each field is turned into text first. model is an int, so its string form goes into
            // the query string, for example "3".
            string mreurl = "";
            string mflag = mydata.flag.ToString();
            string mmode = mydata.model.ToString();
            string mguid = mydata.guid.ToString();
            string mmflag = mydata.modelflag.ToString();
            string mbguid = mydata.bookguid.ToString();
            // A page URL is returned only for items (flag 2) in most columns. Setup and character
            // entries get a URL whatever their flag. Folders elsewhere, and unknown columns, give
            // an empty string.
            switch (mmflag)
            {
                case "synopsis":
                    if (mflag == "2")
                    {
                        mreurl = "thtml_synopsis.html?bookguid=" + mbguid + "&guid=" + mguid + "&model=" + mmode;
                    }
                    break;
                case "afflatus":
                    if (mflag == "2")
                    {
                        mreurl = "thtml_afflatus.html?guid=" + mguid + "&model=" + mmode;
                    }
                    break;
                case "book":
                    if (mflag == "2")
                    {
                        mreurl = "thtml_topic.html?bookguid=" + mbguid + "&guid=" + mguid + "&model=" + mmode;
                    }
                    break;
                case "stroy":
                    if (mflag == "2")
                    {
                        mreurl = "thtml_stroy.html?guid=" + mguid + "&model=" + mmode;
                    }
                    break;
                case "setup":
                    // No flag check here, so a setup folder returns the same page URL as a setup
                    // item.
                    mreurl = "thtml_setup.html?bookguid=" + mbguid + "&guid=" + mguid + "&model=" + mmode;
                    break;
                case "sharacter":
                    mreurl = "thtml_character.html?bookguid=" + mbguid + "&guid=" + mguid + "&model=" + mmode;
                    break;
                case "material":
                    if (mflag == "2")
                    {
                        mreurl = "thtml_material.html?bookguid=" + mbguid + "&guid=" + mguid + "&model=" + mmode;
                    }
                    break;
            }

            return mreurl;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="t_guid">故事guid</param>
        /// <returns>html</returns>
        public string Catalog_Del(string t_guid)
        {
            // Defaults are msg 1000 with "数据异常". A thrown exception, such as a missing row, keeps
            // them and sets data to "".
            Public_Msg myRetaEntity = new Public_Msg();
            StringBuilder merror = new StringBuilder();

            myRetaEntity.msg = 1000;
            myRetaEntity.merror = "数据异常";

            try
            {
                // The row is read before flagging so its TMid can be returned for removing the
                // tree node. A missing row throws and leaves msg 1000.
                DataRow dtRow = Data_Sqlite.iData_Row("Select * From ATM_Catalog where  TMGuid='" + Sql_Text(t_guid) + "'");
                // The "s" format gives a sortable local timestamp such as 2000-01-31T08:05:00,
                // stored in both delete-date columns.
                string m_date = DateTime.Now.ToString("s");

                // Deletion is soft: both the topic with the same guid and the catalog row are
                // flagged with a timestamp. Child entries are not flagged. The topic update's
                // result is ignored, so success depends only on the catalog row.
                Data_Sqlite.iData_Update("Update ATM_Topic set AMDelFlag='1',AMDelDate='" + m_date + "' where AMGuid='" + Sql_Text(t_guid) + "'");

                if (Data_Sqlite.iData_Update("update ATM_Catalog set TMDelFlag='1',TMDelDatime='" + m_date + "' where  TMGuid='" + Sql_Text(t_guid) + "'"))
                {
                    myRetaEntity.msg = 0;
                    myRetaEntity.merror = "保存成功";
                    // The numeric TMid read before the update is returned in guid, matching the
                    // node id Catalog_List gave this row.
                    myRetaEntity.guid = dtRow["TMid"].ToString();
                    // merror is never appended to, so data is an empty string on success.
                    myRetaEntity.data = merror.ToString();
                }
                else
                {
                    myRetaEntity.msg = 1;
                    myRetaEntity.merror = "保存失败";
                    myRetaEntity.data = "";
                }
            }
            catch
            {
                myRetaEntity.data = "";
            }

            return JsonConvert.SerializeObject(myRetaEntity);
        }
        /// <summary>
        /// 目录自动生产名称
        /// </summary>
        /// <param name="bookguid">故事guid</param>
        /// <param name="flag">1目录夹 2文件 3人物</param>
        /// <param name="mode">基础模式 1事件轴、5设定、3写作、4故事、3细纲、2人物、6素材</param>
        /// <returns>目录名称</returns>
        public string Get_Catalog_Automatic(string bookguid, string flag, string mode)
        {
            // The base name depends on the model code and on folder (flag 1) versus item.
            // Unmatched codes keep the generic name.
            string ctName = "新增普通目录";
            // Any flag other than "1", including "3", takes the item name. Codes "5" and "2" share
            // the item name "新增项目", but the query filters by TMModel, so each column numbers its
            // own.
            switch (mode)
            {
                case "1":
                    if (flag == "1")
                    {
                        ctName = "新增事件轴目录";
                    }
                    else
                    {
                        ctName = "新增事件轴";
                    }
                    break;
                case "4":
                    if (flag == "1")
                    {
                        ctName = "新增故事目录";
                    }
                    else
                    {
                        ctName = "新增故事";
                    }
                    break;
                case "5":
                    if (flag == "1")
                    {
                        ctName = "新增设定目录";
                    }
                    else
                    {
                        ctName = "新增项目";
                    }
                    break;
                case "2":
                    if (flag == "1")
                    {
                        ctName = "新增人物目录";
                    }
                    else
                    {
                        ctName = "新增项目";
                    }
                    break;
                case "3":
                    if (flag == "1")
                    {
                        ctName = "新增卷";
                    }
                    else
                    {
                        ctName = "新增章";
                    }
                    break;
                case "6":
                    if (flag == "1")
                    {
                        ctName = "新增素材目录";
                    }
                    else
                    {
                        ctName = "新增素材";
                    }
                    break;
            }
            // Finds existing undeleted names in this book with the same flag and model that
            // contain the base name. The largest numeric suffix, plus one, is used. Example:
            // "新增章3" and "新增章12" exist, so the result is "新增章13". With no match it is "新增章1".
            string mdttsql = "select TMname From ATM_Catalog where TMDelFlag='0' and TMBGUID='" + Sql_Text(bookguid) + "' and TMFlag='" + Sql_Text(flag) + "' and TMModel='" + Sql_Text(mode) + "' and TMname like '%" + ctName + "%' order by TMid desc";
            // The query returns names newest first, but the order does not matter, because the
            // loop keeps the largest suffix whatever order it meets them in.
            DataTable dt = Data_Sqlite.iData_Table(mdttsql);

            // maxsuffix starts at 0, so an empty result or suffixes that all read as 0 give the
            // number 1 after the final increment.
            int suffix = 0;
            int maxsuffix = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // The base name is stripped and the rest is read as a number. Only a larger value
                // replaces the current maximum.
                suffix = Convert.ToInt32(Base_Code.Check_intid(dr["TMname"].ToString().Replace(ctName, "")));
                if (suffix < maxsuffix)
                {

                }
                else
                {
                    maxsuffix = suffix;
                }
            }
            // Taking the maximum plus one rather than the count keeps numbers unique after
            // deletions. Example: with "新增卷1" deleted and "新增卷2" left, the next name is "新增卷3".
            maxsuffix = maxsuffix + 1;

            return ctName + maxsuffix.ToString();//最后一个；

        }
        /// <summary>
        /// 拖拽排序
        /// </summary>
        /// <param name="formdata">数据Json</param>
        /// <returns>html</returns>
        public string Catalog_DragOrder(string formdata)
        {
            // The envelope reports 1000 on an exception and 0 once all updates have run. The
            // results of the individual updates are not checked.
            Public_Msg myRetaEntity = new Public_Msg();

            myRetaEntity.msg = 1000;
            myRetaEntity.merror = "数据异常";

            try
            {
                string mysql = "";
                // The drag payload is a Catalog_MoveEntity. mpoint selects the move: "top" and
                // "bottom" reorder the entries, and "append" moves the dragged entry under the
                // target. Any other value changes nothing but still reports success. If the JSON
                // cannot be read, the catch leaves msg 1000.
                Catalog_MoveEntity jsonentity = JsonConvert.DeserializeObject<Catalog_MoveEntity>(formdata);//自动转换
                if (jsonentity.mpoint == "top" || jsonentity.mpoint == "bottom")
                {
                    // With a parent guid, the client sends the new sibling orders. Each listed
                    // child is given that order and moved under mpguid. Rows with an empty liguid
                    // are skipped.
                    if (!string.IsNullOrEmpty(jsonentity.mpguid))
                    {
                        // A null childlist makes this foreach throw, and the catch then leaves msg
                        // 1000. Each listed entry is updated on its own, so earlier updates stay
                        // if a later one fails.
                        foreach (Catalog_Move_List_Entity myrow in jsonentity.childlist)
                        {
                            if (!string.IsNullOrEmpty(myrow.liguid))
                            {
                                // The order value goes through Base_Code.Check_intid before it
                                // enters the SQL, while guids go through Sql_Text.
                                mysql = "update ATM_Catalog set TMorder='" + Base_Code.Check_intid(myrow.liorder.ToString()) + "',TMpguid='" + Sql_Text(jsonentity.mpguid) + "' where TMGuid='" + Sql_Text(myrow.liguid) + "'";
                                Data_Sqlite.iData_Update(mysql);
                            }
                        }

                    }
                    else
                    {
                        //查找状态
                        DataTable dataTable = null;
                        // mtguid is the drop target and msguid the dragged entry. The renumbering
                        // below compares row guids with both.
                        string msTguid = jsonentity.mtguid;
                        string msSguid = jsonentity.msguid;
                        // Renumbers every undeleted root entry of this TMModel, in current order.
                        // Slots are handed out so the dragged entry (msSguid) sits right next to
                        // the drop target (msTguid).
                        dataTable = Data_Sqlite.iData_Table("Select * From ATM_Catalog where  TMModel='" + Base_Code.Check_intid(jsonentity.mmode.ToString()) + "' and (TMpguid is null or TMpguid='')  and TMDelFlag<>'1'  order by TMorder Asc,TMid Asc");
                        if (dataTable.Rows.Count > 0)
                        {
                            // m_order goes up by one before each row, so the first root row gets
                            // order 2.
                            int m_order = 1;//记录位置；
                            // Every other root row gets the next counter value, so the whole root
                            // level ends up with consecutive numbers from 2 upward, apart from the
                            // slot pair at the target.
                            for (int iLoop = 0; iLoop < dataTable.Rows.Count; iLoop++)
                            {
                                m_order = m_order + 1;
                                // At the target the counter jumps by two, which leaves room for
                                // both the target and the dragged entry. Example: root rows A, T
                                // and C, dragging S. A gets 2. At T the counter goes to 3, then 5.
                                // For "top", T gets 5 and S gets 4, so S sorts before T. For
                                // "bottom", T gets 4 and S gets 5. C then gets 6.
                                if (dataTable.Rows[iLoop]["TMGuid"].ToString() == msTguid)
                                {
                                    if (jsonentity.mpoint == "top")
                                    {
                                        m_order = m_order + 2;
                                        // Target and dragged entry are updated by TMGuid, while
                                        // ordinary rows below are updated by their TMid. Both
                                        // select the same single row.
                                        Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + m_order + "' where TMGuid='" + Sql_Text(msTguid) + "'");
                                        Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + (m_order - 1) + "' where TMGuid='" + Sql_Text(msSguid) + "'");
                                    }
                                    else
                                    {
                                        m_order = m_order + 2;
                                        Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + (m_order - 1) + "' where TMGuid='" + Sql_Text(msTguid) + "'");
                                        Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + m_order + "' where TMGuid='" + Sql_Text(msSguid) + "'");
                                    }
                                }
                                else
                                {
                                    // The dragged entry has already been placed beside the target.
                                    // Renumbering it again in its old position would undo the
                                    // move.
                                    if (dataTable.Rows[iLoop]["TMGuid"].ToString() == msSguid)
                                    {
                                        continue;
                                    }

                                    // If the target is not among the selected rows, no slot pair
                                    // is made, the dragged entry keeps its old order, and the
                                    // others are renumbered from 2.
                                    Data_Sqlite.iData_Update("update ATM_Catalog set TMorder='" + m_order + "' where TMid='" + Sql_Text(dataTable.Rows[iLoop]["TMid"].ToString()) + "'");
                                }
                            }
                        }
                    }
                }
                // Append only changes the parent. TMorder is kept, so the entry takes its old
                // order value among its new siblings.
                if (jsonentity.mpoint == "append")
                {
                    // For append, mtguid becomes the new parent. The entry's children keep
                    // pointing at the entry, so the whole subtree moves with it.
                    mysql = "update ATM_Catalog set TMpguid='" + Sql_Text(jsonentity.mtguid) + "' where TMGuid='" + Sql_Text(jsonentity.msguid) + "'";
                    Data_Sqlite.iData_Update(mysql);
                }

                // Success is reported even when mpoint matched no branch or the queries changed no
                // rows.
                myRetaEntity.msg = 0;
                myRetaEntity.merror = "移动至成功";
                myRetaEntity.guid = "";
                myRetaEntity.data = "";
            }
            catch
            {

            }

            return JsonConvert.SerializeObject(myRetaEntity);
        }
        /// <summary>
        /// 操作按钮HTML返回
        /// </summary>
        /// <param name="flag">显示和隐藏状态</param>
        /// <param name="guid">目录guid</param>
        /// <returns>html</returns>
        public string Catalog_Action(string flag, string guid)
        {
            // The envelope reports 1000 if flag is null, because ToLower then throws, or if
            // reading the row fails. It reports 1 for a failed update and 0 with the redrawn node
            // on success.
            Public_Msg<TreeDoc_Entity> myRetaEntity = new Public_Msg<TreeDoc_Entity>();

            myRetaEntity.msg = 1000;
            myRetaEntity.merror = "数据异常";

            try
            {
                string mysql = "";
                // Only "hide", in any case, sets TMLock to 1. Any other flag, including an unknown
                // one, makes the entry visible.
                if (flag.ToLower() == "hide")
                {
                    mysql = "update ATM_Catalog set TMLock='1'  where  TMGuid='" + Sql_Text(guid) + "'";
                }
                else
                {
                    mysql = "update ATM_Catalog set TMLock='0'  where  TMGuid='" + Sql_Text(guid) + "'";
                }

                // The updated row is read back so the client can redraw the node with its current
                // name and state.
                if (Data_Sqlite.iData_Update(mysql))
                {
                    // The node is rebuilt from the stored row so its name, flag and model match
                    // the database after the change.
                    DataRow dtRow = Data_Sqlite.iData_Row("Select * From ATM_Catalog where  TMGuid='" + Sql_Text(guid) + "'");

                    TreeDoc_Entity myresult;
                    TreeAttr_Entity myattr = null;
                    myresult = new TreeDoc_Entity();
                    myattr = new TreeAttr_Entity();

                    myattr.bookguid = dtRow["TMBGuid"].ToString();

                    myattr.flag = Base_Code.Check_intid(dtRow["TMFlag"].ToString());
                    myattr.guid = dtRow["TMGuid"].ToString();
                    myattr.model = Convert.ToInt32(Base_Code.Check_intid(dtRow["TMModel"].ToString()));
                    myattr.modelflag = dtRow["TMModelFlag"].ToString();
                    // ptguid and hideflag are not set here, so in the returned node they keep
                    // whatever TreeAttr_Entity gives them by default.
                    myattr.modename = Base_Flag.Get_ModeName(Base_Code.Check_intid(dtRow["TMModel"].ToString()));

                    myresult.id = dtRow["TMid"].ToString();
                    myresult.text = Base_Code.OutputText(dtRow["TMname"].ToString());
                    myresult.state = "open";
                    myresult.attributes = myattr;

                    myRetaEntity.msg = 0;
                    myRetaEntity.merror = "保存成功";
                    myRetaEntity.data = myresult;
                }
                else
                {
                    myRetaEntity.msg = 1;
                    myRetaEntity.merror = "保存失败";
                }
            }
            catch
            {

            }

            return JsonConvert.SerializeObject(myRetaEntity);
        }

        /// <summary>
        /// SQL文本转义（单引号）
        /// </summary>
        /// <param name="value">文本</param>
        /// <returns>转义后文本</returns>
        private static string Sql_Text(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal. Null is
            // passed through, and string concatenation turns it into an empty literal.
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }

    }
}
