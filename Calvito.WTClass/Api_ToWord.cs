/*
 * Exports either one chapter's body or a work's outline to a .doc file in the system temp folder,
 * and returns the file's path. The flag argument picks the content. The content is then passed
 * through HtmlToText and written into a new document by a hidden Microsoft Word instance, which
 * saves the file, closes it and quits. Any exception along the way makes the method return an
 * empty string.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Calvito.Base;
using Calvito.Data;
using Microsoft.Office;
using Microsoft.Office.Interop;

namespace Calvito.WTClass
{
    /// <summary>
    /// 输出内容
    /// </summary>
    public class Api_ToWord
    {
        public Api_ToWord() { }

        /// <summary>
        /// 发布到Word文件
        /// </summary>
        /// <param name="flag">
        /// doc=发布正文
        /// gist=发布粗纲
        /// </param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public string GetWinFrmToWord(string flag, string guid)
        {
            // Callers can tell success from failure by the return value: a file path on success,
            // "" on any exception.
            try
            {
                string str = "";
                string fileName = "";
                string sqlText = "";
                switch (flag)
                {
                    case "doc":
                        // "doc": one chapter, found by joining its catalog entry to its topic row
                        // on GUID. The chapter body becomes the document text and the chapter name
                        // becomes the file name.
                        sqlText = "select AMGuid,TMname,AMContent From ATM_Catalog a JOIN ATM_Topic b On a.TMGuid=b.AMGuid where AMGuid='" + (guid ?? "").Replace("'", "''") + "'";
                        DataRow dr = Data_Sqlite.iData_Row(sqlText);
                        str = Calvito.Base.Base_Code.OutputText(dr["AMContent"].ToString());
                        fileName = Calvito.Base.Base_Code.OutputText(dr["TMname"].ToString());
                        break;
                    case "gist":
                        // "gist": the novel row is read only for its name, which is used in the
                        // file name below.
                        sqlText = "select MNGUID,MNname From ATM_Novel where MNGUID='" + (guid ?? "").Replace("'", "''") + "'";
                        dr = Data_Sqlite.iData_Row(sqlText);
                        str = "";
                        // Lists the novel's catalog entries with TMModel '3' and TMFlag 2, not
                        // deleted, ordered by TMorder and then TMid.
                        sqlText = "select TMname,TMGuid From ATM_Catalog  where TMDelFlag='0' and TMBGuid='" + (guid ?? "").Replace("'", "''") + "' and TMModel='3' and (TMFlag=2) order by TMorder asc,TMid Asc";
                        DataTable dt = Data_Sqlite.iData_Table(sqlText);
                        foreach (DataRow dr1 in dt.Rows)
                        {
                            // For each entry, fetches the OIContent of its outline row with OIFlag
                            // '1'. The entry name is written in bold, followed by that content,
                            // and each block ends with a line break.
                            String content = Data_Sqlite.DataRow_GetField("OIContent", "ATM_Book_Outline where OIPGuid='" + dr1["TMGuid"].ToString().Replace("'", "''") + "' and OIFlag='1' ");
                            str += "<strong>" + Base_Code.OutputText(dr1["TMname"].ToString()) + "</strong><br>" + Base_Code.OutputText(content) + "<br>";
                        }
                        // The outline file is named after the work with "细纲" appended, for example
                        // a work named A gives the file A细纲.doc.
                        fileName = Calvito.Base.Base_Code.OutputText(dr["MNname"].ToString()) + "细纲";
                        break;
                    // Any other flag leaves both the text and the file name empty. Processing
                    // still goes on and produces an empty file named ".doc" in the temp folder.
                    default:
                        break;
                }

                // Html文档转为HtmL纯文本
                HtmlToText HtmlToText = new HtmlToText();
                // The collected markup is passed through HtmlToText.Convert before it is written
                // into the Word document.
                str = HtmlToText.Convert(str);

                string fpath = System.IO.Path.GetTempPath();
                string path = fpath + fileName + ".doc";
                // Starts a separate Word process with no visible window.
                Microsoft.Office.Interop.Word.Application a_word = new Microsoft.Office.Interop.Word.Application();
                //实例化Microsoft.Office.Interop.Word.Application类 
                a_word.Visible = false;
                //在后台运行，不显示Word窗口 
                object nothing = System.Reflection.Missing.Value;
                //定义word.new_doc对象,用于新打开的文本 
                Microsoft.Office.Interop.Word.Document new_doc = a_word.Documents.Add(ref nothing, ref nothing, ref nothing, ref nothing);
                // Word measures page margins in points, so each side gets 80 points.
                new_doc.PageSetup.LeftMargin = 80.0f;
                new_doc.PageSetup.RightMargin = 80.0f;
                new_doc.PageSetup.TopMargin = 80.0f;
                new_doc.PageSetup.BottomMargin = 80.0f;

                //行间距
                new_doc.ActiveWindow.ActivePane.Selection.ParagraphFormat.LineSpacingRule = Microsoft.Office.Interop.Word.WdLineSpacing.wdLineSpaceAtLeast;

                //段落后的间距
                new_doc.ActiveWindow.ActivePane.Selection.ParagraphFormat.LineUnitAfter = 0.5f;

                //正文
                new_doc.ActiveWindow.ActivePane.Selection.Font.Name = "宋体";

                //定位保存范围
                new_doc.Content.SetRange(0, 0);
                // Setting Content.Text replaces the whole body of the new document with the
                // converted text in one assignment.
                new_doc.Content.Text = str;

                // SaveAs takes its arguments by reference as objects, so the path is boxed here.
                // The remaining optional arguments are passed as Missing.Value.
                object savePath = path;
                ((Microsoft.Office.Interop.Word._Document)new_doc).SaveAs(ref savePath, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing, ref nothing);
                ((Microsoft.Office.Interop.Word._Document)new_doc).Close(ref nothing, ref nothing, ref nothing);
                new_doc = null;

                ((Microsoft.Office.Interop.Word._Application)a_word).Quit(ref nothing, ref nothing, ref nothing);
                a_word = null;
                return path;
            }
            catch
            {
                return "";
            }
        }

    }
}
