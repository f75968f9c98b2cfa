// Stand-in for the SimpleJSON plug-in: a small parser of objects, arrays, strings, numbers, true,
// false and null. A node's Value is the text of its value; a missing key gives "".
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON {

	public static class JSON {
		public static JSONNode Parse (string json) {
			int i = 0;
			return JSONNode.Read (json, ref i);
		}
	}

	public class JSONNode {
		readonly Dictionary<string, JSONNode> children = new Dictionary<string, JSONNode> ();
		string text = "";

		/// <summary>
		/// Value is read-only in this stub and the string indexer has no setter, while SimpleJSON
		/// lets both be assigned.
		/// </summary>
		public string Value {
			get { return text; }
		}

		public JSONNode this [string key] {
			get {
				JSONNode node;
				return children.TryGetValue (key, out node) ? node : new JSONNode ();
			}
		}

		internal static JSONNode Read (string json, ref int i) {
			JSONNode node = new JSONNode ();
			char c = Skip (json, ref i);
			if (c == '{' || c == '[') {
				i++;
				for (int index = 0; Skip (json, ref i) != (c == '{' ? '}' : ']'); index++) {
					string key = index.ToString ();
					if (c == '{') {
						key = ReadString (json, ref i);
						Skip (json, ref i);
						i++;
					}
					node.children [key] = Read (json, ref i);
					if (Skip (json, ref i) == ',')
						i++;
				}
				i++;
			} else if (c == '"') {
				node.text = ReadString (json, ref i);
			} else {
				int start = i;
				while (i < json.Length && ",}] \t\r\n".IndexOf (json [i]) < 0)
					i++;
				node.text = json.Substring (start, i - start);
			}
			return node;
		}

		static char Skip (string json, ref int i) {
			while (char.IsWhiteSpace (json [i]))
				i++;
			return json [i];
		}

		static string ReadString (string json, ref int i) {
			StringBuilder text = new StringBuilder ();
			for (i++; json [i] != '"'; i++) {
				char c = json [i];
				if (c == '\\') {
					c = json [++i];
					if (c == 'u') {
						c = (char) int.Parse (json.Substring (i + 1, 4), NumberStyles.HexNumber);
						i += 4;
					} else {
						c = c == 'n' ? '\n' : c == 't' ? '\t' : c == 'r' ? '\r' : c == 'b' ? '\b' : c == 'f' ? '\f' : c;
					}
				}
				text.Append (c);
			}
			i++;
			return text.ToString ();
		}
	}
}
