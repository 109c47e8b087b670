namespace Calvito.WTClass
{
    /// <summary>
    /// 服务地址
    /// </summary>
    public class Api_Config
    {
        /// <summary>
        /// 软件主页
        /// </summary>
        public const string System_Soft_Homepage = "http://www.calvito.example/writer/";
        /// <summary>
        /// 素材服务接口
        /// </summary>
        public const string System_Service_RefreshAPI = "http://sucai.calvito.example/Api/writer/server_api.ashx";
    }
}
