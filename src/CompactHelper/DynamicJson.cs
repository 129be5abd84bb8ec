/*
 * Parses JSON into a dynamic object: members read as properties, objects enumerate as items with a
 * Value, and ToString() gives JSON text again.
 */
using System.IO;
using Newtonsoft.Json.Linq;

namespace CompactHelper
{
	public static class DynamicJson
	{
		public static dynamic Parse(string json)
		{
			return JToken.Parse(json);
		}

		public static dynamic Parse(Stream stream)
		{
			using (var reader = new StreamReader(stream))
			{
				return Parse(reader.ReadToEnd());
			}
		}
	}
}
