/*
 * Exercises the Api_Novel book endpoints on the shared test database: edit form and save, the book
 * list, deletion, reordering, the preview summary and cover upload. Each test makes its own books
 * through the TestDb helpers. It checks either the parsed JSON reply, where msg is 0 on the
 * success paths here, or the SQLite tables directly through Data_Sqlite. Settings and book order
 * are shared by every test, so the class sits in the db collection, which xUnit runs one class at
 * a time.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Calvito.Data;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    [Collection("db")]
    public class BookTests
    {
        /// <summary>
        /// Encodes a 4x3 bitmap as PNG and wraps it as a data URL, giving the cover and character
        /// upload tests a small valid image.
        /// </summary>
        public static string PngDataUrl()
        {
            using (Bitmap bmp = new Bitmap(4, 3))
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                return "data:image/png;base64," + Convert.ToBase64String(ms.ToArray());
            }
        }

        [Fact]
        public void Book_Edit_new_form_takes_defaults_from_settings_and_Book_Save_updates()
        {
            // With story 0 a blank form leaves book_story unchecked while book_catalog is checked;
            // Settings(1) below then makes the next blank form check book_story.
            new Api_System().System_Save(Settings(story: 0));
            string form = (string)Reply(new Api_Novel().Book_Edit(""))["data"];
            Assert.Contains("<input type=\"checkbox\" id=\"book_story\"", form);
            Assert.Contains("<input type=\"checkbox\" checked=\"checked\" id=\"book_catalog\"", form);
            new Api_System().System_Save(Settings(1));
            Assert.Contains("checked=\"checked\" id=\"book_story\"", (string)Reply(new Api_Novel().Book_Edit(""))["data"]);

            // An existing book shows its own flags, not the defaults: it is saved with catalog 1
            // and no story key, so book_story stays unchecked although settings now switch it on.
            string book = NewBook("旧名");
            string update = new JObject { ["guid"] = book, ["title"] = "新名", ["tcover"] = "", ["tremark"] = "概述'一", ["catalog"] = 1 }.ToString();
            Assert.Equal(0, (int)Reply(new Api_Novel().Book_Save(update))["msg"]);
            string edit = (string)Reply(new Api_Novel().Book_Edit(book))["data"];
            Assert.Contains("value=\"新名\"", edit);
            Assert.Contains(">概述'一</textarea>", edit);
            Assert.Contains("id=\"book_story\" name=\"story\"", edit);
            Assert.DoesNotContain("checked=\"checked\" id=\"book_story\"", edit);
        }

        [Fact]
        public void Novel_List_shows_only_the_columns_switched_on()
        {
            // An empty guid makes Book_Save create a book; with only catalog set, its list entry
            // should link to 写作 and not to 故事.
            string form = new JObject { ["guid"] = "", ["title"] = "只写作", ["catalog"] = 1 }.ToString();
            new Api_Novel().Book_Save(form);
            string list = (string)Reply(new Api_Novel().Novel_List())["data"];
            // Cuts the list down to the span from this book's title to its closing </ul>, so links
            // of other books cannot satisfy the asserts.
            string own = list.Substring(list.IndexOf("只写作"));
            own = own.Substring(0, own.IndexOf("</ul>"));
            Assert.Contains(">写作</a>", own);
            Assert.DoesNotContain(">故事</a>", own);
        }

        [Fact]
        public void Book_Del_flags_the_book_its_catalog_and_topics()
        {
            string book = NewBook("将删");
            string chapter = Chapter(book);
            // Deletion sets flags rather than removing rows: the book leaves the list and its tree
            // is empty, while the chapter's ATM_Topic row remains with AMDelFlag "1".
            Assert.Equal(0, (int)Reply(new Api_Novel().Book_Del(book))["msg"]);
            Assert.DoesNotContain(book, (string)Reply(new Api_Novel().Novel_List())["data"]);
            Assert.Empty((JArray)Reply(new Api_Catalog().Catalog_List(book, "book", "1", "asc"))["data"]);
            Assert.Equal("1", Data_Sqlite.DataRow_GetField("AMDelFlag", "ATM_Topic where AMGuid='" + chapter + "'"));
        }

        private static int Position(string book)
        {
            return ((string)Reply(new Api_Novel().Novel_List())["data"]).IndexOf(book);
        }

        /// <summary>
        /// Reads the order straight from ATM_Novel, by MNorder and then newest id first, as one
        /// comma-joined string so whole orderings compare at once.
        /// </summary>
        private static string Order()
        {
            System.Collections.Generic.List<string> books = new System.Collections.Generic.List<string>();
            foreach (System.Data.DataRow dr in Data_Sqlite.iData_Table("select MNGUID From ATM_Novel where MNDelFlag='0' order by MNorder asc,MNid desc").Rows)
                books.Add(dr[0].ToString());
            return string.Join(",", books);
        }

        [Fact]
        public void Book_Order_moves_a_book_and_stays_at_the_ends()
        {
            string older = NewBook("排序一");
            string newer = NewBook("排序二");
            // A new book is listed ahead of the one made just before it; one up moves older ahead,
            // and one down puts it back.
            Assert.True(Position(newer) < Position(older));
            new Api_Novel().Book_Order(older, "up");
            Assert.True(Position(older) < Position(newer));
            new Api_Novel().Book_Order(older, "down");
            Assert.True(Position(newer) < Position(older));

            // Moving the first book up and the last one down must leave every position unchanged:
            // the ends do not wrap around.
            string before = Order();
            string[] books = before.Split(',');
            new Api_Novel().Book_Order(books[0], "up");
            new Api_Novel().Book_Order(books[books.Length - 1], "down");
            Assert.Equal(before, Order());
        }

        [Fact]
        public void Book_Preview_lists_each_volume_with_its_chapters_and_words()
        {
            string book = NewBook("预览书");
            string volume = Add("volume", "book", book, "");
            string one = Add("chapter", "book", book, volume);
            string two = Add("chapter", "book", book, volume);
            new Api_Topic().Topic_Show(one, "3");
            new Api_Topic().Topic_Show(two, "3");
            // Each save passes the chapter's word count, so 1200 + 800 gives the 2000 shown for
            // the book and for its only volume, 新增卷1 with 2 chapters.
            new Api_Automatic_Save().Automatic_Save(one, "3", "<p>一</p>", 1200);
            new Api_Automatic_Save().Automatic_Save(two, "3", "<p>二</p>", 800);
            string html = (string)Reply(new Api_Novel().Book_Preview(book))["data"];
            Assert.Contains("预览书", html);
            Assert.Contains("字数：2000字", html);
            Assert.Contains("新增卷1·共2章<span>本卷共2000字</span>", html);
        }

        [Fact]
        public void CoverLoadPic_saves_a_jpeg_under_pics_cover()
        {
            // The path is relative, so the file is found under the app base directory by name;
            // 0xFF 0xD8 is the JPEG start marker, showing the PNG was re-encoded.
            string path = new Api_Novel().CoverLoadPic(PngDataUrl());
            Assert.StartsWith("../pics/cover/", path);
            byte[] saved = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pics", "cover", Path.GetFileName(path)));
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { saved[0], saved[1] });
            Assert.Equal("", new Api_Novel().CoverLoadPic("data:image/png;base64,bm90IGFuIGltYWdl"));
        }
    }
}
