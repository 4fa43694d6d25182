/*
 * Stores templates by key and renders them by replacing each pair's key with its value, in list
 * order.
 */
using System.Collections.Generic;

namespace LorvaTor
{
	public class StringTemplates
	{
		Dictionary<string, string> templates = new Dictionary<string, string>();

		public void AddTemplate(string key, string template)
		{
			templates[key] = template;
		}

		public string Render(string key, KeyValueList<string, string> values)
		{
			string result;
			// An unknown key renders as the key itself.
			if(!templates.TryGetValue(key, out result))
				return key;
			foreach(var pair in values)
				result = result.Replace(pair.Key, pair.Value);
			return result;
		}
	}
}
