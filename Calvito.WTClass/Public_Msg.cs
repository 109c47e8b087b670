/*
 * Two result holders with no logic: Public_Msg carries a status code, error text, a guid and a
 * string payload, while Pager_Msg<T> adds a page count and a caller-typed payload.
 */
using System.Web;
using Newtonsoft.Json;
using Calvito.Entity;

namespace Calvito.WTClass
{
    ///<summary>
    ///回访返回状态
    ///</summary>
    public class Public_Msg
    {
        public string guid;
        /// <summary>
        /// The payload is a plain string here, unlike the typed data in Pager_Msg&lt;T&gt;.
        /// </summary>
        public string data;
        private int _msg;
        public int msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        private string _merror;
        public string merror
        {
            get { return _merror; }
            set { _merror = value; }
        }
    }

    ///<summary>
    ///分页返回状态
    ///</summary>
    public class Pager_Msg<T>
    {
        private int _msg;
        public int msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        private string _merror;
        public string merror
        {
            get { return _merror; }
            set { _merror = value; }
        }
        public T data;
        private int _pagecount;
        /// <summary>
        /// Stays 0 unless the caller sets it.
        /// </summary>
        public int pagecount
        {
            get { return _pagecount; }
            set { _pagecount = value; }
        }
    }
}
