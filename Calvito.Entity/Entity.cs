/*
 * Plain data classes for tree, form and list payloads. They hold only auto-properties with no
 * logic, so strings and lists start null and ints 0 until set. TreeDoc_Entity nests through
 * children and carries a TreeAttr_Entity, and Catalog_MoveEntity carries its sibling order as a
 * list of Catalog_Move_List_Entity.
 */
using System.Collections.Generic;

namespace Calvito.Entity
{
    /// <summary>
    /// 目录树节点
    /// </summary>
    public class TreeDoc_Entity
    {
        public string id { get; set; }
        public string text { get; set; }
        public string state { get; set; }
        public string iconCls { get; set; }
        /// <summary>
        /// Null unless set, so code reading a node's attributes must handle a missing object.
        /// </summary>
        public TreeAttr_Entity attributes { get; set; }
        /// <summary>
        /// Has the same type as the parent, so a tree nests to any depth. It is null, not empty,
        /// when unset.
        /// </summary>
        public List<TreeDoc_Entity> children { get; set; }
    }

    /// <summary>
    /// 目录树节点属性
    /// </summary>
    public class TreeAttr_Entity
    {
        public string bookguid { get; set; }
        public string flag { get; set; }
        public string guid { get; set; }
        /// <summary>
        /// An int here, while Base_Flag's functions take codes as strings, so a model value must be
        /// turned into text before being passed to them.
        /// </summary>
        public int model { get; set; }
        public string modelflag { get; set; }
        public string modename { get; set; }
        public string ptguid { get; set; }
        public string hideflag { get; set; }
    }

    /// <summary>
    /// 作品目录（根条目）
    /// </summary>
    public class TreeByBook_Entity
    {
        public string guid { get; set; }
        public string tname { get; set; }
    }

    /// <summary>
    /// 排序项
    /// </summary>
    public class Sorder_Entity
    {
        public string sid { get; set; }
        public int sorder { get; set; }
    }

    /// <summary>
    /// 敏感词列表行
    /// </summary>
    public class Sensitive_Item
    {
        public string senitem { get; set; }
    }

    /// <summary>
    /// 系统设置表单
    /// </summary>
    public class System_Formdata
    {
        /// <summary>
        /// The seven int fields from synopsis to rules appear under the same names in
        /// Novel_Formdata.
        /// </summary>
        public int doc_interval { get; set; }
        public int doc_hicount { get; set; }
        public string doc_font { get; set; }
        public string doc_fontsize { get; set; }
        public int synopsis { get; set; }
        public int sharacter { get; set; }
        public int catalog { get; set; }
        public int story { get; set; }
        public int material { get; set; }
        public int ideas { get; set; }
        public int rules { get; set; }
    }

    /// <summary>
    /// 设定模板表单
    /// </summary>
    public class STemplate_Formdata
    {
        public string guid { get; set; }
        public int flag1 { get; set; }
        public int flag2 { get; set; }
        public int flag3 { get; set; }
        public int flag4 { get; set; }
        public int flag5 { get; set; }
        public int flag6 { get; set; }
    }

    /// <summary>
    /// 作品表单
    /// </summary>
    public class Novel_Formdata
    {
        public string guid { get; set; }
        public string title { get; set; }
        public string tcover { get; set; }
        public string tremark { get; set; }
        /// <summary>
        /// An int here, unlike the string flag of TreeAttr_Entity.
        /// </summary>
        public int flag { get; set; }
        public int synopsis { get; set; }
        public int sharacter { get; set; }
        public int catalog { get; set; }
        public int story { get; set; }
        public int material { get; set; }
        public int ideas { get; set; }
        public int rules { get; set; }
    }

    /// <summary>
    /// 人物表单
    /// </summary>
    public class Character_Formdata
    {
        public string cid { get; set; }
        public string bookguid { get; set; }
        public string docguid { get; set; }
        public string tname { get; set; }
        public string thonor { get; set; }
        public string tsex { get; set; }
        public string tage { get; set; }
        public string tremark { get; set; }
        public string tpic { get; set; }
        /// <summary>
        /// Each templN has a matching templN_name, six pairs in all, all strings.
        /// </summary>
        public string templ1 { get; set; }
        public string templ1_name { get; set; }
        public string templ2 { get; set; }
        public string templ2_name { get; set; }
        public string templ3 { get; set; }
        public string templ3_name { get; set; }
        public string templ4 { get; set; }
        public string templ4_name { get; set; }
        public string templ5 { get; set; }
        public string templ5_name { get; set; }
        public string templ6 { get; set; }
        public string templ6_name { get; set; }
    }

    /// <summary>
    /// 目录拖拽
    /// </summary>
    public class Catalog_MoveEntity
    {
        /// <summary>
        /// Only mmode is an int. The point and the three guids are strings whose form is not
        /// checked here.
        /// </summary>
        public string mpoint { get; set; }
        public string mpguid { get; set; }
        public string msguid { get; set; }
        public string mtguid { get; set; }
        public int mmode { get; set; }
        /// <summary>
        /// Null until set. Each entry gives one item's guid and its new integer order.
        /// </summary>
        public List<Catalog_Move_List_Entity> childlist { get; set; }
    }

    /// <summary>
    /// 目录拖拽后的同级排序
    /// </summary>
    public class Catalog_Move_List_Entity
    {
        public string liguid { get; set; }
        public int liorder { get; set; }
    }

    /// <summary>
    /// 远程素材
    /// </summary>
    public class CalviToCom_Entity
    {
        public string guid { get; set; }
        public string title { get; set; }
        /// <summary>
        /// Stored apart from content, so nothing here keeps the count in step with the text.
        /// </summary>
        public int words { get; set; }
        public string content { get; set; }
    }
}
