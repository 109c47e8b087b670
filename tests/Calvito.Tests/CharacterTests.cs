/*
 * Tests Api_Character: saving characters into sharacter folders, filtering by folder or category,
 * the category panel, the edit form, deletion and portrait upload. A category is a setup group
 * made under a template flag (flag6 here, shown as 职业). A character is tied to one of its items by
 * storing the item's TMid in the matching templN field.
 */
using System.Data;
using System.Net;
using Calvito.Data;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    [Collection("db")]
    public class CharacterTests
    {
        /// <summary>
        /// Posts one character as JSON: cid "0" creates a record, an existing MCid updates it, and
        /// job is stored in templ6, the field for category 6.
        /// </summary>
        private static string Save(string cid, string book, string folder, string name, string job = "")
        {
            return new Api_Character().Characters_Save(new JObject { ["cid"] = cid, ["bookguid"] = book, ["docguid"] = folder, ["tname"] = name,
                ["tsex"] = "男", ["tage"] = "18", ["tremark"] = "简介", ["templ6"] = job }.ToString());
        }

        [Fact]
        public void Character_List_filters_by_folder_and_category()
        {
            string book = NewBook("人物书");
            Template(book, "flag6");
            string jobs = Group(book, "6");
            new Api_Setup().Setup_Act_Save(book, jobs, "", "剑客", "");
            // The item's numeric TMid, not its guid, is what characters and list filters refer to.
            string swordsman = Data_Sqlite.DataRow_GetField("TMid", "ATM_Catalog where TMpguid='" + jobs + "'");
            string folder = Add("volume", "sharacter", book, "");
            string sub = Add("chapter", "sharacter", book, folder);
            Save("0", book, sub, "燕南天", swordsman);
            Save("0", book, "", "路人甲");

            // A parent folder includes its subfolders: 燕南天 sits in sub yet appears when folder is
            // listed.
            string inFolder = new Api_Character().Character_List(book, folder, "0", "0");
            Assert.Contains("燕南天", inFolder);
            Assert.DoesNotContain("路人甲", inFolder);
            // Category 6 with the item id filters on that field, while folder "" with "0","0"
            // returns both characters.
            string byJob = new Api_Character().Character_List(book, "", "6", swordsman);
            Assert.Contains("燕南天", byJob);
            Assert.DoesNotContain("路人甲", byJob);
            Assert.Contains("路人甲", new Api_Character().Character_List(book, "", "0", "0"));

            string group = (string)Reply(new Api_Character().Character_Group(book, ""))["data"];
            Assert.Contains("<li>职业</li>", group);
            // Each group item calls character_list with its category number and item id.
            Assert.Contains("character_list('6','" + swordsman + "')\">剑客</a>", group);
        }

        [Fact]
        public void Characters_Act_Save_and_Delete()
        {
            string book = NewBook("人物编辑");
            string folder = Add("volume", "sharacter", book, "");
            Assert.Contains("id=\"txt_name\"", (string)Reply(new Api_Character().Characters_Act(book, folder, "0"))["data"]);
            Assert.Equal(0, (int)Reply(Save("0", book, folder, "花无缺"))["msg"]);
            string id = Data_Sqlite.DataRow_GetField("MCid", "ATM_Characters where MCBookGuid='" + book + "'");
            Assert.Contains("value=\"花无缺\"", (string)Reply(new Api_Character().Characters_Act(book, folder, id))["data"]);
            Assert.Equal(0, (int)Reply(Save(id, book, folder, "小鱼儿"))["msg"]);
            Assert.Contains("小鱼儿", new Api_Character().Character_List(book, "", "0", "0"));
            Assert.Equal(0, (int)Reply(new Api_Character().Characters_Delete(id))["msg"]);
            // After deletion the list is an empty string, and deleting the same id again gives msg
            // 1000.
            Assert.Equal("", new Api_Character().Character_List(book, "", "0", "0"));
            Assert.Equal(1000, (int)Reply(new Api_Character().Characters_Delete(id))["msg"]);
        }

        [Fact]
        public void Images_Action_saves_a_jpeg_under_pics_character()
        {
            // Portraits go through the same PNG-to-file path as covers, but under pics/character.
            string path = new Api_Character().Images_Action(BookTests.PngDataUrl());
            Assert.StartsWith("../pics/character/", path);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "pics", "character", System.IO.Path.GetFileName(path))));
        }
    }
}
