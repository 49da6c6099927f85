// Stand-in for namespaces the game's files import: UnityEngine.SocialPlatforms, Boo.Lang,
// Boo.Lang.Runtime and UnityScript.Lang (nothing used from them).

namespace UnityEngine.SocialPlatforms
{
	internal static class NamespaceMarker { }
}

namespace Boo.Lang
{
	internal static class NamespaceMarker { }
}

namespace Boo.Lang.Runtime
{
	internal static class NamespaceMarker { }
}

namespace UnityScript.Lang
{
	internal static class NamespaceMarker { }
}
