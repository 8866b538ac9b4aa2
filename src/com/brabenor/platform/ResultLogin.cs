/*
 * Login reply whose token, suggested nickname and login type are read from the reply dictionary on
 * each property access rather than stored.
 */
namespace com.brabenor.platform
{
    using System.Collections.Generic;

    public class ResultLogin : Result
    {
        public string token
        {
            get
            {
                return base.Get<string>("token");
            }
        }
        public string sugg_nick
        {
            get
            {
                return base.Get<string>("sugg_nick");
            }
        }
        public string login_type
        {
            get
            {
                return base.Get<string>("login_type");
            }
        }
        public ResultLogin(Dictionary<string, object> dic) : base(dic)
        {
        }
    }
}
