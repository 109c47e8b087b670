/*
 * Drives the settings-group API against the shared database: each test makes a fresh book with
 * NewBook, switches on template groups with Template, finds a group's guid with Group, then calls
 * Api_Setup and checks both the stored effect and the HTML fragments in the parsed replies.
 */
using System.Linq;
using Calvito.Data;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    [Collection("db")]
    public class SetupTests
    {
        [Fact]
        public void SetupGroup_Edit_and_Setup_Save_rename_a_group()
        {
            string book = NewBook("设定组");
            Template(book, "flag2");
            string group = Group(book, "2");
            Assert.Contains("value=\"装备\"", (string)Reply(new Api_Setup().SetupGroup_Edit(group))["data"]);
            // Before any save the char_link box is checked; the "0" passed to Setup_Save turns it
            // off, so the form fetched afterwards shows it unchecked.
            Assert.Contains("id=\"char_link\" checked=\"checked\"", (string)Reply(new Api_Setup().SetupGroup_Edit(group))["data"]);
            JObject saved = Reply(new Api_Setup().Setup_Save(group, "神兵", "0"));
            Assert.Equal("神兵", (string)saved["data"]["text"]);
            Assert.Equal(book, (string)saved["data"]["attributes"]["bookguid"]);
            // matta holds the page address built from the book guid, the group guid and model=5.
            Assert.Equal("thtml_setup.html?bookguid=" + book + "&guid=" + group + "&model=5", (string)saved["matta"]);
            Assert.Contains("id=\"char_link\" type=\"checkbox\"", (string)Reply(new Api_Setup().SetupGroup_Edit(group))["data"]);
        }

        [Fact]
        public void Setup_Template_Save_creates_each_chosen_group_once()
        {
            string book = NewBook("模板");
            // A new book's template form has pflag_1 unchecked: lay-skin follows the id with no
            // checked attribute between them.
            Assert.Contains("id=\"pflag_1\" lay-skin", (string)Reply(new Api_Setup().Setup_Template(book))["data"]);
            JObject first = Reply(new Api_Setup().Setup_Template_Save(new JObject { ["guid"] = book, ["flag1"] = 1, ["flag4"] = 1 }.ToString()));
            Assert.Equal(0, (int)first["msg"]);
            // Saving flag1 again adds no second group, so exactly two roots remain.
            Template(book, "flag1");
            JArray roots = (JArray)Reply(new Api_Catalog().Catalog_ByBook(book, "setup"))["data"];
            Assert.Equal("武技,种族", string.Join(",", roots.Select(r => (string)r["tname"])));
            Assert.Contains("checked=\"checked\" id=\"pflag_4\"", (string)Reply(new Api_Setup().Setup_Template(book))["data"]);
            Assert.Contains("checked=\"checked\" id=\"pflag_1\"", (string)Reply(new Api_Setup().Help_Intro_Json(book))["data"]);
            // A form with no flag switched on is refused with msg 1.
            Assert.Equal(1, (int)Reply(new Api_Setup().Setup_Template_Save(new JObject { ["guid"] = book }.ToString()))["msg"]);
        }

        [Fact]
        public void Setting_items_are_added_edited_reordered_shown_and_deleted()
        {
            string book = NewBook("设定项");
            Template(book, "flag3");
            string group = Group(book, "3");
            // With an empty item guid the form saves a new item under the group.
            Assert.Contains("setup_Act_Save('" + group + "','')", (string)Reply(new Api_Setup().Setup_Act("", group, book))["data"]);
            string a = (string)Reply(new Api_Setup().Setup_Act_Save(book, group, "", "少林", "禅宗"))["guid"];
            string b = (string)Reply(new Api_Setup().Setup_Act_Save(book, group, "", "武当", "道家\n内功"))["guid"];
            Assert.Contains("value=\"少林\"", (string)Reply(new Api_Setup().Setup_Act(a, group, book))["data"]);
            // Passing a's guid edits that item in place, renaming 少林 to 峨眉.
            new Api_Setup().Setup_Act_Save(book, group, a, "峨眉", "剑法");

            string shown = new Api_Setup().Show_Rules(group);
            Assert.True(shown.IndexOf("武当") < shown.IndexOf("峨眉"));
            Assert.Contains("道家\n内功", shown);
            new Api_Setup().Rules_Order(group, a, "up");
            shown = new Api_Setup().Show_Rules(group);
            Assert.True(shown.IndexOf("峨眉") < shown.IndexOf("武当"));
            new Api_Setup().Rules_Order(group, a, "down");
            // The parent here is item a rather than the group, so c becomes a child of a.
            string c = (string)Reply(new Api_Setup().Setup_Act_Save(book, a, "", "剑阵", "七人"))["guid"];
            shown = new Api_Setup().Show_Rules(group);
            Assert.True(shown.IndexOf("武当") < shown.IndexOf("峨眉"));
            // Each move-down button names the parent and then the item.
            Assert.Contains("rules_order('down','" + group + "','" + a + "')\" title=\"向下排序\"", shown);
            Assert.Contains("rules_order('down','" + a + "','" + c + "')\" title=\"向下排序\"", shown);

            Assert.Equal(0, (int)Reply(new Api_Setup().Rules_Del(a))["msg"]);
            Assert.DoesNotContain("峨眉", new Api_Setup().Show_Rules(group));
            // An unknown guid returns msg 1000, against 0 for a real delete.
            Assert.Equal(1000, (int)Reply(new Api_Setup().Rules_Del("none"))["msg"]);
        }
    }
}
