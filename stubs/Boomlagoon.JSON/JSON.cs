// Stand-in for the Boomlagoon JSON plug-in: JSONObject, JSONArray, JSONValue (parsing by System.Text.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; set; }
		public double Number { get; set; }
		public JSONObject Obj { get; set; }
		public JSONArray Array { get; set; }
		public bool Boolean { get; set; }
		public JSONValue Parent { get; set; }

		public JSONValue(JSONValueType type) { Type = type; }
		public JSONValue(string str) { if (str == null) Type = JSONValueType.Null; else { Type = JSONValueType.String; Str = str; } }
		public JSONValue(double number) { Type = JSONValueType.Number; Number = number; }
		public JSONValue(bool boolean) { Type = JSONValueType.Boolean; Boolean = boolean; }
		public JSONValue(JSONObject obj) { if (obj == null) Type = JSONValueType.Null; else { Type = JSONValueType.Object; Obj = obj; } }
		public JSONValue(JSONArray array) { if (array == null) Type = JSONValueType.Null; else { Type = JSONValueType.Array; Array = array; } }

		public static implicit operator JSONValue(string str) { return new JSONValue(str); }
		public static implicit operator JSONValue(double number) { return new JSONValue(number); }
		public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }
		public static implicit operator JSONValue(JSONObject obj) { return new JSONValue(obj); }
		public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal void Write(StringBuilder sb)
		{
			switch (Type)
			{
				case JSONValueType.String: WriteString(sb, Str); break;
				case JSONValueType.Number:
					// NaN and infinities have no JSON form.
					if (double.IsNaN(Number) || double.IsInfinity(Number)) sb.Append("null");
					else if (Math.Floor(Number) == Number && Math.Abs(Number) < 1e15) sb.Append(((long)Number).ToString(CultureInfo.InvariantCulture));
					// A value that came from a float is written in its short float form (0.1, not 0.10000000149011612).
					else if ((double)(float)Number == Number) sb.Append(((float)Number).ToString("R", CultureInfo.InvariantCulture));
					else sb.Append(Number.ToString("R", CultureInfo.InvariantCulture));
					break;
				case JSONValueType.Object: Obj.Write(sb); break;
				case JSONValueType.Array: Array.Write(sb); break;
				case JSONValueType.Boolean: sb.Append(Boolean ? "true" : "false"); break;
				default: sb.Append("null"); break;
			}
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}

		internal static JSONValue From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return new JSONValue(e.GetString());
				case JsonValueKind.Number: return new JSONValue(e.GetDouble());
				case JsonValueKind.True: return new JSONValue(true);
				case JsonValueKind.False: return new JSONValue(false);
				case JsonValueKind.Object: return new JSONValue(JSONObject.From(e));
				case JsonValueKind.Array: return new JSONValue(JSONArray.From(e));
				default: return new JSONValue(JSONValueType.Null);
			}
		}

		internal static JsonElement? ParseRoot(string text, JsonValueKind kind)
		{
			if (string.IsNullOrEmpty(text)) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
				{
					if (doc.RootElement.ValueKind != kind) return null;
					return doc.RootElement.Clone();
				}
			}
			catch (JsonException) { return null; }
		}
	}

	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		private readonly List<KeyValuePair<string, JSONValue>> _pairs = new List<KeyValuePair<string, JSONValue>>();

		public JSONObject() { }

		public static JSONObject Parse(string text)
		{
			JsonElement? root = JSONValue.ParseRoot(text, JsonValueKind.Object);
			return root == null ? null : From(root.Value);
		}

		internal static JSONObject From(JsonElement e)
		{
			JSONObject obj = new JSONObject();
			foreach (JsonProperty p in e.EnumerateObject()) obj.Add(p.Name, JSONValue.From(p.Value));
			return obj;
		}

		private int IndexOf(string key)
		{
			for (int i = 0; i < _pairs.Count; i++) if (_pairs[i].Key == key) return i;
			return -1;
		}

		public JSONValue this[string key]
		{
			get { int i = IndexOf(key); return i < 0 ? null : _pairs[i].Value; }
			set { Add(key, value); }
		}

		// A key added again replaces its value, keeping its place.
		public void Add(string key, JSONValue value)
		{
			if (value == null) value = new JSONValue(JSONValueType.Null);
			int i = IndexOf(key);
			if (i < 0) _pairs.Add(new KeyValuePair<string, JSONValue>(key, value));
			else _pairs[i] = new KeyValuePair<string, JSONValue>(key, value);
		}

		public void Add(KeyValuePair<string, JSONValue> pair) { Add(pair.Key, pair.Value); }

		public bool ContainsKey(string key) { return IndexOf(key) >= 0; }

		public void Remove(string key) { int i = IndexOf(key); if (i >= 0) _pairs.RemoveAt(i); }

		public void Clear() { _pairs.Clear(); }

		public int Count { get { return _pairs.Count; } }

		public JSONValue GetValue(string key) { return this[key]; }

		public string GetString(string key)
		{
			JSONValue v = this[key];
			return v != null && v.Type == JSONValueType.String ? v.Str : null;
		}

		public double GetNumber(string key)
		{
			JSONValue v = this[key];
			return v != null && v.Type == JSONValueType.Number ? v.Number : 0;
		}

		public bool GetBoolean(string key)
		{
			JSONValue v = this[key];
			return v != null && v.Type == JSONValueType.Boolean && v.Boolean;
		}

		public JSONObject GetObject(string key)
		{
			JSONValue v = this[key];
			return v != null && v.Type == JSONValueType.Object ? v.Obj : null;
		}

		public JSONArray GetArray(string key)
		{
			JSONValue v = this[key];
			return v != null && v.Type == JSONValueType.Array ? v.Array : null;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return _pairs.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < _pairs.Count; i++)
			{
				if (i > 0) sb.Append(',');
				JSONValue.WriteString(sb, _pairs[i].Key);
				sb.Append(':');
				_pairs[i].Value.Write(sb);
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

	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> _values = new List<JSONValue>();

		public JSONArray() { }

		public static JSONArray Parse(string text)
		{
			JsonElement? root = JSONValue.ParseRoot(text, JsonValueKind.Array);
			return root == null ? null : From(root.Value);
		}

		internal static JSONArray From(JsonElement e)
		{
			JSONArray array = new JSONArray();
			foreach (JsonElement item in e.EnumerateArray()) array.Add(JSONValue.From(item));
			return array;
		}

		public void Add(JSONValue value) { _values.Add(value ?? new JSONValue(JSONValueType.Null)); }

		public JSONValue this[int index]
		{
			get { return _values[index]; }
			set { _values[index] = value ?? new JSONValue(JSONValueType.Null); }
		}

		public int Length { get { return _values.Count; } }
		public int Count { get { return _values.Count; } }

		public void Remove(int index) { if (index >= 0 && index < _values.Count) _values.RemoveAt(index); }

		public void Clear() { _values.Clear(); }

		public IEnumerator<JSONValue> GetEnumerator() { return _values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < _values.Count; i++)
			{
				if (i > 0) sb.Append(',');
				_values[i].Write(sb);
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
}
