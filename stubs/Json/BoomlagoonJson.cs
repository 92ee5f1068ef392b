// Stand-in for Boomlagoon.JSON, the small JSON library the save files (src/GMSvData) and the
// coupon client use. Parsing is handed to System.Text.Json; ToString() writes JSON text.
// A missing key reads as "" / 0 / false / an empty object, an array as null, and Parse answers
// null for text that is not a JSON object, as the callers expect.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		internal readonly JsonValueKind kind;
		internal readonly string str;
		internal readonly double number;
		internal readonly bool boolean;
		internal readonly JSONArray array;
		public JSONObject Obj { get; private set; }

		JSONValue(JsonValueKind kind, string str = null, double number = 0, bool boolean = false, JSONObject obj = null, JSONArray array = null)
		{
			this.kind = kind; this.str = str; this.number = number; this.boolean = boolean; Obj = obj; this.array = array;
		}

		public static implicit operator JSONValue(string value) { return value == null ? new JSONValue(JsonValueKind.Null) : new JSONValue(JsonValueKind.String, str: value); }
		public static implicit operator JSONValue(double value) { return new JSONValue(JsonValueKind.Number, number: value); }
		public static implicit operator JSONValue(bool value) { return new JSONValue(value ? JsonValueKind.True : JsonValueKind.False, boolean: value); }
		public static implicit operator JSONValue(JSONObject value) { return value == null ? new JSONValue(JsonValueKind.Null) : new JSONValue(JsonValueKind.Object, obj: value); }
		public static implicit operator JSONValue(JSONArray value) { return value == null ? new JSONValue(JsonValueKind.Null) : new JSONValue(JsonValueKind.Array, array: value); }

		internal static JSONValue From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Object: return JSONObject.From(e);
				case JsonValueKind.Array:
					JSONArray list = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(From(item));
					return list;
				default: return new JSONValue(JsonValueKind.Null);
			}
		}

		internal void Write(StringBuilder sb)
		{
			switch (kind)
			{
				case JsonValueKind.String: WriteString(sb, str); break;
				case JsonValueKind.Number: sb.Append(number.ToString("R", CultureInfo.InvariantCulture)); break;
				case JsonValueKind.True: sb.Append("true"); break;
				case JsonValueKind.False: sb.Append("false"); break;
				case JsonValueKind.Object: Obj.Write(sb); break;
				case JsonValueKind.Array: array.Write(sb); break;
				default: sb.Append("null"); break;
			}
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				if (c == '"' || c == '\\') sb.Append('\\').Append(c);
				else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
	}

	public class JSONArray
	{
		readonly List<JSONValue> values = new List<JSONValue>();

		public void Add(JSONValue value) { values.Add(value); }
		public int Length { get { return values.Count; } }
		public JSONValue this[int index] { get { return values[index]; } }

		internal void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < values.Count; i++)
			{
				if (i > 0) sb.Append(',');
				values[i].Write(sb);
			}
			sb.Append(']');
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
	}

	// IEnumerable only so that `new JSONObject { { key, value } }` compiles (SculptSvData.Save).
	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		readonly Dictionary<string, JSONValue> values = new Dictionary<string, JSONValue>();

		/// <summary>Null when the text is empty, is not JSON, or is not a JSON object.</summary>
		public static JSONObject Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
					return doc.RootElement.ValueKind == JsonValueKind.Object ? From(doc.RootElement) : null;
			}
			catch (JsonException)
			{
				return null;
			}
		}

		internal static JSONObject From(JsonElement e)
		{
			JSONObject obj = new JSONObject();
			foreach (JsonProperty p in e.EnumerateObject())
				obj.Add(p.Name, JSONValue.From(p.Value));
			return obj;
		}

		/// <summary>Adds the key, or replaces its value when it is already there.</summary>
		public void Add(string key, JSONValue value) { values[key] = value; }
		public bool ContainsKey(string key) { return values.ContainsKey(key); }
		public void Clear() { values.Clear(); }

		JSONValue Get(string key, JsonValueKind kind)
		{
			JSONValue v;
			return values.TryGetValue(key, out v) && v.kind == kind ? v : null;
		}

		public string GetString(string key) { JSONValue v = Get(key, JsonValueKind.String); return v != null ? v.str : string.Empty; }
		public double GetNumber(string key) { JSONValue v = Get(key, JsonValueKind.Number); return v != null ? v.number : 0d; }
		public bool GetBoolean(string key) { return Get(key, JsonValueKind.True) != null; }
		public JSONObject GetObject(string key) { JSONValue v = Get(key, JsonValueKind.Object); return v != null ? v.Obj : new JSONObject(); }
		public JSONArray GetArray(string key) { JSONValue v = Get(key, JsonValueKind.Array); return v != null ? v.array : null; }

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return values.GetEnumerator(); }

		internal void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONValue> pair in values)
			{
				if (!first) sb.Append(',');
				first = false;
				JSONValue.WriteString(sb, pair.Key);
				sb.Append(':');
				pair.Value.Write(sb);
			}
			sb.Append('}');
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}
	}
}
