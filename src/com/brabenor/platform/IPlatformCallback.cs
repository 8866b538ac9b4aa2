/*
 * Receives platform results as an event kind plus a dictionary of named values.
 */
namespace com.brabenor.platform
{
    using System.Collections.Generic;

    public interface IPlatformCallback
    {
        void OnPlatformCallback(PlatformEvent evt, Dictionary<string, object> dic);
    }
}
