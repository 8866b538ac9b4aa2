// Stand-in for the Spine runtime: the project imports these namespaces and uses nothing from them.
namespace spine.unity
{
}

namespace spine.unity.starter
{
}
