/*
 * Pay reply that exposes the receipt and pay type from the reply dictionary. Each is read on
 * access, and a null or empty value comes back as an empty string.
 */
namespace com.brabenor.platform
{
    using System.Collections.Generic;

    public class ResultPay : Result
    {
        public string receipt
        {
            get
            {
                string str = base.Get<string>("receipt");
                if (!string.IsNullOrEmpty(str))
                {
                    return str;
                }
                return "";
            }
        }

        public string pay_type
        {
            get
            {
                string str = base.Get<string>("pay_type");
                if (!string.IsNullOrEmpty(str))
                {
                    return str;
                }
                return "";
            }
        }
        public ResultPay(Dictionary<string, object> dic) : base(dic)
        {
        }
    }
}
