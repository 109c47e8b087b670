/*
 * Drives the story-board API on a fresh book: nodes are added, edited, moved, linked and deleted,
 * and Node rereads the list through Data_Int after each change to see what was stored.
 */
using System.Linq;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    [Collection("db")]
    public class StoryTests
    {
        /// <summary>
        /// Single throws unless exactly one node has that sid.
        /// </summary>
        private static JToken Node(string doc, string id)
        {
            return Reply(new Api_Story().Data_Int(doc))["list"].Single(n => (string)n["sid"] == id);
        }

        [Fact]
        public void Story_tree_nodes_and_links()
        {
            Api_Story story = new Api_Story();
            string doc = NewBook("故事树");
            JObject tree = Reply(story.Data_Int(doc));
            Assert.Equal("1", (string)tree["total"]);
            string root = (string)tree["list"][0]["sid"];
            // A second Data_Int call still reports one node, so the root is created only once.
            Assert.Equal("1", (string)Reply(story.Data_Int(doc))["total"]);

            JObject child = Reply(story.Story_NodeAdd(doc, root, "120px", "300px"));
            string a = (string)child["sid"];
            Assert.Equal("1", (string)child["sgrade"]);
            string b = (string)Reply(story.Story_NodeAdd(doc, root, "0", "0"))["sid"];
            // A parent sid of "0" returns the plain string "error", not JSON.
            Assert.Equal("error", story.Story_NodeAdd(doc, "0", "1", "1"));
            Assert.Equal("ok", story.Story_NodeEdit(a, "相遇", "130px", "310px"));
            Assert.Equal("相遇", (string)Node(doc, a)["sname"]);
            // "130px" is stored as 130, with the unit stripped.
            Assert.Equal("130", (string)Node(doc, a)["stop"]);

            Assert.Equal("ok", story.Story_LinksAdd(doc, "window" + root, "window" + a));
            Assert.Equal("ok", story.Story_LinksAdd(doc, "window" + root, "window" + b));
            // A duplicate link fails; Story_Links_Check reports an existing pair as error and an
            // unlinked pair as ok.
            Assert.Equal("error", story.Story_LinksAdd(doc, "window" + root, "window" + a));
            Assert.Equal("error", story.Story_Links_Check(doc, "window" + root, "window" + a));
            Assert.Equal("ok", story.Story_Links_Check(doc, "window" + a, "window" + b));
            Assert.Equal(a + "," + b, (string)Node(doc, root)["snodeto"]);
            Assert.Equal("ok", story.Story_LinksEdit("初见's", doc, "window" + root, "window" + a));
            // The label's apostrophe comes back as &#39; inside the em whose id joins the two
            // sids.
            Assert.Contains("<em id=\"lb" + root + "_" + a + "\">初见&#39;s</em>", story.ThinlinkJson(doc));

            Assert.Equal("ok", story.Story_LinksDel(doc, root, a));
            Assert.Equal(b, (string)Node(doc, root)["snodeto"]);
            // "o'k" is stored as "ok", quote removed, and appended to the root's snodeto.
            Assert.Equal("ok", story.Story_LinksAdd(doc, "window" + root, "o'k"));
            Assert.Equal(b + ",ok", (string)Node(doc, root)["snodeto"]);
            Assert.Equal("ok", story.Story_NodeDel(doc, "window" + b));
            // Deleting node b also removed b from the root's snodeto.
            Assert.Equal("ok", (string)Node(doc, root)["snodeto"]);
            Assert.Equal("2", (string)Reply(story.Data_Int(doc))["total"]);
            story.Story_LinksAdd(doc, root, a);
            // Afterwards ThinlinkJson is empty and the root's snodeto is cleared.
            Assert.Equal("ok", story.Story_LinksAllDel(doc));
            Assert.Equal("", story.ThinlinkJson(doc));
            Assert.Equal("", (string)Node(doc, root)["snodeto"]);
        }

        [Fact]
        public void Story_node_positions_are_saved_one_or_all_at_once()
        {
            Api_Story story = new Api_Story();
            string doc = NewBook("坐标");
            string root = (string)Reply(story.Data_Int(doc))["list"][0]["sid"];
            string a = (string)Reply(story.Story_NodeAdd(doc, root, "100", "100"))["sid"];
            // Story_NodeSaver takes top then left, so 333 lands in sleft.
            Assert.Equal("ok", story.Story_NodeSaver("window" + a, "222", "333"));
            Assert.Equal("333", (string)Node(doc, a)["sleft"]);
            JArray all = new JArray { new JObject { ["sid"] = root, ["stop"] = "60", ["sleft"] = "70" }, new JObject { ["sid"] = a, ["stop"] = "80", ["sleft"] = "90" } };
            // thinkdata holds the node array serialized a second time, as a string inside the JSON
            // object.
            Assert.Equal("ok", story.Story_AllSaver(new JObject { ["thinkdata"] = all.ToString() }.ToString()));
            Assert.Equal("60,70,80,90", string.Join(",", new[] { (string)Node(doc, root)["stop"], (string)Node(doc, root)["sleft"], (string)Node(doc, a)["stop"], (string)Node(doc, a)["sleft"] }));
            // "window0" matches no node and returns error.
            Assert.Equal("error", story.Story_NodeSaver("window0", "1", "1"));
        }
    }
}
