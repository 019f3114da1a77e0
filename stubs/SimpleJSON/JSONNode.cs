// Stands in for the SimpleJSON library: a JSON tree with lazy missing keys, parsing handed to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}

	public class JSONNode
	{
		enum Tag { Missing, Value, Object, Array }

		Tag tag;
		string val;            // text of a value node; null for a JSON null
		bool quoted;           // string values are written quoted, numbers and bools are not
		List<string> keys;     // object keys (null entries for array elements)
		List<JSONNode> items;
		JSONNode parent;       // a missing node attaches itself here under parentKey when written
		string parentKey;

		static readonly JsonSerializerOptions escapeOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		JSONNode(Tag t) { tag = t; if (t == Tag.Object || t == Tag.Array) { keys = new List<string>(); items = new List<JSONNode>(); } }

		static JSONNode MakeValue(string text, bool isString) { JSONNode n = new JSONNode(Tag.Value); n.val = text; n.quoted = isString; return n; }

		bool IsMissing { get { return tag == Tag.Missing; } }

		// Turns this node into kind t; a missing node then joins its parent (which joins its own, and so on).
		void Become(Tag t)
		{
			bool wasMissing = tag == Tag.Missing;
			if (tag != t) {
				tag = t;
				keys = null; items = null;
				if (t == Tag.Object || t == Tag.Array) { keys = new List<string>(); items = new List<JSONNode>(); }
			}
			if (wasMissing && !ReferenceEquals(parent, null)) {
				JSONNode p = parent;
				parent = null;
				p.Put(parentKey, this);
			}
		}

		void Put(string key, JSONNode node)
		{
			if (tag != Tag.Object && tag != Tag.Array) Become(Tag.Object);
			int i = tag == Tag.Object ? keys.IndexOf(key) : -1;
			if (i < 0) { keys.Add(tag == Tag.Object ? key : null); items.Add(node); }
			else items[i] = node;
		}

		public virtual JSONNode this[string aKey]
		{
			get {
				if (tag == Tag.Object) {
					int i = keys.IndexOf(aKey);
					if (i >= 0) return items[i];
				}
				JSONNode lazy = new JSONNode(Tag.Missing);
				lazy.parent = this;
				lazy.parentKey = aKey;
				return lazy;
			}
			set { Put(aKey, value ?? MakeValue(null, false)); }
		}

		// On an object: its i-th value; on an array: its i-th element.
		public virtual JSONNode this[int aIndex]
		{
			get {
				if (items != null && aIndex >= 0 && aIndex < items.Count) return items[aIndex];
				return new JSONNode(Tag.Missing);
			}
		}

		public virtual int Count { get { return items == null ? 0 : items.Count; } }

		public virtual string Value
		{
			// Missing keys, objects and arrays give null here, whereas SimpleJSON's base Value
			// returns an empty string, so reading .Value of a missing key differs between them.
			get { return tag == Tag.Value ? val : null; }
			set { SetText(value, true); }
		}

		void SetText(string text, bool isString) { Become(Tag.Value); val = text; quoted = isString; }

		public virtual int AsInt
		{
			get { double d; return TryNumber(out d) ? (int)d : 0; }
			set { SetText(value.ToString(CultureInfo.InvariantCulture), false); }
		}

		public virtual float AsFloat
		{
			get { double d; return TryNumber(out d) ? (float)d : 0f; }
			set { SetText(value.ToString(CultureInfo.InvariantCulture), false); }
		}

		public virtual bool AsBool
		{
			// Text that is neither a bool nor a number gives false here, and a number gives
			// whether it is non-zero. SimpleJSON returns true for any non-empty text that is not a
			// bool, so "0" reads as true there.
			get {
				bool b;
				if (bool.TryParse(Value, out b)) return b;
				double d;
				return TryNumber(out d) && d != 0;
			}
			set { SetText(value ? "true" : "false", false); }
		}

		bool TryNumber(out double d)
		{
			return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		}

		public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

		public static implicit operator JSONNode(string s) { return s == null ? null : MakeValue(s, true); }

		// A missing key equals null, as SimpleJSON's lazy nodes do.
		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.IsMissing;
			JSONNode bn = b as JSONNode;
			bool bNull = b == null || (!ReferenceEquals(bn, null) && bn.IsMissing);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		public override bool Equals(object obj) { return this == obj; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		void Write(StringBuilder sb)
		{
			switch (tag) {
			case Tag.Missing: sb.Append("null"); break;
			case Tag.Value:
				if (val == null) sb.Append("null");
				else if (quoted) sb.Append(Quote(val));
				else sb.Append(val);
				break;
			default:
				bool isObject = tag == Tag.Object;
				sb.Append(isObject ? '{' : '[');
				for (int i = 0; i < items.Count; i++) {
					if (i > 0) sb.Append(',');
					if (isObject) sb.Append(Quote(keys[i])).Append(':');
					items[i].Write(sb);
				}
				sb.Append(isObject ? '}' : ']');
				break;
			}
		}

		static string Quote(string s) { return JsonSerializer.Serialize(s, escapeOptions); }

		public static JSONNode Parse(string aJSON)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			// Malformed text makes JsonDocument throw JsonException here, while SimpleJSON's own
			// parser is looser and accepts unquoted tokens that strict JSON rejects.
			using (JsonDocument doc = JsonDocument.Parse(aJSON, options)) {
				return From(doc.RootElement);
			}
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				JSONNode obj = new JSONNode(Tag.Object);
				foreach (JsonProperty p in e.EnumerateObject()) obj.Put(p.Name, From(p.Value));
				return obj;
			case JsonValueKind.Array:
				JSONNode arr = new JSONNode(Tag.Array);
				foreach (JsonElement c in e.EnumerateArray()) arr.Put(null, From(c));
				return arr;
			case JsonValueKind.String: return MakeValue(e.GetString(), true);
			case JsonValueKind.Null: return MakeValue(null, false);
			default: return MakeValue(e.GetRawText(), false);
			}
		}
	}
}
