// Stand-in for HOTween: only its namespaces, which the game imports and doesn't use.
namespace Holoville.HOTween
{
	internal class Unused
	{
	}
}

namespace Holoville.HOTween.Core
{
	internal class Unused
	{
	}
}
