// Stand-in for HOTween (Holoville.HOTween). A plain replacement written from the game's calls, not HOTween's code.
namespace Holoville.HOTween
{
	/// <summary>Ease curves; the game's actions only use Linear.</summary>
	public enum EaseType { Linear }
}

namespace Holoville.HOTween.Path
{
	/// <summary>The game names this namespace but uses none of its types; this keeps the name.</summary>
	public enum PathType { Linear }
}
