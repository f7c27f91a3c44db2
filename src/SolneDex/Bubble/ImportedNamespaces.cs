// Namespaces that the game's files import without taking anything from them.
namespace SolneDex.Bubble.Analytics
{
}

namespace SolneDex.Bubble.Util
{
}

namespace SolneDex.Bubble.Balloon
{
}

namespace SolneDex.Bubble.Modules
{
}

namespace SolneDex.Bubble.Data.Info
{
}

namespace SolneDex.Bubble.FB
{
}

namespace SolneDex.Bubble.UI.Lobby.ReplenishmentMagic
{
}

namespace SolneDex.Bubble.UI.Tutorial
{
}
