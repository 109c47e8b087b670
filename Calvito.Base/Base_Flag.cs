/*
 * Translates section codes between their string forms: section name to numeric code, numeric code
 * to display label, and rule-template code to group name. Matching is exact and case-sensitive,
 * and each function has a fallback for unknown input, including null.
 */
namespace Calvito.Base
{
    /// <summary>
    /// 栏目代码与名称
    /// </summary>
    public static class Base_Flag
    {
        /// <summary>
        /// 栏目代码的显示名
        /// </summary>
        public static string Get_ModeName(string model)
        {
            switch (model)
            {
                case "1": return "事件轴：";
                case "2": return "人物：";
                case "3": return "写作：";
                case "4": return "故事：";
                case "5": return "设定：";
                case "6": return "素材：";
                // Any other code, including the "100" that Get_ModeFlag gives for unknown names
                // and null, gets the plain (普通) label.
                default: return "普通：";
            }
        }

        /// <summary>
        /// 栏目名的代码（同Catalog_Add）
        /// </summary>
        public static string Get_ModeFlag(string mode)
        {
            switch (mode)
            {
                case "synopsis": return "1";
                case "sharacter": return "2";
                // Both "afflatus" and "book" map to "3". All names here are matched exactly as
                // written, so any other form, such as "story", gives "100".
                case "afflatus":
                case "book": return "3";
                case "stroy": return "4";
                case "setup": return "5";
                case "material": return "6";
                default: return "100";
            }
        }

        /// <summary>
        /// 设定模板组名
        /// </summary>
        public static string Get_RuleTname(string flag)
        {
            switch (flag)
            {
                case "1": return "武技";
                case "2": return "装备";
                case "3": return "派系";
                case "4": return "种族";
                case "5": return "国度";
                case "6": return "职业";
                // Codes outside "1" to "6" give an empty name rather than a placeholder.
                default: return "";
            }
        }
    }
}
