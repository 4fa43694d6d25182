/*
 * A list of key-value pairs whose constructor adds one first pair.
 */
using System.Collections.Generic;

namespace LorvaTor
{
	public class KeyValueList<TKey, TValue> : List<KeyValuePair<TKey, TValue>>
	{
		public KeyValueList(TKey key, TValue value)
		{
			Add(new KeyValuePair<TKey, TValue>(key, value));
		}
	}
}
