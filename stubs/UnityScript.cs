// Stand-in for the UnityScript runtime that Unity's UnityScript compiler brings: the Boo.Lang namespace
// (nothing of it is called) and UnityScript.Lang.UnityBuiltins.parseFloat.
namespace Boo.Lang
{
}

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static float parseFloat(float value) => value;
	}
}
