// Stand-in for SimpleJSON, a third-party single-file JSON library: nodes, objects, arrays and a
// lenient parser that also takes unquoted keys and values. Every value is kept as text.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual string Value { get; set; }

        public virtual JSONNode this[string key]
        {
            get { return null; }
        }

        public virtual JSONNode this[int index]
        {
            get { return null; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual void Add(string key, JSONNode item)
        {
        }

        public int AsInt
        {
            get
            {
                int v;
                int.TryParse(Value, out v);
                return v;
            }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        internal static string Escape(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        public static JSONNode Parse(string json)
        {
            Stack<JSONNode> stack = new Stack<JSONNode>();
            JSONNode root = null;
            StringBuilder token = new StringBuilder();
            string tokenName = "";
            bool quoted = false;
            bool hasToken = false;
            for (int i = 0; i < json.Length; i++)
            {
                char c = json[i];
                if (quoted && c != '"' && c != '\\')
                {
                    token.Append(c);
                    continue;
                }
                switch (c)
                {
                    case '{':
                    case '[':
                        JSONNode node = c == '{' ? (JSONNode)new JSONClass() : new JSONArray();
                        if (stack.Count > 0)
                        {
                            stack.Peek().Add(tokenName, node);
                        }
                        root = root ?? node;
                        stack.Push(node);
                        tokenName = "";
                        token.Length = 0;
                        hasToken = false;
                        break;
                    case '}':
                    case ']':
                    case ',':
                        if (hasToken || token.Length > 0)
                        {
                            stack.Peek().Add(tokenName, new JSONData(token.ToString()));
                        }
                        tokenName = "";
                        token.Length = 0;
                        hasToken = false;
                        if (c != ',')
                        {
                            stack.Pop();
                        }
                        break;
                    case ':':
                        tokenName = token.ToString();
                        token.Length = 0;
                        hasToken = false;
                        break;
                    case '"':
                        quoted = !quoted;
                        hasToken = true;
                        break;
                    case '\\':
                        i++;
                        if (quoted && i < json.Length)
                        {
                            char e = json[i];
                            if (e == 'u' && i + 4 < json.Length)
                            {
                                token.Append((char)int.Parse(json.Substring(i + 1, 4), System.Globalization.NumberStyles.HexNumber));
                                i += 4;
                            }
                            else
                            {
                                token.Append(e == 'n' ? '\n' : e == 'r' ? '\r' : e == 't' ? '\t' : e == 'b' ? '\b' : e == 'f' ? '\f' : e);
                            }
                        }
                        break;
                    case ' ':
                    case '\t':
                    case '\r':
                    case '\n':
                        break;
                    default:
                        token.Append(c);
                        break;
                }
            }
            // Text that ends inside an open quote still returns the root built so far; SimpleJSON
            // throws a parse exception there.
            return root;
        }
    }

    public class JSONData : JSONNode
    {
        public JSONData(string value)
        {
            Value = value;
        }

        public JSONData(int value)
        {
            Value = value.ToString();
        }

        public override string ToString()
        {
            return "\"" + Escape(Value) + "\"";
        }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                // A missing key gives null in this stub, unlike SimpleJSON, which returns a
                // lazy-creator node whose AsInt is 0; so reading Json["Level"].AsInt from text
                // without that key throws here.
                return items.TryGetValue(key, out node) ? node : null;
            }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override void Add(string key, JSONNode item)
        {
            items[key] = item;
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, JSONNode> kv in items)
            {
                parts.Add("\"" + Escape(kv.Key) + "\":" + kv.Value);
            }
            return "{" + string.Join(",", parts) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            // An index out of range gives null in this stub, unlike SimpleJSON, which returns a
            // lazy-creator node.
            get { return index >= 0 && index < items.Count ? items[index] : null; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override void Add(string key, JSONNode item)
        {
            items.Add(item);
        }

        public void Add(JSONNode item)
        {
            items.Add(item);
        }

        public override string ToString()
        {
            return "[" + string.Join(",", items) + "]";
        }
    }
}
