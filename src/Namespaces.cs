// Namespaces the files import and take nothing from.
namespace com.brabenor.sp
{
}

namespace com.brabenor.logic
{
}

namespace com.brabenor.client
{
}

namespace com.brabenor.tool.encrypt
{
}

namespace com.telsaren.wolf.game
{
}

namespace com.telsaren.wolf.vo
{
}

namespace com.telsaren.wolf.sound
{
}

namespace com.lorrerel.web
{
}

namespace modular.config
{
}

namespace Combat
{
}

namespace BELVADEX.Script.Lua
{
}
