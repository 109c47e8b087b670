/*
 * Asks an update server for available application versions and keeps those newer than the locally
 * recorded version and also newer than a locally ignored version. SysCheckUpdate drives the flow:
 * it loads local version data from the application base directory, fetches the server list through
 * GetServer, narrows it with CheckVer, and stores the result in UpdateVerList. When something is
 * left, the first entry's version is written to the SQLite config table. The outcome comes back in
 * a Public_Msg whose msg is 0 for a new version and 1 when already up to date.
 */
using System;
using System.Collections.Generic;
using Calvito.WTClass;
using Calvito.Data;
using Calvito.Base.Extension;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace Calvito.WTClass
{
    /// <summary>
    /// 自动更新接口
    /// </summary>
    public class Api_AutoUpdate
    {
        /// <summary>
        /// 更新地址
        /// </summary>
        public const string Config_ServerUpdateUrl = "http://www.updates.example/Api/writer/server_api.ashx";
        //检查服务器端是否有可用更新
        /// <summary>
        /// 返回可用版本
        /// </summary>
        public Public_Msg<List<RemoteInfo>> SysCheckUpdate()
        {
            Public_Msg<List<RemoteInfo>> api_msg = new Public_Msg<List<RemoteInfo>>();
            // These defaults are replaced by one of the two branches below before the object is
            // returned.
            api_msg.msg = 1000;
            api_msg.merror = "数据异常";
            // LoadXml runs before LocalVersion and LocalIgnoreVersion are read, and the data comes
            // from the folder held in localAddress.
            LocalInfo pathXml = new LocalInfo(localAddress);
            pathXml.LoadXml();
            // Because this is fixed at "0", CheckVer always applies the ignore-version filter on
            // this path.
            string isClickUpdate = "0";
            this.UpdateVerList = GetServer(Api_AutoUpdate.Config_ServerUpdateUrl);
            // The same property first holds the raw server list and is then replaced by the
            // filtered list, so callers see only the filtered result.
            this.UpdateVerList = CheckVer(pathXml.LocalVersion, pathXml.LocalIgnoreVersion, isClickUpdate, UpdateVerList);
            if (UpdateVerList.Count > 0)
            {
                try
                {
                    // Takes the first entry in server order, turns a null version into an empty
                    // string and doubles single quotes so the value stays inside the SQL string
                    // literal.
                    string releaseVersion = (UpdateVerList[0].ReleaseVersion ?? "").Replace("'", "''");
                    // The empty catch swallows any failure of this write, so a new version is
                    // still reported even if the config row is not updated.
                    Data_Sqlite.iData_Update("update ATM_Config set Cfgversion='" + releaseVersion + "' where Cfgid='1'");
                }
                catch
                {

                }
                api_msg.msg = 0;
                api_msg.merror = "有新的版本。";
                api_msg.data = UpdateVerList;
            }
            else
            {
                api_msg.msg = 1;
                api_msg.merror = "已经是最新版本。";
            }
            return api_msg;
        }
        /// <summary>
        /// Overwritten on each SysCheckUpdate call, so it holds the most recent filtered list.
        /// </summary>
        public List<RemoteInfo> UpdateVerList { get; set; }
        /// <summary>
        /// Posts the applist action with a key token to the given URL and deserializes the response
        /// body into a list of RemoteInfo.
        /// </summary>
        private static List<RemoteInfo> GetServer(string url)
        {
            string token = Api_Server.Get_KeyToken();
            string actionurl = url + "?action=applist";
            string parastr = "";
            // The parameter string starts with "&" and is sent as the post data, separate from the
            // action in the URL.
            parastr = "&mtoken=" + token;
            string reString = Api_Server.HttpPost(actionurl, parastr);
            List<RemoteInfo> json = Base.Base_Json.DeserializeJsonToObject<List<RemoteInfo>>(reString);
            return json;
        }
        /// <summary>
        /// Compares dotted versions segment by segment as integers and keeps only remote versions
        /// strictly greater. Example: local 1.2.3 against remote 1.3.0 is equal at segment 0 and
        /// 2&lt;3 at segment 1, so it is kept. Remote 1.2.3 matches every segment and is dropped.
        /// Only the shorter length is compared, so local 1.2 against remote 1.2.1 is also dropped.
        /// A non-numeric segment makes int.Parse throw.
        /// </summary>
        private List<RemoteInfo> CheckVer(string LocalVer, string localIgnoreVer, string isClickUpdate, List<RemoteInfo> List_VerList)
        {
            string[] temLocalArray = LocalVer.Split('.');
            string[] temLocalIgnoreArray = localIgnoreVer.Split('.');

            List<RemoteInfo> suitable = new List<RemoteInfo>();
            List<RemoteInfo> result = new List<RemoteInfo>();
            foreach (RemoteInfo UpInfo in List_VerList)
            {
                string[] temInfo = UpInfo.ReleaseVersion.Split('.');
                for (int i = 0; i < temLocalArray.Length && i < temInfo.Length; i++)
                {
                    if (int.Parse(temLocalArray[i]) < int.Parse(temInfo[i]))
                    {
                        suitable.Add(UpInfo);
                        break;
                    }
                    else if (int.Parse(temLocalArray[i]) == int.Parse(temInfo[i]))
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // A second pass with the same rule against the ignored version: with ignore 1.3.0, a
            // remote 1.3.0 is dropped and 1.4.0 is kept.
            if (isClickUpdate == "0")
            {
                foreach (RemoteInfo UpInfo in suitable)
                {
                    string[] temInfo = UpInfo.ReleaseVersion.Split('.');
                    for (int i = 0; i < temLocalIgnoreArray.Length && i < temInfo.Length; i++)
                    {
                        if (int.Parse(temLocalIgnoreArray[i]) < int.Parse(temInfo[i]))
                        {
                            result.Add(UpInfo);
                            break;
                        }
                        else if (int.Parse(temLocalIgnoreArray[i]) == int.Parse(temInfo[i]))
                        {
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Any flag other than "0" skips the ignore filter and returns the first-pass list
                // itself.
                result = suitable;
            }
            return result;
        }
        /// <summary>
        /// 所需更新文件List
        /// </summary>
        public class RemoteInfo
        {
            /// <summary>
            /// Each private field backs one public property below, and GetServer fills instances
            /// from the server's JSON.
            /// </summary>
            private string appName;
            /// <summary>
            /// 版本
            /// </summary>
            private string _ReleaseVersion;
            /// <summary>
            /// 版本说明
            /// </summary>
            private string _VersionDesc;
            /// <summary>
            /// 更新内容
            /// </summary>
            private string _ApplicationStart;
            /// <summary>
            /// 更新发布日期
            /// </summary>
            private string _ReleaseDate;
            /// <summary>
            /// 介绍页面
            /// </summary>
            private string _ReleaseUrl;
            /// <summary>
            /// 更新模式1 强制更新 2 升级更新
            /// </summary>
            private string _UpdateMode;
            /// <summary>
            /// 最小更新版本
            /// </summary>
            private string _MinVersion;

            /// <summary>
            /// 更新内容
            /// </summary>
            public string ApplicationStart
            {
                get { return _ApplicationStart; }
                set { _ApplicationStart = value; }
            }
            public string AppName
            {
                get { return appName; }
                set { appName = value; }
            }
            /// <summary>
            /// 最小更新版本
            /// </summary>
            public string MinVersion
            {
                get { return _MinVersion; }
                set { _MinVersion = value; }
            }
            /// <summary>
            /// 更新发布日期
            /// </summary>
            public string ReleaseDate
            {
                get { return _ReleaseDate; }
                set { _ReleaseDate = value; }
            }
            /// <summary>
            /// 介绍页面
            /// </summary>
            public string ReleaseUrl
            {
                get { return _ReleaseUrl; }
                set { _ReleaseUrl = value; }
            }
            /// <summary>
            /// 版本
            /// </summary>
            public string ReleaseVersion
            {
                get { return _ReleaseVersion; }
                set { _ReleaseVersion = value; }
            }
            /// <summary>
            /// 更新模式1 强制更新 2 升级更新
            /// </summary>
            public string UpdateMode
            {
                get { return _UpdateMode; }
                set { _UpdateMode = value; }
            }
            /// <summary>
            /// 版本说明
            /// </summary>
            public string VersionDesc
            {
                get { return _VersionDesc; }
                set { _VersionDesc = value; }
            }
        }
        /// <summary>
        /// 当前路径
        /// </summary>
        public string localAddress = AppDomain.CurrentDomain.BaseDirectory;
    }
}
