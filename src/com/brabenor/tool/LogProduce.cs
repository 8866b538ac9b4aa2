/*
 * Declares a callback type that receives a list of log strings.
 */
using System.Collections.Generic;

namespace com.brabenor.Tool
{
    public delegate void LogErrorCallback(List<string> log);
}
