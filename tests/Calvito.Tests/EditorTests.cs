/*
 * Drives the writing editor's endpoints: opening topics and materials, auto-save with word counts
 * and history, side panels listing characters, setups, synopsis events and outline items,
 * sensitive-word replacement, paste clean-up and Word export. Automatic_Save is the hub. It writes
 * a topic's text in a given mode, recounts the book totals in ATM_Novel and appends a history row
 * whose copy is kept as a file on disk. The history endpoints then list, preview, restore and
 * delete those copies. Mode 3 is used for book chapters and mode 6 for material notes; mode 9 is
 * rejected.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Calvito.Data;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    [Collection("db")]
    public class EditorTests
    {
        [Fact]
        public void Materials_Show_and_Topic_Show_mode_6_open_a_material_note()
        {
            string book = NewBook("素材笔记");
            string note = Add("chapter", "material", book, Add("volume", "material", book, ""));
            JObject shown = Reply(new Api_Materials().Materials_Show(note));
            Assert.Equal("新增素材1", (string)shown["data"]["tcname"]);
            Assert.Equal(0, (int)Reply(new Api_Automatic_Save().Automatic_Save(note, "6", "笔记'内容", 4))["msg"]);
            // Saved content comes back wrapped in <p> with two trailing <p><br></p> paragraphs,
            // the apostrophe kept as typed.
            Assert.Equal("<p>笔记'内容</p><p><br></p><p><br></p>", (string)Reply(new Api_Topic().Topic_Show(note, "6"))["data"]["tccontent"]);
            // An unknown guid gives msg 1000 from both Topic_Show and Materials_Show.
            Assert.Equal(1000, (int)Reply(new Api_Topic().Topic_Show("none", "3"))["msg"]);
            Assert.Equal(1000, (int)Reply(new Api_Materials().Materials_Show("none"))["msg"]);
        }

        [Fact]
        public void Automatic_Save_recounts_the_book_and_keeps_a_history_copy()
        {
            string book = NewBook("计数");
            string chapter = Chapter(book);
            Chapter(book);
            new Api_Automatic_Save().Automatic_Save(chapter, "3", "<p>十个字</p>", 10);
            // One 10-word save sets MNWords to 10, the two Chapter calls give 2 volumes and 2
            // chapters, and one history row is written.
            AssertBookCounts(book, "10", "2", "2");
            Assert.Equal("1", Data_Sqlite.DataRow_OnCount("ATM_Topic_History where THTopicGuid='" + chapter + "'"));
            // An unknown topic or the unsupported mode 9 returns msg 1.
            Assert.Equal(1, (int)Reply(new Api_Automatic_Save().Automatic_Save("none", "3", "x", 1))["msg"]);
            Assert.Equal(1, (int)Reply(new Api_Automatic_Save().Automatic_Save(chapter, "9", "x", 1))["msg"]);
        }

        /// <summary>
        /// Reads the three counters from one row and compares them as a single comma string.
        /// </summary>
        private static void AssertBookCounts(string book, string words, string volumes, string chapters)
        {
            System.Data.DataRow dr = Data_Sqlite.iData_Row("select MNWords,MNVolumes,MNChapters From ATM_Novel where MNGUID='" + book + "'");
            Assert.Equal(words + "," + volumes + "," + chapters, dr[0] + "," + dr[1] + "," + dr[2]);
        }

        [Fact]
        public void Automatic_Save_prunes_history_past_the_kept_count_of_at_least_ten()
        {
            // Only 3 copies are asked for, but the kept count has a floor of ten: after 12 saves
            // the 10 newest remain, the oldest with THWords 3 since saves 1 and 2 were pruned, and
            // the history folder holds 10 files, so pruning removes files as well as rows.
            new Api_System().System_Save(Settings(hicount: 3));
            string chapter = Chapter(NewBook("历史"));
            for (int i = 1; i <= 12; i++)
                new Api_Automatic_Save().Automatic_Save(chapter, "3", "第" + i + "稿", i);
            System.Data.DataTable rows = Data_Sqlite.iData_Table("select THFilePath,THWords From ATM_Topic_History where THTopicGuid='" + chapter + "' order by THid");
            Assert.Equal(10, rows.Rows.Count);
            Assert.Equal("3", rows.Rows[0]["THWords"].ToString());
            Assert.True(File.Exists(rows.Rows[0]["THFilePath"].ToString()));
            Assert.Equal(10, Directory.GetFiles(Path.GetDirectoryName(rows.Rows[0]["THFilePath"].ToString())).Length);
            // Restores default settings so the lowered history count does not reach later tests.
            new Api_System().System_Save(Settings());
        }

        [Fact]
        public void History_list_preview_restore_and_delete()
        {
            string chapter = Chapter(NewBook("版本"));
            new Api_Automatic_Save().Automatic_Save(chapter, "3", "<b>旧稿</b>", 2);
            new Api_Automatic_Save().Automatic_Save(chapter, "3", "新稿", 2);
            string oldest = Data_Sqlite.DataRow_GetField("THGuid", "ATM_Topic_History where THTopicGuid='" + chapter + "' order by THid");
            string list = (string)Reply(new Api_Topic().Doc_HistoryList(chapter))["data"];
            // History is listed newest first, each entry showing 字数(n).
            Assert.True(list.IndexOf("新稿") < list.IndexOf("旧稿"));
            Assert.Contains("字数(2)", list);
            // A history preview returns the stored file text plus a trailing newline, while the
            // topic preview returns the current content.
            Assert.Equal("<b>旧稿</b>" + Environment.NewLine, (string)Reply(new Api_Topic().Perview_Topic(chapter, oldest, "history"))["data"]);
            Assert.Equal("<p>新稿</p>", (string)Reply(new Api_Topic().Perview_Topic(chapter, oldest, "topic"))["data"]);
            Assert.Equal("<b>旧稿</b>" + Environment.NewLine, (string)Reply(new Api_Topic().Topic_Restore(chapter, oldest))["data"]);
            Assert.Equal(0, (int)Reply(new Api_Topic().Topic_History_Del(oldest))["msg"]);
            Assert.DoesNotContain("旧稿", (string)Reply(new Api_Topic().Doc_HistoryList(chapter))["data"]);
            // Once a history copy is deleted, restoring, previewing or deleting it again gives msg
            // 1.
            Assert.Equal(1, (int)Reply(new Api_Topic().Topic_Restore(chapter, oldest))["msg"]);
            Assert.Equal(1, (int)Reply(new Api_Topic().Perview_Topic(chapter, oldest, "history"))["msg"]);
            Assert.Equal(1, (int)Reply(new Api_Topic().Topic_History_Del(oldest))["msg"]);
        }

        [Fact]
        public void Side_panels_list_what_can_be_inserted_into_the_text()
        {
            string book = NewBook("侧栏");
            Template(book, "flag1");
            string group = Group(book, "1");
            new Api_Setup().Setup_Act_Save(book, group, "", "太极拳", "以柔克刚");
            string skill = Data_Sqlite.DataRow_GetField("TMid", "ATM_Catalog where TMpguid='" + group + "'");
            // 张三 gets the skill through templ1 and a job name through templ6_name, which the panel
            // shows as a <p> line; 李四 has neither.
            new Api_Character().Characters_Save(new JObject { ["cid"] = "0", ["bookguid"] = book, ["docguid"] = "", ["tname"] = "张三", ["templ1"] = skill, ["templ6_name"] = "道士" }.ToString());
            new Api_Character().Characters_Save(new JObject { ["cid"] = "0", ["bookguid"] = book, ["docguid"] = "", ["tname"] = "李四" }.ToString());

            // Category 1 with the skill id keeps only 张三; id "0" with search text matches by name,
            // here 李.
            string people = new Api_Topic().Doc_CharacterList(book, "1", skill, "");
            Assert.Contains(WebUtility.HtmlEncode("张三"), people);
            Assert.Contains("<p>" + WebUtility.HtmlEncode("道士") + "</p>", people);
            Assert.DoesNotContain(WebUtility.HtmlEncode("李四"), people);
            Assert.Contains(WebUtility.HtmlEncode("李四"), new Api_Topic().Doc_CharacterList(book, "1", "0", "李"));
            string groups = (string)Reply(new Api_Topic().Doc_CharacterGroup(book, ""))["data"];
            Assert.Contains("class=\"lim-li1\">" + WebUtility.HtmlEncode("武技") + "</li>", groups);
            Assert.Contains("class=\"lim-li2\">" + WebUtility.HtmlEncode("太极拳") + "</li>", groups);
            string setups = (string)Reply(new Api_Topic().Doc_SetupList(book))["data"];
            // A group name is listed before its items.
            Assert.True(setups.IndexOf("武技") < setups.IndexOf("太极拳"));

            string axis = Add("chapter", "synopsis", book, "");
            new Api_Synopsis().Synopsis_Save(book, axis, "", "清晨", "出发", "离开村庄");
            // Empty parts of an event are dropped when the panel joins time, title and text with
            // commas.
            new Api_Synopsis().Synopsis_Save(book, axis, "", "", "赶路", "翻山");
            string events = (string)Reply(new Api_Topic().Doc_SynopsisList(book))["data"];
            Assert.Contains(">清晨,出发,离开村庄</a>", events);
            Assert.Contains(">赶路,翻山</a>", events);

            string chapter = Chapter(book);
            new Api_Afflatus().Afflatus_Save(chapter, "", "1", "开篇梗概");
            new Api_Afflatus().Afflatus_Save(chapter, "", "7", "埋下伏笔");
            // Type 7 items are labelled 伏笔 and filter 7 lists only that type; 100 brings in other
            // types, and search text matches content even outside the type filter.
            string outline = (string)Reply(new Api_Topic().Doc_AfflatusList(chapter, "7", ""))["data"];
            Assert.Contains("伏笔</label>", outline);
            Assert.DoesNotContain("开篇梗概", outline);
            Assert.Contains("开篇梗概", (string)Reply(new Api_Topic().Doc_AfflatusList(chapter, "100", ""))["data"]);
            Assert.Contains("开篇梗概", (string)Reply(new Api_Topic().Doc_AfflatusList(chapter, "7", "梗概"))["data"]);
        }

        [Fact]
        public void Exchange_Box_counts_enabled_words_and_Exchange_Word_puts_the_replacement()
        {
            string before = Data_Sqlite.DataRow_OnCount("ATM_Sensitive where SVFlag='1'");
            new Api_System().Sensitive_Save("", "坏蛋", "好人", "1");
            new Api_System().Sensitive_Save("", "停用词", "不换", "0");
            Assert.Contains((int.Parse(before) + 1) + "条", (string)Reply(new Api_Topic().Exchange_Box())["data"]);
            // Only enabled words (SVFlag '1') count toward the total and get replaced; mode 1
            // wraps the replacement in the docheigh ins tag, and the disabled word stays as
            // written.
            Assert.Equal("他是<ins class=\"docheigh\">好人</ins>，停用词", (string)Reply(new Api_Topic().Exchange_Word("1", "他是坏蛋，停用词"))["data"]);
        }

        [Fact]
        public void Doc_Format_Api_turns_pasted_html_into_plain_paragraphs()
        {
            string pasted = "<div style=\"color:red\">第一段</div><script>alert(1)</script><p class=\"x\">第二&nbsp;段</p><span>三</span><br/>四\r\n\r\n五";
            // Styles, classes and the script with its text are dropped, &nbsp; is removed, span
            // and br split paragraphs, the blank line before 五 adds no empty paragraph, and two
            // <p><br></p> are appended.
            Assert.Equal("<p>第一段</p><p>第二段</p><p>三</p><p>四</p><p>五</p><p><br></p><p><br></p>", new Api_Topic().Doc_Format_Api(pasted));
        }

        [Fact]
        public void GetWinFrmToWord_gist_exports_each_chapter_with_its_synopsis()
        {
            string book = NewBook("细纲书");
            string chapter = Chapter(book);
            new Api_Catalog().Catalog_Save(chapter, "第一章");
            new Api_Afflatus().Afflatus_Save(chapter, "", "1", "主角登场");
            new Api_Afflatus().Afflatus_Save(chapter, "", "2", "不导出");
            string path = new Api_ToWord().GetWinFrmToWord("gist", book);
            Assert.EndsWith("细纲书细纲.doc", path);
            // The gist export is named from the book title plus 细纲 and holds each chapter title
            // followed by its type-1 outline items only, one per CRLF line; an unknown book gives
            // an empty path.
            Assert.Equal("第一章\r\n主角登场\r\n", File.ReadAllText(path));
            Assert.Equal("", new Api_ToWord().GetWinFrmToWord("doc", "none"));
        }
    }
}
