using System;
using System.IO;
using System.Text.RegularExpressions;
using Calvito.Data;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Calvito.Tests
{
    /// <summary>
    /// Every test shares one SQLite file, so all of them run in this one collection, on a database made fresh for the run.
    /// </summary>
    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<DbFixture> { }

    public class DbFixture
    {
        public DbFixture()
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "calvito.db"));
        }
    }

    public static class TestDb
    {
        public static JObject Reply(string json)
        {
            return JObject.Parse(json);
        }

        /// <summary>
        /// The settings form (System_Formdata JSON): every column switch on unless story is 0.
        /// </summary>
        public static string Settings(int story = 1, int hicount = 20, int interval = 30, string font = "宋体", string fontsize = "18px")
        {
            return new JObject { ["doc_interval"] = interval, ["doc_hicount"] = hicount, ["doc_font"] = font, ["doc_fontsize"] = fontsize,
                ["synopsis"] = 1, ["sharacter"] = 1, ["catalog"] = 1, ["story"] = story, ["material"] = 1, ["ideas"] = 1, ["rules"] = 1 }.ToString();
        }

        /// <summary>
        /// Creates a book through Book_Save with every column on and returns its guid.
        /// </summary>
        public static string NewBook(string title)
        {
            string form = new JObject { ["guid"] = "", ["title"] = title, ["tcover"] = "", ["tremark"] = "", ["flag"] = 1,
                ["synopsis"] = 1, ["sharacter"] = 1, ["catalog"] = 1, ["story"] = 1, ["material"] = 1, ["ideas"] = 1, ["rules"] = 1 }.ToString();
            JObject reply = Reply(new Api_Novel().Book_Save(form));
            Assert.Equal(0, (int)reply["msg"]);
            return Regex.Match((string)reply["data"], "class=\"ib-name\" id=\"([0-9a-f]{32})\"").Groups[1].Value;
        }

        /// <summary>
        /// Adds a catalog entry through Catalog_Add and returns its guid.
        /// </summary>
        public static string Add(string flag, string mode, string book, string parent)
        {
            JObject reply = Reply(new Api_Catalog().Catalog_Add(flag, mode, book, parent));
            Assert.Equal(0, (int)reply["msg"]);
            return (string)reply["data"]["attributes"]["guid"];
        }

        /// <summary>
        /// Adds a volume with one chapter and opens the chapter once, which creates its topic row.
        /// </summary>
        public static string Chapter(string book)
        {
            string chapter = Add("chapter", "book", book, Add("volume", "book", book, ""));
            new Api_Topic().Topic_Show(chapter, "3");
            return chapter;
        }

        /// <summary>
        /// Saves the settings template form with one group flag ("flag1".."flag6") switched on.
        /// </summary>
        public static string Template(string book, string flag)
        {
            return new Api_Setup().Setup_Template_Save(new JObject { ["guid"] = book, [flag] = 1 }.ToString());
        }

        /// <summary>
        /// The guid of the book's template group with that TMPubFlag.
        /// </summary>
        public static string Group(string book, string pubflag)
        {
            return Data_Sqlite.DataRow_GetField("TMGuid", "ATM_Catalog where TMBGuid='" + book + "' and TMPubFlag='" + pubflag + "'");
        }
    }
}
