// Stand-in for SimpleJSON (JSON plug-in), on top of System.Text.Json: JSON.Parse builds a tree of
// JSONNode (object key order kept); a missing key reads as a node that equals null and converts
// to a null string, node[i] is the i-th child of an array or object, ToString() is compact JSON,
// and unparsable text gives null.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		static readonly JsonDocumentOptions options = new JsonDocumentOptions {
			AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip
		};

		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON)) return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
					return JSONNode.From(doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}
	}

	public class JSONNode
	{
		enum Kind { Missing, Null, String, Number, Bool, Array, Object }

		static readonly JSONNode missing = new JSONNode(Kind.Missing, "");

		readonly Kind kind;
		readonly string text;                   // string, number or bool literal
		readonly List<string> keys;             // object keys, one per child
		readonly List<JSONNode> children;       // array items or object values

		JSONNode(Kind kind, string text)
		{
			this.kind = kind;
			this.text = text;
			if (kind == Kind.Array || kind == Kind.Object) children = new List<JSONNode>();
			if (kind == Kind.Object) keys = new List<string>();
		}

		internal static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				JSONNode obj = new JSONNode(Kind.Object, null);
				foreach (JsonProperty p in e.EnumerateObject()) {
					int i = obj.keys.IndexOf(p.Name);
					if (i >= 0) { obj.children[i] = From(p.Value); continue; }
					obj.keys.Add(p.Name);
					obj.children.Add(From(p.Value));
				}
				return obj;
			case JsonValueKind.Array:
				JSONNode arr = new JSONNode(Kind.Array, null);
				foreach (JsonElement item in e.EnumerateArray()) arr.children.Add(From(item));
				return arr;
			case JsonValueKind.String: return new JSONNode(Kind.String, e.GetString());
			case JsonValueKind.Number: return new JSONNode(Kind.Number, e.GetRawText());
			case JsonValueKind.True: return new JSONNode(Kind.Bool, "true");
			case JsonValueKind.False: return new JSONNode(Kind.Bool, "false");
			default: return new JSONNode(Kind.Null, null);
			}
		}

		bool IsNullLike { get { return kind == Kind.Missing || kind == Kind.Null; } }

		/// <summary>The value under the key; a node equal to null when there is none.</summary>
		public JSONNode this[string aKey] {
			get {
				int i = keys != null ? keys.IndexOf(aKey) : -1;
				return i >= 0 ? children[i] : missing;
			}
		}

		/// <summary>The i-th item of an array or value of an object; null otherwise.</summary>
		public JSONNode this[int aIndex] {
			get { return children != null && aIndex >= 0 && aIndex < children.Count ? children[aIndex] : null; }
		}

		public int Count { get { return children != null ? children.Count : 0; } }

		/// <summary>The text of a string, number or bool; "" for objects, arrays and missing keys.</summary>
		public string Value {
			get { return kind == Kind.Null ? "null" : text ?? ""; }
		}

		public double AsDouble {
			get {
				double v;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
			}
		}

		public int AsInt {
			get {
				int v;
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int)AsDouble;
			}
		}

		public float AsFloat { get { return (float)AsDouble; } }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		void Write(StringBuilder sb)
		{
			switch (kind) {
			case Kind.Missing: break;
			case Kind.Null: sb.Append("null"); break;
			case Kind.String: Quote(sb, text); break;
			case Kind.Number:
			case Kind.Bool: sb.Append(text); break;
			case Kind.Array:
			case Kind.Object:
				sb.Append(kind == Kind.Array ? '[' : '{');
				for (int i = 0; i < children.Count; i++) {
					if (i > 0) sb.Append(',');
					if (keys != null) { Quote(sb, keys[i]); sb.Append(':'); }
					children[i].Write(sb);
				}
				sb.Append(kind == Kind.Array ? ']' : '}');
				break;
			}
		}

		static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"').Append(JsonEncodedText.Encode(s, JavaScriptEncoder.UnsafeRelaxedJsonEscaping).Value).Append('"');
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		/// <summary>Missing keys and JSON null equal null; other nodes are equal only to themselves.</summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool aNull = ReferenceEquals(a, null) || a.IsNullLike;
			bool bNull = ReferenceEquals(b, null) || (b is JSONNode n && n.IsNullLike);
			return aNull && bNull;
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }
	}
}
