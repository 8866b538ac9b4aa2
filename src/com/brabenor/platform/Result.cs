/*
 * Base for parsed plugin replies: it reads the result code and an optional message, and keeps the
 * dictionary so subclasses can look up typed values.
 */
namespace com.brabenor.platform
{
    using com.brabenor.tool;
    using System;
    using System.Collections.Generic;

    public class Result
    {
        public Code code;
        public string msg;
        Dictionary<string, object> dic;

        /// <summary>
        /// The dictionary must contain result. A string is parsed with int.Parse and an int is
        /// cast; any other type leaves code at its default of 0, which matches no member.
        /// </summary>
        public Result(Dictionary<string, object> dic)
        {
            Type type = dic["result"].GetType();
            if (type == typeof(string))
            {
                this.code = (Code) int.Parse((string) dic["result"]);
            }
            else if (type == typeof(int))
            {
                this.code = (Code) ((int) dic["result"]);
            }
            if (dic.ContainsKey("msg"))
            {
                // msg is cast directly, so a non-string value throws an InvalidCastException.
                this.msg = (string) dic["msg"];
            }
            this.dic = dic;
        }

        public T Get<T>(string key)
        {
            return CollectionTool.GetValue<T>(this.dic, key);
        }

        /// <summary>
        /// Values are the integers carried in the reply's result field; 1 means success.
        /// </summary>
        public enum Code
        {
            RES_CODE_NO_ERROR = 1,
            RES_CODE_INIT_ERROR = 2,
            RES_CODE_LOGIN_ERROR = 3,
            RES_CODE_LOGIN_CANEL = 4,
            RES_CODE_PAY_CANEL = 5,
            RES_CODE_PAY_ERROR = 4
        }
    }
}
