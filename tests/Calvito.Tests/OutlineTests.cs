/*
 * Checks two ordered lists attached to catalog entries: outline items (Afflatus) on a chapter and
 * timeline events (Synopsis) on a synopsis-column entry. A Save with an empty id creates an item
 * and returns its HTML, from which Guid pulls the new id; saving with that id edits it. ToOrder
 * takes a JSON array of sid and sorder pairs, and List renders items by that order. Delete removes
 * an item from the list.
 */
using System.Text.RegularExpressions;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    [Collection("db")]
    public class OutlineTests
    {
        private static string Guid(string html, string prefix)
        {
            // Takes the first id made of the prefix and 32 lowercase hex digits; a failed match
            // yields an empty string.
            return Regex.Match(html, "id=\"" + prefix + "([0-9a-f]{32})\"").Groups[1].Value;
        }

        [Fact]
        public void Afflatus_items_are_added_edited_reordered_and_deleted()
        {
            string book = NewBook("细纲项");
            string chapter = Add("chapter", "book", book, Add("volume", "book", book, ""));
            Assert.Contains("id=\"afflatusbox\"", (string)Reply(new Api_Afflatus().Afflatus_Act(chapter, ""))["data"]);
            string first = Guid((string)Reply(new Api_Afflatus().Afflatus_Save(chapter, "", "1", "甲"))["data"], "aff_");
            string second = Guid((string)Reply(new Api_Afflatus().Afflatus_Save(chapter, "", "3", "乙"))["data"], "aff_");
            string list = new Api_Afflatus().Afflatus_List(chapter);
            Assert.True(list.IndexOf(first) < list.IndexOf(second));
            // Type 3 is labelled 障碍, and items keep creation order until reordered.
            Assert.Contains("障碍</label>乙", list);

            JObject edited = Reply(new Api_Afflatus().Afflatus_Save(chapter, second, "5", "乙改"));
            // Editing returns the item's inner afftext block rather than a full list item.
            Assert.StartsWith("<div class=\"afftext\">", (string)edited["data"]);
            Assert.Contains(">乙改</textarea>", (string)Reply(new Api_Afflatus().Afflatus_Act(chapter, second))["data"]);

            // Sorder 9 for first and 2 for second flips them, since lower sorder is listed first.
            new Api_Afflatus().Afflatus_ToOrder(new JArray { new JObject { ["sid"] = first, ["sorder"] = 9 }, new JObject { ["sid"] = second, ["sorder"] = 2 } }.ToString());
            list = new Api_Afflatus().Afflatus_List(chapter);
            Assert.True(list.IndexOf(second) < list.IndexOf(first));

            Assert.Equal(0, (int)Reply(new Api_Afflatus().Afflatus_Delete(first))["msg"]);
            Assert.DoesNotContain(first, new Api_Afflatus().Afflatus_List(chapter));
            // A second delete of the same item gives msg 1000.
            Assert.Equal(1000, (int)Reply(new Api_Afflatus().Afflatus_Delete(first))["msg"]);
        }

        [Fact]
        public void Synopsis_events_are_added_edited_reordered_and_deleted()
        {
            string book = NewBook("事件轴");
            string axis = Add("chapter", "synopsis", book, "");
            Assert.Contains("synopsis_save();", (string)Reply(new Api_Synopsis().Synopsis_Act(axis, ""))["data"]);
            string first = Guid((string)Reply(new Api_Synopsis().Synopsis_Save(book, axis, "", "春", "相遇", "桥上"))["data"], "syn_");
            string second = Guid((string)Reply(new Api_Synopsis().Synopsis_Save(book, axis, "", "", "离别", "渡口"))["data"], "syn_");
            // The second argument sets direction: "0" lists the earliest event first and "1"
            // reverses; a time shows in brackets before the title.
            string list = new Api_Synopsis().Synopsis_List(axis, "0");
            Assert.Contains("[春]相遇", list);
            Assert.True(list.IndexOf(first) < list.IndexOf(second));
            list = new Api_Synopsis().Synopsis_List(axis, "1");
            Assert.True(list.IndexOf(second) < list.IndexOf(first));

            Assert.Contains("[夏]重逢", (string)Reply(new Api_Synopsis().Synopsis_Save(book, axis, first, "夏", "重逢", "桥上"))["data"]);
            Assert.Contains("value=\"重逢\"", (string)Reply(new Api_Synopsis().Synopsis_Act(axis, first))["data"]);

            // Sorder 5 for first and 1 for second puts second ahead in the "0" listing.
            new Api_Synopsis().Synopsis_ToOrder(new JArray { new JObject { ["sid"] = first, ["sorder"] = 5 }, new JObject { ["sid"] = second, ["sorder"] = 1 } }.ToString());
            list = new Api_Synopsis().Synopsis_List(axis, "0");
            Assert.True(list.IndexOf(second) < list.IndexOf(first));

            Assert.Equal(0, (int)Reply(new Api_Synopsis().Synopsis_Delete(second))["msg"]);
            Assert.DoesNotContain(second, new Api_Synopsis().Synopsis_List(axis, "0"));
        }
    }
}
