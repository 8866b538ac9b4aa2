/*
 * Holds the purchase that PlatformProcess.Prepare creates and that Pay later completes, together
 * with the prepare reply dictionary from which the pay strings are read.
 */
namespace com.brabenor.platform
{
    using System.Collections;

    public class Payorder
    {
        public string item_id;
        public string order_id;
        public string item_subject;
        public string item_body;
        public float item_price;

        public string user_id;
        public int pay_type2;
        /// <summary>
        /// The PayPrepare reply; GetPaystr and GetPayEX read Pay_Str and Pay_EX from it.
        /// </summary>
        IDictionary pay_dic;

        /// <summary>
        /// item_price is in whole units here; callers multiply it by 100 when sending it.
        /// </summary>
        public Payorder(string user_id, string item_id, int pay_type2, string item_subject, string item_body, float item_price, IDictionary pay_dic)
        {
            this.user_id = user_id;
            this.item_id = item_id;
            this.pay_type2 = pay_type2;
            this.item_subject = item_subject;
            this.item_body = item_body;
            this.item_price = item_price;
            this.pay_dic = pay_dic;
        }

        /// <summary>
        /// order_id stays unset until PlatformProcess.Pay or YijieCallSDKPay supplies it.
        /// </summary>
        public void SetOrder(string order_id)
        {
            this.order_id = order_id;
        }


        public string GetPaystr()
        {
            return JSONOutput.Get<string>(pay_dic, OutputKey.Pay_Str);
        }


        internal string GetPayEX()
        {
            return JSONOutput.Get<string>(pay_dic, OutputKey.Pay_EX);
        }
    }
}
