// Stand-in for namespaces the game's files import: UnityEngine.SocialPlatforms, Boo.Lang and
// Boo.Lang.Runtime (nothing used from them), and UnityScript.Lang's Extensions.get_length.
using System;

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
	public static class Extensions
	{
		public static int get_length(Array array)
		{
			return array.Length;
		}
	}
}
