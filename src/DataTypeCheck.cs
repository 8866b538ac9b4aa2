/*
 * Parses strings as int with int.Parse and turns any exception into a TestTool.Log message and a
 * fallback result. The three methods share the same null/empty guard and try/catch and differ only
 * in what they return.
 */
using com.brabenor.tool;
public class DataTypeCheck
{
    internal static bool StringToIntCheck(string str)
    {
        if (string.IsNullOrEmpty(str) == false)
        {
            try
            {
                int i = int.Parse(str);
                return true;
            }
            catch (System.Exception ex)
            {
                TestTool.Log("DataTypeCheck()   str = " + str + "       Exception: " + (ex != null ? ex.Message : "Exception is Null"));
            }
        }
        // Null or empty input reaches here without logging, while text like "12abc" or
        // "99999999999" is logged first.
        return false;
    }

    internal static int StringToInt(string str)
    {
        if (string.IsNullOrEmpty(str) == false)
        {
            try
            {
                int i = int.Parse(str);
                return i;
            }
            catch (System.Exception ex)
            {
                TestTool.Log("DataTypeCheck()   str = " + str + "       Exception: " + (ex != null ? ex.Message : "Exception is Null"));
			}
        }
        // Failure also yields 0, so callers cannot tell it apart from parsing "0".
        return 0;
    }

    internal static bool StringToIntCompare(string str, int compare)
    {
        if (string.IsNullOrEmpty(str) == false)
        {
            try
            {
                int i = int.Parse(str);
                // A parsed value that differs from compare falls through to false without logging.
                if (i == compare)
                    return true;
            }
            catch (System.Exception ex)
            {
                TestTool.Log("DataTypeCheck()   str = " + str + "     compare = " + compare + "       Exception: " + (ex != null ? ex.Message : "Exception is Null"));
			}
        }
        return false;
    }
}
