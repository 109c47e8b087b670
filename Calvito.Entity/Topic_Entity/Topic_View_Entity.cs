/*
 * Holds one opened text as flat properties: all strings except the int word count tcwords. The add
 * date is kept as text, so no parsing or validation happens here.
 */
namespace Calvito.Entity.Topic_Entity
{
    /// <summary>
    /// 编辑器打开的文章或素材
    /// </summary>
    public class Topic_View_Entity
    {
        public string tcid { get; set; }
        public string tcguid { get; set; }
        public string tcname { get; set; }
        public string tcbookguid { get; set; }
        public int tcwords { get; set; }
        public string tcremark { get; set; }
        public string tccontent { get; set; }
        public string tcadddate { get; set; }
    }
}
