/*
 * Integer codes shared with the plugin; CONFIG_TURE equals the value 1 that config and output
 * flags treat as set.
 */
namespace com.brabenor.platform
{
    public class PlatformValue
    {
        public const int Event_Login_Sucess = 1;
        public const int Event_Login_Error = 2;
        public const int Event_Share = 3;
        public const int Event_Url = 4;
        public const int CONFIG_TURE = 1;
        public const int CONFIG_FALSE = 0;
    }
}
