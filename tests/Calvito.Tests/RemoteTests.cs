/*
 * Runs the update check and the remote material download against the local StandInServer, which
 * the fixture starts once for the class and sets as WebRequest's default proxy. SysCheckUpdate
 * compares the remote release with ATM_Config and records the newer version. CalviToDownApi
 * fetches a material by guid and adds a catalog entry under the given folder plus an ATM_Materials
 * row. It reports a failure of either insert and passes remote error codes through.
 */
using System;
using System.Linq;
using System.Net;
using Calvito.Data;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;
using Xunit;
using static Calvito.Tests.TestDb;

namespace Calvito.Tests
{
    /// <summary>
    /// Starts the stand-in server on a free loopback port and points the HTTP proxy at it.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        private readonly StandInServer.StandInServer server = StandInServer.StandInServer.Start(0);

        public StandInFixture()
        {
            // WebRequest.DefaultWebProxy is process-wide, so requests made through WebRequest
            // anywhere in the process reach the local server while the fixture is alive.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", server.Port);
        }

        public void Dispose()
        {
            server.Stop();
        }
    }

    [Collection("db")]
    public class RemoteTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// The same guid is kept for the local material, which is why Materials_Show can open it by
        /// this value after the download.
        /// </summary>
        private const string Known = "5f0c3c1e2a7b4d8e9f10a1b2c3d4e5f6";

        [Fact]
        public void SysCheckUpdate_finds_the_newer_release_and_records_it()
        {
            new Api_System().System_DataRow();
            Public_Msg<System.Collections.Generic.List<Api_AutoUpdate.RemoteInfo>> reply = new Api_AutoUpdate().SysCheckUpdate();
            Assert.Equal(0, reply.msg);
            Assert.Equal("1.0.1.0", reply.data.Single().ReleaseVersion);
            Assert.Equal("1.0.1.0", Data_Sqlite.DataRow_GetField("Cfgversion", "ATM_Config where Cfgid='1'"));
        }

        [Fact]
        public void CalviToDownApi_adds_the_entry_and_the_material_Materials_Show_returns()
        {
            string book = NewBook("素材书");
            string folder = Add("volume", "material", book, "");
            JObject reply = Reply(new Api_Andtocom().CalviToDownApi(book, folder, "material", Known));
            Assert.Equal(0, (int)reply["msg"]);
            JArray tree = (JArray)Reply(new Api_Catalog().Catalog_List(book, "material", "0", "asc"))["data"];
            // The material becomes the single child of folder, titled 江南古镇, and its content comes
            // back in the editor's paragraph form.
            Assert.Equal("江南古镇", (string)tree.Single()["children"].Single()["text"]);
            Assert.Equal("<p>小桥流水，白墙黛瓦，青石板路。</p><p><br></p><p><br></p>", (string)Reply(new Api_Materials().Materials_Show(Known))["data"]["tccontent"]);
        }

        [Fact]
        public void CalviToDownApi_reports_a_failed_catalog_or_material_insert()
        {
            string book = NewBook("存败");
            string folder = Add("volume", "material", book, "");
            // For each table a BEFORE INSERT trigger aborts the write, failing first the catalog
            // insert and then the material insert. The material row is cleared at the start of
            // each pass, and the trigger is dropped in finally so later inserts work.
            foreach (string table in new[] { "ATM_Catalog", "ATM_Materials" })
            {
                Data_Sqlite.iData_Update("delete from ATM_Materials where MMGuid='" + Known + "'");
                Data_Sqlite.iData_Update("create trigger fail_insert before insert on " + table + " begin select raise(abort, 'full'); end");
                try
                {
                    Assert.Equal(1, (int)Reply(new Api_Andtocom().CalviToDownApi(book, folder, "material", Known))["msg"]);
                }
                finally
                {
                    Data_Sqlite.iData_Update("drop trigger fail_insert");
                }
            }
        }

        [Fact]
        public void CalviToDownApi_of_an_unknown_guid_passes_the_remote_msg_and_adds_nothing()
        {
            string book = NewBook("空素材");
            string folder = Add("volume", "material", book, "");
            JObject reply = Reply(new Api_Andtocom().CalviToDownApi(book, folder, "material", "00000000000000000000000000000000"));
            // msg 3 and merror come from the remote reply, and no catalog entry is created under
            // folder.
            Assert.Equal(3, (int)reply["msg"]);
            Assert.Equal("没有该素材。", (string)reply["merror"]);
            Assert.Equal("0", Data_Sqlite.DataRow_OnCount("ATM_Catalog where TMpguid='" + folder + "'"));
        }

        [Fact]
        public void CalviToDownBox_returns_the_dialog_with_the_title()
        {
            JObject reply = Reply(new Api_Andtocom().CalviToDownBox("b", "c", "material", Known, "江南古镇", "1"));
            Assert.Equal(0, (int)reply["msg"]);
            Assert.Contains("江南古镇", (string)reply["data"]);
        }
    }
}
