/*
 * Lists six names matching Xcode project sourceTree values, from ABSOLUTE to SOURCE_ROOT.
 */
using UnityEditor.XCodeEditor;

namespace UnityEditor.XCodeEditor
{
    public enum TreeEnum
    {
        ABSOLUTE,
        GROUP,
        BUILT_PRODUCTS_DIR,
        DEVELOPER_DIR,
        SDKROOT,
        SOURCE_ROOT
    }
}
