// PathologicalGames stand-in: the empty namespace that UILocal imports.
namespace PathologicalGames
{
}
