// Stand-in for SimpleJSON, a small JSON reader; the parsing is LitJson's.
using LitJson;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return new JSONNode(JsonMapper.ToObject(aJSON)); }
    }

    public class JSONNode
    {
        readonly JsonData data;

        internal JSONNode(JsonData data) { this.data = data; }

        /// <summary>null for a missing key.</summary>
        public JSONNode this[string aKey]
        {
            // Real null here; SimpleJSON returns a placeholder node that merely compares equal to
            // null.
            get { return data.IsObject && data.ContainsKey(aKey) && data[aKey] != null ? new JSONNode(data[aKey]) : null; }
        }

        public JSONNode AsObject { get { return data.IsObject ? this : null; } }

        public int AsInt { get { return int.TryParse(Value, out var v) ? v : 0; } }

        public string Value { get { return data.IsObject || data.IsArray ? "" : data.ToString(); } }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }
    }
}
