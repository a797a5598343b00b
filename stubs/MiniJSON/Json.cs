// Stand-in for the MiniJSON script: parsing is handed to System.Text.Json; objects become
// Hashtable, arrays ArrayList, integers long, other numbers double; malformed text gives null.
using System.Collections;
using System.Globalization;
using System.Text.Json;

namespace UnityMiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		private static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					if (e.TryGetInt64(out long l)) return l;
					// Out-of-range numbers (1e400) give infinity rather than an error.
					return e.TryGetDouble(out double d) ? d : double.Parse(e.GetRawText(), CultureInfo.InvariantCulture);
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
