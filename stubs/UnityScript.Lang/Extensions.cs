// Stands in for UnityScript.Lang.Extensions of the UnityScript runtime (the 'length' of an array).
using System;

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(Array a)
		{
			return a.Length;
		}
	}
}
