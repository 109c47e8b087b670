/*
 * Walks the writing path on fresh books: create a book, add a volume and chapter with Add, open
 * the chapter with Topic_Show, autosave its HTML and export it to a .doc file, checking each step
 * through the reply or the file written.
 */
using System.IO;
using System.Linq;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    [Collection("db")]
    public class WritingFlowTests
    {
        [Fact]
        public void Book_Save_creates_a_book_that_Novel_List_shows()
        {
            string book = NewBook("长夜行");
            // NewBook takes the guid from a 32-hex-digit match in the reply HTML.
            Assert.Equal(32, book.Length);
            Assert.Contains("长夜行", (string)Reply(new Api_Novel().Novel_List())["data"]);
        }

        [Fact]
        public void Catalog_List_shows_the_volume_holding_its_new_chapter()
        {
            string book = NewBook("卷章");
            string volume = Add("volume", "book", book, "");
            Add("chapter", "book", book, volume);
            JArray tree = (JArray)Reply(new Api_Catalog().Catalog_List(book, "book", "0", "asc"))["data"];
            JToken node = tree.Single();
            // New entries get the default names 新增卷1 and 新增章1, and the chapter sits as the
            // volume's only child.
            Assert.Equal("新增卷1", (string)node["text"]);
            Assert.Equal("新增章1", (string)node["children"].Single()["text"]);
        }

        [Fact]
        public void Automatic_Save_stores_the_chapter_html_that_Topic_Show_returns()
        {
            string book = NewBook("存稿");
            string chapter = Add("chapter", "book", book, Add("volume", "book", book, ""));
            Assert.Equal(0, (int)Reply(new Api_Topic().Topic_Show(chapter, "3"))["msg"]);
            string html = "<p class=\"a\">他说：'走吧'</p>\n<p>第二段</p>";
            Assert.Equal(0, (int)Reply(new Api_Automatic_Save().Automatic_Save(chapter, "3", html, 9))["msg"]);
            // The stored content comes back wrapped in one more p and followed by two empty
            // paragraphs.
            Assert.Equal("<p>" + html + "</p><p><br></p><p><br></p>", (string)Reply(new Api_Topic().Topic_Show(chapter, "3"))["data"]["tccontent"]);
        }

        [Fact]
        public void GetWinFrmToWord_saves_the_chapter_text_without_tags()
        {
            string book = NewBook("导出");
            string chapter = Chapter(book);
            new Api_Automatic_Save().Automatic_Save(chapter, "3", "<p>第一段</p><p>第二段</p>", 6);
            string path = new Api_ToWord().GetWinFrmToWord("doc", chapter);
            // The file is named after the chapter's title, and its text has the tags removed and
            // each paragraph ended by CRLF.
            Assert.EndsWith("新增章1.doc", path);
            Assert.Equal("第一段\r\n第二段\r\n", File.ReadAllText(path));
        }
    }
}
