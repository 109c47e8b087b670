/*
 * Covers the system API: the settings form and the user stylesheet it rewrites, sensitive-word
 * paging, edits and batch import, the screen lock, and the home-page link built from the machine
 * id. Where a reply says too little, results are read straight from ATM_Sensitive through
 * Data_Sqlite.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Calvito.Base;
using Calvito.Data;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    [Collection("db")]
    public class SystemTests
    {
        [Fact]
        public void System_Info_shows_the_settings_and_System_Save_rewrites_them_and_the_user_css()
        {
            string form = (string)Reply(new Api_System().System_Info())["data"];
            Assert.Contains(Base_Machine.CalvitoSoftKey(), form);
            string settings = Settings(interval: 45, font: "楷体", fontsize: "20px");
            Assert.Equal(0, (int)Reply(new Api_System().System_Save(settings))["msg"]);
            Assert.Contains("id=\"txt_write_space\" value=\"45\"", (string)Reply(new Api_System().System_Info())["data"]);
            // The chosen font is written into calvito_doc_user.css under template/css in the
            // startup folder.
            string css = File.ReadAllText(Path.Combine(System.Windows.Forms.Application.StartupPath, "template", "css", "calvito_doc_user.css"));
            Assert.Contains("#editor p{font-family: \"楷体\"!important;font-size: 20px!important;}", css);
            // With a font list and the default 18px size, the rule is written on the #editor
            // selector.
            new Api_System().System_Save(Settings(interval: 45, font: "\"Microsoft YaHei\",微软雅黑,宋体"));
            css = File.ReadAllText(Path.Combine(System.Windows.Forms.Application.StartupPath, "template", "css", "calvito_doc_user.css"));
            Assert.Contains("#editor{font-family: \"Microsoft YaHei\",微软雅黑,宋体!important;", css);
            // The interval 45 comes back in matta as 45 × 1000 = "45000", even for the chapter id
            // "none".
            Assert.Equal("45000", (string)Reply(new Api_Topic().Topic_Show("none", "3"))["matta"]);
            Assert.Equal(1000, (int)Reply(new Api_System().System_Save("not json"))["msg"]);
            // Restores the defaults, since the settings live in the shared database.
            new Api_System().System_Save(Settings());
        }

        /// <summary>
        /// Pulls the word from each row's thd300 cell; a null data field yields an empty array.
        /// </summary>
        private static string[] Page(int size, int skip, string search, out int count)
        {
            JObject reply = Reply(new Api_System().Sensitive_Data(size, skip, search));
            count = (int)reply["pagecount"];
            return reply["data"].Type == JTokenType.Null ? new string[0] : reply["data"].Select(i => Regex.Match((string)i["senitem"], "thd300\">([^<]*)<").Groups[1].Value).ToArray();
        }

        [Fact]
        public void Sensitive_Data_pages_newest_first_and_searches_word_and_replacement()
        {
            new Api_System().Sensitive_Save("", "页甲一", "换", "1");
            new Api_System().Sensitive_Save("", "页甲二", "换", "1");
            // This entry matches the search only through its replacement word.
            new Api_System().Sensitive_Save("", "无关", "页甲三", "1");
            int count;
            // Rows come newest first: skipping none returns the last two saved, and count 3 is the
            // total of matches, not pages.
            Assert.Equal(new[] { "无关", "页甲二" }, Page(2, 0, "页甲", out count));
            Assert.Equal(3, count);
            Assert.Equal(new[] { "页甲一" }, Page(2, 2, "页甲", out count));
            // Skipping four of three matches gives no rows and msg 1.
            Assert.Empty(Page(2, 4, "页甲", out count));
            Assert.Equal(1, (int)Reply(new Api_System().Sensitive_Data(2, 4, "页甲"))["msg"]);
        }

        [Fact]
        public void Sensitive_words_are_edited_and_deleted()
        {
            Assert.Contains("id=\"txt_senword\"  name=\"title\" lay-verify=\"title\" value=\"\"", (string)Reply(new Api_System().Sensitive_Act(""))["data"]);
            JObject saved = Reply(new Api_System().Sensitive_Save("", "编辑词", "原换", "1"));
            // Flag "1" renders a check-circle icon; flag "0" below renders an empty thd60 cell.
            Assert.Contains("fa-check-circle", (string)saved["matta"]);
            string guid = Data_Sqlite.DataRow_GetField("SVGuid", "ATM_Sensitive where SVSenWord='编辑词'");
            Assert.Contains("value=\"原换\"", (string)Reply(new Api_System().Sensitive_Act(guid))["data"]);
            Assert.Contains("<td class=\"thd60\">&nbsp;</td>", (string)Reply(new Api_System().Sensitive_Save(guid, "编辑词", "新换", "0"))["matta"]);
            Assert.Equal("新换", Data_Sqlite.DataRow_GetField("SVReplacenWord", "ATM_Sensitive where SVGuid='" + guid + "'"));
            Assert.Equal(0, (int)Reply(new Api_System().Sensitive_Del(guid))["msg"]);
            // Deleting an already deleted guid returns msg 1.
            Assert.Equal(1, (int)Reply(new Api_System().Sensitive_Del(guid))["msg"]);
            Assert.Equal(0, (int)Reply(new Api_System().Sensitive_Save("", "小'明", "别", "0"))["msg"]);
            // The apostrophe is stored HTML-encoded in both the word and its pinyin.
            Assert.Equal("xiao&#39;ming", Data_Sqlite.DataRow_GetField("SVSenPinyin", "ATM_Sensitive where SVSenWord='小&#39;明'"));
        }

        [Fact]
        public void Sensitive_Batch_Save_splits_lines_on_every_separator()
        {
            Assert.Contains("Sensitive_Batch_Save();", (string)Reply(new Api_System().Sensitive_Batch())["data"]);
            // Lines split on an ASCII or full-width colon, two spaces, an ASCII or full-width
            // comma, or 、; 批七 has no separator and is skipped, so six rows are stored.
            JObject reply = Reply(new Api_System().Sensitive_Batch_Save("批一:换一\r\n批二：换二\r\n批三  换三\r\n批四，换四\r\n批五,换五\r\n批六、换六\r\n批七"));
            Assert.Equal("成功入库[6]条数据。", (string)reply["matta"]);
            Assert.Equal("换六", Data_Sqlite.DataRow_GetField("SVReplacenWord", "ATM_Sensitive where SVSenWord='批六'"));
            Assert.Equal("0", Data_Sqlite.DataRow_OnCount("ATM_Sensitive where SVSenWord like '批七%'"));
            // An existing word gets its replacement updated instead of a second row.
            new Api_System().Sensitive_Batch_Save("批一:新一");
            Assert.Equal("新一", Data_Sqlite.DataRow_GetField("SVReplacenWord", "ATM_Sensitive where SVSenWord='批一'"));
            Assert.Equal("1", Data_Sqlite.DataRow_OnCount("ATM_Sensitive where SVSenWord='批一'"));
            // Input with no line that can be split returns msg 1.
            Assert.Equal(1, (int)Reply(new Api_System().Sensitive_Batch_Save("只有一个词"))["msg"]);
        }

        [Fact]
        public void Screen_lock_is_set_opened_and_reset()
        {
            Api_System system = new Api_System();
            // guid is "yes" while no lock password is set and "no" once one is.
            Assert.Equal("yes", (string)Reply(system.System_Locking())["guid"]);
            Assert.Equal("两组密码不一致", (string)Reply(system.System_Locking_Save("a1", "b2"))["merror"]);
            Assert.Equal(0, (int)Reply(system.System_Locking_Save("pw'1", "pw'1"))["msg"]);
            Assert.Equal("no", (string)Reply(system.System_Locking())["guid"]);
            Assert.Equal("密码不能为空", (string)Reply(system.System_Locking_Opening(""))["merror"]);
            Assert.Equal(1, (int)Reply(system.System_Locking_Opening("wrong"))["msg"]);
            Assert.Equal(0, (int)Reply(system.System_Locking_Opening("pw'1"))["msg"]);
            Assert.Equal(1, (int)Reply(system.System_Locking_Reset("wrong"))["msg"]);
            // Reset needs the current password and clears the lock.
            Assert.Equal(0, (int)Reply(system.System_Locking_Reset("pw'1"))["msg"]);
            Assert.Equal("yes", (string)Reply(system.System_Locking())["guid"]);
        }

        [Fact]
        public void GetAppUid_links_the_home_page_with_this_machines_id()
        {
            JObject reply = Reply(new Api_System().GetAppUid());
            // The link's appuid starts with the 32-character MD5 of "calvito", the MAC address and
            // "soft", followed by the reply guid.
            string uid = Base_Code.md5("calvito" + Base_Machine.Get_MAC() + "soft", 32);
            Assert.Equal(Api_Config.System_Soft_Homepage + "index.html?appuid=" + uid + (string)reply["guid"], (string)reply["data"]);
            // The guid is uppercase hex, and a second call returns the same link.
            Assert.Matches("^[0-9A-F]+$", (string)reply["guid"]);
            Assert.Equal((string)reply["data"], (string)Reply(new Api_System().GetAppUid())["data"]);
        }
    }
}
