// Stands in for UnityScript.Lang.UnityBuiltins of the UnityScript runtime (parseInt).
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string value)
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
