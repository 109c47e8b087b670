/*
 * Covers Api_Catalog, the per-column tree of volumes and entries in ATM_Catalog for columns such
 * as book, setup, sharacter and material. Entries are created with the Add helper and read back as
 * the JSON tree from Catalog_List, whose nodes carry text, children and attributes. Tree and Names
 * flatten one level into a comma list, so a whole ordering is asserted at once. The tests walk
 * naming, renaming, deletion, hiding and drag reordering, and check that unknown guids or
 * malformed JSON give a nonzero msg.
 */
using System.Linq;
using Calvito.Data;
using Calvito.Entity;
using Calvito.WTClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    [Collection("db")]
    public class CatalogTests
    {
        /// <summary>
        /// Fetches one column's tree in ascending order; thide "1" also returns entries hidden
        /// through Catalog_Action, while "0" leaves them out.
        /// </summary>
        private static JArray Tree(string book, string mode, string thide = "0")
        {
            return (JArray)Reply(new Api_Catalog().Catalog_List(book, mode, thide, "asc"))["data"];
        }

        /// <summary>
        /// Joins the text of the nodes at a single level; nested levels need their children array
        /// passed in.
        /// </summary>
        private static string Names(JArray nodes)
        {
            return string.Join(",", nodes.Select(n => (string)n["text"]));
        }

        [Fact]
        public void Catalog_ByBook_lists_the_root_entries_of_a_column()
        {
            string book = NewBook("根目录");
            Add("volume", "setup", book, "");
            Add("volume", "book", book, "");
            // Only the setup column's root comes back, though the book column got a volume too.
            JArray roots = (JArray)Reply(new Api_Catalog().Catalog_ByBook(book, "setup"))["data"];
            Assert.Equal("新增设定目录1", (string)roots.Single()["tname"]);
        }

        [Fact]
        public void Catalog_List_of_characters_starts_with_the_all_characters_root()
        {
            string book = NewBook("人物树");
            Add("volume", "sharacter", book, "");
            // The character tree opens with a fixed 所有人物 node ahead of any folder the user adds.
            Assert.Equal("所有人物,新增人物目录1", Names(Tree(book, "sharacter")));
        }

        [Fact]
        public void Catalog_Add_numbers_past_the_largest_existing_name()
        {
            string book = NewBook("编号");
            string volume = Add("volume", "book", book, "");
            string first = Add("chapter", "book", book, volume);
            // The new chapter's TMpname holds its parent volume's name.
            Assert.Equal("新增卷1", Data_Sqlite.DataRow_GetField("TMpname", "ATM_Catalog where TMGuid='" + first + "'"));
            string second = Add("chapter", "book", book, volume);
            new Api_Catalog().Catalog_Save(first, "新增章12");
            new Api_Catalog().Catalog_Save(second, "新增章3");
            // Numbering is not a sibling count: after renames to 新增章12 and 新增章3, the next chapter
            // is 新增章13, one past the largest number found in existing names.
            Add("chapter", "book", book, volume);
            Assert.Equal("新增章12,新增章3,新增章13", Names((JArray)Tree(book, "book")[0]["children"]));
        }

        [Fact]
        public void Catalog_Edit_and_Catalog_Save_rename_and_return_the_page_url()
        {
            string book = NewBook("改名");
            string volume = Add("volume", "book", book, "");
            string chapter = Add("chapter", "book", book, volume);
            Assert.Contains("value=\"新增章1\"", (string)Reply(new Api_Catalog().Catalog_Edit(chapter))["data"]);
            JObject saved = Reply(new Api_Catalog().Catalog_Save(chapter, "第一章"));
            // A book-column chapter returns its writing page URL with model=3 and a 写作： label in
            // guid; a volume returns empty data, and an unknown guid gives msg 1.
            Assert.Equal("thtml_topic.html?bookguid=" + book + "&guid=" + chapter + "&model=3", (string)saved["data"]);
            Assert.Equal("写作：第一章", (string)saved["guid"]);
            Assert.Equal("", (string)Reply(new Api_Catalog().Catalog_Save(volume, "第一卷"))["data"]);
            Assert.Equal(1, (int)Reply(new Api_Catalog().Catalog_Save("none", "x"))["msg"]);
        }

        [Fact]
        public void Catalog_Del_hides_the_entry_from_the_tree()
        {
            string book = NewBook("删目录");
            string volume = Add("volume", "book", book, "");
            // After the only volume is deleted the tree is empty; an unknown guid fails with msg
            // 1.
            Assert.Equal(0, (int)Reply(new Api_Catalog().Catalog_Del(volume))["msg"]);
            Assert.Empty(Tree(book, "book"));
            Assert.Equal(1, (int)Reply(new Api_Catalog().Catalog_Del("none"))["msg"]);
        }

        /// <summary>
        /// Sends the move as the client would: point is top, bottom or append relative to target,
        /// parent is the new parent guid (empty at root level), and children give explicit liorder
        /// values for siblings under that parent.
        /// </summary>
        private static string Drag(string point, string source, string target, string parent, params Catalog_Move_List_Entity[] children)
        {
            Catalog_MoveEntity move = new Catalog_MoveEntity { mpoint = point, msguid = source, mtguid = target, mpguid = parent, mmode = 3, childlist = children.ToList() };
            return new Api_Catalog().Catalog_DragOrder(JsonConvert.SerializeObject(move));
        }

        [Fact]
        public void Catalog_DragOrder_puts_roots_before_or_after_the_target_and_appends_under_it()
        {
            string book = NewBook("拖拽");
            string a = Add("volume", "book", book, "");
            string b = Add("volume", "book", book, "");
            string c = Add("volume", "book", book, "");
            // Trace: start 1,2,3; top of a gives 3,1,2; bottom of b gives 1,2,3; append to a makes
            // 新增卷3 a child of 新增卷1, leaving 1,2 at the root.
            Assert.Equal(0, (int)Reply(Drag("top", c, a, ""))["msg"]);
            Assert.Equal("新增卷3,新增卷1,新增卷2", Names(Tree(book, "book")));
            Drag("bottom", c, b, "");
            Assert.Equal("新增卷1,新增卷2,新增卷3", Names(Tree(book, "book")));
            Drag("append", c, a, "");
            JArray tree = Tree(book, "book");
            Assert.Equal("新增卷1,新增卷2", Names(tree));
            Assert.Equal("新增卷3", Names((JArray)tree[0]["children"]));
        }

        [Fact]
        public void Catalog_DragOrder_under_a_parent_takes_the_sent_orders()
        {
            string book = NewBook("子排序");
            string volume = Add("volume", "book", book, "");
            string one = Add("chapter", "book", book, volume);
            string two = Add("chapter", "book", book, "");
            // Chapter two starts at the root; moving it under the volume with liorder 1 for itself
            // and 2 for chapter one puts it first, so the sent orders decide the sequence.
            Drag("top", two, one, volume, new Catalog_Move_List_Entity { liguid = two, liorder = 1 }, new Catalog_Move_List_Entity { liguid = one, liorder = 2 });
            Assert.Equal("新增章2,新增章1", Names((JArray)Tree(book, "book")[0]["children"]));
            // A body that is not JSON gives msg 1000.
            Assert.Equal(1000, (int)Reply(new Api_Catalog().Catalog_DragOrder("not json"))["msg"]);
        }

        [Fact]
        public void Catalog_Action_hides_an_entry_unless_hidden_ones_are_asked_for()
        {
            string book = NewBook("隐藏");
            // Catalog_Add returns the new node with guid and bookguid in attributes; hide keeps
            // the entry but drops it from the normal tree, with hideflag "1" visible when thide is
            // "1", until show restores it.
            JObject added = Reply(new Api_Catalog().Catalog_Add("volume", "book", book, ""));
            Assert.Equal(book, (string)added["data"]["attributes"]["bookguid"]);
            string volume = (string)added["data"]["attributes"]["guid"];
            JObject hidden = Reply(new Api_Catalog().Catalog_Action("hide", volume));
            Assert.Equal(0, (int)hidden["msg"]);
            Assert.Equal(book, (string)hidden["data"]["attributes"]["bookguid"]);
            Assert.Empty(Tree(book, "book"));
            Assert.Equal("1", (string)Tree(book, "book", "1")[0]["attributes"]["hideflag"]);
            new Api_Catalog().Catalog_Action("show", volume);
            Assert.Single(Tree(book, "book"));
        }
    }
}
