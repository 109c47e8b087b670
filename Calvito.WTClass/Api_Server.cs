/*
 * Talks to remote services. HttpPost sends a UTF-8 form body and returns the reply text, hiding
 * every failure behind an empty string. Get_KeyToken turns the machine key from Base_Machine into
 * a 32-character MD5 hex token.
 */
using System.IO;
using System.Net;
using System.Text;
using Calvito.Base;

namespace Calvito.WTClass
{
    /// <summary>
    /// 远程服务请求
    /// </summary>
    public class Api_Server
    {
        /// <summary>
        /// 表单POST（UTF-8），返回应答文本，失败时为""
        /// </summary>
        public static string HttpPost(string url, string data)
        {
            // Any failure gives "", the same as an empty reply. This includes a reply with an
            // error status, for which GetResponse throws WebException.
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(data ?? "");
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                // Set from the encoded bytes, not the string length, since multi-byte UTF-8
                // characters make the two differ.
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    // The reply is read as UTF-8 whatever charset the server states.
                    return reader.ReadToEnd();
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 由本机识别码生成的令牌
        /// </summary>
        public static string Get_KeyToken()
        {
            // The 16-character machine key is hashed again in full, so the token is 32 lowercase
            // hex characters and stays fixed while the machine's first non-loopback MAC does.
            return Base_Code.md5(Base_Machine.CalvitoSoftKey(), 32);
        }
    }
}
