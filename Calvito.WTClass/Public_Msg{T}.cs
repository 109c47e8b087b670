/*
 * Generic reply envelope holding a payload of any type T in the public field data, next to the
 * integer msg and the strings merror and matta, all plain stored values.
 */
using System;
using System.Web;

namespace Calvito.WTClass
{
    public class Public_Msg<T>
    {
        public T data;
        private Int32 smsg;

        public Int32 msg
        {
            get { return smsg; }
            set { smsg = value; }
        }


        private string smerror;

        public string merror
        {
            get { return smerror; }
            set { smerror = value; }
        }

        private string smatta;

        public string matta
        {
            get { return smatta; }
            set { smatta = value; }
        }
    }
}
