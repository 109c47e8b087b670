/*
 * Reads the LocalVersion and LocalIgnoreVersion texts of LocalInfo.xml in a given directory into
 * two properties, which stay null until LoadXml is called.
 */
using System.IO;
using System.Xml;

namespace Calvito.Base.Extension
{
    /// <summary>
    /// 本地版本信息（目录下的LocalInfo.xml）
    /// </summary>
    public class LocalInfo
    {
        private readonly string path;

        public LocalInfo(string directory)
        {
            path = Path.Combine(directory, "LocalInfo.xml");
        }

        public string LocalVersion { get; set; }
        public string LocalIgnoreVersion { get; set; }

        public void LoadXml()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            // A missing file or bad XML makes Load throw. A missing element makes SelectSingleNode
            // return null, so reading InnerText throws NullReferenceException.
            LocalVersion = doc.SelectSingleNode("/LocalInfo/LocalVersion").InnerText;
            LocalIgnoreVersion = doc.SelectSingleNode("/LocalInfo/LocalIgnoreVersion").InnerText;
        }
    }
}
