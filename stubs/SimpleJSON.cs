// Replacement for the SimpleJSON script (not the original): a JSON tree whose missing keys read as empty and
// are created when assigned. Parsing is handed to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) => JSONNode.Parse(text);
	}

	public class JSONNode
	{
		static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		Dictionary<string, JSONNode> members;
		List<JSONNode> items;
		object value;
		JSONNode parent;
		string key;

		public static JSONNode Parse(string text)
		{
			try {
				using var doc = JsonDocument.Parse(text);
				return From(doc.RootElement);
			} catch (JsonException) {
				return new JSONNode();
			}
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				return new JSONNode { members = e.EnumerateObject().ToDictionary(p => p.Name, p => From(p.Value)) };
			case JsonValueKind.Array:
				return new JSONNode { items = e.EnumerateArray().Select(From).ToList() };
			case JsonValueKind.String:
				return new JSONNode { value = e.GetString() };
			case JsonValueKind.Number:
				return new JSONNode { value = e.GetDouble() };
			case JsonValueKind.True:
			case JsonValueKind.False:
				return new JSONNode { value = e.GetBoolean() };
			default:
				return new JSONNode();
			}
		}

		public static implicit operator JSONNode(string s) => new JSONNode { value = s };

		public JSONNode this[string name]
		{
			get => members != null && members.TryGetValue(name, out var n) ? n : new JSONNode { parent = this, key = name };
			set {
				Attach();
				members ??= new Dictionary<string, JSONNode>();
				members[name] = value;
			}
		}

		public JSONNode this[int index] => items != null && index >= 0 && index < items.Count ? items[index] : new JSONNode();

		public int Count => members?.Count ?? items?.Count ?? 0;

		public string Value
		{
			get => value switch {
				null => string.Empty,
				bool b => b ? "true" : "false",
				double d => d.ToString(CultureInfo.InvariantCulture),
				_ => (string)value,
			};
			set => Set(value);
		}

		public bool AsBool
		{
			get => value is bool b ? b : value is double d ? d != 0 : Value != "false" && Value != string.Empty;
			set => Set(value);
		}

		public int AsInt
		{
			get => value is double d ? (int)d : int.TryParse(Value, out var i) ? i : 0;
			set => Set((double)value);
		}

		void Set(object v)
		{
			value = v;
			Attach();
		}

		// A node read under a missing key joins its parent once it is given a value.
		void Attach()
		{
			if (parent == null) return;
			parent[key] = this;
			parent = null;
		}

		public override string ToString()
		{
			if (members != null) return "{" + string.Join(",", members.Select(p => JsonSerializer.Serialize(p.Key, plain) + ":" + p.Value)) + "}";
			if (items != null) return "[" + string.Join(",", items) + "]";
			return value is string s ? JsonSerializer.Serialize(s, plain) : value == null ? "null" : Value;
		}
	}
}
