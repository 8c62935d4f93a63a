// Stands in for UnityScript.Lang.UnityRuntimeServices of the UnityScript runtime (for-in loops over a Hashtable or a Transform's children).
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			// A Hashtable yields DictionaryEntry, a Transform its children (it is IEnumerable).
			return ((IEnumerable)obj).GetEnumerator();
		}

		public static void Update(IEnumerator e, object newValue)
		{
		}
	}
}
